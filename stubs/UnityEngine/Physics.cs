// Stand-in for the Unity engine (UnityEngine.Physics, Ray, RaycastHit, Collider, BoxCollider,
// LayerMask): rays cast against the boxes of the enabled BoxColliders on active objects.
using System;
using UnityStandIn;

namespace UnityEngine
{
    public struct Ray
    {
        public Vector3 origin;
        public Vector3 direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            float m = Vector3.Distance(direction, Vector3.zero);
            this.origin = origin;
            this.direction = m > 0f ? new Vector3(direction.x / m, direction.y / m, direction.z / m) : direction;
        }
    }

    public struct RaycastHit
    {
        public Transform transform { get; internal set; }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
    }

    // The box is centred on the object's position and scaled by its world scale.
    public class BoxCollider : Collider
    {
        public Vector3 size { get; set; } = Vector3.one;
    }

    public struct LayerMask
    {
        // Unity's built-in layers, then the game's own.
        static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "",
            "Map", "City", "Build", "BuildUI", "servermap" };

        public int value { get; set; }

        public static implicit operator int(LayerMask mask) { return mask.value; }
        public static implicit operator LayerMask(int intVal) { return new LayerMask { value = intVal }; }

        public static int NameToLayer(string layerName)
        {
            return string.IsNullOrEmpty(layerName) ? -1 : Array.IndexOf(names, layerName);
        }
    }

    public static class Physics
    {
        // The nearest box hit within maxDistance on a layer in layerMask.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default(RaycastHit);
            float best = maxDistance;
            foreach (GameObject go in Host.SceneObjects())
            {
                BoxCollider box = go.GetComponent<BoxCollider>();
                if (box == null || !box.enabled || !go.activeInHierarchy || (layerMask & (1 << go.layer)) == 0) continue;
                Vector3 c = go.transform.position, s = go.transform.lossyScale;
                float near = 0f, far = best;
                if (Slab(ray.origin.x, ray.direction.x, c.x, box.size.x * s.x, ref near, ref far)
                    && Slab(ray.origin.y, ray.direction.y, c.y, box.size.y * s.y, ref near, ref far)
                    && Slab(ray.origin.z, ray.direction.z, c.z, box.size.z * s.z, ref near, ref far))
                {
                    best = near;
                    hitInfo.transform = go.transform;
                }
            }
            return hitInfo.transform != null;
        }

        // Narrows [near, far] to where the ray is between the box's two faces on one axis.
        static bool Slab(float o, float d, float centre, float size, ref float near, ref float far)
        {
            float half = Math.Abs(size) / 2f;
            if (d == 0f) return o >= centre - half && o <= centre + half;
            float t1 = (centre - half - o) / d, t2 = (centre + half - o) / d;
            near = Math.Max(near, Math.Min(t1, t2));
            far = Math.Min(far, Math.Max(t1, t2));
            return near <= far;
        }
    }
}
