// Plain stand-in for Stan's Assets' SA_Singleton<T> (plugin singletons): no network.
// `instance` finds the active T or creates a GameObject named after T that survives scene loads.
using UnionAssets.FLE;
using UnityEngine;

public abstract class SA_Singleton<T> : EventDispatcher where T : MonoBehaviour
{
    private static T _instance;

    static SA_Singleton()
    {
        // Engine.Reset has destroyed every object: the next session starts without an instance.
        Engine.OnReset += () => _instance = null;
    }

    public static T instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = UnityEngine.Object.FindObjectOfType(typeof(T)) as T;
                if (_instance == null)
                {
                    GameObject go = new GameObject(typeof(T).Name);
                    UnityEngine.Object.DontDestroyOnLoad(go);
                    _instance = go.AddComponent<T>();
                }
            }
            return _instance;
        }
    }

    public static bool HasInstance
    {
        get { return _instance != null; }
    }

    /// <summary>True once the instance was created and then destroyed (until `instance` makes a new one).</summary>
    public static bool IsDestroyed
    {
        get { return !ReferenceEquals(_instance, null) && _instance == null; }
    }
}
