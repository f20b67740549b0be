// Stand-in for the Unity engine's value types and maths, which cannot run here: only the members
// that the game, the example and the tests call.
using System;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static float Distance(Vector2 a, Vector2 b)
        {
            return (float)Math.Sqrt((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y));
        }
    }

    public struct Vector2Int
    {
        public int x;
        public int y;

        public Vector2Int(int x, int y)
        {
            this.x = x;
            this.y = y;
        }
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 operator +(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        }
    }

    public struct Quaternion
    {
        public static Quaternion identity
        {
            // Unity's Quaternion.identity has w = 1. This stub's Quaternion has no components, so
            // identity is just a default value.
            get { return new Quaternion(); }
        }
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a = 1)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color black
        {
            get { return new Color(0, 0, 0); }
        }

        /// <summary>
        /// Hue, saturation and value, each in [0,1], to an opaque colour.
        /// </summary>
        public static Color HSVToRGB(float H, float S, float V)
        {
            float sector = (H - (float)Math.Floor(H)) * 6;
            int index = (int)sector % 6;
            float fraction = sector - (int)sector;
            float p = V * (1 - S);
            float q = V * (1 - S * fraction);
            float t = V * (1 - S * (1 - fraction));
            switch (index)
            {
                case 0: return new Color(V, t, p);
                case 1: return new Color(q, V, p);
                case 2: return new Color(p, V, t);
                case 3: return new Color(p, q, V);
                case 4: return new Color(t, p, V);
                default: return new Color(V, p, q);
            }
        }
    }

    public static class Mathf
    {
        public static float Sin(float f)
        {
            return (float)Math.Sin(f);
        }
    }

    public static class Random
    {
        private static readonly System.Random _random = new System.Random();

        /// <summary>
        /// A number in [0,1].
        /// </summary>
        public static float value
        {
            // NextDouble never returns 1, so this stub's value stays below 1, while Unity's
            // Random.value can return 1.
            get { return (float)_random.NextDouble(); }
        }

        /// <summary>
        /// An int from min up to, but not including, max.
        /// </summary>
        public static int Range(int min, int max)
        {
            return _random.Next(min, max);
        }
    }
}
