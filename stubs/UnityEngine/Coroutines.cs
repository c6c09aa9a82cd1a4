// Stand-in for Unity's coroutines: Coroutine, YieldInstruction, WaitForSeconds, WaitForEndOfFrame and their scheduler.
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
        internal readonly float m_Seconds;

        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal enum Wait { Frame, Seconds, EndOfFrame, Routine, Operation }

        internal readonly MonoBehaviour m_Owner;
        internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal bool m_Done;
        internal Wait m_Wait;
        internal int m_ResumeFrame;     // the earliest frame it may resume in
        internal double m_ResumeTime;   // for WaitForSeconds
        internal Coroutine m_Awaited;
        internal AsyncOperation m_Operation;

        internal Coroutine(MonoBehaviour owner) { m_Owner = owner; }
    }

    internal static class CoroutineRunner
    {
        static readonly List<Coroutine> s_Running = new List<Coroutine>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine(owner);
            c.m_Stack.Push(routine);
            s_Running.Add(c);
            owner.m_Coroutines.Add(c);
            Advance(c);
            return c;
        }

        internal static void Stop(Coroutine c)
        {
            if (c.m_Done) return;
            c.m_Done = true;
            PlayerLoop.RemoveRef(c.m_Owner.m_Coroutines, c);
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (Coroutine c in owner.m_Coroutines.ToArray()) Stop(c);
        }

        // Steps the innermost routine until it yields something to wait for, or everything ends.
        static void Advance(Coroutine c)
        {
            while (!c.m_Done)
            {
                IEnumerator top = c.m_Stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Stop(c);
                    return;
                }
                if (c.m_Done) return;
                if (!moved)
                {
                    c.m_Stack.Pop();
                    if (c.m_Stack.Count == 0) { Finish(c); return; }
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested) { c.m_Stack.Push(nested); continue; }
                SetWait(c, y);
                return;
            }
        }

        // A routine that ran to its end resumes, at once, the routines that yielded it.
        static void Finish(Coroutine c)
        {
            Stop(c);
            foreach (Coroutine w in s_Running.ToArray())
                if (!w.m_Done && w.m_Wait == Coroutine.Wait.Routine && ReferenceEquals(w.m_Awaited, c)) Advance(w);
        }

        static void SetWait(Coroutine c, object y)
        {
            int frame = PlayerLoop.s_Frame;
            c.m_ResumeFrame = frame + 1;
            c.m_Awaited = null;
            c.m_Operation = null;
            if (y is WaitForSeconds ws)
            {
                c.m_Wait = Coroutine.Wait.Seconds;
                c.m_ResumeTime = PlayerLoop.Now + ws.m_Seconds;
            }
            else if (y is WaitForEndOfFrame)
            {
                c.m_Wait = Coroutine.Wait.EndOfFrame;
                // Inside a frame before its end: this frame's end; otherwise the next frame's.
                c.m_ResumeFrame = PlayerLoop.s_InFrame && !PlayerLoop.s_PastEndOfFrame ? frame : frame + 1;
            }
            else if (y is Coroutine other && !other.m_Done)
            {
                c.m_Wait = Coroutine.Wait.Routine;
                c.m_Awaited = other;
            }
            else if (y is AsyncOperation op && !op.isDone)
            {
                c.m_Wait = Coroutine.Wait.Operation;
                c.m_Operation = op;
            }
            else c.m_Wait = Coroutine.Wait.Frame; // null or any other object: the next frame
        }

        // After Update: routines waiting for a frame, for seconds, for another routine or an operation.
        internal static void ResumeFrame()
        {
            int frame = PlayerLoop.s_Frame;
            foreach (Coroutine c in s_Running.ToArray())
            {
                if (c.m_Done || c.m_Wait == Coroutine.Wait.EndOfFrame) continue;
                bool ready;
                switch (c.m_Wait)
                {
                    case Coroutine.Wait.Seconds: ready = frame >= c.m_ResumeFrame && PlayerLoop.Now >= c.m_ResumeTime - 1e-9; break;
                    case Coroutine.Wait.Routine: ready = c.m_Awaited.m_Done; break;
                    case Coroutine.Wait.Operation: ready = c.m_Operation.isDone; break;
                    default: ready = frame >= c.m_ResumeFrame; break;
                }
                if (ready) Advance(c);
            }
            s_Running.RemoveAll(c => c.m_Done);
        }

        internal static void ResumeEndOfFrame()
        {
            int frame = PlayerLoop.s_Frame;
            foreach (Coroutine c in s_Running.ToArray())
                if (!c.m_Done && c.m_Wait == Coroutine.Wait.EndOfFrame && frame >= c.m_ResumeFrame) Advance(c);
            s_Running.RemoveAll(c => c.m_Done);
        }

        internal static void Clear()
        {
            foreach (Coroutine c in s_Running) c.m_Done = true;
            s_Running.Clear();
        }
    }
}
