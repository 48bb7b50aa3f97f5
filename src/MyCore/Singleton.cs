/*
 * Creates one T with its parameterless constructor on the first read of Instance and returns that
 * same object on every later read.
 */
namespace MyCore
{
    /// <summary>
    /// 普通单例，第一次使用时创建
    /// </summary>
    public class Singleton<T> where T : new()
    {
        private static T m_Instance;
        public static T Instance
        {
            get
            {
                if (m_Instance == null)
                {
                    m_Instance = new T();
                }
                return m_Instance;
            }
        }
    }
}
