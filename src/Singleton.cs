using UnityEngine;

/// <summary>
/// Base of the managers. Instance is the registered T, else the one found in the scene, else a new
/// one on a GameObject of its own, kept across scene loads; a manager that declares its own Awake
/// is found in the scene.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T m_Instance;

    public static T Instance
    {
        get
        {
            if (m_Instance == null)
            {
                m_Instance = FindObjectOfType<T>();
            }
            if (m_Instance == null)
            {
                m_Instance = new GameObject(typeof(T).Name).AddComponent<T>();
                DontDestroyOnLoad(m_Instance.gameObject);
            }
            return m_Instance;
        }
    }

    protected virtual void Awake()
    {
        m_Instance = this as T;
        OnAwake();
    }

    protected virtual void OnAwake()
    {
    }
}
