// Stand-in for the Unity engine (UnityEngine): coroutines, yield instructions and AsyncOperation; plain, renders nothing.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    /// <summary>Resumes after this many seconds of scaled simulated time (never in the frame it was yielded).</summary>
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public sealed class WaitForFixedUpdate : YieldInstruction { }
    public sealed class WaitForEndOfFrame : YieldInstruction { }

    /// <summary>Waits while keepWaiting is true (checked in the coroutine pass of each later frame).</summary>
    public abstract class CustomYieldInstruction
    {
        public abstract bool keepWaiting { get; }
    }

    /// <summary>An operation finishing on a later frame (scene loads, web requests); a coroutine can yield it.</summary>
    public class AsyncOperation : YieldInstruction
    {
        internal bool done;
        internal float progressValue;

        public bool isDone => done;
        public float progress => done ? 1f : progressValue;
        public bool allowSceneActivation { get; set; } = true;

        internal void Finish()
        {
            if (done) return;
            done = true;
            progressValue = 1f;
        }
    }

    /// <summary>A running coroutine: a stack of enumerators (a yielded IEnumerator runs nested) and what it waits for.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator root;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal int waitFrame, waitFixed;
        internal double resumeAt;
        internal bool finished;
    }

    internal static class Coroutines
    {
        internal enum Phase { Fixed, Normal, EndOfFrame }
        private static readonly List<Coroutine> running = new List<Coroutine>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { owner = owner, root = routine };
            co.stack.Push(routine);
            owner.coroutines.Add(co);
            running.Add(co);
            Step(co);
            return co;
        }

        internal static void Stop(Coroutine co)
        {
            if (co.finished) return;
            co.finished = true;
            co.stack.Clear();
            co.owner?.coroutines.Remove(co);
        }

        internal static void Clear()
        {
            foreach (Coroutine co in running) co.finished = true;
            running.Clear();
        }

        /// <summary>Runs the coroutine until its next yield; an exception is logged and ends only this coroutine.</summary>
        private static void Step(Coroutine co)
        {
            while (!co.finished)
            {
                IEnumerator top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Stop(co);
                    return;
                }
                if (co.finished) return;
                if (!more)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) { Stop(co); return; }
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested && !(y is CustomYieldInstruction))
                {
                    co.stack.Push(nested);
                    continue;
                }
                co.wait = y;
                co.waitFrame = Time.frameCount;
                co.waitFixed = Time.fixedStepCount;
                if (y is WaitForSeconds w) co.resumeAt = Time.timeD + w.seconds;
                return;
            }
        }

        private static bool Ready(Coroutine co, Phase phase)
        {
            switch (co.wait)
            {
                case WaitForFixedUpdate _: return phase == Phase.Fixed && Time.fixedStepCount > co.waitFixed;
                case WaitForEndOfFrame _: return phase == Phase.EndOfFrame;
            }
            if (phase != Phase.Normal || Time.frameCount <= co.waitFrame) return false;
            switch (co.wait)
            {
                case WaitForSeconds _: return Time.timeD >= co.resumeAt - 1e-6;
                case AsyncOperation op: return op.isDone;
                case Coroutine other: return other.finished;
                case CustomYieldInstruction c:
                    try { return !c.keepWaiting; }
                    catch (Exception e) { Debug.LogException(e); return true; }
                default: return true;   // null or any other value: the next frame
            }
        }

        /// <summary>Resumes, in start order, the coroutines whose wait is over (those started during the pass wait).</summary>
        internal static void Resume(Phase phase)
        {
            foreach (Coroutine co in running.ToArray())
                if (!co.finished && Ready(co, phase)) Step(co);
            running.RemoveAll(c => c.finished);
        }
    }
}
