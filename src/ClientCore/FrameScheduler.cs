using System;
using System.Collections.Generic;
using UnityEngine;

namespace ClientCore
{
    /// <summary>
    /// Runs actions a number of frames later: add(n, action) runs it in the n-th frame from now (0
    /// or less: the next frame), in the order added. Lives on its own persistent object, created on
    /// first use.
    /// </summary>
    public class FrameScheduler : MonoBehaviour
    {
        private class Entry
        {
            public int frames;
            public Action action;
        }

        private static FrameScheduler s_instance;

        private List<Entry> m_entries = new List<Entry>();
        private List<Entry> m_running = new List<Entry>();
        private int m_clears;

        public static FrameScheduler instance
        {
            get { return Instance(); }
        }

        public static FrameScheduler Instance()
        {
            if (s_instance == null)
            {
                GameObject go = new GameObject("[FrameScheduler]");
                DontDestroyOnLoad(go);
                s_instance = go.AddComponent<FrameScheduler>();
            }
            return s_instance;
        }

        public void add(int frames, Action action)
        {
            if (action == null)
            {
                return;
            }
            Entry entry = new Entry();
            entry.frames = Math.Max(1, frames);
            entry.action = action;
            m_entries.Add(entry);
        }

        /// <summary>
        /// Drops every action still waiting.
        /// </summary>
        public void clear()
        {
            m_entries.Clear();
            m_clears++;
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
            int clears = m_clears;
            for (int i = 0; i < current.Count; i++)
            {
                Entry entry = current[i];
                entry.frames--;
                if (entry.frames > 0)
                {
                    m_entries.Add(entry);
                }
            }
            for (int i = 0; i < current.Count; i++)
            {
                Entry entry = current[i];
                if (m_clears != clears)
                {
                    break;
                }
                if (entry.frames > 0)
                {
                    continue;
                }
                try
                {
                    entry.action();
                }
                catch (Exception ex)
                {
                    Debug.LogException(ex);
                }
            }
            current.Clear();
        }
    }
}
