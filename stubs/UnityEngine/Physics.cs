// Stand-in for the Unity engine, not the engine: camera rays, box colliders, triggers, rigidbodies and
// the plain holders for art and sound. Boxes are world axis-aligned; nothing is drawn or heard.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct Ray
    {
        public Vector3 origin, direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }
    }

    public struct RaycastHit
    {
        public Vector3 point, normal;
        public Transform transform;
    }

    public class Collider : Component
    {
        public bool isTrigger;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;

        /// <summary>
        /// The size is used as given, with no transform scale; Unity's BoxCollider scales with its
        /// transform.
        /// </summary>
        internal Vector3 min { get { return transform.position + center - size / 2; } }
        internal Vector3 max { get { return transform.position + center + size / 2; } }
    }

    public enum RigidbodyConstraints { None, FreezeRotation }

    public class Rigidbody : Component
    {
        public float mass = 1;
        /// <summary>
        /// Step never reads useGravity or constraints, so no gravity is applied here, while Unity
        /// pulls a body with useGravity set by Physics.gravity.
        /// </summary>
        public bool useGravity = true;
        public RigidbodyConstraints constraints;
        internal Vector3 velocity, force;

        public Vector3 position { get { return transform.position; } set { transform.position = value; } }

        public void MovePosition(Vector3 target) { transform.position = target; }

        public void AddForce(Vector3 added) { force += added; }
    }

    public static class Physics
    {
        internal static readonly HashSet<Tuple<Collider, Collider>> overlaps = new HashSet<Tuple<Collider, Collider>>();

        /// <summary>
        /// The nearest active collider in the world that the ray meets, skipping layer 2 (Ignore Raycast).
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hit)
        {
            hit = new RaycastHit();
            float nearest = float.MaxValue;
            foreach (var box in Engine.World.Where(o => o.activeInHierarchy && o.layer != 2).SelectMany(o => o.components.OfType<BoxCollider>()))
            {
                float enter = 0, exit = float.MaxValue;
                int axis = -1;
                Vector3 min = box.min, max = box.max;
                for (int i = 0; i < 3 && enter <= exit; i++)
                {
                    float o = Get(ray.origin, i), d = Get(ray.direction, i), low = Get(min, i), high = Get(max, i);
                    if (Math.Abs(d) < 1e-9f)
                    {
                        if (o < low || o > high)
                            exit = -1;
                        continue;
                    }
                    float t1 = (low - o) / d, t2 = (high - o) / d;
                    if (Math.Min(t1, t2) > enter)
                    {
                        enter = Math.Min(t1, t2);
                        axis = i;
                    }
                    exit = Math.Min(exit, Math.Max(t1, t2));
                }
                if (axis < 0 || enter > exit || enter >= nearest)
                    continue;
                nearest = enter;
                hit.point = ray.origin + ray.direction * enter;
                float side = Get(ray.direction, axis) > 0 ? -1 : 1;
                hit.normal = axis == 0 ? new Vector3(side, 0, 0) : axis == 1 ? new Vector3(0, side, 0) : new Vector3(0, 0, side);
                hit.transform = box.transform;
            }
            return hit.transform != null;
        }

        static float Get(Vector3 v, int axis) { return axis == 0 ? v.x : axis == 1 ? v.y : v.z; }

        /// <summary>
        /// Moves the bodies by their forces, then sends OnTriggerEnter and OnTriggerExit to both sides of
        /// each trigger that starts or stops overlapping another collider.
        /// </summary>
        internal static void Step(float seconds, List<Collider> colliders, List<Rigidbody> bodies)
        {
            // Bodies only drift by their forces and pass through one another; in Unity, solid
            // colliders block each other.
            foreach (var body in bodies)
            {
                body.velocity += body.force / body.mass * seconds;
                body.force = Vector3.zero;
                body.position += body.velocity * seconds;
            }
            var boxes = colliders.OfType<BoxCollider>().ToList();
            var now = new HashSet<Tuple<Collider, Collider>>();
            // A pair counts whenever one box is a trigger, with no Rigidbody needed; Unity sends
            // trigger messages only when at least one side has a Rigidbody.
            for (int i = 0; i < boxes.Count; i++)
                for (int j = i + 1; j < boxes.Count; j++)
                    if ((boxes[i].isTrigger || boxes[j].isTrigger) && Overlap(boxes[i], boxes[j]))
                        now.Add(Tuple.Create<Collider, Collider>(boxes[i], boxes[j]));
            foreach (var pair in now.Where(p => !overlaps.Contains(p)).ToList())
                Tell(pair, "OnTriggerEnter");
            foreach (var pair in overlaps.Where(p => !now.Contains(p) && colliders.Contains(p.Item1) && colliders.Contains(p.Item2)).ToList())
                Tell(pair, "OnTriggerExit");
            overlaps.Clear();
            overlaps.UnionWith(now);
        }

        static bool Overlap(BoxCollider a, BoxCollider b)
        {
            Vector3 aMin = a.min, aMax = a.max, bMin = b.min, bMax = b.max;
            return aMin.x < bMax.x && bMin.x < aMax.x && aMin.y < bMax.y && bMin.y < aMax.y && aMin.z < bMax.z && bMin.z < aMax.z;
        }

        static void Tell(Tuple<Collider, Collider> pair, string message)
        {
            foreach (var script in pair.Item1.gameObject.components.OfType<MonoBehaviour>().ToList())
                Engine.Send(script, message, pair.Item2);
            foreach (var script in pair.Item2.gameObject.components.OfType<MonoBehaviour>().ToList())
                Engine.Send(script, message, pair.Item1);
        }
    }

    /// <summary>
    /// A perspective camera on a screen of Screen.width by Screen.height pixels.
    /// </summary>
    public class Camera : Behaviour
    {
        public float fieldOfView = 60;

        /// <summary>
        /// The enabled camera tagged MainCamera.
        /// </summary>
        public static Camera main
        {
            get { return Engine.World.Where(o => o.tag == "MainCamera" && o.activeInHierarchy).Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled); }
        }

        float Slope { get { return (float)Math.Tan(fieldOfView * Math.PI / 360); } }

        public Ray ScreenPointToRay(Vector3 screenPoint)
        {
            float x = (2 * screenPoint.x / Screen.width - 1) * Slope * Screen.width / Screen.height;
            float y = (2 * screenPoint.y / Screen.height - 1) * Slope;
            return new Ray(transform.position, transform.rotation * new Vector3(x, y, 1));
        }

        public Vector3 WorldToScreenPoint(Vector3 point)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (point - transform.position);
            float x = local.x / local.z / (Slope * Screen.width / Screen.height), y = local.y / local.z / Slope;
            return new Vector3((x + 1) * Screen.width / 2, (y + 1) * Screen.height / 2, local.z);
        }
    }

    public class Renderer : Component
    {
        /// <summary>
        /// This is a plain field that gives back the assigned Material itself, while Unity's
        /// Renderer.material returns a copy made for that renderer.
        /// </summary>
        public Material material;
        public bool enabled = true;
    }

    public class MeshRenderer : Renderer
    {
    }

    public class Material : Object
    {
    }

    public class Texture : Object
    {
    }

    public class Texture2D : Texture
    {
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;

        public void Play() { }
    }

    public class Light : Behaviour
    {
        public float intensity = 1;
    }
}
