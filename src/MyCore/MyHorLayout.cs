/*
 * Keeps an ordered list of items and reparents newly added ones under this object. After each Add
 * or Remore it reorders the siblings and tweens each item's local position so the row is centred
 * on this object. SetLayout must run first, because the item width and gaps it stores drive the
 * spacing. SetDoTween sets the tween duration, which is 0 until it is called.
 */
using System.Collections.Generic;
using UnityEngine;
namespace MyCore
{
    /// <summary>
    /// 横向排列（手牌）：子项按顺序居中排成一行，放不下时缩小间距，移动带动画
    /// </summary>
    public class MyHorLayout : MonoBehaviour
    {
        private List<UguiExtend> m_Items = new List<UguiExtend>();
        private float m_ItemWidth;
        private float m_Gap;
        private float m_AdaptiveGap = 1;
        private float m_Time;
        public List<UguiExtend> Items { get { return m_Items; } }

        /// <summary>
        /// The numbers are GameDefine.Panel.CardBar's; the item width comes from the prefab.
        /// </summary>
        public void SetLayout(GameObject itemPrefab, float gap, float adaptiveGap, float adaptiveWidth, float adaptiveHeight)
        {
            // Measured once from the prefab, and used as the width of every item.
            m_ItemWidth = ((RectTransform)itemPrefab.transform).rect.width;
            m_Gap = gap;
            m_AdaptiveGap = adaptiveGap;
        }
        public void SetDoTween(float time)
        {
            m_Time = time;
        }
        public void Add(UguiExtend item)
        {
            Add(new List<UguiExtend>() { item });
        }
        public void Add(IEnumerable<UguiExtend> items)
        {
            foreach (var item in new List<UguiExtend>(items))
            {
                item.transform.SetParent(transform);
                m_Items.Add(item);
            }
            Refresh();
        }
        /// <summary>
        /// Only drops the item from the list: it stays parented here and is no longer positioned by
        /// Refresh.
        /// </summary>
        public void Remore(UguiExtend item)
        {
            m_Items.Remove(item);
            Refresh();
        }
        public void Remore(IEnumerable<UguiExtend> items)
        {
            foreach (var item in new List<UguiExtend>(items))
            {
                m_Items.Remove(item);
            }
            Refresh();
        }
        public void Clear()
        {
            // Neither reparents nor refreshes, so the items stay where they last were.
            m_Items.Clear();
        }
        private void Refresh()
        {
            float width = ((RectTransform)transform).rect.width;
            float space = m_ItemWidth + m_Gap;
            int n = m_Items.Count;
            // Cards overlap when the row is wider than the bar.
            if (n > 1 && space * n > width && width > 0)
            {
                // Spacing is reduced so the outer items' edges just reach the bar's width, then
                // divided by m_AdaptiveGap. Example: width 800, item 100, gap 20, 10 items;
                // 120*10=1200 > 800, so space=(800-100)/9/1≈77.8 and the row spans 9*77.8+100=800.
                space = (width - m_ItemWidth) / (n - 1) / m_AdaptiveGap;
            }
            for (int i = 0; i < n; i++)
            {
                m_Items[i].transform.SetSiblingIndex(i);
                // Offsets are symmetric about 0: for n=3 they are -space, 0 and +space, and for
                // n=2 they are ±space/2.
                m_Items[i].SetDoLocalMove(new Vector3((i - (n - 1) / 2f) * space, 0, 0), m_Time);
            }
        }
    }
}
