/*
 * Runs delayed work kept on a persistent object: each Update counts every queued entry down by one
 * frame and runs those that reach zero. An entry carries either a plain Action or a FrameTrigger,
 * and Update calls the action when set, else the trigger. Nothing here removes an entry before it
 * runs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ClientCore
{
    /// <summary>
    /// A frame scheduler apart from FrameScheduler, which a new level clears: what is added here
    /// runs whatever happens to the board. Add(n, ...) runs in the n-th frame from now (0 or less:
    /// the next frame), in the order added.
    /// </summary>
    public class FrameSchedulerEx : MonoBehaviour
    {
        private class Entry
        {
            public int frames;
            public Action action;
            /// <summary>
            /// Set only when action is null; Update falls back to it then.
            /// </summary>
            public FrameTrigger trigger;
        }

        private static FrameSchedulerEx s_instance;

        private List<Entry> m_entries = new List<Entry>();
        /// <summary>
        /// Spare list swapped with m_entries each Update, so the due batch is walked while new Adds
        /// go to the other list.
        /// </summary>
        private List<Entry> m_running = new List<Entry>();

        public static FrameSchedulerEx Instance()
        {
            if (s_instance == null)
            {
                GameObject go = new GameObject("[FrameSchedulerEx]");
                DontDestroyOnLoad(go);
                s_instance = go.AddComponent<FrameSchedulerEx>();
            }
            return s_instance;
        }

        public void Add(int frames, Action action)
        {
            if (action != null)
            {
                Entry entry = new Entry();
                // Add(0, a) and Add(1, a) both store 1 and run on the next Update; Add(3, a) runs
                // on the third.
                entry.frames = Math.Max(1, frames);
                entry.action = action;
                m_entries.Add(entry);
            }
        }

        public void Add(int frames, FrameTrigger trigger)
        {
            if (trigger != null)
            {
                Entry entry = new Entry();
                entry.frames = Math.Max(1, frames);
                entry.trigger = trigger;
                m_entries.Add(entry);
            }
        }

        private void Update()
        {
            if (m_entries.Count == 0)
            {
                return;
            }
            // Actions added while these run wait for the next frame.
            List<Entry> current = m_entries;
            m_entries = m_running;
            m_running = current;
            m_entries.Clear();
            for (int i = 0; i < current.Count; i++)
            {
                // An entry at 2 drops to 1 and is carried over; one at 1 drops to 0 and runs
                // below.
                current[i].frames--;
                if (current[i].frames > 0)
                {
                    m_entries.Add(current[i]);
                }
            }
            for (int i = 0; i < current.Count; i++)
            {
                Entry entry = current[i];
                // Entries still counting down were already moved to m_entries.
                if (entry.frames > 0)
                {
                    continue;
                }
                // A throwing entry is logged and the rest of the batch still runs.
                try
                {
                    if (entry.action != null)
                    {
                        entry.action();
                    }
                    else
                    {
                        entry.trigger.Trigger();
                    }
                }
                catch (Exception ex)
                {
                    Debug.LogException(ex);
                }
            }
            // Drops the finished entries so their actions are not held until the next swap.
            current.Clear();
        }
    }
}
