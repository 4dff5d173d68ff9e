// Stand-in for the Unity engine, not the engine: the UI, event system, navigation and event members
// that src/ calls.
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text;
    }

    public class RawImage : Behaviour
    {
        public Texture texture;
    }

    /// <summary>
    /// Keeps value within minValue..maxValue.
    /// </summary>
    public class Slider : Behaviour
    {
        float current, max = 1;

        public float minValue;
        public float maxValue { get { return max; } set { max = value; this.value = current; } }
        public float value { get { return current; } set { current = Mathf.Clamp(value, minValue, max); } }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current;

        void Awake()
        {
            current = this;
        }

        /// <summary>
        /// Nothing is drawn, so the pointer is never over the UI.
        /// </summary>
        public bool IsPointerOverGameObject() { return false; }
    }
}

namespace UnityEngine.AI
{
    /// <summary>
    /// Walks straight toward its destination each frame while not stopped; there is no mesh.
    /// </summary>
    public class NavMeshAgent : Behaviour
    {
        bool stopped, hasDestination;
        Vector3 target;

        public float speed = 3.5f;

        public Vector3 destination
        {
            get { return hasDestination ? target : transform.position; }
            set
            {
                target = value;
                hasDestination = true;
            }
        }

        public void Stop() { stopped = true; }
        public void Resume() { stopped = false; }

        internal void Walk(float seconds)
        {
            Vector3 way = destination - transform.position;
            if (stopped || way.magnitude == 0)
                return;
            transform.position = way.magnitude <= speed * seconds ? destination : transform.position + way.normalized * speed * seconds;
        }
    }

    public class NavMeshObstacle : Behaviour
    {
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) { listeners.Add(call); }

        public void Invoke()
        {
            foreach (var call in listeners)
                call();
        }
    }
}
