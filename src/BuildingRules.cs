/*
 * Builds, once per run, a shared table of building types that the map and cubes look up by index.
 * Index 0 is the road: black, size 1, with no icon. Indices 1 to 11 are buildings whose size,
 * colours and icon are drawn at random when the table is created. Map generation draws types from
 * a weighted pool so that large buildings come up less often. A separate pool of size-1 types is
 * the fallback when a large building has no room.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public struct BuildingRule
{
    public int size;
    public Color colour;
    public Color subduedColour;
    public Sprite icon;
    public Color iconColour;

    public BuildingRule(int insize, Color incolour, Color inSubduedColour)
    {
        size = insize;
        colour = incolour;
        subduedColour = inSubduedColour;
        icon = null;
        iconColour = incolour;
    }
}

/// <summary>
/// Lazily created singleton; the lock in GetInstance makes concurrent first calls share one
/// instance.
/// </summary>
public sealed class BuildingRules
{
    private float _salt;

    private List<BuildingRule> _rules;
    private List<int> _sizeDistribution;
    private List<int> _smallBuildings;
    private List<Sprite> _buildingIcons;

    private static readonly object padlock = new object();

    private static BuildingRules instance = null;

    public static BuildingRules GetInstance
    {
        get
        {
            lock (padlock)
            {
                if (instance == null)
                {
                    instance = new BuildingRules();
                }
                return instance;
            }
        }

    }
    float RandHash(float f)
    {
        float x = Mathf.Sin(f + _salt) * 43758.5453f;
        return x - (int)x;
    }

    BuildingRules()
    {
        _salt = Random.value;
        _rules = new List<BuildingRule>();
        _sizeDistribution = new List<int>();
        _smallBuildings = new List<int>();
        _buildingIcons = new List<Sprite>();

        GameObject[] icons = Resources.LoadAll<GameObject>("Icons");
        foreach (GameObject icon in icons)
        {
            _buildingIcons.Add(icon.GetComponent<SpriteRenderer>().sprite);
        }

        // Shuffles the icons so each run pairs types with different icons. Rule i takes icon i, so
        // the Icons resource folder must hold at least twelve prefabs that each have a
        // SpriteRenderer.
        _buildingIcons = _buildingIcons.OrderBy(x => Random.value).ToList();

        _rules.Add(new BuildingRule(1, Color.black, Color.black));

        // Capped at 0.7 so that hue, which adds up to 0.3 more, stays below 1.
        float hueStart = Random.value * 0.7f;
        int numBuildings = 11;

        for (int i = 1; i < numBuildings + 1; i++)
        {
            float rando = Random.value;
            int size = 1;
            // Size is 3 when rando is below 0.2, 2 when below 0.6, and otherwise 1: about 20%, 40%
            // and 40%.
            if (rando < 0.6) size = 2;
            if (rando < 0.2) size = 3;

            float hue = Random.value * 0.3f + hueStart;
            float chroma = 1;
            float berandom = Random.value;
            // Saturation scale is 0.5 below 0.25, 0.75 below 0.5, and otherwise 1. Only the top
            // quarter of the same draw also gets full brightness.
            if (berandom < 0.5f) chroma = 0.75f;
            if (berandom < 0.25f) chroma = 0.5f;

            float lightness = 0.85f;
            if (berandom > 0.75f) lightness = 1;
            Color colour = Color.HSVToRGB(hue, chroma * 0.6f, lightness * 1f);
            Color subduedColour = Color.HSVToRGB(hue, chroma * 0.3f, lightness * 0.6f);
            Color iconColour = Color.HSVToRGB(hue, chroma * 0.35f, 1f);

            BuildingRule br = new BuildingRule(size, colour, subduedColour);
            br.icon = _buildingIcons[i];
            br.iconColour = iconColour;

            _rules.Add(br);

            // Weights the pool inversely to footprint area, using integer division: size 1 adds 9
            // entries, size 2 adds 2 (9/4), and size 3 adds 1.
            int sizerepeats = 9 / (size * size);
            for (int j = 0; j < sizerepeats; j++)
            {
                _sizeDistribution.Add(i);
            }

            // Only size-1 types go into the fallback pool used by GetRandomSmallBuildingType.
            if (size == 1) _smallBuildings.Add(i);
        }
    }

    public int GetRandomBuildingType()
    {
        // An empty pool yields the road type.
        if (_sizeDistribution.Count == 0) return 0;
        return _sizeDistribution[Random.Range(0, _sizeDistribution.Count)];
    }

    public int GetRandomSmallBuildingType()
    {
        if (_smallBuildings.Count == 0) return 0;
        return _smallBuildings[Random.Range(0, _smallBuildings.Count)];
    }

    public Sprite GetIcon(int index)
    {
        return _rules[index].icon;
    }

    public BuildingRule GetRule(int index)
    {
        return _rules[index];
    }

    public Color GetColour(int index)
    {
        if (index == 0) return Color.black;
        return _rules[index].colour;
    }

    public Color GetSubduedColour(int index)
    {
        if (index == 0) return Color.black;
        return _rules[index].subduedColour;
    }

    public int GetSize(int index)
    {
        if (index == 0) return 1;
        return _rules[index].size;
    }
}
