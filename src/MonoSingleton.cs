using UnityEngine;

/// <summary>
/// 单例基类: the instance is created on first use on its own GameObject, which survives scene loads.
/// </summary>
public class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
{
    private static T m_instance;

    public static T instance
    {
        get
        {
            if (m_instance == null)
            {
                GameObject go = new GameObject(typeof(T).Name);
                DontDestroyOnLoad(go);
                m_instance = go.AddComponent<T>();
            }
            return m_instance;
        }
    }
}
