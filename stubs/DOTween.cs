// Replacement for DOTween (DG.Tweening): the tweens and sequences that the game calls, moved by the
// engine stand-in's frames, with their eases, loops (-1 = endless), ids and callbacks.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public enum Ease { Linear, OutQuad, OutBack, InBack, InExpo }
    public enum LoopType { Restart, Yoyo, Incremental }
    public delegate void TweenCallback();

    public abstract class Tween
    {
        internal float duration, elapsed, lastSeek = -1;
        internal int loops = 1, loop = -1;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal object id, target;
        internal bool playing = true, started, killed;
        internal TweenCallback onComplete;

        internal virtual void Startup() { }
        internal abstract void Goto(float time, int loopIndex);

        internal float Eased(float p)
        {
            const float s = 1.70158f;
            switch (ease)
            {
                case Ease.OutQuad: return p * (2 - p);
                case Ease.OutBack: p -= 1; return p * p * ((s + 1) * p + s) + 1;
                case Ease.InBack: return p * p * ((s + 1) * p - s);
                case Ease.InExpo: return p == 0 ? 0 : (float)Math.Pow(2, 10 * (p - 1));
                default: return p;
            }
        }

        internal float FullDuration { get { return loops < 0 ? float.PositiveInfinity : duration * loops; } }

        /// <summary>Moves to a time of the whole tween (all loops); true once complete.</summary>
        internal bool Seek(float time)
        {
            if (!started) { started = true; Startup(); }
            bool complete = time >= FullDuration;
            int index = duration <= 0 ? 0 : (int)(time / duration);
            if (complete) index = Math.Max(loops, 1) - 1;
            float t = complete ? duration : time - index * duration;
            if (loopType == LoopType.Yoyo && index % 2 == 1) t = duration - t;
            Goto(t, index);
            loop = index;
            return complete;
        }

        internal void Update(float dt)
        {
            if (!playing || killed) return;
            if (target is UnityEngine.Object o && o == null) { killed = true; return; }
            elapsed += dt;
            if (Seek(elapsed))
            {
                killed = true;
                onComplete?.Invoke();
            }
        }
    }

    public class Tweener : Tween
    {
        readonly Func<Action<float>> startup;
        Action<float> apply;

        internal Tweener(object target, float duration, Func<Action<float>> startup)
        {
            this.target = target;
            this.duration = duration;
            this.startup = startup;
            DOTween.active.Add(this);
        }

        internal override void Startup() { apply = startup(); }
        internal override void Goto(float time, int loopIndex)
        {
            float p = duration > 0 ? Eased(time / duration) : 1;
            apply(loopType == LoopType.Incremental ? loopIndex + p : p);
        }
    }

    public class Sequence : Tween
    {
        readonly List<(float at, Tween tween, TweenCallback callback)> items = new List<(float, Tween, TweenCallback)>();
        readonly HashSet<int> fired = new HashSet<int>();

        internal Sequence()
        {
            ease = Ease.Linear;
            DOTween.active.Add(this);
        }

        public Sequence Append(Tween t)
        {
            if (t == null) return this;
            DOTween.active.Remove(t);
            items.Add((duration, t, null));
            duration += t.FullDuration;
            return this;
        }
        public Sequence AppendInterval(float interval) { duration += interval; return this; }
        public Sequence AppendCallback(TweenCallback callback) { items.Add((duration, null, callback)); return this; }

        internal override void Goto(float time, int loopIndex)
        {
            if (loopIndex != loop) fired.Clear();
            time = duration > 0 ? Eased(time / duration) * duration : 0;
            for (int i = 0; i < items.Count; i++)
            {
                var (at, tween, callback) = items[i];
                if (time < at && !(tween != null && tween.started)) continue;
                if (callback != null) { if (fired.Add(i)) callback(); }
                else
                {
                    float local = Math.Clamp(time - at, 0, tween.FullDuration);
                    if (local != tween.lastSeek) tween.Seek(tween.lastSeek = local);
                }
            }
        }
    }

    public static class DOTween
    {
        internal static List<Tween> active = new List<Tween>();

        public static Sequence Sequence() { return new Sequence(); }
        public static int Pause(object id) { return Each(id, t => t.playing = false); }
        public static int Play(object id) { return Each(id, t => t.playing = true); }
        public static int TogglePause(object id) { return Each(id, t => t.playing = !t.playing); }
        public static int Kill(object id) { return Each(id, t => t.killed = true); }
        static int Each(object id, Action<Tween> action)
        {
            // Only ids set through SetId match here, whereas DOTween's static calls take a target
            // or an id, so there passing the tweened object also finds its shortcut tweens.
            var found = active.Where(t => Equals(t.id, id)).ToList();
            found.ForEach(action);
            return found.Count;
        }

        internal static void Step(float dt)
        {
            foreach (Tween t in active.ToList()) t.Update(dt);
            active.RemoveAll(t => t.killed);
        }
        internal static void KillAll() { active.Clear(); }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
        {
            t.loops = loops;
            t.loopType = loopType;
            return t;
        }
        public static T SetId<T>(this T t, object id) where T : Tween { t.id = id; return t; }
        /// <summary>
        /// The argument is ignored here; in DOTween, true makes the tween run on unscaled time,
        /// unaffected by Time.timeScale.
        /// </summary>
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween { return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
    }

    public static class ShortcutExtensions
    {
        static Tweener To(object target, float duration, Func<Vector3> get, Action<Vector3> set, Func<Vector3, Vector3> end)
        {
            return new Tweener(target, duration, () =>
            {
                Vector3 from = get(), to = end(from);
                return p => set(Vector3.LerpUnclamped(from, to, p));
            });
        }

        public static Tweener DOLocalMove(this Transform t, Vector3 endValue, float duration)
        {
            return To(t, duration, () => t.localPosition, v => t.localPosition = v, from => endValue);
        }
        /// <summary>
        /// snapping is ignored here, whereas in DOTween true rounds the moved values to whole
        /// numbers.
        /// </summary>
        public static Tweener DOLocalMoveY(this Transform t, float endValue, float duration, bool snapping = false)
        {
            return To(t, duration, () => t.localPosition, v => t.localPosition = v, from => new Vector3(from.x, endValue, from.z));
        }
        public static Tweener DOScale(this Transform t, Vector3 endValue, float duration)
        {
            return To(t, duration, () => t.localScale, v => t.localScale = v, from => endValue);
        }
        public static Tweener DORotate(this Transform t, Vector3 endValue, float duration)
        {
            return To(t, duration, () => t.localEulerAngles, v => t.localEulerAngles = v, from => endValue);
        }
        public static Tweener DOFade(this CanvasGroup g, float endValue, float duration)
        {
            return To(g, duration, () => new Vector3(g.alpha, 0), v => g.alpha = v.x, from => new Vector3(endValue, 0));
        }
        public static Tweener DOFade(this Graphic g, float endValue, float duration)
        {
            return To(g, duration, () => new Vector3(g.color.a, 0), v => { Color c = g.color; c.a = v.x; g.color = c; }, from => new Vector3(endValue, 0));
        }
        public static Tweener DOFillAmount(this Image image, float endValue, float duration)
        {
            return To(image, duration, () => new Vector3(image.fillAmount, 0), v => image.fillAmount = v.x, from => new Vector3(endValue, 0));
        }
    }
}
