// Plain stand-in for the Unity engine (no rendering, no audio): Component (a part of a GameObject, with
// the Unity 4 shortcut properties) and Behaviour (a component with an enabled flag).
using System;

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

        public bool CompareTag(string tag)
        {
            return m_GameObject.tag == tag;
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
        public Light light { get { return GetComponent<Light>(); } }
        public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }

        // ---- Components of the same GameObject ----

        public Component GetComponent(Type type)
        {
            return m_GameObject.GetComponent(type);
        }

        public T GetComponent<T>()
        {
            return m_GameObject.GetComponent<T>();
        }

        public Component GetComponent(string type)
        {
            return m_GameObject.GetComponent(type);
        }

        public Component[] GetComponents(Type type)
        {
            return m_GameObject.GetComponents(type);
        }

        public T[] GetComponents<T>()
        {
            return m_GameObject.GetComponents<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return m_GameObject.GetComponentInChildren<T>();
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            return m_GameObject.GetComponentInChildren<T>(includeInactive);
        }

        public Component GetComponentInChildren(Type type)
        {
            return m_GameObject.GetComponentInChildren(type);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return m_GameObject.GetComponentsInChildren<T>();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return m_GameObject.GetComponentsInChildren<T>(includeInactive);
        }

        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
        {
            return m_GameObject.GetComponentsInChildren(type, includeInactive);
        }

        public T GetComponentInParent<T>()
        {
            return m_GameObject.GetComponentInParent<T>();
        }

        public Component GetComponentInParent(Type type)
        {
            return m_GameObject.GetComponentInParent(type);
        }

        public T[] GetComponentsInParent<T>(bool includeInactive = false)
        {
            return m_GameObject.GetComponentsInParent<T>(includeInactive);
        }

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            m_GameObject.SendMessage(methodName, value, options);
        }

        public void SendMessage(string methodName, SendMessageOptions options)
        {
            m_GameObject.SendMessage(methodName, null, options);
        }

        public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            m_GameObject.BroadcastMessage(methodName, value, options);
        }

        public void BroadcastMessage(string methodName, SendMessageOptions options)
        {
            m_GameObject.BroadcastMessage(methodName, null, options);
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

        public bool isActiveAndEnabled
        {
            get { return m_Enabled && !ReferenceEquals(m_GameObject, null) && m_GameObject.m_ActiveInHierarchy && !m_Destroyed; }
        }

        internal override void ResetCloneState()
        {
            base.ResetCloneState();
            m_EnableSent = false;
        }
    }
}
