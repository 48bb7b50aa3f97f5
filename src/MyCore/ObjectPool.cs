/*
 * Generic pool. New pops a stored object and runs the reset action, or, when the pool is empty,
 * calls the create delegate and then InitAction. Store runs the store action and pushes the
 * object, so reuse is last in, first out. UguiPool supplies actions that instantiate a prefab
 * under a parent with T added, hide an object when it is stored, and show it again on reuse.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
namespace MyCore
{
    /// <summary>
    /// 对象池：New优先复用回收的对象（reset），否则创建（create后InitAction）
    /// </summary>
    public class ObjectPool<T>
    {
        private Stack<T> m_Store;
        private InstantiateObject<T> m_Create;
        private Action<T> m_StoreAction;
        private Action<T> m_ResetAction;
        /// <summary>
        /// 创建新对象后调用
        /// </summary>
        public Action<T> InitAction;

        /// <summary>
        /// Creates nothing yet; the first New creates.
        /// </summary>
        public ObjectPool(int capacity, InstantiateObject<T> create, Action<T> init, Action<T> store, Action<T> reset)
        {
            // capacity only sizes the stack at the start; the stack grows without bound.
            m_Store = new Stack<T>(capacity);
            m_Create = create;
            InitAction = init;
            m_StoreAction = store;
            m_ResetAction = reset;
        }
        public T New()
        {
            if (m_Store.Count > 0)
            {
                T obj = m_Store.Pop();
                m_ResetAction?.Invoke(obj);
                return obj;
            }
            T item = m_Create();
            InitAction?.Invoke(item);
            return item;
        }
        public void Store(T obj)
        {
            m_StoreAction?.Invoke(obj);
            // Storing the same object twice pushes it twice, so two later New calls return it.
            m_Store.Push(obj);
        }
        public void Store(IEnumerable<T> objs)
        {
            foreach (var item in new List<T>(objs))
            {
                Store(item);
            }
        }
    }

    /// <summary>
    /// UGUI对象池：预制体实例化到parent下并挂载T，回收时隐藏，复用时显示
    /// </summary>
    public class UguiPool<T> : ObjectPool<T> where T : UguiExtend
    {
        public UguiPool(GameObject prefab, Transform parent)
            : base(10, () => GameObject.Instantiate(prefab, parent).AddComponent<T>(), null, (x) => x.SetActive(false), (x) => x.SetActive(true))
        {
        }
    }
}
