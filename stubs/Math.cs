// Stand-in for Unity's math types (Vector3, Quaternion, Color, Mathf, Random.rotation), handing the
// rotations on to System.Numerics. Unity's Euler order: Z, then X, then Y, in degrees.
using N = System.Numerics;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

        public static Vector3 zero { get { return new Vector3(0f, 0f, 0f); } }
        public static Vector3 up { get { return new Vector3(0f, 1f, 0f); } }
        public static Vector3 forward { get { return new Vector3(0f, 0f, 1f); } }
        public float magnitude { get { return Numeric.Length(); } }

        internal N.Vector3 Numeric { get { return new N.Vector3(x, y, z); } }
        internal static Vector3 From(N.Vector3 v) { return new Vector3(v.X, v.Y, v.Z); }

        public static Vector3 operator +(Vector3 a, Vector3 b) { return From(a.Numeric + b.Numeric); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return From(a.Numeric - b.Numeric); }
        public static Vector3 operator *(Vector3 a, float d) { return From(a.Numeric * d); }
    }

    public struct Quaternion
    {
        const float Deg = System.MathF.PI / 180f;
        public float x, y, z, w;

        public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

        public static Quaternion identity { get { return new Quaternion(0f, 0f, 0f, 1f); } }

        N.Quaternion Numeric { get { return new N.Quaternion(x, y, z, w); } }
        static Quaternion From(N.Quaternion q) { return new Quaternion(q.X, q.Y, q.Z, q.W); }

        public static Quaternion Euler(float x, float y, float z) { return From(N.Quaternion.CreateFromYawPitchRoll(y * Deg, x * Deg, z * Deg)); }
        public static Quaternion Inverse(Quaternion q) { return From(N.Quaternion.Inverse(q.Numeric)); }
        public static Quaternion operator *(Quaternion a, Quaternion b) { return From(a.Numeric * b.Numeric); }
        public static Vector3 operator *(Quaternion q, Vector3 v) { return Vector3.From(N.Vector3.Transform(v.Numeric, q.Numeric)); }

        /// <summary>Back to Euler angles in 0..360; at a pitch of ±90° the roll is folded into the yaw.</summary>
        public Vector3 eulerAngles
        {
            get
            {
                float sinPitch = 2f * (w * x - y * z);
                Vector3 angles = System.MathF.Abs(sinPitch) > 0.99999f
                    ? new Vector3(System.MathF.CopySign(90f, sinPitch), System.MathF.Atan2(2f * (w * y - x * z), 1f - 2f * (y * y + z * z)) / Deg, 0f)
                    : new Vector3(System.MathF.Asin(sinPitch) / Deg, System.MathF.Atan2(2f * (w * y + x * z), 1f - 2f * (x * x + y * y)) / Deg,
                        System.MathF.Atan2(2f * (w * z + x * y), 1f - 2f * (x * x + z * z)) / Deg);
                return new Vector3(Wrap(angles.x), Wrap(angles.y), Wrap(angles.z));
            }
        }

        static float Wrap(float degrees) { return (degrees % 360f + 360f) % 360f; }
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }

        public static Color Lerp(Color from, Color to, float t)
        {
            t = System.Math.Clamp(t, 0f, 1f);
            return new Color(from.r + (to.r - from.r) * t, from.g + (to.g - from.g) * t, from.b + (to.b - from.b) * t, from.a + (to.a - from.a) * t);
        }
    }

    public static class Mathf
    {
        /// <summary>
        /// For a negative t the % keeps its sign, so with length 2 and t = -1 this gives -1, while
        /// Unity's PingPong first wraps t into 0..2·length and gives 1 there.
        /// </summary>
        public static float PingPong(float t, float length) { return length - System.MathF.Abs(t % (2f * length) - length); }
        public static int FloorToInt(float f) { return (int)System.MathF.Floor(f); }
        public static int CeilToInt(float f) { return (int)System.MathF.Ceiling(f); }
    }

    public static class Random
    {
        /// <summary>
        /// Draws from its own unseeded System.Random, so there is no Random.InitState to act on and
        /// the rotations differ on every run.
        /// </summary>
        static readonly System.Random source = new System.Random();

        /// <summary>A uniformly random rotation (Shoemake's method).</summary>
        public static Quaternion rotation
        {
            get
            {
                float u1 = (float)source.NextDouble(), u2 = 2f * System.MathF.PI * (float)source.NextDouble(), u3 = 2f * System.MathF.PI * (float)source.NextDouble();
                float a = System.MathF.Sqrt(1f - u1), b = System.MathF.Sqrt(u1);
                return new Quaternion(a * System.MathF.Sin(u2), a * System.MathF.Cos(u2), b * System.MathF.Sin(u3), b * System.MathF.Cos(u3));
            }
        }
    }
}
