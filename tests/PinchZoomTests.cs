using UnityEngine;
using Xunit;

public class PinchZoomTests
{
    private readonly GameObject _camera;

    /// <summary>
    /// Each test starts with the main camera and PinchZoom in an empty scene.
    /// </summary>
    public PinchZoomTests()
    {
        LocationMapTests.ClearScene();
        _camera = new GameObject("Main Camera") { tag = "MainCamera" };
        _camera.AddComponent<Camera>();
        _camera.AddComponent<PinchZoom>();
    }

    /// <summary>
    /// One frame of two touches the given distance apart, then the change in the field of view.
    /// </summary>
    private float Frame(float distance, TouchPhase phase0, TouchPhase phase1)
    {
        float before = Camera.main.fieldOfView;
        Input.touches = new[]
        {
            new Touch { position = new Vector2(0, 0), phase = phase0 },
            new Touch { position = new Vector2(distance, 0), phase = phase1 }
        };
        _camera.SendMessage("Update");
        return Camera.main.fieldOfView - before;
    }

    [Fact]
    public void PinchingChangesFieldOfViewByATenthPerPixel()
    {
        Frame(300, TouchPhase.Began, TouchPhase.Began);
        Assert.Equal(5, Frame(250, TouchPhase.Moved, TouchPhase.Moved), 3);
        Assert.Equal(-10, Frame(350, TouchPhase.Moved, TouchPhase.Moved), 3);

        // The second finger touches down a frame after the first.
        Frame(200, TouchPhase.Stationary, TouchPhase.Began);
        Assert.Equal(5, Frame(150, TouchPhase.Moved, TouchPhase.Moved), 3);
    }

    [Fact]
    public void OneTouchOrOneMovingTouchLeavesFieldOfView()
    {
        Frame(300, TouchPhase.Began, TouchPhase.Began);
        Assert.Equal(0, Frame(200, TouchPhase.Moved, TouchPhase.Stationary));

        float before = Camera.main.fieldOfView;
        Input.touches = new[] { new Touch { phase = TouchPhase.Moved } };
        _camera.SendMessage("Update");
        Assert.Equal(before, Camera.main.fieldOfView);
    }
}
