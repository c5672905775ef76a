// Small working replacement for DOTween, written from its callers: tweens move their value over
// their duration as frames run (driven by a hidden runner object, as DOTween does); a Sequence
// runs appended tweens one after another and joined ones together; Kill stops tweens by target.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public abstract class Tween
    {
        internal object target;
        internal float duration;
        internal float elapsed;
        internal bool started;
        internal bool active = true;
        internal TweenCallback onComplete;

        internal abstract void Goto(float time);

        /// <summary>Advances by dt; true when the tween has reached its end.</summary>
        internal bool Step(float dt)
        {
            elapsed = Math.Min(duration, elapsed + dt);
            Goto(elapsed);
            return elapsed >= duration;
        }

        internal void Complete()
        {
            Goto(duration);
            active = false;
            onComplete?.Invoke();
        }
    }

    public class Tweener : Tween
    {
        readonly Func<float> m_Getter;
        readonly Action<float> m_Setter;
        readonly float m_End;
        float m_Start;

        internal Tweener(object target, Func<float> getter, Action<float> setter, float endValue, float duration)
        {
            this.target = target;
            m_Getter = getter;
            m_Setter = setter;
            m_End = endValue;
            this.duration = duration;
        }

        internal override void Goto(float time)
        {
            if (!started)
            {
                started = true;
                m_Start = m_Getter();
            }
            // Progress here is linear in time, while DOTween's default ease is OutQuad, so
            // mid-tween values differ.
            float t = duration <= 0 ? 1f : time / duration;
            m_Setter(m_Start + (m_End - m_Start) * t);
        }
    }

    public sealed class Sequence : Tween
    {
        readonly List<(float start, Tween tween)> m_Items = new List<(float, Tween)>();
        float m_LastStart;

        internal void Add(Tween tween, bool join)
        {
            DOTween.s_Tweens.Remove(tween);
            float start = join ? m_LastStart : duration;
            m_Items.Add((start, tween));
            m_LastStart = start;
            duration = Math.Max(duration, start + tween.duration);
        }

        internal override void Goto(float time)
        {
            started = true;
            foreach (var (start, tween) in m_Items)
                if (time >= start) tween.Goto(Math.Min(tween.duration, time - start));
        }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> s_Tweens = new List<Tween>();
        static Runner s_Runner;

        internal static T Add<T>(T tween) where T : Tween
        {
            if (s_Runner == null)
            {
                var go = new GameObject("[DOTween]");
                UnityEngine.Object.DontDestroyOnLoad(go);
                s_Runner = go.AddComponent<Runner>();
            }
            s_Tweens.Add(tween);
            return tween;
        }

        public static Sequence Sequence() { return Add(new Sequence()); }

        public static int Kill(object targetOrId, bool complete = false)
        {
            int count = 0;
            foreach (var tween in s_Tweens.ToArray())
            {
                if (!Equals(tween.target, targetOrId)) continue;
                s_Tweens.Remove(tween);
                if (complete) tween.Complete();
                tween.active = false;
                count++;
            }
            return count;
        }

        internal sealed class Runner : MonoBehaviour
        {
            void Update()
            {
                foreach (var tween in s_Tweens.ToArray())
                {
                    if (!tween.active) continue;
                    // A tween starts on the frame after it was made, as DOTween's do.
                    if (!tween.started) { tween.Goto(0); continue; }
                    if (tween.Step(Time.deltaTime))
                    {
                        s_Tweens.Remove(tween);
                        tween.Complete();
                    }
                }
            }
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOAlpha(this CanvasGroup target, float endValue, float duration)
        {
            return DOTween.Add(new Tweener(target, () => target.alpha, v => target.alpha = v, endValue, duration));
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            // The start value is read from the x scale alone and used for all three axes, while
            // DOTween tweens each axis from its own current value.
            return DOTween.Add(new Tweener(target, () => target.localScale.x, v => target.localScale = new Vector3(v, v, v), endValue, duration));
        }

        public static int DOKill(this Component target, bool complete = false)
        {
            return DOTween.Kill(target, complete);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static Sequence Append(this Sequence s, Tween t) { s.Add(t, false); return s; }
        public static Sequence Join(this Sequence s, Tween t) { s.Add(t, true); return s; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
    }
}
