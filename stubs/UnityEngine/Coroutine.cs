// Stand-in for the Unity engine: coroutines and the yield instructions they wait on.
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

        public WaitForSeconds(float seconds)
        {
            m_Seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public class AsyncOperation : YieldInstruction
    {
        internal Action m_Activate;
        private bool m_AllowSceneActivation = true;

        public bool isDone { get; internal set; }

        public float progress { get; internal set; }

        public bool allowSceneActivation
        {
            get { return m_AllowSceneActivation; }
            // Only stored here. In Unity, false holds the load at progress 0.9 with isDone false
            // until the flag is set true again.
            set { m_AllowSceneActivation = value; }
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        private readonly MonoBehaviour m_Owner;
        internal readonly IEnumerator m_Root;
        private readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        private object m_Waiting;
        private float m_WakeTime;
        private int m_YieldFrame;
        internal bool m_Done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            m_Owner = owner;
            m_Root = routine;
            m_Stack.Push(routine);
        }

        internal void Stop()
        {
            m_Done = true;
            m_Owner.m_Coroutines.Remove(this);
        }

        // Whether the coroutine may go on at this point of the frame.
        internal bool IsReady(bool endOfFrame)
        {
            if (m_Waiting is WaitForEndOfFrame)
            {
                return endOfFrame;
            }
            if (endOfFrame || Time.frameCount <= m_YieldFrame)
            {
                return false;
            }
            if (m_Waiting is WaitForSeconds)
            {
                return Time.time >= m_WakeTime - 1e-5f;
            }
            if (m_Waiting is Coroutine)
            {
                return ((Coroutine)m_Waiting).m_Done;
            }
            if (m_Waiting is AsyncOperation)
            {
                return ((AsyncOperation)m_Waiting).isDone;
            }
            return true;
        }

        internal void Step()
        {
            while (!m_Done)
            {
                if (m_Stack.Count == 0)
                {
                    Stop();
                    return;
                }
                IEnumerator top = m_Stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Stop();
                    return;
                }
                if (m_Done)
                {
                    return;
                }
                if (!more)
                {
                    m_Stack.Pop();
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator)
                {
                    m_Stack.Push((IEnumerator)current);
                    continue;
                }
                m_Waiting = current;
                m_YieldFrame = Time.frameCount;
                if (current is WaitForSeconds)
                {
                    m_WakeTime = Time.time + ((WaitForSeconds)current).m_Seconds;
                }
                return;
            }
        }
    }
}
