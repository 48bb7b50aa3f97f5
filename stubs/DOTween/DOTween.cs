// Replacement for DOTween (DG.Tweening): tweens that really interpolate each frame, in game time,
// driven from the engine's loop by an object of their own. Only the members the game calls.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate void DOSetter<T>(T pNewValue);

    public enum LoopType { Restart, Yoyo }

    /// <summary>
    /// Only four eases exist in this stub, computed by Eased; DOTween defines many more, and its
    /// default is OutQuad as here.
    /// </summary>
    public enum Ease { Linear, OutQuad, InCirc, OutQuart }

    public class Tweener
    {
        readonly Action m_Startup;
        readonly Action<float> m_Apply;
        readonly float m_Duration;
        float m_Elapsed;
        int m_Loops = 1, m_Loop;
        LoopType m_LoopType;
        Ease m_Ease = Ease.OutQuad;
        bool m_Started, m_Playing = true, m_Backwards, m_AutoKill = true, m_PlayFired;
        TweenCallback m_OnPlay, m_OnComplete;
        internal bool m_Killed;

        internal Tweener(Action startup, Action<float> apply, float duration)
        {
            m_Startup = startup;
            m_Apply = apply;
            m_Duration = duration;
            DOTween.Add(this);
        }

        public Tweener OnPlay(TweenCallback action) { m_OnPlay = action; return this; }
        public Tweener OnComplete(TweenCallback action) { m_OnComplete = action; return this; }
        public Tweener SetAutoKill(bool autoKillOnCompletion) { m_AutoKill = autoKillOnCompletion; return this; }
        public Tweener SetEase(Ease ease) { m_Ease = ease; return this; }

        /// <summary>-1 loops forever.</summary>
        public Tweener SetLoops(int loops, LoopType loopType) { m_Loops = loops; m_LoopType = loopType; return this; }

        public void Kill() => m_Killed = true;
        public void Pause() => m_Playing = false;
        public void PlayForward() => Play(false);
        public void PlayBackwards() => Play(true);

        /// <summary>
        /// includeDelay is ignored here because the stub has no delays; in DOTween it decides
        /// whether the delay is played again.
        /// </summary>
        public void Restart(bool includeDelay = true)
        {
            m_Elapsed = 0;
            m_Loop = 0;
            m_Backwards = false;
            m_PlayFired = false;
            if (m_Started) Apply();
            m_Playing = true;
        }

        void Play(bool backwards)
        {
            if (!m_Playing) m_PlayFired = false;
            m_Backwards = backwards;
            m_Playing = true;
        }

        float Eased(float t)
        {
            switch (m_Ease)
            {
                case Ease.Linear: return t;
                case Ease.InCirc: return 1 - (float)Math.Sqrt(1 - t * t);
                case Ease.OutQuart: return 1 - (float)Math.Pow(1 - t, 4);
                default: return 1 - (1 - t) * (1 - t);
            }
        }

        void Apply()
        {
            float t = m_Duration <= 0 ? 1 : Math.Min(1, m_Elapsed / m_Duration);
            if (m_LoopType == LoopType.Yoyo && m_Loop % 2 == 1) t = 1 - t;
            m_Apply(Eased(t));
        }

        internal void Update(float dt)
        {
            if (!m_Playing || m_Killed) return;
            if (m_Backwards && m_Elapsed <= 0 && m_Loop == 0) { m_Playing = false; return; }
            if (!m_Started) { m_Started = true; m_Startup?.Invoke(); }
            if (!m_PlayFired) { m_PlayFired = true; m_OnPlay?.Invoke(); }
            if (m_Backwards)
            {
                m_Elapsed -= dt;
                if (m_Elapsed <= 0) { m_Elapsed = 0; m_Playing = false; }
                Apply();
                return;
            }
            m_Elapsed += dt;
            while (m_Elapsed >= m_Duration && m_Playing)
            {
                if (m_Loops < 0 || m_Loop + 1 < m_Loops)
                {
                    m_Loop++;
                    m_Elapsed = m_Duration > 0 ? m_Elapsed - m_Duration : 0;
                    if (m_Duration <= 0) break;
                    continue;
                }
                m_Elapsed = m_Duration;
                m_Playing = false;
                Apply();
                m_OnComplete?.Invoke();
                if (m_AutoKill) m_Killed = true;
                return;
            }
            Apply();
        }
    }

    public static class DOTween
    {
        static readonly List<Tweener> s_Tweens = new List<Tweener>();
        static Driver s_Driver;

        class Driver : MonoBehaviour
        {
            void Update() => Step(Time.deltaTime);
        }

        internal static void Add(Tweener t)
        {
            // This driver object is not marked DontDestroyOnLoad, unlike DOTween's own, so a scene
            // load stops every tween until the next tween is created.
            if (!s_Driver) s_Driver = new GameObject("[DOTween]").AddComponent<Driver>();
            s_Tweens.Add(t);
        }

        static void Step(float dt)
        {
            foreach (var t in s_Tweens.ToArray()) t.Update(dt);
            s_Tweens.RemoveAll(t => t.m_Killed);
        }

        /// <summary>A virtual tween from one value to another, handed to the setter each frame.</summary>
        public static Tweener To(DOSetter<float> setter, float startValue, float endValue, float duration) =>
            new Tweener(null, t => setter(startValue + (endValue - startValue) * t), duration);

        internal static Tweener Vector(Func<Vector3> getter, Action<Vector3> setter, Vector3 endValue, float duration)
        {
            Vector3 start = default;
            return new Tweener(() => start = getter(), t => setter(Vector3.Lerp(start, endValue, t)), duration);
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration) =>
            DOTween.Vector(() => target.position, v => target.position = v, endValue, duration);

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration) =>
            DOTween.Vector(() => target.localPosition, v => target.localPosition = v, endValue, duration);

        public static Tweener DOScale(this Transform target, float endValue, float duration) =>
            DOTween.Vector(() => target.localScale, v => target.localScale = v, Vector3.one * endValue, duration);

        public static Tweener DOMoveY(this Transform target, float endValue, float duration)
        {
            var start = 0f;
            return new Tweener(() => start = target.position.y, t =>
            {
                var p = target.position;
                p.y = start + (endValue - start) * t;
                target.position = p;
            }, duration);
        }
    }
}
