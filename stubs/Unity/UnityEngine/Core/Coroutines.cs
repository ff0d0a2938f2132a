// Stand-in for the Unity engine's coroutines and yield instructions (plain replacement; see README).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    // Waits this many seconds of game time (Time.time). One instance may be yielded again and again.
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    // Resumes at the end of the frame (Host.RunFrame), after OnGUI.
    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    // The coroutine waits while keepWaiting is true, checked once a frame after Update.
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current
        {
            get { return null; }
        }

        public bool MoveNext()
        {
            return keepWaiting;
        }

        public void Reset()
        {
        }
    }

    // Returned by SceneManager.LoadSceneAsync; yielding it waits one frame.
    public class AsyncOperation : YieldInstruction
    {
    }

    // A running coroutine. Yielding one waits until it has finished.
    public sealed class Coroutine : YieldInstruction
    {
        // All running coroutines, in the order they were started.
        private static readonly List<Coroutine> running = new List<Coroutine>();

        private readonly MonoBehaviour owner;
        private readonly string methodName;
        private readonly IEnumerator root;
        // Nested enumerators (yield return SomeRoutine()) sit on top of the one that yielded them.
        private readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();

        private bool stopped;
        private bool finished;

        // What the coroutine waits for, and when it yielded.
        private object waitFor;
        private int waitFrame;
        private double resumeTime;

        private Coroutine(MonoBehaviour owner, string methodName, IEnumerator routine)
        {
            this.owner = owner;
            this.methodName = methodName;
            root = routine;
            stack.Push(routine);
        }

        internal static Coroutine Start(MonoBehaviour owner, string methodName, IEnumerator routine)
        {
            Coroutine c = new Coroutine(owner, methodName, routine);
            running.Add(c);
            c.Step();
            return c;
        }

        // Stops the owner's coroutines: those with this name, the one running this enumerator, or all.
        internal static void Stop(MonoBehaviour owner, string methodName, IEnumerator routine)
        {
            foreach (Coroutine c in running)
            {
                if (c.owner != (object)owner || c.finished)
                    continue;
                if (methodName != null && c.methodName != methodName)
                    continue;
                if (routine != null && c.root != routine)
                    continue;
                c.stopped = true;
            }
        }

        // Resumes the coroutines whose wait is over; called once a frame after Update, and at the end of the
        // frame for WaitForEndOfFrame.
        internal static void ResumeAll(bool endOfFrame)
        {
            Coroutine[] snapshot = running.ToArray();
            foreach (Coroutine c in snapshot)
            {
                if (c.finished)
                    continue;
                if (c.stopped)
                {
                    c.finished = true;
                    continue;
                }
                if (c.IsReady(endOfFrame))
                    c.Step();
            }
            running.RemoveAll(c => c.finished || c.stopped);
        }

        private bool IsReady(bool endOfFrame)
        {
            if (waitFor is WaitForEndOfFrame)
                return endOfFrame;
            if (endOfFrame || Time.frameCount <= waitFrame)
                return false;
            if (waitFor is WaitForSeconds)
                return Time.timeAsDouble >= resumeTime - 1e-6;
            CustomYieldInstruction custom = waitFor as CustomYieldInstruction;
            if (custom != null)
                return !custom.keepWaiting;
            Coroutine other = waitFor as Coroutine;
            if (other != null)
                return other.finished || other.stopped;
            return true;
        }

        // Runs the coroutine up to its next yield. A coroutine stopped during the step ends after it.
        private void Step()
        {
            while (true)
            {
                IEnumerator top = stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogError("Exception in coroutine " + (methodName ?? top.GetType().Name) + " on '" + owner.name + "': " + e);
                    finished = true;
                    return;
                }
                if (stopped)
                {
                    finished = true;
                    return;
                }
                if (!more)
                {
                    stack.Pop();
                    if (stack.Count == 0)
                    {
                        finished = true;
                        return;
                    }
                    continue;
                }

                object value = top.Current;
                IEnumerator nested = value as IEnumerator;
                if (nested != null && !(value is CustomYieldInstruction))
                {
                    stack.Push(nested);
                    continue;
                }

                waitFor = value;
                waitFrame = Time.frameCount;
                WaitForSeconds ws = value as WaitForSeconds;
                if (ws != null)
                    resumeTime = Time.timeAsDouble + ws.seconds;
                return;
            }
        }
    }
}
