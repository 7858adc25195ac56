// Stand-in for the DOTween tween package (DG.Tweening): the tweens that the scripts start, moved
// on once a frame by the stand-in engine, in scaled or unscaled time.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public enum Ease { OutQuad, OutBack, InCubic, OutElastic }

    public enum RotateMode { Fast, FastBeyond360 }

    public class Tween
    {
        internal Transform target;
        internal Func<Vector3> get;
        internal Action<Vector3> set;
        internal Vector3 from, to;
        internal float duration, elapsed;
        internal bool started, relative, unscaled;
        internal Ease ease;
        internal Action onComplete;

        public Tween SetEase(Ease e) { ease = e; return this; }
        public Tween SetUpdate(bool isIndependentUpdate) { unscaled = isIndependentUpdate; return this; }
        public Tween SetRelative() { relative = true; return this; }
        public Tween OnComplete(Action action) { onComplete = action; return this; }

        // Moves on one frame; true once the end is reached.
        internal bool Step()
        {
            if (!started)
            {
                started = true;
                if (get != null) from = get();
                if (relative) to += from;
            }
            elapsed += unscaled ? Time.unscaledDeltaTime : Time.deltaTime;
            float t = duration > 0 ? Math.Min(1, elapsed / duration) : 1;
            set?.Invoke(from + (to - from) * Eased(t));
            return t >= 1;
        }

        float Eased(float t)
        {
            float u = t - 1;
            switch (ease)
            {
                case Ease.OutBack: return 1 + 2.70158f * u * u * u + 1.70158f * u * u;
                case Ease.InCubic: return t * t * t;
                case Ease.OutElastic: return t >= 1 ? 1 : 1 + MathF.Pow(2, -10 * t) * MathF.Sin((t * 10 - 0.75f) * 2 * MathF.PI / 3);
                default: return 1 - u * u;
            }
        }
    }

    public static class DOTween
    {
        internal static List<Tween> tweens = new List<Tween>();

        public static void KillAll() => tweens.Clear();

        // A callback may kill tweens or load a scene, so only tweens still alive move on.
        internal static void Update()
        {
            foreach (var tween in tweens.ToArray())
            {
                if (!tweens.Contains(tween) || !tween.Step()) continue;
                tweens.Remove(tween);
                tween.onComplete?.Invoke();
            }
        }

        internal static Tween Add(Tween tween)
        {
            tweens.Add(tween);
            return tween;
        }
    }

    public static class DOVirtual
    {
        /// <summary>
        /// Here ignoreTimeScale defaults to false, so the call waits in scaled time; in DOTween,
        /// DelayedCall's ignoreTimeScale defaults to true.
        /// </summary>
        public static Tween DelayedCall(float delay, Action callback, bool ignoreTimeScale = false) =>
            DOTween.Add(new Tween { duration = delay, onComplete = callback, unscaled = ignoreTimeScale });
    }

    public static class ShortcutExtensions
    {
        static Tween To(Transform t, Func<Vector3> get, Action<Vector3> set, Vector3 end, float duration) =>
            DOTween.Add(new Tween { target = t, get = get, set = set, to = end, duration = duration });

        public static Tween DORotate(this Transform t, Vector3 end, float duration) =>
            To(t, () => t.eulerAngles, v => t.eulerAngles = v, end, duration);

        /// <summary>
        /// The mode is ignored and euler values are blended straight to the end, so 1440° spins
        /// four times even in Fast mode, which DOTween keeps within 360°.
        /// </summary>
        public static Tween DOLocalRotate(this Transform t, Vector3 end, float duration, RotateMode mode = RotateMode.Fast) =>
            To(t, () => t.localEulerAngles, v => t.localEulerAngles = v, end, duration);

        public static Tween DOLocalMove(this Transform t, Vector3 end, float duration) =>
            To(t, () => t.localPosition, v => t.localPosition = v, end, duration);

        public static Tween DOScale(this Transform t, Vector3 end, float duration) =>
            To(t, () => t.localScale, v => t.localScale = v, end, duration);

        public static void DOKill(this Transform t) => DOTween.tweens.RemoveAll(tween => ReferenceEquals(tween.target, t));
    }
}
