// Stand-in for the Unity engine's coroutines and yield instructions, stepped once a frame by Player.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal bool m_IsDone;
        public bool isDone { get { return m_IsDone; } }
        /// <summary>
        /// Progress is only 0 or 1 here, while Unity's operations report values in between as they
        /// load.
        /// </summary>
        public virtual float progress { get { return m_IsDone ? 1f : 0f; } }
    }

    public sealed class Coroutine : YieldInstruction
    {
        static readonly List<Coroutine> s_Running = new List<Coroutine>();

        readonly MonoBehaviour m_Owner;
        readonly IEnumerator m_Root;
        readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        object m_Wait;
        float m_WaitUntil;
        int m_YieldFrame;
        internal bool m_Done;

        Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            m_Owner = owner;
            m_Root = routine;
            m_Stack.Push(routine);
        }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine(owner, routine);
            s_Running.Add(co);
            co.Step();
            return co;
        }

        internal void Stop()
        {
            m_Done = true;
            s_Running.Remove(this);
        }

        internal static void StopByRoutine(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (var co in new List<Coroutine>(s_Running))
                if (co.m_Owner == (Object)owner && co.m_Root == routine) co.Stop();
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (var co in new List<Coroutine>(s_Running))
                if (ReferenceEquals(co.m_Owner, owner)) co.Stop();
        }

        internal static void StepAll()
        {
            foreach (var co in new List<Coroutine>(s_Running))
                if (!co.m_Done && co.Ready()) co.Step();
        }

        bool Ready()
        {
            switch (m_Wait)
            {
                case null: return Player.frameIndex > m_YieldFrame;
                case WaitForSeconds _: return Time.time >= m_WaitUntil;
                case Coroutine c: return c.m_Done;
                case AsyncOperation op: return op.isDone;
                case CustomYieldInstruction cy: return !cy.keepWaiting;
                default: return Player.frameIndex > m_YieldFrame;
            }
        }

        void Step()
        {
            while (!m_Done)
            {
                var top = m_Stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (System.Exception e)
                {
                    Debug.LogException(e);
                    Stop();
                    return;
                }
                if (!more)
                {
                    m_Stack.Pop();
                    if (m_Stack.Count == 0) { Stop(); return; }
                    continue;
                }
                var current = top.Current;
                if (current is IEnumerator nested && !(current is CustomYieldInstruction))
                {
                    m_Stack.Push(nested);
                    continue;
                }
                m_Wait = current;
                m_YieldFrame = Player.frameIndex;
                if (current is WaitForSeconds w) m_WaitUntil = Time.time + w.m_Seconds;
                return;
            }
        }
    }
}
