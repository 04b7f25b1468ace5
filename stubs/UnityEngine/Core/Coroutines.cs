// Stand-in for Unity's coroutine scheduler and yield instructions (Coroutine, WaitForSeconds,
// WaitForEndOfFrame): null waits a frame, WaitForSeconds scaled game time, nested IEnumerator and
// Coroutine waits.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float _seconds;

        public WaitForSeconds(float seconds)
        {
            _seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour _owner;
        internal readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
        internal bool _done;
        internal bool _endOfFrame;
        internal bool _waiting;
        internal int _resumeFrame;
        internal float _resumeTime;
        internal readonly List<Coroutine> _waiters = new List<Coroutine>();
    }

    internal static class Coroutines
    {
        private static readonly List<Coroutine> _running = new List<Coroutine>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { _owner = owner };
            c._stack.Push(routine);
            _running.Add(c);
            Advance(c);
            return c;
        }

        internal static void Stop(Predicate<Coroutine> match)
        {
            foreach (Coroutine c in _running)
            {
                if (match(c))
                {
                    c._done = true;
                }
            }
        }

        internal static void StopOwnedBy(GameObject go) => Stop(c => c._owner._gameObject == go);

        internal static void Clear() => _running.Clear();

        // Resumes the coroutines due in this step: the frame step (null, WaitForSeconds) or end of frame.
        internal static void Step(bool endOfFrame)
        {
            foreach (Coroutine c in _running.ToArray())
            {
                if (!c._done && !c._waiting && c._endOfFrame == endOfFrame && Time.frameCount >= c._resumeFrame
                    && (endOfFrame || Time.time >= c._resumeTime))
                {
                    Advance(c);
                }
            }
            _running.RemoveAll(c => c._done);
        }

        // Runs the coroutine up to its next yield and records what it waits for.
        private static void Advance(Coroutine c)
        {
            while (!c._done)
            {
                IEnumerator top = c._stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Finish(c);
                    return;
                }
                if (c._done)
                {
                    return;
                }
                if (!moved)
                {
                    c._stack.Pop();
                    if (c._stack.Count == 0)
                    {
                        Finish(c);
                        return;
                    }
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator nested)
                {
                    c._stack.Push(nested);
                    continue;
                }
                c._endOfFrame = current is WaitForEndOfFrame;
                c._resumeTime = current is WaitForSeconds wait ? Time.time + wait._seconds : 0f;
                c._resumeFrame = c._endOfFrame && EngineHost.BeforeEndOfFrame ? Time.frameCount : Time.frameCount + 1;
                if (current is Coroutine other && !other._done)
                {
                    c._waiting = true;
                    other._waiters.Add(c);
                }
                return;
            }
        }

        // A finished coroutine resumes at once the ones that yielded it.
        private static void Finish(Coroutine c)
        {
            c._done = true;
            foreach (Coroutine waiter in c._waiters)
            {
                if (!waiter._done)
                {
                    waiter._waiting = false;
                    Advance(waiter);
                }
            }
            c._waiters.Clear();
        }
    }
}
