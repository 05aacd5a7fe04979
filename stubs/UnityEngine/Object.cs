// Plain stand-in for the Unity engine (no rendering, no audio): UnityEngine.Object, the base of every
// engine object. Destroyed objects compare equal to null ("fake null"), as in Unity.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        private static int nextInstanceId;

        internal int m_InstanceId;
        internal bool m_Destroyed;
        private string m_Name;

        public Object()
        {
            m_InstanceId = ++nextInstanceId;
            m_Name = "";
        }

        /// <summary>
        /// The name stays readable and writable after the object is destroyed, whereas Unity throws
        /// a MissingReferenceException when a destroyed object is used this way.
        /// </summary>
        public virtual string name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        /// <summary>
        /// Reference equality only, so a destroyed object does not Equals null in this stub,
        /// whereas Unity's Equals applies the same destroyed-equals-null rule as the == operator.
        /// </summary>
        public override bool Equals(object other)
        {
            return ReferenceEquals(this, other);
        }

        public override int GetHashCode()
        {
            return m_InstanceId;
        }

        internal static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.m_Destroyed;
        }

        public static bool operator ==(Object x, Object y)
        {
            bool xNull = IsNull(x);
            bool yNull = IsNull(y);
            if (xNull || yNull)
            {
                return xNull && yNull;
            }
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y)
        {
            return !(x == y);
        }

        public static implicit operator bool(Object exists)
        {
            return !IsNull(exists);
        }

        /// <summary>A field-by-field copy with a new identity (engine link state is reset by the caller).</summary>
        internal Object CloneRaw()
        {
            // MemberwiseClone carries over every field, private and non-serialized ones included,
            // while Unity's Instantiate copies a script's state through serialization, so fields
            // Unity does not serialize are not copied there.
            Object copy = (Object)MemberwiseClone();
            copy.m_InstanceId = ++nextInstanceId;
            copy.m_Destroyed = false;
            return copy;
        }

        // ---- Instantiate ----

        public static GameObject Instantiate(GameObject original)
        {
            return Cloner.Instantiate(original);
        }

        // ---- Destroy ----

        /// <summary>Destroys the object at the end of the frame (a GameObject with its whole hierarchy).</summary>
        public static void Destroy(Object obj)
        {
            Engine.DestroyLater(obj);
        }

        public static void DestroyImmediate(Object obj)
        {
            Engine.DestroyNow(obj);
        }

        /// <summary>Keeps the root GameObject of target across scene loads.</summary>
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject;
            if (ReferenceEquals(go, null))
            {
                Component c = target as Component;
                go = ReferenceEquals(c, null) ? null : c.m_GameObject;
            }
            if (IsNull(go))
            {
                return;
            }
            go.transform.root.gameObject.m_KeepOnLoad = true;
        }

        // ---- Find ----

        /// <summary>The first object of that type (a component on an active GameObject), in creation order.</summary>
        public static Object FindObjectOfType(Type type)
        {
            foreach (Object o in Engine.FindObjects(type))
            {
                return o;
            }
            return null;
        }
    }

    /// <summary>Instantiate: a deep copy of a whole hierarchy, with references inside it remapped to the copies.</summary>
    internal static class Cloner
    {
        private static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

        public static GameObject Instantiate(GameObject source)
        {
            if (Object.IsNull(source))
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            List<Component> clones = new List<Component>();
            GameObject root = CloneTree(source, null, map, clones);
            root.name = source.name + "(Clone)";
            foreach (Component c in clones)
            {
                RemapFields(c, map);
            }
            Transform t = root.m_Transform;
            t.m_LocalPosition = source.m_Transform.position;
            t.m_LocalRotation = source.m_Transform.rotation;
            Engine.RefreshActive(root);
            return root;
        }

        private static GameObject CloneTree(GameObject source, GameObject parent, Dictionary<Object, Object> map, List<Component> clones)
        {
            GameObject go = new GameObject(source.name, source.tag, source.layer, source.m_ActiveSelf);
            map[source] = go;

            Transform sourceTransform = source.m_Transform;
            Transform t = (Transform)sourceTransform.CloneRaw();
            t.ResetCloneState();
            go.Attach(t);
            map[sourceTransform] = t;
            if (!ReferenceEquals(parent, null))
            {
                t.m_Parent = parent.m_Transform;
                parent.m_Transform.m_Children.Add(t);
            }

            foreach (Component c in source.m_Components.ToArray())
            {
                if (ReferenceEquals(c, sourceTransform) || c.m_Destroyed)
                {
                    continue;
                }
                Component copy = (Component)c.CloneRaw();
                copy.ResetCloneState();
                go.Attach(copy);
                map[c] = copy;
                clones.Add(copy);
            }

            foreach (Transform child in sourceTransform.m_Children.ToArray())
            {
                if (!child.m_GameObject.m_Destroyed)
                {
                    CloneTree(child.m_GameObject, go, map, clones);
                }
            }
            return go;
        }

        /// <summary>The fields that may hold references: those of the script classes (not the engine's own link fields).</summary>
        private static FieldInfo[] FieldsOf(Type type)
        {
            FieldInfo[] fields;
            if (fieldCache.TryGetValue(type, out fields))
            {
                return fields;
            }
            List<FieldInfo> list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                if (t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(Transform))
                {
                    continue;
                }
                foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    Type ft = f.FieldType;
                    if (ft.IsValueType || ft == typeof(string) || typeof(Delegate).IsAssignableFrom(ft) || ft.IsPointer)
                    {
                        continue;
                    }
                    list.Add(f);
                }
            }
            fields = list.ToArray();
            fieldCache[type] = fields;
            return fields;
        }

        private static void RemapFields(Component c, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo f in FieldsOf(c.GetType()))
            {
                object value = f.GetValue(c);
                if (value == null)
                {
                    continue;
                }
                Object o = value as Object;
                if (!ReferenceEquals(o, null))
                {
                    Object mapped;
                    if (map.TryGetValue(o, out mapped))
                    {
                        f.SetValue(c, mapped);
                    }
                    continue;
                }
                Array array = value as Array;
                if (array != null)
                {
                    Array copy = (Array)array.Clone();
                    if (!array.GetType().GetElementType().IsValueType && copy.Rank == 1)
                    {
                        for (int i = 0; i < copy.Length; i++)
                        {
                            Object e = copy.GetValue(i) as Object;
                            Object mapped;
                            if (!ReferenceEquals(e, null) && map.TryGetValue(e, out mapped))
                            {
                                copy.SetValue(mapped, i);
                            }
                        }
                    }
                    f.SetValue(c, copy);
                    continue;
                }
                // A field holding any other reference type, such as an instance of a plain
                // serializable class, keeps pointing at the original's instance in this stub,
                // whereas Unity's Instantiate gives such serialized fields their own copies.
                Type vt = value.GetType();
                if (vt.IsGenericType && vt.GetGenericTypeDefinition() == typeof(List<>))
                {
                    IList copy = (IList)Activator.CreateInstance(vt, value);
                    if (!vt.GetGenericArguments()[0].IsValueType)
                    {
                        for (int i = 0; i < copy.Count; i++)
                        {
                            Object e = copy[i] as Object;
                            Object mapped;
                            if (!ReferenceEquals(e, null) && map.TryGetValue(e, out mapped))
                            {
                                copy[i] = mapped;
                            }
                        }
                    }
                    f.SetValue(c, copy);
                }
            }
        }
    }
}
