// Stand-in for DOTween (DG.Tweening): each tween moves its value over its duration on the engine
// stand-in's frame loop (scaled time), with delay, ease and loops, then runs OnComplete.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening.Core;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public enum Ease { Unset, Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic, InQuart, OutQuart, InOutQuart, InQuint, OutQuint, InOutQuint, InExpo, OutExpo, InOutExpo, InCirc, OutCirc, InOutCirc, InBack, OutBack, InOutBack }
    public enum LoopType { Restart, Yoyo, Incremental }
    public enum LogBehaviour { Default, Verbose, ErrorsOnly }
    public interface IDOTweenInit { }

    public abstract class Tween
    {
        internal object target;
        internal float duration, delay, elapsed;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal TweenCallback onComplete;
        internal bool killed, started;
        internal Func<Action<float>> begin;
        Action<float> apply;

        /// <summary>Advances by dt; true when the tween has finished.</summary>
        internal bool Update(float dt)
        {
            elapsed += dt;
            if (elapsed < delay) return false;
            if (!started) { started = true; apply = begin(); }
            // Loop counts below 1 run once here, so -1 does not loop forever as in DOTween, and
            // Incremental loops restart like Restart, with no offset added per loop.
            float total = duration * Math.Max(1, loops);
            float t = elapsed - delay;
            if (duration <= 0f || t >= total) { Finish(); return true; }
            int loop = (int)(t / duration);
            float p = (t - loop * duration) / duration;
            if (loopType == LoopType.Yoyo && loop % 2 == 1) p = 1f - p;
            apply(Eval(ease, p));
            return false;
        }

        internal void Finish()
        {
            if (!started) { started = true; apply = begin(); }
            float end = loopType == LoopType.Yoyo && Math.Max(1, loops) % 2 == 0 ? 0f : 1f;
            apply(end);
            killed = true;
            onComplete?.Invoke();
        }

        static float Eval(Ease e, float p)
        {
            switch (e)
            {
                case Ease.Linear: return p;
                case Ease.OutSine: return (float)Math.Sin(p * Math.PI / 2);
                case Ease.InSine: return 1f - (float)Math.Cos(p * Math.PI / 2);
                case Ease.InQuad: return p * p;
                case Ease.OutCubic: return 1f - (float)Math.Pow(1 - p, 3);
                case Ease.OutQuart: return 1f - (float)Math.Pow(1 - p, 4);
                case Ease.OutQuint: return 1f - (float)Math.Pow(1 - p, 5);
                case Ease.OutExpo: return p >= 1f ? 1f : 1f - (float)Math.Pow(2, -10 * p);
                case Ease.OutCirc: return (float)Math.Sqrt(1 - (p - 1) * (p - 1));
                case Ease.OutBack: { const float c1 = 1.70158f, c3 = c1 + 1; return 1 + c3 * (float)Math.Pow(p - 1, 3) + c1 * (float)Math.Pow(p - 1, 2); }
                // Every ease without its own case here, such as InOutQuad, InCubic, InBack or
                // InExpo, falls back to the OutQuad curve; DOTween computes each ease with its own
                // curve.
                default: return 1f - (1f - p) * (1f - p);
            }
        }
    }

    public abstract class Tweener : Tween { }

    public static class DOTween
    {
        static readonly List<Tween> running = new List<Tween>();

        static DOTween()
        {
            EngineLoop.FrameUpdate += Update;
            EngineLoop.BusyHooks += () => running.Any(t => !t.killed);
            EngineLoop.ResetHooks += () => running.Clear();
        }

        /// <summary>
        /// Ignores all its arguments and returns null, while DOTween.Init returns its settings
        /// object.
        /// </summary>
        public static IDOTweenInit Init(bool? recycleAllByDefault = null, bool? useSafeMode = null, LogBehaviour? logBehaviour = null) => null;

        static void Update()
        {
            float dt = Time.deltaTime;
            foreach (var t in running.ToList())
            {
                if (t.killed) continue;
                if (t.target is UnityEngine.Object o && o == null) { t.killed = true; continue; }
                t.Update(dt);
            }
            running.RemoveAll(t => t.killed);
        }

        internal static T Add<T>(T tween, object target, float duration, Func<Action<float>> begin) where T : Tween
        {
            tween.target = target; tween.duration = duration; tween.begin = begin;
            running.Add(tween);
            return tween;
        }

        public static int Kill(object targetOrId, bool complete = false)
        {
            // Matches only tweens whose target equals the argument; DOTween also matches tweens by
            // their id.
            var list = running.Where(t => !t.killed && Equals(t.target, targetOrId)).ToList();
            foreach (var t in list) { if (complete) t.Finish(); else t.killed = true; }
            return list.Count;
        }

        public static TweenerCore<Quaternion, Vector3, Plugins.Options.QuaternionOptions> To(DOGetter<Quaternion> getter, DOSetter<Quaternion> setter, Vector3 endValue, float duration) =>
            Add(new TweenerCore<Quaternion, Vector3, Plugins.Options.QuaternionOptions>(), getter, duration, () =>
            {
                var from = getter().eulerAngles;
                return p => setter(Quaternion.Euler(from + (endValue - from) * p));
            });

        public static TweenerCore<float, float, Plugins.Options.FloatOptions> To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration) =>
            Add(new TweenerCore<float, float, Plugins.Options.FloatOptions>(), getter, duration, () =>
            {
                var from = getter();
                return p => setter(from + (endValue - from) * p);
            });
    }

    public static class TweenSettingsExtensions
    {
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween { t.loops = loops; t.loopType = loopType; return t; }
    }

    public static class ShortcutExtensions
    {
        static Tweener Scale(Transform t, Func<Vector3, Vector3> end, float duration) =>
            DOTween.Add(new TweenerCore<Vector3, Vector3, Plugins.Options.VectorOptions>(), t, duration, () =>
            {
                var from = t.localScale; var to = end(from);
                return p => { if (t != null) t.localScale = from + (to - from) * p; };
            });
        public static Tweener DOScale(this Transform target, float endValue, float duration) => Scale(target, s => new Vector3(endValue, endValue, endValue), duration);
        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration) => Scale(target, s => endValue, duration);
        public static Tweener DOScaleX(this Transform target, float endValue, float duration) => Scale(target, s => new Vector3(endValue, s.y, s.z), duration);
        public static Tweener DOScaleY(this Transform target, float endValue, float duration) => Scale(target, s => new Vector3(s.x, endValue, s.z), duration);
        public static Tweener DOScaleZ(this Transform target, float endValue, float duration) => Scale(target, s => new Vector3(s.x, s.y, endValue), duration);
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration) =>
            DOTween.Add(new TweenerCore<Vector3, Vector3, Plugins.Options.VectorOptions>(), target, duration, () =>
            {
                var from = target.position;
                return p => target.position = from + (endValue - from) * p;
            });
        public static int DOKill(this Component target, bool complete = false) => DOTween.Kill(target, complete);
    }

    public static class DOTweenModuleUI
    {
        internal static Tweener Fade(object target, Func<float> get, Action<float> set, float endValue, float duration) =>
            DOTween.Add(new TweenerCore<Color, Color, Plugins.Options.ColorOptions>(), target, duration, () =>
            {
                var from = get();
                return p => set(from + (endValue - from) * p);
            });
        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration) =>
            Fade(target, () => target.alpha, a => target.alpha = a, endValue, duration);
        public static Tweener DOFade(this Graphic target, float endValue, float duration) =>
            Fade(target, () => target.color.a, a => { var c = target.color; c.a = a; target.color = c; }, endValue, duration);
        /// <summary>
        /// snapping is ignored here, while DOTween rounds the position to whole numbers when it is
        /// true.
        /// </summary>
        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false) =>
            DOTween.Add(new TweenerCore<Vector2, Vector2, Plugins.Options.VectorOptions>(), target, duration, () =>
            {
                var from = target.anchoredPosition;
                return p => target.anchoredPosition = from + (endValue - from) * p;
            });
        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration, bool snapping = false) =>
            DOTween.Add(new TweenerCore<Vector2, Vector2, Plugins.Options.VectorOptions>(), target, duration, () =>
            {
                var from = target.anchoredPosition;
                return p => target.anchoredPosition = new Vector2(from.x + (endValue - from.x) * p, target.anchoredPosition.y);
            });
    }

    public static class DOTweenModuleSprite
    {
        public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration) =>
            DOTweenModuleUI.Fade(target, () => target.color.a, a => { var c = target.color; c.a = a; target.color = c; }, endValue, duration);
    }

    public static class DOTweenModuleAudio
    {
        public static Tweener DOFade(this AudioSource target, float endValue, float duration) =>
            DOTweenModuleUI.Fade(target, () => target.volume, v => target.volume = v, endValue, duration);
    }
}

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);
    public class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct { }
}

namespace DG.Tweening.Plugins.Options
{
    public struct FloatOptions { }
    public struct ColorOptions { }
    public struct VectorOptions { }
    public struct QuaternionOptions { }
}
