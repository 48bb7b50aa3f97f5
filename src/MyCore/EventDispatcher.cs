/*
 * Static publish/subscribe keyed by E_Message. Listeners taking zero, one or two arguments are
 * stored as plain delegates in one list per message. Each TriggerEvent overload walks a snapshot
 * of that list and invokes only the entries whose delegate type matches its own type arguments. No
 * method here removes a listener.
 */
using System;
using System.Collections.Generic;
namespace MyCore
{
    /// <summary>
    /// 消息分发，同一消息可有多个监听，按添加顺序调用
    /// </summary>
    public static class EventDispatcher
    {
        /// <summary>
        /// A message's list is created on its first Add and kept afterwards; a message that was
        /// never added triggers nothing.
        /// </summary>
        private static Dictionary<E_Message, List<Delegate>> m_DicListener = new Dictionary<E_Message, List<Delegate>>();

        private static void Add(E_Message msg, Delegate listener)
        {
            if (!m_DicListener.ContainsKey(msg))
            {
                m_DicListener.Add(msg, new List<Delegate>());
            }
            m_DicListener[msg].Add(listener);
        }
        /// <summary>
        /// A copy is called, so listeners added while triggering wait for the next trigger.
        /// </summary>
        private static List<Delegate> Get(E_Message msg)
        {
            List<Delegate> list;
            m_DicListener.TryGetValue(msg, out list);
            // An unknown message yields an empty list, so the trigger loops need no null check.
            return list == null ? new List<Delegate>() : new List<Delegate>(list);
        }

        public static void AddListener(E_Message msg, Action listener) { Add(msg, listener); }
        public static void AddListener<T>(E_Message msg, Action<T> listener) { Add(msg, listener); }
        public static void AddListener<T1, T2>(E_Message msg, Action<T1, T2> listener) { Add(msg, listener); }

        public static void TriggerEvent(E_Message msg)
        {
            foreach (var item in Get(msg))
            {
                (item as Action)?.Invoke();
            }
        }
        public static void TriggerEvent<T>(E_Message msg, T arg)
        {
            // A listener registered with other type arguments fails the cast and is skipped
            // silently; for example, an Action<int> is not called by TriggerEvent<string>.
            foreach (var item in Get(msg))
            {
                (item as Action<T>)?.Invoke(arg);
            }
        }
        public static void TriggerEvent<T1, T2>(E_Message msg, T1 arg1, T2 arg2)
        {
            foreach (var item in Get(msg))
            {
                (item as Action<T1, T2>)?.Invoke(arg1, arg2);
            }
        }
    }
}
