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
        internal readonly MonoBehaviour m_Owner;
        internal readonly IEnumerator m_Routine;
        internal bool m_Done;
        internal bool m_EndOfFrame;     // resumes at the end of a frame, else after Update
        internal int m_ResumeFrame;     // the earliest frame it may resume in
        internal double m_ResumeTime;   // and the earliest time (WaitForSeconds)
        internal string m_Invoke;       // the method an InvokeRepeating call runs

        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { m_Owner = owner; m_Routine = routine; }
    }

    // The project yields null, plain objects, WaitForSeconds and WaitForEndOfFrame; anything else
    // (nested routines, operations) also just waits for the next frame.
    internal static class CoroutineRunner
    {
        static readonly List<Coroutine> s_Running = new List<Coroutine>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine(owner, routine);
            s_Running.Add(c);
            Advance(c);
            return c;
        }

        internal static void Stop(Coroutine c) { c.m_Done = true; }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (Coroutine c in s_Running)
                if (ReferenceEquals(c.m_Owner, owner)) c.m_Done = true;
        }

        internal static void Cancel(MonoBehaviour owner, string invoke)
        {
            foreach (Coroutine c in s_Running)
                if (ReferenceEquals(c.m_Owner, owner) && c.m_Invoke == invoke) c.m_Done = true;
        }

        // Runs the routine up to its next yield and sets what it waits for.
        static void Advance(Coroutine c)
        {
            bool moved;
            try { moved = c.m_Routine.MoveNext(); }
            catch (Exception e)
            {
                Debug.LogException(e);
                moved = false;
            }
            if (!moved) { c.m_Done = true; return; }
            if (c.m_Done) return;
            int frame = PlayerLoop.s_Frame;
            c.m_ResumeFrame = frame + 1;
            c.m_ResumeTime = c.m_Routine.Current is WaitForSeconds ws ? PlayerLoop.Now + ws.m_Seconds : 0;
            c.m_EndOfFrame = c.m_Routine.Current is WaitForEndOfFrame;
            // Inside a frame before its end: this frame's end; otherwise the next frame's.
            if (c.m_EndOfFrame && PlayerLoop.s_InFrame && !PlayerLoop.s_PastEndOfFrame) c.m_ResumeFrame = frame;
        }

        // After Update: routines waiting for a frame or for seconds; at the end of the frame: the others.
        internal static void ResumeFrame() { Resume(false); }

        internal static void ResumeEndOfFrame() { Resume(true); }

        static void Resume(bool endOfFrame)
        {
            int frame = PlayerLoop.s_Frame;
            foreach (Coroutine c in s_Running.ToArray())
                if (!c.m_Done && c.m_EndOfFrame == endOfFrame && frame >= c.m_ResumeFrame && PlayerLoop.Now >= c.m_ResumeTime - 1e-9)
                    Advance(c);
            s_Running.RemoveAll(c => c.m_Done);
        }

        internal static void Clear()
        {
            foreach (Coroutine c in s_Running) c.m_Done = true;
            s_Running.Clear();
        }
    }
}
