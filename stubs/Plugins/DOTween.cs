// Stand-in for the DOTween plug-in (DG.Tweening): only the calls the game makes. Each tween moves its
// value linearly over its duration on the simulated clock (Time.deltaTime, one step per frame), then
// fires OnComplete and OnKill. A Sequence plays its appended tweens one after another; SetLoops(n)
// plays a tween or sequence n times (-1: forever). A tween whose target object was destroyed is
// killed (OnKill fires, OnComplete does not), as are a target's tweens on DOKill. The frames come
// from a hidden runner component on a GameObject of the active scene, made on first use and made
// again while tweens play if it was destroyed. EngineHost.Reset drops every tween without callbacks.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum RotateMode
    {
        Fast,
        LocalAxisAdd
    }

    public abstract class Tween
    {
        internal TweenCallback onComplete;
        internal TweenCallback onKill;
        internal int loops = 1;
        internal bool killed;
        private int completedLoops;
        private bool started;

        /// <summary>Stops the tween where it is; with complete true it first jumps to its end.</summary>
        internal void Kill(bool complete = false)
        {
            if (killed)
                return;
            if (complete)
            {
                Begin();
                Finish();
                onComplete?.Invoke();
            }
            killed = true;
            KillChildren();
            onKill?.Invoke();
        }

        /// <summary>
        /// Advances by dt. Returns the time left over once the last loop has ended (OnComplete has
        /// then fired), or a negative value while it still plays or when its target is gone.
        /// </summary>
        internal float Advance(float dt)
        {
            if (killed)
                return dt;
            if (!IsTargetAlive())
            {
                Kill();
                return -1f;
            }
            Begin();
            while (true)
            {
                float rest = Step(dt);
                if (rest < 0f)
                    return -1f;
                completedLoops++;
                if (loops >= 0 && completedLoops >= loops)
                {
                    onComplete?.Invoke();
                    return rest;
                }
                Restart();
                if (Duration <= 0f)
                    return -1f; // a zero-length endless loop ends one loop per frame, never spins
                dt = rest;
            }
        }

        /// <summary>Back to the start of the first loop, for a sequence that plays again.</summary>
        internal void Rewind()
        {
            completedLoops = 0;
            Restart();
        }

        private void Begin()
        {
            if (started)
                return;
            started = true;
            Start();
        }

        internal abstract float Duration { get; }
        internal abstract bool IsTargetAlive();
        /// <summary>Runs once, when the tween first plays: takes its start values.</summary>
        internal abstract void Start();
        /// <summary>Plays one loop for dt; returns the left-over time when the loop ends, else -1.</summary>
        internal abstract float Step(float dt);
        /// <summary>Back to the start values of one loop.</summary>
        internal abstract void Restart();
        /// <summary>Jumps to the end values.</summary>
        internal abstract void Finish();

        internal virtual void KillChildren()
        {
        }
    }

    public class Tweener : Tween
    {
        internal readonly UnityEngine.Object target;
        private readonly float duration;
        private readonly Action capture;
        private readonly Action<float> apply;
        private float elapsed;

        internal Tweener(UnityEngine.Object target, float duration, Action capture, Action<float> apply)
        {
            this.target = target;
            this.duration = Math.Max(0f, duration);
            this.capture = capture;
            this.apply = apply;
        }

        internal override float Duration => duration;

        internal override bool IsTargetAlive()
        {
            return target != null;
        }

        internal override void Start()
        {
            capture();
        }

        internal override float Step(float dt)
        {
            elapsed += dt;
            if (elapsed < duration)
            {
                apply(elapsed / duration);
                return -1f;
            }
            apply(1f);
            return elapsed - duration;
        }

        internal override void Restart()
        {
            elapsed = 0f;
            apply(0f);
        }

        internal override void Finish()
        {
            elapsed = duration;
            apply(1f);
        }
    }

    public sealed class Sequence : Tween
    {
        private readonly List<Tween> items = new List<Tween>();
        private int current;

        internal override float Duration
        {
            get
            {
                float sum = 0f;
                foreach (Tween t in items)
                    sum += t.Duration * Math.Max(t.loops, 1);
                return sum;
            }
        }

        /// <summary>Adds a tween to play after the ones already appended; the sequence now drives it.</summary>
        public Sequence Append(Tween tween)
        {
            if (tween == null || tween == this)
                return this;
            DOTween.Detach(tween);
            items.Add(tween);
            return this;
        }

        internal override bool IsTargetAlive()
        {
            foreach (Tween t in items)
            {
                if (!t.IsTargetAlive())
                    return false;
            }
            return true;
        }

        internal override void Start()
        {
        }

        internal override float Step(float dt)
        {
            while (current < items.Count)
            {
                float rest = items[current].Advance(dt);
                if (rest < 0f)
                    return -1f;
                current++;
                dt = rest;
            }
            return dt;
        }

        internal override void Restart()
        {
            current = 0;
            // Last to first, so a value animated by several items ends at the first one's start.
            for (int i = items.Count - 1; i >= 0; i--)
                items[i].Rewind();
        }

        internal override void Finish()
        {
            foreach (Tween t in items)
            {
                if (!t.killed)
                    t.Kill(true);
            }
            current = items.Count;
        }

        internal override void KillChildren()
        {
            foreach (Tween t in items)
                t.Kill();
        }
    }

    public static class DOTween
    {
        private static readonly List<Tween> tweens = new List<Tween>();
        private static DOTweenRunner runner;

        static DOTween()
        {
            // A new world drops the old world's tweens without callbacks.
            EngineHost.Resetting += () =>
            {
                tweens.Clear();
                runner = null;
            };
            // Should the runner's scene go while tweens still play, a new runner takes over.
            EngineHost.Updating += () =>
            {
                if (tweens.Count > 0)
                    EnsureRunner();
            };
        }

        public static Sequence Sequence()
        {
            Sequence sequence = new Sequence();
            Add(sequence);
            return sequence;
        }

        internal static T Add<T>(T tween) where T : Tween
        {
            EnsureRunner();
            tweens.Add(tween);
            return tween;
        }

        internal static void Detach(Tween tween)
        {
            tweens.Remove(tween);
        }

        /// <summary>Kills the target's tweens; Update drops them from the list, as it drops every killed tween.</summary>
        internal static int Kill(UnityEngine.Object target, bool complete)
        {
            List<Tween> ofTarget = tweens.FindAll(t => t is Tweener tweener && tweener.target == target);
            ofTarget.ForEach(t => t.Kill(complete));
            return ofTarget.Count;
        }

        private static void EnsureRunner()
        {
            // The runner lives in the active scene; when that scene is unloaded a new one takes over
            // the live tweens (those whose targets went with the scene are killed on their next step).
            if (runner != null)
                return;
            GameObject go = new GameObject("[DOTween]");
            runner = go.AddComponent<DOTweenRunner>();
        }

        internal static void Update(float dt)
        {
            Tween[] live = tweens.ToArray();
            foreach (Tween t in live)
            {
                try
                {
                    if (t.Advance(dt) >= 0f && !t.killed)
                        t.Kill();
                }
                catch (Exception e)
                {
                    Debug.Log(e);
                    t.killed = true;
                }
                if (t.killed)
                    tweens.Remove(t);
            }
        }
    }

    /// <summary>Drives every live tween once per frame.</summary>
    internal sealed class DOTweenRunner : MonoBehaviour
    {
        private void Update()
        {
            DOTween.Update(Time.deltaTime);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T OnComplete<T>(this T tween, TweenCallback action) where T : Tween
        {
            tween.onComplete = action;
            return tween;
        }

        public static T OnKill<T>(this T tween, TweenCallback action) where T : Tween
        {
            tween.onKill = action;
            return tween;
        }

        public static T SetLoops<T>(this T tween, int loops) where T : Tween
        {
            tween.loops = loops < 0 ? -1 : Math.Max(loops, 1);
            return tween;
        }
    }

    public static class ShortcutExtensions
    {
        public static int DOKill(this Component target, bool complete = false) => DOTween.Kill(target, complete);

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            Vector3 start = Vector3.one;
            Vector3 end = Vector3.one * endValue;
            return DOTween.Add(new Tweener(target, duration,
                () => start = target.localScale,
                t => target.localScale = start + (end - start) * t));
        }

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            Vector3 start = Vector3.zero;
            return DOTween.Add(new Tweener(target, duration,
                () => start = target.rotation.eulerAngles,
                t => target.rotation = Quaternion.Euler(mode == RotateMode.LocalAxisAdd
                    ? start + endValue * t
                    : start + (endValue - start) * t)));
        }

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            float start = 0f;
            return DOTween.Add(new Tweener(target, duration,
                () => start = target.alpha,
                t => target.alpha = start + (endValue - start) * t));
        }

        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            float start = 0f;
            return DOTween.Add(new Tweener(target, duration,
                () => start = target.anchoredPosition.x,
                t =>
                {
                    float x = start + (endValue - start) * t;
                    if (snapping)
                        x = Mathf.Round(x);
                    target.anchoredPosition = new Vector2(x, target.anchoredPosition.y);
                }));
        }
    }
}
