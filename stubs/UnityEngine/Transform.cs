// Stand-in for the Unity engine (UnityEngine): vectors, transforms with parents and Unity's axes
// (x right, y up, z forward; Euler angles applied Z, then X, then Y), and the math helpers the
// scripts call. A plain replacement; not Unity's code.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 one => new Vector3(1, 1, 1);
        public static Vector3 up => new Vector3(0, 1, 0);
        public static Vector3 right => new Vector3(1, 0, 0);
        public static Vector3 forward => new Vector3(0, 0, 1);

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);
        public static Vector3 operator *(Vector3 a, float f) => new Vector3(a.x * f, a.y * f, a.z * f);
        public static Vector3 operator *(float f, Vector3 a) => a * f;
        public static Vector3 operator /(Vector3 a, float f) => new Vector3(a.x / f, a.y / f, a.z / f);

        public float magnitude => MathF.Sqrt(x * x + y * y + z * z);
        public Vector3 normalized => magnitude > 1e-6f ? this / magnitude : zero;
        public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Mathf.Clamp(t, 0, 1);
        public static Vector3 Cross(Vector3 a, Vector3 b) => new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
        public static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", x, y, z);
    }

    public struct Color
    {
        public float r, g, b, a;
        public static Color white => new Color { r = 1, g = 1, b = 1, a = 1 };
    }

    public static class Mathf
    {
        public static int CeilToInt(float f) => (int)MathF.Ceiling(f);
        public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
    }

    public static class Random
    {
        /// <summary>
        /// Seeded with 0, so every run draws the same sequence, unlike Unity, which seeds its
        /// generator differently on each run.
        /// </summary>
        internal static System.Random rng = new System.Random(0);
        /// <summary>An int from min to max - 1.</summary>
        public static int Range(int min, int max) => rng.Next(min, max);
        /// <summary>A float from min to max, both included.</summary>
        public static float Range(float min, float max) => min + (float)rng.NextDouble() * (max - min);
    }

    /// <summary>A rotation as its three axes (the columns of its matrix).</summary>
    struct Rotation
    {
        public Vector3 x, y, z;
        public static readonly Rotation identity = new Rotation { x = Vector3.right, y = Vector3.up, z = Vector3.forward };
        public Vector3 Apply(Vector3 v) => x * v.x + y * v.y + z * v.z;
        public Rotation Then(Rotation b) => new Rotation { x = Apply(b.x), y = Apply(b.y), z = Apply(b.z) };
        public Rotation Inverse => new Rotation { x = new Vector3(x.x, y.x, z.x), y = new Vector3(x.y, y.y, z.y), z = new Vector3(x.z, y.z, z.z) };

        public static Rotation FromEuler(Vector3 e)
        {
            float d = MathF.PI / 180, sx = MathF.Sin(e.x * d), cx = MathF.Cos(e.x * d), sy = MathF.Sin(e.y * d),
                cy = MathF.Cos(e.y * d), sz = MathF.Sin(e.z * d), cz = MathF.Cos(e.z * d);
            return new Rotation
            {
                x = new Vector3(cy * cz + sy * sx * sz, cx * sz, -sy * cz + cy * sx * sz),
                y = new Vector3(-cy * sz + sy * sx * cz, cx * cz, sy * sz + cy * sx * cz),
                z = new Vector3(sy * cx, -sx, cy * cx),
            };
        }

        public Vector3 ToEuler()
        {
            float ex = MathF.Asin(Mathf.Clamp(-z.y, -1, 1)), ey, ez = 0;
            if (MathF.Abs(z.y) < 0.9999f) { ey = MathF.Atan2(z.x, z.z); ez = MathF.Atan2(x.y, y.y); }
            else ey = MathF.Atan2(-x.z, x.x);
            return new Vector3(Degrees(ex), Degrees(ey), Degrees(ez));
        }

        static float Degrees(float radians) => (radians * 180 / MathF.PI % 360 + 360) % 360;
    }

    public class Transform : Component
    {
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        Rotation localRotation = Rotation.identity;
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;

        /// <summary>Setting it keeps the local position, rotation and scale.</summary>
        public Transform parent
        {
            get => parentTransform;
            // Unlike Unity, whose parent setter keeps the world position, rotation and scale, this
            // one leaves the local values as they are, so the object jumps to follow its new
            // parent.
            set
            {
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }

        public Transform root => parentTransform == null ? this : parentTransform.root;
        Rotation rotation => parentTransform == null ? localRotation : parentTransform.rotation.Then(localRotation);

        public Vector3 position
        {
            get => parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition);
            set => localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value);
        }

        public Vector3 eulerAngles
        {
            get => rotation.ToEuler();
            set => SetRotation(Rotation.FromEuler(value));
        }

        public Vector3 localEulerAngles
        {
            get => localRotation.ToEuler();
            set => localRotation = Rotation.FromEuler(value);
        }

        void SetRotation(Rotation world) =>
            localRotation = parentTransform == null ? world : parentTransform.rotation.Inverse.Then(world);

        public Vector3 forward => rotation.z;
        public Vector3 right => rotation.x;

        public Vector3 TransformPoint(Vector3 p)
        {
            var local = localPosition + localRotation.Apply(Vector3.Scale(localScale, p));
            return parentTransform == null ? local : parentTransform.TransformPoint(local);
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            var q = localRotation.Inverse.Apply((parentTransform == null ? p : parentTransform.InverseTransformPoint(p)) - localPosition);
            return new Vector3(q.x / localScale.x, q.y / localScale.y, q.z / localScale.z);
        }

        /// <summary>Moves along its own axes.</summary>
        public void Translate(float x, float y, float z) => position += rotation.Apply(new Vector3(x, y, z));

        /// <summary>Turns its forward axis to the target, keeping the world's up.</summary>
        public void LookAt(Transform target)
        {
            var f = (target.position - position).normalized;
            var r = Vector3.Cross(Vector3.up, f).normalized;
            SetRotation(new Rotation { x = r, y = Vector3.Cross(f, r), z = f });
        }
    }
}
