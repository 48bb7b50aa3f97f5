/*
 * Forwards drag callbacks from the EventSystem to three MyPointerEvent lists. Unless
 * EnableDefaultMove is false, it also moves the object by the pointer's delta on each drag event,
 * so the object follows the pointer.
 */
using UnityEngine;
using UnityEngine.EventSystems;
namespace MyCore
{
    /// <summary>
    /// 拖拽：开始、拖动、结束，默认跟随指针移动
    /// </summary>
    public class MyDrag : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public MyPointerEvent OnBeginDrag = new MyPointerEvent();
        public MyPointerEvent OnDrag = new MyPointerEvent();
        public MyPointerEvent OnEndDrag = new MyPointerEvent();
        public bool EnableDefaultMove = true;

        void IBeginDragHandler.OnBeginDrag(PointerEventData eventData)
        {
            OnBeginDrag.Invoke(eventData);
        }
        void IDragHandler.OnDrag(PointerEventData eventData)
        {
            if (EnableDefaultMove)
            {
                // Runs before the OnDrag listeners, so they see the position after the move.
                // Translate uses local axes by default, so the object keeps pace with the pointer
                // only while one local unit equals one screen pixel.
                transform.Translate(eventData.delta);
            }
            OnDrag.Invoke(eventData);
        }
        void IEndDragHandler.OnEndDrag(PointerEventData eventData)
        {
            OnEndDrag.Invoke(eventData);
        }
        public void RemoveAllListeners()
        {
            OnBeginDrag.RemoveAllListeners();
            OnDrag.RemoveAllListeners();
            OnEndDrag.RemoveAllListeners();
        }
    }
}
