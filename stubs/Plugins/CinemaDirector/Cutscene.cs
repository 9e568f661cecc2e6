// Stand-in for the Cinema Director plug-in: Cutscene, which runs its timeline and fires the events under it.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CinemaDirector
{
    public class Cutscene : MonoBehaviour
    {
        private enum CutsceneState
        {
            Inactive,
            Playing,
            Paused
        }

        [SerializeField]
        private float duration = 30f;

        private CutsceneState m_State;
        private float m_RunningTime;
        private List<TimelineItem> m_Pending;

        // Length of the timeline in seconds; the cutscene ends there.
        public float Duration
        {
            get { return duration; }
            set { duration = value; }
        }

        // Starts from the beginning, or goes on from where a Pause held it.
        public void Play()
        {
            if (m_State == CutsceneState.Playing)
            {
                return;
            }
            if (m_State == CutsceneState.Inactive)
            {
                m_RunningTime = 0f;
                m_Pending = new List<TimelineItem>(GetComponentsInChildren<TimelineItem>());
                // A stable sort: items with the same fire time keep their order in the hierarchy.
                List<TimelineItem> ordered = new List<TimelineItem>();
                foreach (TimelineItem item in m_Pending)
                {
                    int at = ordered.Count;
                    while (at > 0 && ordered[at - 1].Firetime > item.Firetime)
                    {
                        at--;
                    }
                    ordered.Insert(at, item);
                }
                m_Pending = ordered;
                foreach (TimelineItem item in m_Pending)
                {
                    item.Initialize();
                }
            }
            m_State = CutsceneState.Playing;
        }

        public void Pause()
        {
            if (m_State == CutsceneState.Playing)
            {
                m_State = CutsceneState.Paused;
            }
        }

        private void Update()
        {
            if (m_State != CutsceneState.Playing)
            {
                return;
            }
            m_RunningTime += Time.deltaTime;
            // Every item the running time has passed fires this frame, even after one of them pauses.
            while (m_Pending.Count > 0 && m_Pending[0].Firetime <= m_RunningTime + 0.0001f)
            {
                TimelineItem item = m_Pending[0];
                m_Pending.RemoveAt(0);
                if (item == null)
                {
                    continue;
                }
                try
                {
                    item.Fire();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
            if (m_State == CutsceneState.Playing && m_RunningTime >= duration - 0.0001f)
            {
                m_State = CutsceneState.Inactive;
                m_RunningTime = 0f;
                m_Pending = null;
            }
        }
    }
}
