// Stand-in for the Unity engine, not the engine: objects, components and transforms as src/ uses
// them. Engine.cs runs their messages and frames.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        string ownName;
        internal bool destroyed;

        public virtual string name { get { return ownName; } set { ownName = value; } }

        /// <summary>
        /// A destroyed object compares equal to null.
        /// </summary>
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = (object)a == null || a.destroyed, bNull = (object)b == null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return o != null; }
        public override bool Equals(object other) { return ReferenceEquals(this, other); }
        public override int GetHashCode() { return base.GetHashCode(); }
        public override string ToString() { return name; }

        /// <summary>
        /// Copies a GameObject, or a component's GameObject, with its whole hierarchy into the world.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object { return Engine.Copy(original); }

        /// <summary>
        /// Destroys a GameObject with its children, or a component, at the end of the frame.
        /// </summary>
        public static void Destroy(Object obj) { Engine.Destroy(obj); }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        /// <summary>
        /// False for the root of a prefab, which stays outside the world with all below it.
        /// </summary>
        internal bool inWorld = true;
        bool active = true;

        public string tag = "Untagged";
        public int layer;

        public GameObject(string name)
        {
            this.name = name;
            components.Add(new Transform { gameObject = this });
            Engine.objects.Add(this);
        }

        public Transform transform { get { return (Transform)components[0]; } }
        public bool activeSelf { get { return active; } }

        internal bool InWorld { get { return !destroyed && (transform.parent == null ? inWorld : transform.parent.gameObject.InWorld); } }
        public bool activeInHierarchy { get { return active && (transform.parent == null ? inWorld && !destroyed : transform.parent.gameObject.activeInHierarchy); } }

        /// <summary>
        /// Sends OnDisable to the scripts that this hides, and Awake to those it shows for the first time.
        /// </summary>
        public void SetActive(bool value)
        {
            if (value == active)
                return;
            var wasActive = Engine.Hierarchy(this).Where(c => c.gameObject.activeInHierarchy).ToList();
            active = value;
            if (value)
                Engine.Wake(this);
            else
                foreach (var script in wasActive.OfType<Behaviour>().Where(b => b.enabled))
                    Engine.Send(script, "OnDisable");
        }

        public T GetComponent<T>()
        {
            foreach (var component in components)
                if (component is T found && !component.destroyed)
                    return found;
            return default(T);
        }

        public T AddComponent<T>() where T : Component
        {
            var component = (T)Activator.CreateInstance(typeof(T), true);
            Engine.Attach(component, this);
            Engine.Serialize(component);
            Engine.Wake(this);
            return component;
        }

        /// <summary>
        /// The active objects in the world that carry the tag.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return Engine.objects.Where(o => o.tag == tag && o.activeInHierarchy).ToArray();
        }

        /// <summary>
        /// The first active object in the world of that name, or null.
        /// </summary>
        public static GameObject Find(string name)
        {
            return Engine.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
        }
    }

    public class Component : Object
    {
        internal bool awoken, started;

        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public string tag { get { return gameObject.tag; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;

        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (isEnabled && !value && awoken && gameObject.activeInHierarchy)
                {
                    isEnabled = false;
                    Engine.Send(this, "OnDisable");
                }
                isEnabled = value;
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public static void print(object message) { Debug.Log(message); }
    }

    public enum Space { World, Self }

    /// <summary>
    /// Holds the world position and rotation; children move and turn with it.
    /// </summary>
    public class Transform : Component
    {
        Vector3 worldPosition;
        Quaternion worldRotation = Quaternion.identity;
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 position
        {
            get { return worldPosition; }
            set
            {
                Vector3 move = value - worldPosition;
                worldPosition = value;
                foreach (var child in children)
                    child.position += move;
            }
        }

        public Quaternion rotation
        {
            get { return worldRotation; }
            set
            {
                Quaternion turn = value * Quaternion.Inverse(worldRotation);
                worldRotation = value;
                foreach (var child in children)
                {
                    child.position = worldPosition + turn * (child.position - worldPosition);
                    child.rotation = turn * child.rotation;
                }
            }
        }

        /// <summary>
        /// Setting it keeps the world position and rotation.
        /// </summary>
        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                if (parentTransform != null)
                    parentTransform.children.Remove(this);
                parentTransform = value;
                if (value != null)
                    value.children.Add(this);
            }
        }

        public Vector3 forward { get { return worldRotation * Vector3.forward; } }
        public Vector3 right { get { return worldRotation * Vector3.right; } }
        public Vector3 up { get { return worldRotation * Vector3.up; } }

        public void Rotate(Vector3 eulers, Space relativeTo)
        {
            Quaternion turn = Quaternion.Euler(eulers.x, eulers.y, eulers.z);
            rotation = relativeTo == Space.World ? turn * worldRotation : worldRotation * turn;
        }

        public void LookAt(Vector3 worldPoint) { rotation = Quaternion.LookRotation(worldPoint - worldPosition); }

        public Vector3 TransformDirection(Vector3 direction) { return worldRotation * direction; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public RequireComponent(Type type) { }
    }
}
