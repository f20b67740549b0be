/*
 * Draws one building as a cube with an icon on its first child, tinted from the shared rule table
 * and by whether the building is working. LocationBuilding creates the cube, calls Init, and may
 * later call SetSize. A click on the cube destroys its building.
 */
using UnityEngine;

public class LocationCube : MonoBehaviour
{
    public int _colourId;
    public Vector3 _originalPosition;

    private bool _working;
    private LocationBuilding _building;

    void Start()
    {
    }

    public void Init(LocationBuilding source, int ruleIndex)
    {
        _building = source;
        SetColour(ruleIndex);
        // SetSize offsets from this recorded cell position, so it must be called after Init.
        _originalPosition = transform.position;
    }

    public void SetColour(int ruleIndex)
    {
        _colourId = ruleIndex;

        // Loads a fresh material each call, so colour changes affect only this cube; the copy the
        // last call made is destroyed so copies don't pile up.
        Destroy(GetComponent<Renderer>().material);
        GetComponent<Renderer>().material = (Material)Resources.Load("Materials/White");

        Color tempCol;

        // Working buildings show the full colour; the others show the subdued one.
        if (_working)
        {
            tempCol = BuildingRules.GetInstance.GetColour(ruleIndex);
        }
        else
        {
            tempCol = BuildingRules.GetInstance.GetSubduedColour(ruleIndex);
        }

        GetComponent<Renderer>().material.color = tempCol;

        // Road index 0 has no icon, so the sprite is cleared for it.
        Sprite icon = BuildingRules.GetInstance.GetRule(ruleIndex).icon;
        Color iconColour = BuildingRules.GetInstance.GetRule(ruleIndex).iconColour;
        transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = icon;
        transform.GetChild(0).GetComponent<SpriteRenderer>().color = iconColour;
    }
    public void SetSize(int ruleIndex)
    {
        int size = BuildingRules.GetInstance.GetSize(ruleIndex);
        // Shrinks by 0.05 to leave a gap, and moves the centre by half the extra size so the cube
        // covers its footprint. For example, size 3 gives a scale of 2.95 and a shift of 1 in x
        // and y.
        transform.localScale = new Vector3(size - 0.05f, size - 0.05f, 0.95f);
        transform.position = _originalPosition + new Vector3((size - 1) * 0.5f, (size - 1) * 0.5f, 0);
    }

    public void SetWorking(bool working)
    {
        _working = working;
        SetColour(_colourId);
    }

    void Update()
    {

    }

    /// <summary>
    /// Removes the cube once its building is destroyed.
    /// </summary>
    public void Explode()
    {
        Destroy(gameObject);
    }

    private void OnMouseUp()
    {
        // Unity raises this only if the cube has a collider; a click destroys the building and
        // triggers recalculation.
        _building.GotDestroyed();
    }
}
