using UnityEngine;

/// <summary>
/// Scene singleton: Instance returns the scene's T, or makes a GameObject named after T with one
/// when there is none. It declares no Awake or Start, so subclasses keep their own.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    static T instance;

    public static T Instance
    {
        get
        {
            // Unity null: a destroyed instance compares equal to null, so it is looked up again.
            if (instance == null)
            {
                instance = (T)Object.FindObjectOfType(typeof(T));
                if (instance == null)
                    instance = new GameObject(typeof(T).Name).AddComponent<T>();
            }
            return instance;
        }
    }
}
