using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// The stand-in holds one scene, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class LocationMapTests
{
    private readonly LocationMap _map;

    /// <summary>
    /// Each test starts a board in an empty scene, as the scene joins LocationMap and calls Start.
    /// </summary>
    public LocationMapTests()
    {
        // Each GameObject gets a Transform as its first component, so finding every Transform
        // reaches every object. The array is built before the loop runs, so removing objects from
        // the scene does not disturb it.
        ClearScene();
        GameObject map = new GameObject("Map");
        _map = map.AddComponent<LocationMap>();
        map.SendMessage("Start");
    }

    internal static void ClearScene()
    {
        foreach (Transform transform in Object.FindObjectsOfType<Transform>())
        {
            Object.Destroy(transform.gameObject);
        }
    }

    /// <summary>
    /// The cells whose max(|x|, |y|) passes the test.
    /// </summary>
    private static IEnumerable<(int x, int y)> Cells(Func<int, bool> ring)
    {
        for (int x = -11; x <= 11; x++)
        {
            for (int y = -11; y <= 11; y++)
            {
                // For example, (-11, 4) is in ring 11 and (3, -2) is in ring 3.
                if (ring(Math.Max(Math.Abs(x), Math.Abs(y)))) yield return (x, y);
            }
        }
    }

    /// <summary>
    /// The live cubes that cover a cell: those within their localScale around their position.
    /// </summary>
    private static LocationCube[] CubesAt(int x, int y)
    {
        // The test is strict at half the scale. A size-2 cube scaled 1.95 at x0 + 0.5 covers x0
        // and x0 + 1, where the distance is 0.5 < 0.975, but not x0 + 2, where it is 1.5.
        return Object.FindObjectsOfType<LocationCube>().Where(cube =>
            Math.Abs(cube.transform.position.x - x) < cube.transform.localScale.x / 2 &&
            Math.Abs(cube.transform.position.y - y) < cube.transform.localScale.y / 2).ToArray();
    }

    private static void Tap(LocationCube cube)
    {
        cube.gameObject.SendMessage("OnMouseUp");
    }

    private static void TapLoop()
    {
        foreach ((int x, int y) in Cells(ring => ring == 3))
        {
            // The cubes are looked up again for each cell, and a tapped cube leaves the scene. So
            // a building that covers several ring-3 cells is tapped only once.
            foreach (LocationCube cube in CubesAt(x, y)) Tap(cube);
        }
    }

    [Fact]
    public void StartBuildsBuildingsRingedByRoad()
    {
        foreach ((int x, int y) in Cells(ring => ring >= 10))
        {
            Assert.True(_map.GetAt(x, y).IsRoad());
            Assert.Empty(CubesAt(x, y));
        }
        foreach ((int x, int y) in Cells(ring => ring < 10))
        {
            // Exactly one cube per inner cell means buildings neither overlap nor leave gaps.
            Assert.Single(CubesAt(x, y));
        }
        foreach (LocationCube cube in Object.FindObjectsOfType<LocationCube>())
        {
            int size = BuildingRules.GetInstance.GetSize(cube._colourId);
            if (size == 1) continue;
            Assert.Equal(size - 0.05f, cube.transform.localScale.x, 3);
            // _originalPosition is the footprint's lowest cell. A size-3 building there at (2, 4)
            // sits at (3, 5) with scale 2.95.
            Assert.Equal(cube._originalPosition.x + (size - 1) * 0.5f, cube.transform.position.x, 3);
            Assert.Equal(cube._originalPosition.y + (size - 1) * 0.5f, cube.transform.position.y, 3);
            for (int i = 0; i < size; i++)
            {
                for (int j = 0; j < size; j++)
                {
                    Assert.Equal(cube._colourId, _map.GetAt((int)cube._originalPosition.x + i, (int)cube._originalPosition.y + j).GetRuleIndex());
                }
            }
        }
        Sprite[] icons = Resources.LoadAll<GameObject>("Icons").Select(icon => icon.GetComponent<SpriteRenderer>().sprite).ToArray();
        Sprite[] used = Enumerable.Range(1, 11).Select(index => BuildingRules.GetInstance.GetRule(index).icon).Distinct().ToArray();
        Assert.Equal(11, used.Length);
        Assert.All(used, icon => Assert.Contains(icon, icons));
    }

    [Fact]
    public void TappingBuildingTurnsItsFootprintToRoad()
    {
        LocationCube cube = CubesAt(0, 0).Single();
        int size = BuildingRules.GetInstance.GetSize(cube._colourId);
        int x = (int)cube._originalPosition.x;
        int y = (int)cube._originalPosition.y;
        LocationCube left = CubesAt(x - 1, y).Single();
        LocationCube below = CubesAt(x, y - 1).Single();

        Tap(cube);

        // The implicit bool is false once the cube is destroyed.
        Assert.False(cube);
        for (int i = 0; i < size; i++)
        {
            for (int j = 0; j < size; j++)
            {
                Assert.True(_map.GetAt(x + i, y + j).IsRoad());
            }
        }
        // The neighbours just left of and below the footprint's lowest cell must survive the tap.
        Assert.True(left);
        Assert.True(below);
    }

    [Fact]
    public void GroupCutOffFromOuterRoadCollapses()
    {
        // The outer cubes are gathered before tapping, because destroyed cubes drop out of
        // FindObjectsOfType.
        LocationCube[] outer = Cells(ring => ring >= 6).SelectMany(cell => CubesAt(cell.x, cell.y)).ToArray();

        TapLoop();

        Assert.All(Cells(ring => ring < 3), cell => Assert.True(_map.GetAt(cell.x, cell.y).IsRoad()));
        Assert.All(outer, cube => Assert.True(cube));
    }

    [Fact]
    public void InnerRoadsFormTheirOwnGroup()
    {
        TapLoop();

        int group = _map.GetAt(3, 3).GetRoadgroup();
        // The closed ring-3 road gets a group number above 0, while the border ring keeps 0.
        Assert.True(group > 0);
        Assert.All(Cells(ring => ring == 3), cell => Assert.Equal(group, _map.GetAt(cell.x, cell.y).GetRoadgroup()));
        Assert.All(Cells(ring => ring == 10), cell => Assert.Equal(0, _map.GetAt(cell.x, cell.y).GetRoadgroup()));

        // A building beside the inner road is working, and looks unlike an idle one.
        LocationCube working = Cells(ring => ring == 4).Where(cell => Math.Abs(cell.x) != Math.Abs(cell.y))
            .SelectMany(cell => CubesAt(cell.x, cell.y)).First();
        Color colour = working.GetComponent<Renderer>().material.color;
        Assert.Equal(BuildingRules.GetInstance.GetColour(working._colourId), colour);
        Assert.NotEqual(BuildingRules.GetInstance.GetSubduedColour(working._colourId), colour);
    }
}
