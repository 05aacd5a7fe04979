// Plain stand-in for PoolManager (Path-o-logical Games): SpawnPool, which clones or reuses instances of registered prefabs
// and sends them OnSpawned / OnDespawned.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace PathologicalGames
{
    public class SpawnPool : MonoBehaviour
    {
        private class Instance
        {
            public string PrefabName;
            public Transform Transform;
            public bool Spawned;
        }

        internal string poolName;
        private readonly Dictionary<string, Transform> prefabs = new Dictionary<string, Transform>();
        private readonly List<Instance> instances = new List<Instance>();

        // Host-facing: registers an (inactive) template under prefab.name.
        public void AddPrefab(Transform prefab)
        {
            if (prefab == null)
            {
                throw new ArgumentNullException("prefab");
            }
            prefabs[prefab.name] = prefab;
        }

        public Transform Spawn(string prefabName, Vector3 pos, Quaternion rot)
        {
            Transform template;
            if (prefabName == null || !prefabs.TryGetValue(prefabName, out template) || template == null)
            {
                throw new InvalidOperationException("PoolManager: pool '" + poolName + "' has no prefab named '" + prefabName + "'");
            }

            Instance instance = null;
            instances.RemoveAll(i => i.Transform == null);
            foreach (Instance candidate in instances)
            {
                if (!candidate.Spawned && candidate.PrefabName == prefabName)
                {
                    instance = candidate;
                    break;
                }
            }
            if (instance == null)
            {
                GameObject clone = (GameObject)UnityEngine.Object.Instantiate(template.gameObject);
                clone.SetActive(false);
                instance = new Instance { PrefabName = prefabName, Transform = clone.transform };
                instances.Add(instance);
            }

            Transform t = instance.Transform;
            t.SetParent(transform, true);
            t.position = pos;
            t.rotation = rot;
            instance.Spawned = true;
            t.gameObject.SetActive(true);
            SendToComponents(t.gameObject, "OnSpawned");
            return t;
        }

        public void Despawn(Transform instance)
        {
            if (instance == null)
            {
                return;
            }
            Instance known = Find(instance);
            if (known == null)
            {
                Engine.Print("PoolManager: " + instance.name + " is not an instance of pool " + poolName);
                return;
            }
            if (!known.Spawned)
            {
                return;
            }
            known.Spawned = false;
            SendToComponents(instance.gameObject, "OnDespawned");
            instance.gameObject.SetActive(false);
        }

        public void DespawnAll()
        {
            foreach (Instance instance in instances.ToArray())
            {
                if (instance.Spawned && instance.Transform != null)
                {
                    Despawn(instance.Transform);
                }
            }
        }

        private Instance Find(Transform t)
        {
            foreach (Instance instance in instances)
            {
                if (ReferenceEquals(instance.Transform, t))
                {
                    return instance;
                }
            }
            return null;
        }

        private void OnDestroy()
        {
            PoolManager.Pools.Remove(this);
        }

        // Calls the method of that name (no parameters, any visibility, also declared in a base class) on every
        // MonoBehaviour of the GameObject, as Unity's SendMessage does.
        private static void SendToComponents(GameObject go, string message)
        {
            foreach (MonoBehaviour behaviour in go.GetComponents<MonoBehaviour>())
            {
                if (behaviour == null)
                {
                    continue;
                }
                MethodInfo method = FindMethod(behaviour.GetType(), message);
                if (method == null)
                {
                    continue;
                }
                try
                {
                    method.Invoke(behaviour, null);
                }
                catch (TargetInvocationException e)
                {
                    Exception inner = e.InnerException ?? e;
                    string line = "Exception in " + behaviour.GetType().Name + "." + message + ": " + inner.Message;
                    Engine.Print(line);
                    Engine.Errors.Add(line);
                }
            }
        }

        private static MethodInfo FindMethod(Type type, string name)
        {
            const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                MethodInfo method = t.GetMethod(name, Flags, null, Type.EmptyTypes, null);
                if (method != null)
                {
                    return method;
                }
            }
            return null;
        }
    }
}
