// Stand-in for DOTween's shortcut extensions (DG.Tweening), a plain stand-in written from its callers,
// not the vendor's code: DOScale and DOLocalMoveX move the value to the end value over the duration in
// game time (DOTween's default ease, out-quad), one step each frame after the Update messages. Tweens
// live outside the scene, so they go on across scene loads; one whose target is destroyed stops.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>A running tween; the scripts don't use it.</summary>
    public sealed class Tweener
    {
        static readonly List<Tweener> running = new List<Tweener>();
        static bool hooked;

        readonly Transform target;
        readonly float duration;
        readonly Func<Action<float>> begin;
        Action<float> apply;
        float elapsed;

        /// <summary>begin reads the start value when the tween first steps and gives the setter for an eased 0..1.</summary>
        internal Tweener(Transform target, float duration, Func<Action<float>> begin)
        {
            this.target = target;
            this.duration = duration;
            this.begin = begin;
            if (!hooked)
            {
                Player.FrameUpdated += StepAll;
                hooked = true;
            }
            running.Add(this);
        }

        static void StepAll()
        {
            foreach (Tweener t in running.ToArray())
                if (t.Step(Time.deltaTime)) running.Remove(t);
        }

        /// <summary>Moves the value on by dt; true when the tween is over (or its target is gone).</summary>
        bool Step(float dt)
        {
            if (target == null) return true;
            if (apply == null) apply = begin();
            elapsed += dt;
            float t = duration <= 0 ? 1 : Mathf.Clamp01(elapsed / duration);
            apply(t * (2 - t));
            return t >= 1;
        }
    }

    public static class ShortcutExtensions
    {
        /// <summary>Scales the target from its scale when the tween starts to endValue over duration seconds.</summary>
        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return new Tweener(target, duration, () =>
            {
                Vector3 from = target.localScale;
                return e => target.localScale = Vector3.Lerp(from, endValue, e);
            });
        }

        /// <summary>Moves the target's local x to endValue over duration seconds; snapping rounds to whole units.</summary>
        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return new Tweener(target, duration, () =>
            {
                float from = target.localPosition.x;
                return e =>
                {
                    float x = from + (endValue - from) * e;
                    Vector3 p = target.localPosition;
                    target.localPosition = new Vector3(snapping ? (float)Math.Round(x) : x, p.y, p.z);
                };
            });
        }
    }
}
