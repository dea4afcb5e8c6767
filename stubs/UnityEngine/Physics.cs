// Stand-in for the Unity engine (UnityEngine): plain physics. Bodies move by their velocity each
// frame; rays hit box colliders; contacts are not simulated, the host sends OnTriggerEnter and
// OnCollisionEnter. A plain replacement; not Unity's code.
using System;

namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool isKinematic;
        public Vector3 centerOfMass;
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
    }

    public class WheelCollider : Collider
    {
        public float radius = 0.5f;
        public float suspensionDistance = 0.3f;
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public Collider collider;
        public Transform transform => collider.transform;
    }

    public struct ContactPoint
    {
        public Vector3 point;
    }

    public class Collision
    {
        public Vector3 relativeVelocity;
        public ContactPoint[] contacts;
        public GameObject gameObject;
        public Transform transform => gameObject.transform;

        /// <summary>What the host sends with OnCollisionEnter: the other object, the relative velocity and one contact.</summary>
        public Collision(GameObject other, Vector3 relativeVelocity, Vector3 point)
        {
            gameObject = other;
            this.relativeVelocity = relativeVelocity;
            contacts = new[] { new ContactPoint { point = point } };
        }
    }

    public static class Physics
    {
        /// <summary>
        /// The nearest enabled box on an active object along the ray within maxDistance. A ray that
        /// starts inside a box does not hit it.
        /// </summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance)
        {
            hit = default;
            direction = direction.normalized;
            float best = maxDistance;
            foreach (var box in Object.FindObjectsOfType<BoxCollider>())
            {
                if (!box.enabled) continue;
                // An affine map keeps the ray's parameter, so the slab test runs in the box's own space.
                var o = box.transform.InverseTransformPoint(origin);
                var d = box.transform.InverseTransformPoint(origin + direction) - o;
                float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
                for (int axis = 0; axis < 3; axis++)
                {
                    float oa = Axis(o, axis), da = Axis(d, axis), min = Axis(box.center, axis) - Axis(box.size, axis) / 2, max = min + Axis(box.size, axis);
                    if (MathF.Abs(da) < 1e-9f)
                    {
                        if (oa < min || oa > max) { exit = -1; break; }
                        continue;
                    }
                    float t1 = (min - oa) / da, t2 = (max - oa) / da;
                    enter = MathF.Max(enter, MathF.Min(t1, t2));
                    exit = MathF.Min(exit, MathF.Max(t1, t2));
                }
                if (enter > 0 && enter <= exit && enter <= best)
                {
                    best = enter;
                    hit = new RaycastHit { point = origin + direction * enter, collider = box };
                }
            }
            return hit.collider != null;
        }

        static float Axis(Vector3 v, int axis) => axis == 0 ? v.x : axis == 1 ? v.y : v.z;
    }

    public static class LayerMask
    {
        // The project's layers, as its settings in Unity would name them.
        static readonly string[] layers = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "TrafficCar" };
        public static int NameToLayer(string layerName) => Array.IndexOf(layers, layerName);
    }
}
