// Stand-in for Unity's Camera, Screen, rays, colliders and raycasts: boxes only, no physics simulation.
using System;

namespace UnityEngine
{
    public static class Screen
    {
        /// <summary>
        /// Fixed at 800 by 600 here; Unity reports the real screen size.
        /// </summary>
        public static int width { get { return 800; } }
        public static int height { get { return 600; } }
    }

    public class Camera : Behaviour
    {
        /// <summary>
        /// True by default here; a new Unity camera starts as perspective.
        /// </summary>
        public bool orthographic = true;
        public float orthographicSize = 5;
        public float nearClipPlane = 0.3f;

        public static Camera main
        {
            get { return Array.Find(FindObjectsOfType<Camera>(), c => c.enabled && c.gameObject.tag == "MainCamera"); }
        }

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            float h = orthographicSize, w = h * Screen.width / Screen.height;
            // The mapping is always orthographic, even when orthographic is false, unlike Unity's
            // perspective projection.
            return transform.position + transform.rotation * new Vector3((p.x / Screen.width * 2 - 1) * w, (p.y / Screen.height * 2 - 1) * h, p.z);
        }

        public Ray ScreenPointToRay(Vector3 p)
        {
            return new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, nearClipPlane)), transform.forward);
        }
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public float distance;
        public Collider collider;
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        /// <summary>
        /// Only BoxCollider overrides this, so other collider types are never hit, unlike in Unity.
        /// </summary>
        internal virtual bool Hit(Ray ray, out float distance) { distance = 0; return false; }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;

        internal override bool Hit(Ray ray, out float distance)
        {
            Vector3 o = transform.InverseTransformPoint(ray.origin);
            Vector3 d = Vector3.Divide(transform.InverseTransformDirection(ray.direction), transform.lossyScale);
            float near = float.MinValue, far = float.MaxValue;
            float[] oa = { o.x, o.y, o.z }, da = { d.x, d.y, d.z };
            float[] lo = { center.x - size.x / 2, center.y - size.y / 2, center.z - size.z / 2 };
            float[] hi = { center.x + size.x / 2, center.y + size.y / 2, center.z + size.z / 2 };
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(da[i]) < 1e-9f)
                {
                    if (oa[i] < lo[i] || oa[i] > hi[i]) { distance = 0; return false; }
                    continue;
                }
                float a = (lo[i] - oa[i]) / da[i], b = (hi[i] - oa[i]) / da[i];
                near = Math.Max(near, Math.Min(a, b));
                far = Math.Min(far, Math.Max(a, b));
            }
            distance = Math.Max(near, 0);
            return near <= far && far >= 0;
        }
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);

        public static bool Raycast(Ray ray, out RaycastHit hit)
        {
            hit = new RaycastHit { distance = float.MaxValue };
            foreach (var c in Object.FindObjectsOfType<Collider>())
                if (c.enabled && c.Hit(ray, out float d) && d < hit.distance)
                    hit = new RaycastHit { point = ray.origin + ray.direction * d, distance = d, collider = c };
            return hit.collider != null;
        }
    }
}
