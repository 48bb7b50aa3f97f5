/*
 * MyPointerEvent keeps plain delegates instead of a UnityEvent and wraps parameterless actions and
 * iterator methods, so every stored listener takes PointerEventData. MyEvent<T> is a bare subclass
 * of UnityEvent<T>.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;
namespace MyCore
{
    public class MyEvent<T> : UnityEvent<T>
    {
    }

    /// <summary>
    /// 按钮与拖拽的事件，可监听无参、带指针数据或迭代器方法（每次触发时执行一遍）
    /// </summary>
    public class MyPointerEvent
    {
        private List<UnityAction<PointerEventData>> m_Listeners = new List<UnityAction<PointerEventData>>();

        public void AddListener(UnityAction call)
        {
            m_Listeners.Add((data) => call());
        }
        public void AddListener(UnityAction<PointerEventData> call)
        {
            m_Listeners.Add(call);
        }
        public void AddListener(IEnumerable call)
        {
            m_Listeners.Add((data) =>
            {
                // A fresh enumerator runs the whole iterator body synchronously on every trigger,
                // and the yielded values are discarded, so a yield such as null delays nothing.
                IEnumerator it = call.GetEnumerator();
                while (it.MoveNext()) { }
            });
        }
        public void RemoveAllListeners()
        {
            m_Listeners.Clear();
        }
        public void Invoke(PointerEventData data)
        {
            // A copy is iterated so a listener may add listeners or clear them mid-call; those
            // changes apply from the next Invoke.
            foreach (var item in m_Listeners.ToArray())
            {
                item(data);
            }
        }
    }
}
