// Stand-in for the Unity engine's touch input, which cannot run here: the host sets the current
// touches, and the game reads them.
namespace UnityEngine
{
    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary
    }

    public struct Touch
    {
        public Vector2 position;
        public TouchPhase phase;
    }

    public static class Input
    {
        /// <summary>
        /// The touches of this frame, set by the host.
        /// </summary>
        public static Touch[] touches = new Touch[0];

        public static int touchCount
        {
            get { return touches.Length; }
        }

        public static Touch GetTouch(int index)
        {
            return touches[index];
        }
    }
}
