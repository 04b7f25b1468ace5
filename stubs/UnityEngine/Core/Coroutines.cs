// Stand-in for Unity's coroutine scheduler and yield instructions (Coroutine, WaitForSeconds,
// WaitForEndOfFrame): null waits a frame, WaitForSeconds scaled game time, WaitForEndOfFrame the frame's end.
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
        internal IEnumerator _routine;
        internal bool _done;
        internal bool _endOfFrame;
        internal int _resumeFrame;
        internal float _resumeTime;
    }

    internal static class Coroutines
    {
        private static readonly List<Coroutine> _running = new List<Coroutine>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { _owner = owner, _routine = routine };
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
                if (!c._done && c._endOfFrame == endOfFrame && Time.frameCount >= c._resumeFrame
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
            bool moved;
            try
            {
                moved = c._routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                c._done = true;
                return;
            }
            if (c._done)
            {
                return;
            }
            if (!moved)
            {
                c._done = true;
                return;
            }
            // Any other yielded value, a Coroutine or a nested IEnumerator included, waits just
            // one frame here; Unity waits until a yielded Coroutine or nested IEnumerator has
            // finished.
            object current = c._routine.Current;
            c._endOfFrame = current is WaitForEndOfFrame;
            c._resumeTime = current is WaitForSeconds wait ? Time.time + wait._seconds : 0f;
            c._resumeFrame = c._endOfFrame && EngineHost.BeforeEndOfFrame ? Time.frameCount : Time.frameCount + 1;
        }
    }
}
