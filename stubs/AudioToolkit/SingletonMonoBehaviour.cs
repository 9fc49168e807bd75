// Stands in for ClockStone Audio Toolkit's SingletonMonoBehaviour<T>: the instance is the one in the scene (set in Awake, cleared in OnDestroy).
using UnityEngine;

public abstract class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T instance;

    public static T Instance
    {
        get { return instance != null ? instance : null; }
    }

    public static bool DoesInstanceExist()
    {
        return instance != null;
    }

    protected virtual void Awake()
    {
        if (instance == null)
        {
            instance = this as T;
        }
    }

    protected virtual void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }
}
