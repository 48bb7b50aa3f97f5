/*
 * Once when SetTarget is called, and then every LateUpdate, copies this object's rect width and/or
 * height plus an offset into the target's sizeDelta, capped by Limit. Nothing happens until
 * SetTarget has supplied a target.
 */
using UnityEngine;
namespace MyCore
{
    /// <summary>
    /// 让目标的宽或高跟随本物体，加上偏移，并限制在最大值内
    /// </summary>
    public class MyRectFitterGroup : MonoBehaviour
    {
        private RectTransform m_Target;
        private E_FitterType m_Type;
        private Vector2 m_Offset;
        private Vector2 m_Max;

        /// <summary>
        /// A max of 0 leaves that dimension unbounded; a negative max is that much less than the
        /// canvas.
        /// </summary>
        public void SetTarget(RectTransform target, E_FitterType type, Vector2 offset = default(Vector2), Vector2 max = default(Vector2))
        {
            m_Target = target;
            m_Type = type;
            m_Offset = offset;
            m_Max = max;
            Fit();
        }
        private void LateUpdate()
        {
            Fit();
        }
        private void Fit()
        {
            if (m_Target == null)
            {
                return;
            }
            Rect rect = ((RectTransform)transform).rect;
            // Starts from the target's current sizeDelta, so a dimension that m_Type does not
            // select keeps its value.
            Vector2 size = m_Target.sizeDelta;
            if (m_Type == E_FitterType.Width || m_Type == E_FitterType.Full)
            {
                // sizeDelta equals the size only when the target's anchors coincide; with
                // stretched anchors it is added to the anchored area.
                size.x = Limit(rect.width + m_Offset.x, m_Max.x, UiManager.Instance.CanvasRect.rect.width);
            }
            if (m_Type == E_FitterType.Height || m_Type == E_FitterType.Full)
            {
                size.y = Limit(rect.height + m_Offset.y, m_Max.y, UiManager.Instance.CanvasRect.rect.height);
            }
            m_Target.sizeDelta = size;
        }
        private float Limit(float value, float max, float canvas)
        {
            if (max < 0)
            {
                max += canvas;
            }
            // Example: canvas width 1080 and max -100 give a cap of 980, so 1000 becomes 980 and
            // 900 stays 900. A max that ends up exactly 0 also means no cap.
            return max != 0 && value > max ? max : value;
        }
    }
}
