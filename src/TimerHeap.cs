/*
 * Add gives each timer a fresh id, records it in s_live and queues it under the key (due ms, id),
 * and Tick pops every entry due by now. DelTimer removes the id only from s_live, so the queued
 * entry stays until it comes due and is then dropped as stale. Before a handler runs, a repeating
 * timer is requeued and a one-shot is removed. A handler that throws is logged, and the remaining
 * due timers still run.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ClientCore;

/// <summary>
/// Timers in milliseconds of game time, run by Tick once a frame: a timer fires start ms after
/// it is added, then every interval ms (an interval of 0 or less fires once). Ids start at 1,
/// so 0 is never a live timer.
/// </summary>
public static class TimerHeap
{
    private static uint s_nextId;
    private static readonly PriorityQueue<AbsTimerData, KeyValuePair<ulong, uint>> s_queue = new PriorityQueue<AbsTimerData, KeyValuePair<ulong, uint>>(new TickComparer());
    private static readonly Dictionary<uint, AbsTimerData> s_live = new Dictionary<uint, AbsTimerData>();

    private class TickComparer : IComparer<KeyValuePair<ulong, uint>>
    {
        public int Compare(KeyValuePair<ulong, uint> a, KeyValuePair<ulong, uint> b)
        {
            // When due times are equal the id decides, so of two timers due at 5000 ms with ids 3
            // and 7, id 3 runs first.
            int c = a.Key.CompareTo(b.Key);
            return c != 0 ? c : a.Value.CompareTo(b.Value);
        }
    }

    private static ulong Now
    {
        // Time.time is scaled game time, so timers slow down with Time.timeScale and stop while it
        // is 0.
        get { return (ulong)(Time.time * 1000f); }
    }

    public static uint AddTimer(uint start, int interval, Action handler)
    {
        TimerData timer = new TimerData();
        timer.Action = handler;
        return Add(timer, start, interval);
    }

    public static void DelTimer(uint timerId)
    {
        s_live.Remove(timerId);
    }

    public static void Tick()
    {
        ulong now = Now;
        AbsTimerData timer;
        KeyValuePair<ulong, uint> key;
        while (s_queue.TryPeek(out timer, out key) && key.Key <= now)
        {
            s_queue.Dequeue();
            AbsTimerData live;
            if (!s_live.TryGetValue(timer.NTimerId, out live) || live != timer)
            {
                continue;
            }
            if (timer.NInterval > 0)
            {
                // Missed periods are not caught up. With interval 100, due 1000 and now 1350, the
                // next due time is max(1100, 1351) = 1351, and the +1 keeps the same Tick from
                // popping the timer again.
                timer.UnNextTick = Math.Max(timer.UnNextTick + (ulong)timer.NInterval, now + 1);
                s_queue.Enqueue(timer, new KeyValuePair<ulong, uint>(timer.UnNextTick, timer.NTimerId));
            }
            else
            {
                s_live.Remove(timer.NTimerId);
            }
            try
            {
                timer.DoAction();
            }
            catch (Exception ex)
            {
                Debug.LogException(ex);
            }
        }
    }

    private static uint Add(AbsTimerData timer, uint start, int interval)
    {
        s_nextId++;
        // After the counter wraps past uint.MaxValue, the id 0 is skipped.
        if (s_nextId == 0)
        {
            s_nextId = 1;
        }
        timer.NTimerId = s_nextId;
        timer.NInterval = interval;
        timer.UnNextTick = Now + start;
        s_live[timer.NTimerId] = timer;
        s_queue.Enqueue(timer, new KeyValuePair<ulong, uint>(timer.UnNextTick, timer.NTimerId));
        return timer.NTimerId;
    }
}
