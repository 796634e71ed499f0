/*
 * Gives each subclass T one static Instance. The first Awake claims it, and if it is empty the
 * getter fills it through FindObjectOfType. Any instance's OnDestroy clears it.
 */
using UnityEngine;
public abstract class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
{
    private static T m_Instance;
    public static T Instance
    {
        get
        {
            if (m_Instance == null)
            {
                m_Instance = FindObjectOfType(typeof(T)) as T;
            }
            return m_Instance;
        }
    }

    protected virtual void Awake()
    {
        if (m_Instance == null)
        {
            m_Instance = this as T;
        }
    }

    protected virtual void OnDestroy()
    {
        if (m_Instance != null)
        {
            m_Instance = null;
        }
    }
}
