// Stand-in for DOTween (DG.Tweening), the animation engine the UI uses: tweens of position, size,
// rotation and scale, and sequences of them. A plain stand-in: a tween moves its target linearly in
// simulated time and reaches its end state when played through or killed with completion; a punch
// shakes and comes back to where it started.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        static readonly List<Tween> s_Playing = new List<Tween>();
        static bool s_Hooked;

        public static void Init()
        {
            if (s_Hooked) return;
            s_Hooked = true;
            Engine.FrameStarted += Tick;
        }

        public static Sequence Sequence()
        {
            var s = new Sequence();
            Add(s);
            return s;
        }

        internal static void Add(Tween t)
        {
            Init();
            s_Playing.Add(t);
        }

        static void Tick()
        {
            foreach (Tween t in s_Playing.ToList())
            {
                if (!t.m_Killed && t.m_Playing) t.Goto(t.m_Elapsed + Time.deltaTime);
                if (t.m_Nested || t.m_Killed || (t.m_Playing && t.m_Elapsed >= t.Duration)) s_Playing.Remove(t);
            }
        }
    }

    public abstract class Tween
    {
        internal float m_Elapsed;
        internal bool m_Killed, m_Playing = true, m_Nested;
        public abstract float Duration { get; }
        internal abstract void Goto(float elapsed);
        public void Kill(bool complete = false)
        {
            if (m_Killed) return;
            if (complete) Goto(Duration);
            m_Killed = true;
        }
    }

    public class Tweener : Tween
    {
        readonly float m_Duration;
        readonly Action m_Capture;
        readonly Action<float> m_Apply;
        bool m_Captured;

        internal Tweener(float duration, Action capture, Action<float> apply)
        {
            m_Duration = duration;
            m_Capture = capture;
            m_Apply = apply;
            DOTween.Add(this);
        }

        public override float Duration => m_Duration;

        internal override void Goto(float elapsed)
        {
            if (m_Killed) return;
            if (!m_Captured) { m_Captured = true; m_Capture(); }
            m_Elapsed = Math.Min(elapsed, m_Duration);
            m_Apply(m_Duration <= 0 ? 1f : m_Elapsed / m_Duration);
        }
    }

    public sealed class Sequence : Tween
    {
        readonly List<(float at, Tween tween)> m_Items = new List<(float, Tween)>();
        float m_LastStart;

        public override float Duration => m_Items.Count == 0 ? 0 : m_Items.Max(i => i.at + i.tween.Duration);

        Sequence Put(float at, Tween t)
        {
            if (t == null) return this;
            t.m_Nested = true;
            t.m_Playing = false;
            m_Items.Add((at, t));
            m_LastStart = at;
            return this;
        }

        public Sequence Append(Tween t) => Put(Duration, t);
        public Sequence Join(Tween t) => Put(m_LastStart, t);
        public Sequence Insert(float atPosition, Tween t) => Put(atPosition, t);

        internal override void Goto(float elapsed)
        {
            if (m_Killed) return;
            m_Elapsed = Math.Min(elapsed, Duration);
            foreach (var (at, tween) in m_Items)
                if (m_Elapsed >= at) tween.Goto(m_Elapsed - at);
        }
    }

    public static class TweenExtensions
    {
        public static T Play<T>(this T t) where T : Tween { t.m_Playing = true; return t; }
    }

    public static class ShortcutExtensions
    {
        /// <summary>
        /// Plain linear interpolation with no easing, unlike DOTween, whose tweens use an OutQuad
        /// ease unless another one is set.
        /// </summary>
        static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * t;

        /// <summary>
        /// The snapping argument is ignored here, unlike DOTween, where true rounds the tweened
        /// values to whole numbers.
        /// </summary>
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            Vector3 start = default;
            return new Tweener(duration, () => start = target.position, t => target.position = Lerp(start, endValue, t));
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 start = default;
            return new Tweener(duration, () => start = target.localScale, t => target.localScale = Lerp(start, endValue, t));
        }

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 start = default;
            // The Euler angles move one component at a time here, so a turn can go the long way
            // round, unlike DOTween's default rotate mode, which takes the shortest path.
            return new Tweener(duration, () => start = target.eulerAngles, t => target.eulerAngles = Lerp(start, endValue, t));
        }

        /// <summary>Shakes the scale by up to punch, vibrato times, then back to the start.</summary>
        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1)
        {
            // The elasticity argument is ignored here, unlike DOTween, where it sets how far the
            // punch swings back past the start.
            Vector3 start = default;
            return new Tweener(duration, () => start = target.localScale,
                t => target.localScale = t >= 1 ? start : start + punch * (float)(Math.Sin(t * Math.PI * Math.Max(1, vibrato)) * (1 - t)));
        }

        public static Tweener DOSizeDelta(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            Vector2 start = default;
            return new Tweener(duration, () => start = target.sizeDelta, t => target.sizeDelta = Lerp(start, endValue, t));
        }
    }
}

namespace DG.Tweening.Core { }
namespace DG.Tweening.Plugins.Options { }
