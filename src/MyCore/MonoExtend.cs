/*
 * Base component that gives a GameObject a lazily obtained MyButton and three one-at-a-time
 * tweens, for scale, world move and local move. Each Set call kills the previous tween of its kind
 * before creating a new one, so repeated calls never leave two tweens driving one property. The
 * tween handles stay exposed so callers can replay or reverse them. The implicit conversions let
 * an instance be passed wherever a Transform or RectTransform is expected.
 */
using UnityEngine;
using DG.Tweening;
namespace MyCore
{
    /// <summary>
    /// MonoBehaviour扩展：按钮与缩放、移动动画
    /// </summary>
    public class MonoExtend : MonoBehaviour
    {
        private MyButton m_MyButton;
        /// <summary>
        /// 第一次使用时添加
        /// </summary>
        public MyButton MyButton
        {
            get
            {
                // A MyButton already on the object is reused before one is added, so this property
                // adds at most one per object. Unity's == treats a destroyed component as null,
                // which makes the lookup run again.
                if (m_MyButton == null)
                {
                    m_MyButton = GetComponent<MyButton>();
                    if (m_MyButton == null)
                    {
                        m_MyButton = gameObject.AddComponent<MyButton>();
                    }
                }
                return m_MyButton;
            }
        }
        Tweener m_TweenerScale;
        Tweener m_TweenerMove;
        Tweener m_TweenerLocalMove;
        public Tweener TweenerScale { get { return m_TweenerScale; } }
        public Tweener TweenerMove { get { return m_TweenerMove; } }
        public Tweener TweenerLocalMove { get { return m_TweenerLocalMove; } }

        /// <summary>
        /// Each of these keeps one tween, killed by the next call and not auto-killed, so it can be
        /// played backwards or replayed after it completes.
        /// </summary>
        public void SetDoScale(float endValue, float aTime)
        {
            if (m_TweenerScale != null)
            {
                m_TweenerScale.Kill();
            }
            m_TweenerScale = transform.DOScale(endValue, aTime);
            m_TweenerScale.SetAutoKill(false);
        }
        public void SetDoMove(Vector3 endValue, float aTime)
        {
            if (m_TweenerMove != null)
            {
                m_TweenerMove.Kill();
            }
            m_TweenerMove = transform.DOMove(endValue, aTime);
            m_TweenerMove.SetAutoKill(false);
        }
        public void SetDoLocalMove(Vector3 endValue, float aTime)
        {
            if (m_TweenerLocalMove != null)
            {
                m_TweenerLocalMove.Kill();
            }
            m_TweenerLocalMove = transform.DOLocalMove(endValue, aTime);
            m_TweenerLocalMove.SetAutoKill(false);
        }

        public static implicit operator Transform(MonoExtend ex)
        {
            return ex.transform;
        }
        public static implicit operator RectTransform(MonoExtend ex)
        {
            // The as cast gives null when the object has a plain Transform rather than a
            // RectTransform.
            return ex.transform as RectTransform;
        }
    }
}
