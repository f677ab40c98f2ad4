// Stand-in for the DOTween tween package (DG.Tweening): tweens that the frame loop moves from the
// value they start at to their end value over their duration, after their delay, with loops, and
// that call OnComplete at the end. Every ease runs linear. DOKill / DOTween.Kill stop them.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// Only three eases exist here; DOTween itself offers many more.
    /// </summary>
    public enum Ease { Linear, OutBack, OutBounce }

    public enum LoopType { Restart, Yoyo }

    public class Tween
    {
        internal object target;
        internal float duration, delay, elapsed, waited;
        internal int loops = 1;
        internal LoopType loopType;
        internal Action begin;
        internal Action<float> apply;
        internal TweenCallback onComplete;
        internal bool started, killed;

        /// <summary>Moves the tween on by dt seconds; true once it has ended.</summary>
        internal bool Advance(float dt)
        {
            if (killed) return true;
            if (target is UnityEngine.Object o && !o) return killed = true;
            if (!started)
            {
                waited += dt;
                if (waited < delay) return false;
                started = true;
                begin();
            }
            else
            {
                elapsed += dt;
            }
            if (duration <= 0f || (loops >= 0 && elapsed >= duration * loops))
            {
                apply(loopType == LoopType.Yoyo && loops % 2 == 0 ? 0f : 1f);
                killed = true;
                onComplete?.Invoke();
                return true;
            }
            int loop = (int)(elapsed / duration);
            float t = elapsed / duration - loop;
            apply(loopType == LoopType.Yoyo && loop % 2 == 1 ? 1f - t : t);
            return false;
        }
    }

    public class Tweener : Tween { }

    public static class DOTween
    {
        static readonly List<Tween> tweens = new List<Tween>();

        internal static Tweener To<T>(object target, Func<T> get, Action<T> set, T end, float duration, Func<T, T, float, T> lerp)
        {
            T from = default;
            var tween = new Tweener { target = target, duration = duration };
            tween.begin = () => from = get();
            tween.apply = t => set(lerp(from, end, t));
            if (duration <= 0f)
            {
                // A tween of no length shows its end value at once and completes at the next update.
                tween.started = true;
                tween.begin();
                tween.apply(1f);
            }
            tweens.Add(tween);
            return tween;
        }

        public static int Kill(object targetOrId, bool complete = false)
        {
            int n = 0;
            foreach (Tween t in tweens)
            {
                if (t.killed || !Equals(t.target, targetOrId)) continue;
                t.killed = true;
                n++;
                if (complete)
                {
                    t.apply(1f);
                    t.onComplete?.Invoke();
                }
            }
            return n;
        }

        internal static void Update(float dt)
        {
            foreach (Tween t in tweens.ToArray()) StandIn.Engine.Run(() => t.Advance(dt));
            tweens.RemoveAll(t => t.killed);
        }

        internal static void Clear() => tweens.Clear();
    }

    public static class TweenSettingsExtensions
    {
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T SetEase<T>(this T t, Ease ease) where T : Tween => t;
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween { t.loops = loops; t.loopType = loopType; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
    }

    public static class ShortcutExtensions
    {
        static float Lerp(float a, float b, float t) => a + (b - a) * t;

        static Color Fade(Color c, float a) { c.a = a; return c; }

        public static Tweener DOScale(this Transform t, Vector3 end, float duration) =>
            DOTween.To(t, () => t.localScale, v => t.localScale = v, end, duration, Vector3.Lerp);

        public static Tweener DOScale(this Transform t, float end, float duration) => t.DOScale(Vector3.one * end, duration);

        /// <summary>
        /// snapping is ignored in this stub; DOTween itself rounds the moved values to whole
        /// numbers when it is true.
        /// </summary>
        public static Tweener DOMove(this Transform t, Vector3 end, float duration, bool snapping = false) =>
            DOTween.To(t, () => t.position, v => t.position = v, end, duration, Vector3.Lerp);

        public static Tweener DOLocalMove(this Transform t, Vector3 end, float duration) =>
            DOTween.To(t, () => t.localPosition, v => t.localPosition = v, end, duration, Vector3.Lerp);

        public static Tweener DORotate(this Transform t, Vector3 end, float duration) =>
            DOTween.To(t, () => t.localEulerAngles, v => t.localEulerAngles = v, end, duration, Vector3.Lerp);

        /// <summary>Shakes the scale by punch, fading out, and ends where it started.</summary>
        public static Tweener DOPunchScale(this Transform t, Vector3 punch, float duration, int vibrato, float elasticity) =>
            DOTween.To(t, () => t.localScale, v => t.localScale = v, punch, duration,
                (from, p, k) => from + p * ((float)Math.Sin(k * vibrato * Math.PI) * (1f - k)));

        public static Tweener DOAnchorPos(this RectTransform t, Vector2 end, float duration) =>
            DOTween.To<Vector3>(t, () => t.anchoredPosition, v => t.anchoredPosition = v, end, duration, Vector3.Lerp);

        public static Tweener DOAnchorPosY(this RectTransform t, float end, float duration) =>
            DOTween.To(t, () => t.anchoredPosition.y, v => t.anchoredPosition = new Vector2(t.anchoredPosition.x, v), end, duration, Lerp);

        public static Tweener DOColor(this Graphic g, Color end, float duration) =>
            DOTween.To(g, () => g.color, v => g.color = v, end, duration, Color.Lerp);

        public static Tweener DOFade(this Graphic g, float end, float duration) =>
            DOTween.To(g, () => g.color.a, v => g.color = Fade(g.color, v), end, duration, Lerp);

        public static Tweener DOColor(this SpriteRenderer s, Color end, float duration) =>
            DOTween.To(s, () => s.color, v => s.color = v, end, duration, Color.Lerp);

        public static Tweener DOFade(this SpriteRenderer s, float end, float duration) =>
            DOTween.To(s, () => s.color.a, v => s.color = Fade(s.color, v), end, duration, Lerp);

        public static Tweener DOColor(this Camera c, Color end, float duration) =>
            DOTween.To(c, () => c.backgroundColor, v => c.backgroundColor = v, end, duration, Color.Lerp);

        public static Tweener DOFade(this AudioSource a, float end, float duration) =>
            DOTween.To(a, () => a.volume, v => a.volume = v, end, duration, Lerp);

        public static int DOKill(this Component target, bool complete = false) => DOTween.Kill(target, complete);
    }
}

namespace DG.Tweening.Core
{
    internal static class Namespace { }
}

namespace DG.Tweening.Plugins.Options
{
    internal static class Namespace { }
}
