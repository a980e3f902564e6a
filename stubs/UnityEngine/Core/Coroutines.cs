// Stand-in for the Unity engine, written from this project's calls: not Unity's own code.
using System;
using System.Collections;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class WaitUntil : YieldInstruction
    {
        internal readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
    }

    /// <summary>A running routine of a MonoBehaviour, stepped by the frame loop.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        internal bool done;
        internal int yieldFrame;
        internal float resumeTime;
        internal object waitingOn;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
        }

        internal void Stop() => done = true;

        /// <summary>Runs the routine to its next yield and notes what it waits on.</summary>
        internal void Step()
        {
            if (done) return;
            if (!routine.MoveNext())
            {
                done = true;
                Engine.CoroutineFinished(this);
                return;
            }
            waitingOn = routine.Current;
            yieldFrame = Time.frameCount;
            if (waitingOn is WaitForSeconds wait) resumeTime = Time.time + wait.seconds;
        }

        /// <summary>Whether the routine may go on in the frame's coroutine pass.</summary>
        internal bool Ready()
        {
            if (Time.frameCount <= yieldFrame) return false;
            switch (waitingOn)
            {
                case null: return true;
                case WaitForSeconds _: return Time.time >= resumeTime;
                case WaitUntil until: return until.predicate();
                case Coroutine inner: return inner.done;
                default: return false;
            }
        }
    }
}
