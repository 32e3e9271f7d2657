/*
 * Instance returns the cached T, or else the first T found in the scene, or else adds T to a new
 * GameObject named after T. A destroyed instance compares equal to null under Unity's operator, so
 * it is looked up again. Awake caches only the first copy to awake; a later copy stays, but
 * Instance still returns the first.
 */
using UnityEngine;

/// <summary>
/// 组件单例：取场景中已有的组件，没有时创建一个以类型命名的物体挂上它
/// </summary>
public class UnitySingleton<T> : MonoBehaviour where T : Component
{
    private static T instance;

    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<T>();
                if (instance == null)
                {
                    instance = new GameObject(typeof(T).Name).AddComponent<T>();
                }
            }
            return instance;
        }
    }

    public virtual void Awake()
    {
        if (instance == null)
        {
            instance = this as T;
        }
    }
}
