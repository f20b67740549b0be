/*
 * Represents one grid cell. A cell is a road (rule index 0), a building that owns a cube, or a
 * cell covered by a larger building, which points at that owner. Queries about type, road status,
 * road group and working state follow the pointer, so every cell of a footprint answers like its
 * owner. At start-up the map calls GenerateGameobjects and then Embiggen. A click on a cube calls
 * GotDestroyed, which turns the footprint into road and asks the map to clear cut-off buildings
 * and regroup roads.
 */
using UnityEngine;

public class LocationBuilding
{
    private Vector2Int _pos;
    private LocationMap _map;
    private LocationCube _cube;
    private Object _cubePrefab;
    private int _ruleIndex;
    /// <summary>
    /// Owner of a larger building that covers this cell; null when the cell stands for itself.
    /// </summary>
    private LocationBuilding _pointerTo;

    /// <summary>
    /// Road group set by the map's flood fill; -1 means not yet assigned.
    /// </summary>
    private int _roadgroup = -1;

    /// <summary>
    /// Visited mark for the map's dangling-group search; 1 means visited.
    /// </summary>
    private int _recurseFlag = -1;

    public int GetRuleIndex()
    {
        if (_pointerTo != null) return _pointerTo.GetRuleIndex();
        return _ruleIndex;
    }

    public void SetRoadgroup(int roadgroup)
    {
        _roadgroup = roadgroup;
    }
    public int GetRoadgroup()
    {
        return _roadgroup;
    }

    public int GetPointedRoadgroup()
    {
        if (_pointerTo != null) return _pointerTo.GetRoadgroup();
        return _roadgroup;
    }

    public bool IsRoad()
    {
        if (_pointerTo != null) return _pointerTo.IsRoad();
        return (_ruleIndex == 0);
    }

    public void SetRecurseFlag(int recurseFlag)
    {
        _recurseFlag = recurseFlag;
    }
    public int GetRecurseFlag()
    {
        return _recurseFlag;
    }

    public LocationBuilding(LocationMap map, Vector2Int pos, int ruleIndex)
    {
        _map = map;
        _pos = pos;

        _ruleIndex = ruleIndex;

        _cubePrefab = Resources.Load("Prefabs/Cube");
    }

    public bool Embiggen()
    {
        if (_pointerTo != null) return true;
        int size = BuildingRules.GetInstance.GetSize(_ruleIndex);
        if (size == 1) return true;

        // Lookups past the grid edge throw, and the catch turns that into false. Every cell is
        // checked before any cell is changed, so a refusal leaves the map untouched.
        try
        {
            // The footprint runs from _pos towards +x and +y. Every cell in it, this one included,
            // must be a non-road cell that is not already covered.
            for (int i = 0; i < size; i++)
            {
                for (int j = 0; j < size; j++)
                {
                    if (!_map.GetAt(_pos.x + i, _pos.y + j).CanBeOverwritten())
                    {
                        return false;
                    }
                }
            }

            for (int i = 0; i < size; i++)
            {
                for (int j = 0; j < size; j++)
                {
                    if (i != 0 || j != 0)
                    {
                        _map.GetAt(_pos.x + i, _pos.y + j).SetPointer(this);
                    }
                }
            }
            // Only the owner keeps a cube, which is rescaled here to span the whole footprint.
            _cube.SetSize(_ruleIndex);
        }
        catch
        {
            return false;
        }
        return true;
    }

    public void MakeSafe()
    {
        _ruleIndex = BuildingRules.GetInstance.GetRandomSmallBuildingType();
        GenerateGameobjects();
    }

    public void SetPointer(LocationBuilding building)
    {
        // A covered cell's own cube is removed so that only the owner's cube shows.
        if (_cube)
        {
            Object.Destroy(_cube.gameObject);
            _cube = null;
        }
        _pointerTo = building;
    }

    public bool CanBeOverwritten()
    {
        if (_pointerTo != null) return false;
        if (_ruleIndex == 0) return false;

        return true;
    }

    public void GenerateGameobjects()
    {
        if (_pointerTo != null) return;
        if (_cube) Object.Destroy(_cube.gameObject);

        GameObject temp = (GameObject)Object.Instantiate(_cubePrefab, new Vector3(_pos.x, _pos.y, 0), Quaternion.identity);
        _cube = temp.GetComponent<LocationCube>();
        _cube.Init(this, _ruleIndex);
    }

    public void GotDestroyed(bool triggerRecalculate = true)
    {
        if (IsRoad()) return;

        // Size is read before _ruleIndex becomes 0, because rule 0 has size 1. Covered cells still
        // point here, so after this step the whole footprint reports as road.
        int size = BuildingRules.GetInstance.GetSize(_ruleIndex);
        _ruleIndex = 0;
        if (_cube) _cube.Explode();
        // Cascaded destruction from the map passes false, so it does not start another full
        // recheck.
        if (triggerRecalculate)
        {
            if (_map)
            {
                // Checks around each footprint cell for buildings cut off from the outer road. For
                // example, a size-2 building at (3,4) checks around (3,4), (4,4), (3,5) and (4,5).
                _map.CheckForDanglingGroups(_pos.x, _pos.y);
                if (size == 2)
                {
                    _map.CheckForDanglingGroups(_pos.x + 1, _pos.y);
                    _map.CheckForDanglingGroups(_pos.x, _pos.y + 1);
                    _map.CheckForDanglingGroups(_pos.x + 1, _pos.y + 1);
                }
                if (size == 3)
                {
                    _map.CheckForDanglingGroups(_pos.x + 1, _pos.y);
                    _map.CheckForDanglingGroups(_pos.x + 2, _pos.y);
                    _map.CheckForDanglingGroups(_pos.x, _pos.y + 2);
                    _map.CheckForDanglingGroups(_pos.x + 1, _pos.y + 2);
                    _map.CheckForDanglingGroups(_pos.x + 2, _pos.y + 2);

                    _map.CheckForDanglingGroups(_pos.x, _pos.y + 1);
                    _map.CheckForDanglingGroups(_pos.x + 2, _pos.y + 1);
                }
                _map.Recalculate();
            }
        }
    }

    public void SetWorking(bool working)
    {
        if (_pointerTo != null)
        {
            // Forwarded so that the owner's cube, the only one for the footprint, changes colour.
            _pointerTo.SetWorking(working);
            return;
        }
        if (_cube) _cube.SetWorking(working);
    }
}
