/*
 * Zooms the main camera with a two-finger pinch by changing its field of view in proportion to how
 * much the finger distance changed since the last move.
 */
using UnityEngine;

public class PinchZoom : MonoBehaviour
{
    private float _touchDist;
    private float _lastDist;

    private void Start()
    {
    }
    private void Update()
    {
        if (Input.touchCount == 2)
        {
            Touch t0 = Input.GetTouch(0);
            Touch t1 = Input.GetTouch(1);

            if (t0.phase == TouchPhase.Began || t1.phase == TouchPhase.Began)
            {
                _lastDist = Vector2.Distance(t0.position, t1.position);
            }

            if (t0.phase == TouchPhase.Moved && t1.phase == TouchPhase.Moved)
            {
                float currentDist = Vector2.Distance(t0.position, t1.position);
                // Positive when the fingers close. A distance drop from 300 to 250 pixels raises
                // the field of view by 5, which widens the view.
                _touchDist = _lastDist - currentDist;
                _lastDist = currentDist;

                Camera.main.fieldOfView += _touchDist * 0.1f;
            }
        }
    }
}
