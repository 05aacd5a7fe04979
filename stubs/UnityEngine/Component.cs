// Plain stand-in for the Unity engine (no rendering, no audio): Component (a part of a GameObject, with
// the Unity 4 shortcut properties) and Behaviour (a component with an enabled flag).
namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject m_GameObject;
        internal long m_Seq;
        internal bool m_AwakeCalled;
        internal bool m_Destroying;

        public GameObject gameObject
        {
            get { return m_GameObject; }
        }

        public Transform transform
        {
            get { return ReferenceEquals(m_GameObject, null) ? null : m_GameObject.m_Transform; }
        }

        public string tag
        {
            get { return m_GameObject.tag; }
            set { m_GameObject.tag = value; }
        }

        public override string name
        {
            get { return ReferenceEquals(m_GameObject, null) ? base.name : m_GameObject.name; }
            set
            {
                if (ReferenceEquals(m_GameObject, null))
                {
                    base.name = value;
                }
                else
                {
                    m_GameObject.name = value;
                }
            }
        }

        /// <summary>Resets the engine's link state of a copy made by Instantiate.</summary>
        internal virtual void ResetCloneState()
        {
            m_GameObject = null;
            m_Seq = 0;
            m_AwakeCalled = false;
            m_Destroying = false;
        }

        // ---- Unity 4 shortcuts ----

        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public Collider collider { get { return GetComponent<Collider>(); } }
        public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
        public Camera camera { get { return GetComponent<Camera>(); } }
        public AudioSource audio { get { return GetComponent<AudioSource>(); } }

        // ---- Components of the same GameObject ----

        public T GetComponent<T>()
        {
            return m_GameObject.GetComponent<T>();
        }
    }

    /// <summary>
    /// A component that can be enabled and disabled. The flag is kept apart from the object's active
    /// state: it stays as set when the object is deactivated. OnEnable/OnDisable follow "enabled and
    /// active in hierarchy".
    /// </summary>
    public class Behaviour : Component
    {
        internal bool m_Enabled = true;
        internal bool m_EnableSent;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value)
                {
                    return;
                }
                m_Enabled = value;
                if (!ReferenceEquals(m_GameObject, null) && !m_Destroyed)
                {
                    Engine.SyncComponent(this);
                }
            }
        }

        internal override void ResetCloneState()
        {
            base.ResetCloneState();
            m_EnableSent = false;
        }
    }
}
