// Stand-in for the Unity engine: values, time, randomness, input and the attributes the scripts use.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 zero => new Vector2(0, 0);
        public float magnitude => (float)Math.Sqrt(x * x + y * y);
        public Vector2 normalized => magnitude > 0 ? new Vector2(x / magnitude, y / magnitude) : zero;

        /// <summary>
        /// Exact match here; Unity's operator counts vectors within a small tolerance as equal.
        /// </summary>
        public static bool operator ==(Vector2 a, Vector2 b) => a.x == b.x && a.y == b.y;
        public static bool operator !=(Vector2 a, Vector2 b) => !(a == b);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
        public override string ToString() => $"({x:F2}, {y:F2})";
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 one => new Vector3(1, 1, 1);
        public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);

        public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a = 1)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color white => new Color(1, 1, 1);
        public static Color red => new Color(1, 0, 0);

        public static bool operator ==(Color x, Color y) => x.r == y.r && x.g == y.g && x.b == y.b && x.a == y.a;
        public static bool operator !=(Color x, Color y) => !(x == y);
        public override string ToString() => $"RGBA({r:F2}, {g:F2}, {b:F2}, {a:F2})";
    }

    public static class Mathf
    {
        public static float Abs(float f) => Math.Abs(f);
        public static float Clamp(float value, float min, float max) => Math.Min(Math.Max(value, min), max);
        public static float Clamp01(float value) => Clamp(value, 0, 1);
        public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
    }

    // One frame is one fixed step: the host counts the frames and the clock follows.
    public static class Time
    {
        public static int frameCount { get; internal set; }
        public static float fixedDeltaTime => 0.02f;
        public static float deltaTime => fixedDeltaTime;
        public static float time => (float)(frameCount * 0.02);
        public static float unscaledTime => time;
    }

    public static class Random
    {
        private static readonly System.Random _random = new System.Random();

        /// <summary>
        /// Never returns max, since NextDouble stays below 1; Unity's float Range can return max.
        /// </summary>
        public static float Range(float min, float max) => (float)(min + _random.NextDouble() * (max - min));
    }

    // Holds what the host sets: "joystick N button M" keys and named axes; "joystick button M" is any pad's.
    public static class Input
    {
        private static readonly HashSet<string> _keys = new HashSet<string>();
        private static readonly Dictionary<string, float> _axes = new Dictionary<string, float>();

        /// <summary>
        /// An unknown name gives false; Unity throws ArgumentException for a key name it does not
        /// know.
        /// </summary>
        public static bool GetKey(string name)
        {
            return _keys.Contains(name) || name.StartsWith("joystick button ") && _keys.Any(k => k.EndsWith(name.Substring(8)));
        }

        /// <summary>
        /// An axis never set gives 0; Unity throws for an axis not defined in its input settings.
        /// </summary>
        public static float GetAxis(string axisName) => _axes.TryGetValue(axisName, out float value) ? value : 0;

        public static void SetKey(string name, bool down)
        {
            if (down) _keys.Add(name);
            else _keys.Remove(name);
        }

        public static void SetAxis(string axisName, float value) => _axes[axisName] = value;

        internal static void Reset()
        {
            _keys.Clear();
            _axes.Clear();
        }
    }

    public class SerializeField : Attribute { }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    public class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max) { }
    }

    /// <summary>
    /// The types are ignored; Unity adds the listed components when this attribute is on a class.
    /// </summary>
    public class RequireComponent : Attribute
    {
        public RequireComponent(params Type[] types) { }
    }
}
