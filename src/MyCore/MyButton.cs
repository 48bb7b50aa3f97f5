/*
 * Adapter from pointer events to MyPointerEvent lists: the EventSystem calls the handler
 * interfaces, and each forwards its PointerEventData to one list. A press starts a timer that
 * Update advances every frame. Once the timer reaches TriggerLongDownSeconds, OnLongDown fires
 * once and the click that follows is swallowed. Releasing the pointer stops the timer.
 */
using UnityEngine;
using UnityEngine.EventSystems;
namespace MyCore
{
    /// <summary>
    /// 按钮：点击、按下、抬起、进入、离开、放下与长按
    /// </summary>
    public class MyButton : MonoBehaviour, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler,
        IPointerEnterHandler, IPointerExitHandler, IDropHandler
    {
        public MyPointerEvent OnClick = new MyPointerEvent();
        public MyPointerEvent OnDown = new MyPointerEvent();
        public MyPointerEvent OnUp = new MyPointerEvent();
        public MyPointerEvent OnEnter = new MyPointerEvent();
        public MyPointerEvent OnExit = new MyPointerEvent();
        public MyPointerEvent OnDrop = new MyPointerEvent();
        public MyPointerEvent OnLongDown = new MyPointerEvent();
        /// <summary>
        /// 按住多久触发长按
        /// </summary>
        public float TriggerLongDownSeconds = 0.5f;

        /// <summary>
        /// Non-null only between a press and its release; Update uses it both as the held flag and
        /// as the data passed to OnLongDown.
        /// </summary>
        private PointerEventData m_DownData;
        private float m_DownTime;
        private bool m_IsLongDown;

        private void Update()
        {
            if (m_DownData == null || m_IsLongDown)
            {
                return;
            }
            // Scaled game time, so a time scale of 0 also stops the count; with the default 0.5 s
            // at 60 fps the long press fires on about the 30th frame.
            m_DownTime += Time.deltaTime;
            if (m_DownTime >= TriggerLongDownSeconds)
            {
                // Set before invoking, so Update does not fire again for the same press.
                m_IsLongDown = true;
                OnLongDown.Invoke(m_DownData);
            }
        }
        public void OnPointerDown(PointerEventData eventData)
        {
            m_DownData = eventData;
            m_DownTime = 0;
            m_IsLongDown = false;
            OnDown.Invoke(eventData);
        }
        public void OnPointerUp(PointerEventData eventData)
        {
            m_DownData = null;
            OnUp.Invoke(eventData);
        }
        /// <summary>
        /// A press that became a long press is not a click.
        /// </summary>
        public void OnPointerClick(PointerEventData eventData)
        {
            if (m_IsLongDown)
            {
                // A long press released off the button gets no click, so the flag can stay set
                // until the next OnPointerDown clears it.
                m_IsLongDown = false;
                return;
            }
            OnClick.Invoke(eventData);
        }
        public void OnPointerEnter(PointerEventData eventData)
        {
            OnEnter.Invoke(eventData);
        }
        public void OnPointerExit(PointerEventData eventData)
        {
            OnExit.Invoke(eventData);
        }
        void IDropHandler.OnDrop(PointerEventData eventData)
        {
            OnDrop.Invoke(eventData);
        }
        public void RemoveAllListeners()
        {
            OnClick.RemoveAllListeners();
            OnDown.RemoveAllListeners();
            OnUp.RemoveAllListeners();
            OnEnter.RemoveAllListeners();
            OnExit.RemoveAllListeners();
            OnDrop.RemoveAllListeners();
            OnLongDown.RemoveAllListeners();
        }
    }
}
