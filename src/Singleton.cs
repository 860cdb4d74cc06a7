/*
 * Plain generic base with a static Instance that creates one T with new T() on first access and
 * returns that same object afterwards.
 */
using UnityEngine;

public class Singleton<T> where T : class, new()
{
    protected static T instance;

    public Singleton()
    { }

    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new T();
            }

            return instance;
        }
    }
}
