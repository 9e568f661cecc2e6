using System;
using UnityEngine;

/// <summary>
/// A countdown in whole seconds on its object: each second that passes, tick gets the seconds
/// left; at 0, after tick(0), end runs and the countdown stops.
/// </summary>
public class TimerBehaviour : MonoBehaviour
{
    private uint m_secondsLeft;
    private float m_elapsed;
    private bool m_running;
    private Action<uint> m_tick;
    private Action m_end;

    public void StartTimer(uint secs, Action<uint> tick, Action end = null)
    {
        m_secondsLeft = secs;
        m_elapsed = 0f;
        m_tick = tick;
        m_end = end;
        m_running = true;
        if (secs == 0)
        {
            Finish();
        }
    }

    public void StopTimer()
    {
        m_running = false;
        m_tick = null;
        m_end = null;
    }

    private void Update()
    {
        if (!m_running)
        {
            return;
        }
        m_elapsed += Time.deltaTime;
        while (m_running && m_elapsed >= 1f)
        {
            m_elapsed -= 1f;
            m_secondsLeft--;
            if (m_tick != null)
            {
                m_tick(m_secondsLeft);
            }
            if (m_running && m_secondsLeft == 0)
            {
                Finish();
            }
        }
    }

    private void Finish()
    {
        Action end = m_end;
        StopTimer();
        if (end != null)
        {
            end();
        }
    }
}
