// Plain stand-in for the Unity engine (no rendering, no audio): GameObject, a named, tagged holder of
// components with its own active flag; activation sends Awake/OnEnable/OnDisable as Unity does.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Stands in for Unity's GameObject: constructors register each object with Engine, Attach
    /// wires components in without messages, and AddComponent first adds any missing
    /// RequireComponent types, then hands the new component to Engine.SyncComponent when the object
    /// is active. Lookups skip destroyed components, and the Find methods walk Engine.LiveObjects
    /// for active objects. PrimitiveType lacks Unity's Capsule and Cylinder members, so those
    /// primitives cannot be made here.
    /// </summary>
    public enum PrimitiveType
    {
        Sphere = 0,
        Cube = 3,
        Plane = 4,
        Quad = 5,
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>(4);
        internal Transform m_Transform;
        internal bool m_ActiveSelf = true;
        internal bool m_ActiveInHierarchy;
        internal bool m_Destroying;
        internal bool m_KeepOnLoad;
        private string m_Name;
        private string m_Tag = "Untagged";
        private int m_Layer;

        /// <summary>A new active root object with a Transform, tag "Untagged", layer 0.</summary>
        public GameObject(string name)
        {
            m_Name = name ?? "";
            Engine.RegisterObject(this);
            Attach(new Transform());
            m_ActiveInHierarchy = true;
        }

        /// <summary>For Instantiate: no Transform yet, not active in hierarchy until the clone is complete.</summary>
        internal GameObject(string name, string tag, int layer, bool activeSelf)
        {
            m_Name = name;
            m_Tag = tag;
            m_Layer = layer;
            m_ActiveSelf = activeSelf;
            Engine.RegisterObject(this);
        }

        /// <summary>Adds a component without sending any message.</summary>
        internal void Attach(Component c)
        {
            c.m_GameObject = this;
            if (c is Transform)
            {
                m_Transform = (Transform)c;
            }
            m_Components.Add(c);
            Engine.RegisterComponent(c);
        }

        public override string name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        public string tag
        {
            get { return m_Tag; }
            // Any string is accepted as a tag in this stub, and null becomes "Untagged"; Unity
            // throws when the tag is not defined in the project's tag list.
            set { m_Tag = value ?? "Untagged"; }
        }

        public int layer
        {
            get { return m_Layer; }
            set { m_Layer = value; }
        }

        public Transform transform
        {
            get { return m_Transform; }
        }

        public bool activeSelf
        {
            get { return m_ActiveSelf; }
        }

        public bool activeInHierarchy
        {
            get { return m_ActiveInHierarchy; }
        }

        public void SetActive(bool value)
        {
            if (m_Destroyed || m_ActiveSelf == value)
            {
                return;
            }
            m_ActiveSelf = value;
            Engine.RefreshActive(this);
        }

        // ---- Unity 4 shortcuts ----

        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public Collider collider { get { return GetComponent<Collider>(); } }

        // ---- Components ----

        /// <summary>Adds a component (required components first); on an active object Awake then OnEnable run at once.</summary>
        public Component AddComponent(Type componentType)
        {
            if (componentType == null || !typeof(Component).IsAssignableFrom(componentType))
            {
                throw new ArgumentException("AddComponent: " + componentType + " is not a Component type");
            }
            if (componentType.IsAbstract)
            {
                throw new ArgumentException("AddComponent: cannot add the abstract type " + componentType.Name);
            }
            if (m_Destroyed)
            {
                throw new InvalidOperationException("AddComponent on the destroyed GameObject '" + m_Name + "'");
            }
            if (componentType == typeof(Transform))
            {
                return m_Transform;
            }
            foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                Type required = req.m_Type0;
                if (required != null && !required.IsAbstract && GetComponent(required) == null)
                {
                    AddComponent(required);
                }
            }
            Component c = (Component)Activator.CreateInstance(componentType, true);
            Attach(c);
            if (m_ActiveInHierarchy)
            {
                Engine.SyncComponent(c);
            }
            return c;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_Components)
            {
                if (!c.m_Destroyed && type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in m_Components)
            {
                if (!c.m_Destroyed && c is T)
                {
                    return (T)(object)c;
                }
            }
            return default(T);
        }

        public T[] GetComponents<T>()
        {
            List<T> found = new List<T>();
            CollectOwn(found);
            return found.ToArray();
        }

        private void CollectOwn<T>(List<T> found)
        {
            foreach (Component c in m_Components)
            {
                if (!c.m_Destroyed && c is T)
                {
                    found.Add((T)(object)c);
                }
            }
        }

        private void CollectInChildren<T>(List<T> found, bool includeInactive)
        {
            if (includeInactive || m_ActiveInHierarchy)
            {
                CollectOwn(found);
            }
            foreach (Transform child in m_Transform.m_Children)
            {
                if (!child.m_GameObject.m_Destroyed)
                {
                    child.m_GameObject.CollectInChildren(found, includeInactive);
                }
            }
        }

        /// <summary>This object's and its descendants' components of type T (active objects only unless includeInactive).</summary>
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> found = new List<T>();
            CollectInChildren(found, includeInactive);
            return found.ToArray();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            if (includeInactive || m_ActiveInHierarchy)
            {
                T own = GetComponent<T>();
                if (own != null)
                {
                    return own;
                }
            }
            foreach (Transform child in m_Transform.m_Children)
            {
                if (child.m_GameObject.m_Destroyed)
                {
                    continue;
                }
                T found = child.m_GameObject.GetComponentInChildren<T>(includeInactive);
                if (found != null)
                {
                    return found;
                }
            }
            return default(T);
        }

        /// <summary>The first component of type T on this object or a descendant (active objects only).</summary>
        public T GetComponentInChildren<T>()
        {
            return GetComponentInChildren<T>(false);
        }

        // ---- Find ----

        /// <summary>The first active object with that name, in creation order ("a/b" looks for child b of root a).</summary>
        public static GameObject Find(string name)
        {
            if (name == null)
            {
                return null;
            }
            int slash = name.IndexOf('/');
            if (slash >= 0)
            {
                string path = name.TrimStart('/');
                slash = path.IndexOf('/');
                string rootName = slash < 0 ? path : path.Substring(0, slash);
                foreach (GameObject go in Engine.LiveObjects())
                {
                    if (go.m_ActiveInHierarchy && go.m_Name == rootName && ReferenceEquals(go.m_Transform.m_Parent, null))
                    {
                        if (slash < 0)
                        {
                            return go;
                        }
                        Transform t = go.m_Transform.Find(path.Substring(slash + 1));
                        if (!ReferenceEquals(t, null) && t.m_GameObject.m_ActiveInHierarchy)
                        {
                            return t.m_GameObject;
                        }
                    }
                }
                return null;
            }
            foreach (GameObject go in Engine.LiveObjects())
            {
                if (go.m_ActiveInHierarchy && go.m_Name == name)
                {
                    return go;
                }
            }
            return null;
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            // An unknown tag just gives null here (and an empty array in FindGameObjectsWithTag),
            // whereas Unity throws for a tag that is not defined.
            foreach (GameObject go in Engine.LiveObjects())
            {
                if (go.m_ActiveInHierarchy && go.m_Tag == tag)
                {
                    return go;
                }
            }
            return null;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            List<GameObject> found = new List<GameObject>();
            foreach (GameObject go in Engine.LiveObjects())
            {
                if (go.m_ActiveInHierarchy && go.m_Tag == tag)
                {
                    found.Add(go);
                }
            }
            return found.ToArray();
        }

        /// <summary>
        /// A primitive with a MeshFilter, a MeshRenderer (new Material "Default-Material") and a collider:
        /// Sphere: SphereCollider radius 0.5; Cube: BoxCollider size 1; others: a BoxCollider of the shape's size.
        /// </summary>
        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            GameObject go = new GameObject(type.ToString());
            MeshFilter filter = go.AddComponent<MeshFilter>();
            filter.mesh.name = type.ToString();
            MeshRenderer renderer = go.AddComponent<MeshRenderer>();
            renderer.sharedMaterial = new Material("Default-Material");
            switch (type)
            {
                case PrimitiveType.Sphere:
                    go.AddComponent<SphereCollider>().radius = 0.5f;
                    break;
                case PrimitiveType.Cube:
                    go.AddComponent<BoxCollider>().size = Vector3.one;
                    break;
                // Plane and Quad get a BoxCollider with one flat axis in this stub; Unity gives
                // these primitives a MeshCollider.
                case PrimitiveType.Plane:
                    go.AddComponent<BoxCollider>().size = new Vector3(10f, 0f, 10f);
                    break;
                case PrimitiveType.Quad:
                    go.AddComponent<BoxCollider>().size = new Vector3(1f, 1f, 0f);
                    break;
            }
            return go;
        }
    }
}
