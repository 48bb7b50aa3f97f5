/*
 * Creates the shared canvas with one full-screen child per UI layer, then opens and closes screens
 * by id. Screens are instantiated on first request from GameDefine.DicUiInitInfo and kept in
 * m_DicAllUi, while m_DicShowUi tracks which ones are open. Ids shown or hidden during a frame are
 * remembered until LateUpdate clears them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
namespace MyCore
{
    /// <summary>
    /// Ui界面管理器
    /// </summary>
    public class UiManager:UnitySingleton<UiManager>
    {
        
        /// <summary>
        /// 更新了UI的数组，防止Update清空这个UI的Upate
        /// </summary>
        List<E_UiId> m_ShowUiOnUpdate = new List<E_UiId>();
        /// <summary>
        /// Counterpart of m_ShowUiOnUpdate for HideUi calls.
        /// </summary>
        List<E_UiId> m_HideUiOnUpdate = new List<E_UiId>();
        private GameObject m_CanvasPrefab;
        /// <summary>
        /// 所有UI
        /// </summary>
        private Dictionary<E_UiId, UiBase> m_DicAllUi = new Dictionary<E_UiId, UiBase>();
        /// <summary>
        /// 显示中的UI
        /// </summary>
        private Dictionary<E_UiId, UiBase> m_DicShowUi = new Dictionary<E_UiId, UiBase>();
        /// <summary>
        /// 所有层级
        /// </summary>
        private Dictionary<E_UiLayer, Transform> m_DicLayer = new Dictionary<E_UiLayer, Transform>();
        private Canvas m_Canvas;
        public Canvas Canvas
        {
            get
            {
                return m_Canvas;
            }
        }
        private RectTransform m_CanvasRect;
        public RectTransform CanvasRect
        {
            get
            {
                return m_CanvasRect;
            }
        }
        private void Awake()
        {
            m_CanvasPrefab = Resources.Load<GameObject>("Canvas");
            GameObject canvasGo = GameObject.Instantiate(m_CanvasPrefab);
            m_Canvas = canvasGo.GetComponent<Canvas>();
            m_CanvasRect = m_Canvas.GetComponent<RectTransform>();
            // The canvas and its layers survive scene loads.
            GameObject.DontDestroyOnLoad(m_Canvas);
            Array enumArr = System.Enum.GetValues(typeof(E_UiLayer));
            // Layers are created in enum value order, and since later siblings draw on top in
            // UGUI, higher layers cover lower ones.
            foreach (E_UiLayer item in enumArr)
            {
                GameObject layerGo = new GameObject(item.ToString());
                layerGo.transform.SetParent(m_Canvas.transform);
                layerGo.transform.localScale = Vector3.one;
                RectTransform trans = layerGo.AddComponent<RectTransform>();
                // Anchors of 0 to 1 with zero offsets stretch each layer over the whole canvas.
                trans.anchorMax = Vector2.one;
                trans.anchorMin = Vector2.zero;
                trans.offsetMax = Vector2.zero;
                trans.offsetMin = Vector2.zero;
                m_DicLayer.Add(item, layerGo.transform);
            }
        }
        private void LateUpdate()
        {
            // Clearing here means IsShowUiOnUpdate and IsHideUiOnUpdate report calls made since
            // the last LateUpdate.
            m_ShowUiOnUpdate.Clear();
            m_HideUiOnUpdate.Clear();
        }
        public void ShowUi(E_UiId uiId)
        {
            if (m_DicShowUi.ContainsKey(uiId))
            {
                return;
            }
            UiBase ui = GetUi(uiId);
            m_ShowUiOnUpdate.Add(uiId);
            // Layers are cleared before this screen joins m_DicShowUi, so a screen that hides its
            // own layer closes the other screens there but not itself.
            foreach (var item in ui.LayerHideOnShow)
            {
                HideLayerUi(item);
            }
            ui.Show();
            m_DicShowUi.Add(uiId, ui);
        }
        public void HideLayerUi(E_UiLayer hideLayer)
        {
            // Iterates over a copy because HideUi removes entries from m_DicShowUi.
            foreach (var item in new List<UiBase>(m_DicShowUi.Values))
            {
                if (hideLayer == item.Layer)
                {
                    HideUi(item.Id);
                }
            }
        }
        UiBase GetUi(E_UiId uiId)
        {
            if (m_DicAllUi.ContainsKey(uiId))
            {
                return m_DicAllUi[uiId];
            }
            // An id with no init info makes the indexer throw.
            GameDefine.UiInitInfo info = GameDefine.DicUiInitInfo[uiId];
            // The screen is parented to the lowest layer first and moved to its own layer once
            // Layer has been set.
            GameObject uiGo = GameObject.Instantiate<GameObject>(Resources.Load<GameObject>(info.prefabPath), m_DicLayer[E_UiLayer.Lowest]);
            UiBase uiBase = uiGo.AddComponent(info.script) as UiBase;
            uiBase.Id = uiId;
            uiBase.Layer = info.layer;
            if (info.layerHideOnShow != null)
            {
                uiBase.LayerHideOnShow = info.layerHideOnShow;
            }
            if (info.hideSelfLayer)
            {
                // hideSelfLayer adds the screen's own layer, so opening it closes the other
                // screens on that layer.
                uiBase.LayerHideOnShow.Add(uiBase.Layer);
            }
            uiGo.transform.SetParent(m_DicLayer[uiBase.Layer]);
            m_DicAllUi.Add(uiId, uiBase);

            return uiBase;
        }
        public void HideUi(E_UiId uiId)
        {
            // Unknown ids and ids already hidden are ignored.
            if (!m_DicAllUi.ContainsKey(uiId))
            {
                return;
            }
            if (!m_DicShowUi.ContainsKey(uiId))
            {
                return;
            }
            m_HideUiOnUpdate.Add(uiId);

            // Hide runs before the removal, while IsShow still reports true for this id.
            m_DicAllUi[uiId].Hide();
            m_DicShowUi.Remove(uiId);
        }
        public bool IsShow(E_UiId id)
        {
            return m_DicShowUi.ContainsKey(id);
        }
        /// <summary>
        /// 上一帧是否更新了ShowUi
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public bool IsShowUiOnUpdate(E_UiId id)
        {
            return m_ShowUiOnUpdate.Contains(id);
        }
        public bool IsHideUiOnUpdate(E_UiId id)
        {
            return m_HideUiOnUpdate.Contains(id);
        }
        public Transform GetLayerTransform(E_UiLayer layer)
        {
            Transform trans = null;
            // Returns null for a layer with no transform.
            m_DicLayer.TryGetValue(layer, out trans);
            return trans;
        }
    }
}
