/*
 * Base of every managed screen: it records the screen's id, its layer and the layers to clear when
 * it opens. It runs OnUpdata each frame only while UiManager lists it as shown, and wraps
 * SetActive with the OnShow and OnHide hooks.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
namespace MyCore
{
    /// <summary>
    /// UGUI界面基类
    /// </summary>
    public class UiBase : UguiExtend
    {
        private E_UiId m_id;
        private List<E_UiLayer> m_LayerHideOnShow;
        public List<E_UiLayer> LayerHideOnShow
        {
            get { return m_LayerHideOnShow; }
            set { m_LayerHideOnShow = value; }
        }
        /// <summary>
        /// 界面Id
        /// </summary>
        public E_UiId Id
        {
            get { return m_id; }
            set { m_id = value; }
        }
        private E_UiLayer m_layer;
        /// <summary>
        /// 界面所在层级
        /// </summary>
        public E_UiLayer Layer
        {
            get { return m_layer; }
            set { m_layer = value; }
        }
        private void Awake()
        {
            // The list is created before base.Awake, so it exists when UiManager assigns or
            // extends it after adding the component.
            m_LayerHideOnShow = new List<E_UiLayer>();
            base.Awake();
        }
        private void Update()
        {
            if (UiManager.Instance.IsShow(m_id))
            {
                OnUpdata();
            }
        }
        protected virtual void OnUpdata()
        {
        }
        public void Show()
        {
            // Visibility is set before the hook runs, so OnShow sees the panel active.
            SetActive(true);
            OnShow();
        }
        public void Hide()
        {
            SetActive(false);
            OnHide();
        }
        protected virtual void OnShow()
        {

        }
        protected virtual void OnHide()
        {

        }
    }
}
