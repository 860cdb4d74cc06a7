/*
 * Abstract Unity component base that keeps one static instance per type T, set in Awake. Instance
 * logs an error while nothing has claimed it yet. Later copies destroy themselves.
 */
using UnityEngine;
using PriveLio;

public abstract class AutoActivatorSingleton<T> : MonoBehaviour, IActivator where T : class
{
    private static T instance;
    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                Debug.LogError(typeof(T).FullName + "] call Platform.Init() first!");
            }

            return instance;
        }
    }

    protected AutoActivatorSingleton()
    { }

    protected virtual void Awake()
    {
        if (instance != null && (this as T) != instance)
        {
            Debug.LogWarning(GetType().Name + "  : Destory for SingletonMonoBehaviour");
            // Destroys the whole GameObject, not just this component, so other components on it go
            // too.
            Destroy(gameObject);
        }
        else
        {
            instance = this as T;
        }
    }
}
