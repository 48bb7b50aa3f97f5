/*
 * Component singleton: the first read of Instance adopts an existing T in the scene, or else
 * creates a GameObject named after T that is kept across scene loads, and caches it.
 */
using UnityEngine;
namespace MyCore
{
    /// <summary>
    /// 组件单例，场景中已有则使用已有的，否则创建一个同名物体挂载，跨场景保留
    /// </summary>
    public class UnitySingleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T m_Instance;
        public static T Instance
        {
            get
            {
                if (m_Instance == null)
                {
                    // Also finds the component while its own Awake is still running.
                    m_Instance = FindObjectOfType<T>();
                    if (m_Instance == null)
                    {
                        GameObject go = new GameObject(typeof(T).Name);
                        // Only a created object is kept across scenes; a found one is destroyed by
                        // the next scene load, after which Instance searches again.
                        DontDestroyOnLoad(go);
                        m_Instance = go.AddComponent<T>();
                    }
                }
                return m_Instance;
            }
        }
    }
}
