/*
 * Holds the building grid, keyed by x and y from -11 to 11, and keeps road groups and working
 * flags current. Start fills the grid with random types, forces the outer two rings to road, then
 * grows large buildings where they fit. Recalculate labels connected road cells by flood fill.
 * Group 0 grows from the outer ring, every other road region gets its own group, and buildings
 * bordering an inner group are marked working. When a building is destroyed,
 * CheckForDanglingGroups destroys neighbouring building clusters that no longer reach group 0.
 */
using System.Collections.Generic;
using UnityEngine;

public class LocationMap : MonoBehaviour
{
    private Object _Cube;
    private Dictionary<int, Dictionary<int, LocationBuilding>> _Grid;
    /// <summary>
    /// For each road group, the non-road cells the fill reached. A building that borders several
    /// road cells of a group is added once per visit.
    /// </summary>
    private List<List<LocationBuilding>> _roadsideThings;
    private int _gridSize = 11;

    public LocationBuilding GetAt(Vector2Int pos)
    {
        return GetAt(pos.x, pos.y);
    }

    public LocationBuilding GetAt(int x, int y)
    {
        return _Grid[x][y];
    }

    void Start()
    {
        _roadsideThings = new List<List<LocationBuilding>>();
        //Generate Grid of buildings
        _Grid = new Dictionary<int, Dictionary<int, LocationBuilding>>();
        //For each cell, give it a random building type
        for (int x = -_gridSize; x <= _gridSize; x++)
        {
            _Grid[x] = new Dictionary<int, LocationBuilding>();
            for (int y = -_gridSize; y <= _gridSize; y++)
            {
                int buildingType = BuildingRules.GetInstance.GetRandomBuildingType();


                // Cells with x or y of ±10 or ±11 are road, so a search that reaches the edge
                // meets road before it leaves the grid.
                if (x <= (-_gridSize + 1) || x >= (_gridSize - 1))
                {
                    buildingType = 0;
                }
                if (y <= (-_gridSize + 1) || y >= (_gridSize - 1))
                {
                    buildingType = 0;
                }


                _Grid[x][y] = new LocationBuilding(this, new Vector2Int(x, y), buildingType);
                if (buildingType != 0)
                {
                    _Grid[x][y].GenerateGameobjects();
                }

            }
        }
        // Second pass, in x-major order. Roads and cells already covered by an earlier building
        // fail CanBeOverwritten and are skipped. A building that cannot grow is replaced by a
        // size-1 type.
        for (int x = -_gridSize; x <= _gridSize; x++)
        {
            for (int y = -_gridSize; y <= _gridSize; y++)
            {
                if (_Grid[x][y].CanBeOverwritten())
                {
                    if (!_Grid[x][y].Embiggen())
                    {
                        _Grid[x][y].MakeSafe();
                    }
                }
            }
        }
    }

    public void Recalculate()
    {
        //remove roadgroups previousy set
        for (int x = -_gridSize; x <= _gridSize; x++)
        {
            for (int y = -_gridSize; y < _gridSize; y++)
            {
                _Grid[x][y].SetRoadgroup(-1);
                _Grid[x][y].SetWorking(false);
            }
        }
        _roadsideThings = new List<List<LocationBuilding>>();
        _roadsideThings.Add(new List<LocationBuilding>());

        // Starts group 0 at (-10,-10), the inner corner of the border ring.
        FloodfillRoadgroup(-_gridSize + 1, -_gridSize + 1, 0, true);

        for (int x = -_gridSize; x <= _gridSize; x++)
        {
            for (int y = -_gridSize; y < _gridSize; y++)
            {
                // Each road cell still unlabelled starts a new group, numbered with the list's new
                // last index.
                if (_Grid[x][y].IsRoad() && _Grid[x][y].GetRoadgroup() == -1)
                {
                    _roadsideThings.Add(new List<LocationBuilding>());
                    FloodfillRoadgroup(x, y, _roadsideThings.Count - 1);
                }
            }
        }
    }

