// Stand-in for the Unity engine: colliders, rays and a camera, without any simulation.
using System;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// A box of the given size around its transform's position.
    /// </summary>
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public Vector3 size { get; set; } = Vector3.one;
    }

    /// <summary>
    /// A box of the given size around its transform's position in the x-y plane.
    /// </summary>
    public class Collider2D : Behaviour
    {
        public Vector2 size { get; set; } = new Vector2(1f, 1f);
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
    }

    public static class Physics
    {
        /// <summary>
        /// The nearest enabled collider of an active object along the ray; a box that holds the
        /// origin is not hit.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default;
            float best = float.PositiveInfinity;
            foreach (Collider c in EngineHost.FindComponents<Collider>().Where(c => c.enabled))
            {
                Vector3 centre = c.transform.position;
                float t = Entry(new[] { ray.origin.x, ray.origin.y, ray.origin.z }, new[] { ray.direction.x, ray.direction.y, ray.direction.z },
                    new[] { centre.x, centre.y, centre.z }, new[] { c.size.x / 2f, c.size.y / 2f, c.size.z / 2f });
                if (t > 0f && t <= maxDistance && t < best)
                {
                    best = t;
                    hitInfo = new RaycastHit { collider = c };
                }
            }
            return hitInfo.collider != null;
        }

        /// <summary>
        /// Distance along the ray to where it enters the box, 0 when it starts inside, -1 on a miss.
        /// </summary>
        internal static float Entry(float[] origin, float[] dir, float[] centre, float[] half)
        {
            float near = 0f, far = float.PositiveInfinity;
            for (int i = 0; i < origin.Length; i++)
            {
                float lo = centre[i] - half[i] - origin[i], hi = centre[i] + half[i] - origin[i];
                if (Math.Abs(dir[i]) < 1e-7f)
                {
                    if (lo > 0f || hi < 0f)
                    {
                        return -1f;
                    }
                    continue;
                }
                float t1 = lo / dir[i], t2 = hi / dir[i];
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
            }
            return near <= far ? near : -1f;
        }
    }

    public static class Physics2D
    {
        /// <summary>
        /// The nearest enabled collider that a 3D ray crosses, each box lying in the x-y plane at
        /// its transform's depth.
        /// </summary>
        public static RaycastHit2D GetRayIntersection(Ray ray)
        {
            RaycastHit2D hit = default;
            float best = float.PositiveInfinity;
            foreach (Collider2D c in EngineHost.FindComponents<Collider2D>().Where(c => c.enabled))
            {
                Vector3 centre = c.transform.position;
                float t = Physics.Entry(new[] { ray.origin.x, ray.origin.y, ray.origin.z }, new[] { ray.direction.x, ray.direction.y, ray.direction.z },
                    new[] { centre.x, centre.y, centre.z }, new[] { c.size.x / 2f, c.size.y / 2f, 0f });
                if (t >= 0f && t < best)
                {
                    best = t;
                    hit = new RaycastHit2D { collider = c };
                }
            }
            return hit;
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 linearVelocity { get; set; }
    }

    [Flags]
    public enum RigidbodyConstraints2D
    {
        None = 0,
        FreezePositionX = 1,
        FreezePositionY = 2,
        FreezeRotation = 4,
        FreezeAll = 7
    }

    public class Rigidbody2D : Component
    {
        public Vector2 linearVelocity { get; set; }
        public RigidbodyConstraints2D constraints { get; set; }
    }

    /// <summary>
    /// One perspective projection of the Screen from the camera's transform.
    /// </summary>
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;

        /// <summary>
        /// The first enabled camera tagged MainCamera.
        /// </summary>
        public static Camera main => EngineHost.FindComponents<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera"));

        private float TanHalf => (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2f);
        private float Aspect => (float)Screen.width / Screen.height;

        public Ray ScreenPointToRay(Vector3 pos)
        {
            float nx = pos.x / Screen.width * 2f - 1f, ny = pos.y / Screen.height * 2f - 1f;
            Vector3 dir = transform.rotation * new Vector3(nx * TanHalf * Aspect, ny * TanHalf, 1f).normalized;
            return new Ray(transform.position + dir * nearClipPlane, dir);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            return new Vector3(
                (local.x / (local.z * TanHalf * Aspect) + 1f) / 2f * Screen.width,
                (local.y / (local.z * TanHalf) + 1f) / 2f * Screen.height,
                local.z);
        }
    }
}
