// Stand-ins for Unity's coroutines and yield instructions: a routine runs to its first yield when
// started, then resumes each frame once what it waits for is done (the next frame, game seconds, a
// WWW, a nested routine); it stops with its object.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waiting;
        internal float resumeAt;
        internal bool done;
        internal int sinceFrame;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    internal static class Coroutines
    {
        static readonly List<Coroutine> running = new List<Coroutine>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { owner = owner, routine = routine };
            if (routine == null) { co.done = true; return co; }
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                co.done = true;
                return co;
            }
            co.stack.Push(routine);
            running.Add(co);
            Advance(co);
            return co;
        }

        static bool Alive(Coroutine co)
        {
            return !co.done && co.owner && co.owner.gameObject.activeInHierarchy;
        }

        /// <summary>Moves the routine on until it waits for something; it ends on an exception, as in Unity.</summary>
        static void Advance(Coroutine co)
        {
            co.waiting = null;
            while (Alive(co))
            {
                IEnumerator top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); Finish(co); return; }
                if (!more)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) { Finish(co); return; }
                    continue;
                }
                object y = top.Current;
                switch (y)
                {
                    case IEnumerator nested:
                        co.stack.Push(nested);
                        continue;
                    case WaitForSeconds w:
                        co.resumeAt = Time.time + w.seconds;
                        break;
                }
                co.waiting = y ?? Next;
                co.sinceFrame = Time.frameCount;
                return;
            }
        }

        static readonly object Next = new object();

        static void Finish(Coroutine co)
        {
            co.done = true;
            running.Remove(co);
        }

        static bool Ready(Coroutine co)
        {
            switch (co.waiting)
            {
                // Time.time here ignores timeScale, so this waits in unscaled game time; Unity's
                // WaitForSeconds waits in scaled time.
                case WaitForSeconds _: return Time.time + 1e-4f >= co.resumeAt;
                case Coroutine c: return c.done;
                case WWW www: return www.isDone;
                // Any other yield, null included, resumes on a later frame; in Unity
                // WaitForEndOfFrame resumes at the end of the same frame.
                default: return co.sinceFrame < Time.frameCount;
            }
        }

        internal static void Step()
        {
            foreach (Coroutine co in running.ToList())
            {
                if (!Alive(co)) { Finish(co); continue; }
                if (Ready(co)) Advance(co);
            }
        }

        internal static void Stop(MonoBehaviour owner, Coroutine routine)
        {
            if (routine != null && running.Contains(routine)) Finish(routine);
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (Coroutine co in running.Where(c => c.owner == owner).ToList()) Finish(co);
        }

        internal static void Clear()
        {
            foreach (Coroutine co in running.ToList()) co.done = true;
            running.Clear();
        }
    }
}
