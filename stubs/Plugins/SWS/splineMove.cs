// Stand-in for the Simple Waypoint System plug-in: splineMove, which walks its object along a PathManager's waypoints.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace SWS
{
    public class splineMove : MonoBehaviour
    {
        public enum TimeValue
        {
            time,
            speed
        }

        public PathManager pathContainer;
        // Seconds for the whole path (TimeValue.time) or units a second (TimeValue.speed).
        public TimeValue timeValue = TimeValue.time;
        public float speed = 5f;
        // One event a waypoint, raised when the object reaches it.
        public List<UnityEvent> events = new List<UnityEvent>();

        private Vector3[] m_Points;
        private float[] m_Lengths;
        private float m_Distance;
        private int m_NextWaypoint;
        private bool m_Moving;
        private int m_Run;

        // Puts the object on the first waypoint and starts it along the path.
        public void StartMove()
        {
            if (pathContainer == null)
            {
                Debug.LogWarning(name + " has no path! Please set Path Container.");
                return;
            }
            Transform[] waypoints = pathContainer.GetWaypoints();
            m_Points = new Vector3[waypoints.Length];
            m_Lengths = new float[waypoints.Length];
            for (int i = 0; i < waypoints.Length; i++)
            {
                m_Points[i] = waypoints[i].position;
                m_Lengths[i] = i == 0 ? 0f : m_Lengths[i - 1] + Vector3.Distance(m_Points[i - 1], m_Points[i]);
            }
            if (events == null)
            {
                events = new List<UnityEvent>();
            }
            while (events.Count < waypoints.Length)
            {
                events.Add(new UnityEvent());
            }
            m_Run++;
            m_Distance = 0f;
            m_NextWaypoint = 0;
            m_Moving = m_Points.Length > 0;
            if (m_Moving)
            {
                transform.position = m_Points[0];
                Face(0);
            }
        }

        private void Update()
        {
            if (!m_Moving)
            {
                return;
            }
            float total = m_Lengths[m_Lengths.Length - 1];
            if (timeValue == TimeValue.speed)
            {
                m_Distance += speed * Time.deltaTime;
            }
            else
            {
                m_Distance = speed > 0f ? m_Distance + total / speed * Time.deltaTime : total;
            }
            if (m_Distance > total - 0.0001f)
            {
                m_Distance = total;
            }
            int segment = 0;
            while (segment < m_Points.Length - 2 && m_Lengths[segment + 1] < m_Distance)
            {
                segment++;
            }
            if (m_Points.Length > 1)
            {
                float span = m_Lengths[segment + 1] - m_Lengths[segment];
                float f = span > 0f ? (m_Distance - m_Lengths[segment]) / span : 1f;
                // This stub moves in straight lines from waypoint to waypoint, while the plug-in's
                // splineMove follows a curved path through them by default.
                transform.position = m_Points[segment] + (m_Points[segment + 1] - m_Points[segment]) * f;
                Face(segment);
            }
            int run = m_Run;
            while (m_Moving && m_NextWaypoint < m_Points.Length && m_Lengths[m_NextWaypoint] <= m_Distance)
            {
                int reached = m_NextWaypoint++;
                if (m_NextWaypoint == m_Points.Length)
                {
                    m_Moving = false;
                }
                if (reached < events.Count && events[reached] != null)
                {
                    events[reached].Invoke();
                }
                if (run != m_Run)
                {
                    return;
                }
            }
        }

        // Turns the object along the segment it is on.
        private void Face(int segment)
        {
            if (segment + 1 >= m_Points.Length)
            {
                return;
            }
            Vector3 dir = m_Points[segment + 1] - m_Points[segment];
            if (dir.magnitude > 0.0001f)
            {
                transform.rotation = Quaternion.LookRotation(dir);
            }
        }
    }
}