    private void FloodfillRoadgroup(int x, int y, int roadgroup, bool outside = false)
    {
        // Lookups past the grid edge throw, and the empty catch ends that branch; this is how the
        // fill stops at the edge.
        try
        {
            if (_Grid[x][y].IsRoad())
            {
                if (_Grid[x][y].GetRoadgroup() != -1) return;
                _Grid[x][y].SetRoadgroup(roadgroup);
                // In outside mode, the fill spreads only from cells with three or four road
                // neighbours. It therefore labels the first cell of a one-cell-wide street but
                // goes no further along it.
                if (outside)
                {
                    int numNeighbours = 0;
                    if (_Grid[x - 1][y].IsRoad()) numNeighbours += 1;
                    if (_Grid[x + 1][y].IsRoad()) numNeighbours += 1;
                    if (_Grid[x][y - 1].IsRoad()) numNeighbours += 1;
                    if (_Grid[x][y + 1].IsRoad()) numNeighbours += 1;
                    //if we are on a corner, stop
                    if (numNeighbours <= 2) return;
                }
                FloodfillRoadgroup(x - 1, y, roadgroup, outside);
                FloodfillRoadgroup(x + 1, y, roadgroup, outside);
                FloodfillRoadgroup(x, y - 1, roadgroup, outside);
                FloodfillRoadgroup(x, y + 1, roadgroup, outside);
            }
            else
            {
                _roadsideThings[roadgroup].Add(_Grid[x][y]);
                // Only buildings next to inner road groups become working; buildings that touch
                // only group 0 stay subdued.
                if (!outside) _Grid[x][y].SetWorking(true);
            }

        }
        catch
        {
        }
    }

    private void ResetRecurseFlag()
    {
        for (int x = -_gridSize; x <= _gridSize; x++)
        {
            for (int y = -_gridSize; y < _gridSize; y++)
            {
                _Grid[x][y].SetRecurseFlag(0);
            }
        }
    }

    public void CheckForDanglingGroups(int x, int y)
    {
        // Re-fills group 0 from the corner without clearing old labels, then tests the cluster on
        // each side of (x, y).
        _roadsideThings = new List<List<LocationBuilding>>();
        _roadsideThings.Add(new List<LocationBuilding>());
        FloodfillRoadgroup(-_gridSize + 1, -_gridSize + 1, 0, true);
        CheckForDanglingGroup(x + 1, y);
        CheckForDanglingGroup(x - 1, y);
        CheckForDanglingGroup(x, y + 1);
        CheckForDanglingGroup(x, y - 1);
    }

    private void CheckForDanglingGroup(int x, int y)
    {
        ResetRecurseFlag();
        //check for dangling islands. if so, destroy them.
        bool foundpath = RecursiveDanglingGroupCheck(x, y);
        // The flags still set mark the whole cluster the search visited. Those buildings are
        // destroyed without triggering another recalculation.
        if (!foundpath)
        {
            for (int tx = -_gridSize; tx <= _gridSize; tx++)
            {
                for (int ty = -_gridSize; ty < _gridSize; ty++)
                {
                    if (_Grid[tx][ty].GetRecurseFlag() == 1)
                    {
                        _Grid[tx][ty].GotDestroyed(false);
                    }
                }
            }
        }
    }

    private bool RecursiveDanglingGroupCheck(int x, int y)
    {
        // An already visited cell returns false, so the search ends on loops.
        if (_Grid[x][y].GetRecurseFlag() == 1)
        {
            return false;
        }
        else
        {
            //if found something in group zero, stop recursion and return true (as in connection to roads is still possible)
            if (_Grid[x][y].GetPointedRoadgroup() == 0)
            {
                return true;
            }
        }

        //if nothing, stop recursion and return false
        if (_Grid[x][y].GetRuleIndex() == 0)
        {
            return false;
        }

        // Marked before recursing so that the four branches do not revisit this cell.
        _Grid[x][y].SetRecurseFlag(1);

        //otherwise, recurse and see if any branches came back positive.
        if (RecursiveDanglingGroupCheck(x + 1, y)) return true;
        if (RecursiveDanglingGroupCheck(x - 1, y)) return true;
        if (RecursiveDanglingGroupCheck(x, y + 1)) return true;
        if (RecursiveDanglingGroupCheck(x, y - 1)) return true;

        return false;
    }

    private void RecursiveDestroy(int x, int y)
    {
        if (_Grid[x][y].GetRecurseFlag() == 1) return;
        _Grid[x][y].SetRecurseFlag(1);

        //if nothing, stop recursion 
        if (_Grid[x][y].GetRuleIndex() == 0) return;

        _Grid[x][y].GotDestroyed(false);

        RecursiveDestroy(x + 1, y);
        RecursiveDestroy(x - 1, y);
        RecursiveDestroy(x, y + 1);
        RecursiveDestroy(x, y - 1);
    }

    void Update()
    {
    }
}
