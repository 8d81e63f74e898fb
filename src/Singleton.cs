/*
 * The first instance to wake becomes Instance and runs AfterAwake. Later ones destroy only this
 * component, not their GameObject.
 */
using UnityEngine;

public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    public static T Instance { get; private set; }

    protected virtual void Awake()
    {
        if (Instance != null)
        {
            Destroy(this);
            return;
        }
        Instance = this as T;
        AfterAwake();
    }
    protected virtual void AfterAwake()
    {
        
    }
}
