/*
 * Component base keeping one static instance per T. The first Awake claims the slot, and later
 * copies destroy their GameObject.
 */
using UnityEngine;

public class SingletonMonoBehaviour<T> : MonoBehaviour where T : class
{
    private static T instance;
    public static T Instance
    {
        get
        {
            // Unlike AutoActivatorSingleton, this returns null silently until an Awake or Test has
            // set it.
            return instance;
        }
    }

    public SingletonMonoBehaviour()
    { }

    protected virtual void Awake()
    {
        if (instance != null && (this as T) != instance)
        {
            Debug.LogWarning("Destory for SingletonMonoBehaviour");
            Destroy(gameObject);
        }
        else
        {
            instance = this as T;
        } 
    }


    public void Test()
    {
        // Test fills the slot on demand. It first looks for an existing T in the scene. Failing
        // that, it makes a GameObject named after T's full name and adds T to it by that name.
        if (instance == null)
        {
            instance = FindObjectOfType(typeof(T)) as T;

            if (instance == null)
            {
                // 못찾았다면.
                string name = typeof(T).FullName;
                GameObject go = new GameObject(name);
                instance = go.AddComponent(name) as T;
            }
        }
    }

    public void Idle()
    { }

    public bool IsValid()
    {
        // True only for the object holding the singleton slot; a copy waiting to be destroyed
        // returns false.
        if (Instance != null && (this as T) == instance)
        {
            return true;
        }
        return false;
    }
}
