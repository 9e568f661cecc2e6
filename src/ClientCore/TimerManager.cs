/*
 * Holds the data for scheduled callbacks and provides per-GameObject timer components.
 * AbsTimerData keeps a timer id, an interval and a next-tick value. Each TimerData variant stores
 * an Action taking zero to three arguments, along with those arguments, and DoAction invokes the
 * action with them. TimerManagerEx.GetTimer reuses an existing TimerBehaviour on the target or
 * adds one.
 */
using System;
using UnityEngine;

///
/// 定时器数据
///
namespace ClientCore
{
    internal abstract class AbsTimerData
    {
        private uint m_nTimerId;
        private Int32 m_nInterval;
        private UInt64 m_unNextTick;

        public uint NTimerId
        {
            get { return m_nTimerId; }
            set { m_nTimerId = value; }
        }

        public System.Int32 NInterval
        {
            get { return m_nInterval; }
            set { m_nInterval = value; }
        }

        public UInt64 UnNextTick
        {
            get { return m_unNextTick; }
            set { m_unNextTick = value; }
        }

        public abstract System.Delegate Action { get; set; }

        public abstract void DoAction();
    }

    internal class TimerData : AbsTimerData
    {
        private System.Action m_action;

        public override System.Delegate Action
        {
            get { return m_action; }
            // The setter casts with as, so a delegate of any other signature is stored as null and
            // DoAction then throws a NullReferenceException.
            set { m_action = value as System.Action; }
        }

        public override void DoAction()
        {
            m_action();
        }
    }

    internal class TimerData<T> : AbsTimerData
    {
        private System.Action<T> m_action;
        /// <summary>
        /// Stored on the timer and passed to the action on every DoAction call.
        /// </summary>
        private T m_arg1;

        public override System.Delegate Action
        {
            get { return m_action; }
            set { m_action = value as System.Action<T>; }
        }

        public T Arg1
        {
            get { return m_arg1; }
            set { m_arg1 = value; }
        }

        public override void DoAction()
        {
            m_action(m_arg1);
        }
    }

    internal class TimerData<T, U> : AbsTimerData
    {
        private System.Action<T, U> m_action;
        private T m_arg1;
        private U m_arg2;

        public override System.Delegate Action
        {
            get { return m_action; }
            set { m_action = value as System.Action<T, U>; }
        }

        public T Arg1
        {
            get { return m_arg1; }
            set { m_arg1 = value; }
        }

        public U Arg2
        {
            get { return m_arg2; }
            set { m_arg2 = value; }
        }

        public override void DoAction()
        {
            m_action(m_arg1, m_arg2);
        }
    }

    internal class TimerData<T, U, V> : AbsTimerData
    {
        private System.Action<T, U, V> m_action;
        private T m_arg1;
        private U m_arg2;
        private V m_arg3;

        public override System.Delegate Action
        {
            get { return m_action; }
            set { m_action = value as System.Action<T, U, V>; }
        }

        public T Arg1
        {
            get { return m_arg1; }
            set { m_arg1 = value; }
        }

        public U Arg2
        {
            get { return m_arg2; }
            set { m_arg2 = value; }
        }

        public V Arg3
        {
            get { return m_arg3; }
            set { m_arg3 = value; }
        }

        public override void DoAction()
        {
            m_action(m_arg1, m_arg2, m_arg3);
        }
    }
}
///
/// 定时器类
///
public class TimerManagerEx
{
    public static TimerBehaviour GetTimer(GameObject target)
    {
        // An existing TimerBehaviour is returned as is, so all callers for the same GameObject
        // share one component; a new one is added only when none exists.
        TimerBehaviour t = target.GetComponent<TimerBehaviour>();
        if (t == null)
        {
            t = target.AddComponent<TimerBehaviour>();
        }
        
        return t;
    }
}
