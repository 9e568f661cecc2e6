// Stand-in for the iTween plug-in: RotateTo driven by an iTween component on the tweened object, with Hashtable arguments.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType
    {
        linear,
        easeOutQuad
    }

    private const float Epsilon = 0.0001f;

    private Vector3 m_From;
    private Vector3 m_To;
    private float m_Time;
    private float m_Passed;
    private bool m_Started;
    private Func<float, float> m_Ease;
    private string m_OnComplete;
    private object m_OnCompleteParams;
    private GameObject m_OnCompleteTarget;

    public static Hashtable Hash(params object[] args)
    {
        Hashtable table = new Hashtable(args.Length / 2);
        if (args.Length % 2 != 0)
        {
            Debug.LogError("Tween Error: Hash requires an even number of arguments!");
            return null;
        }
        for (int i = 0; i < args.Length - 1; i += 2)
        {
            table.Add(args[i], args[i + 1]);
        }
        return table;
    }

    // Turns the object to the "rotation" Euler angles (world) over "time" seconds; the angles are
    // run through as given, so a target several turns away spins that many turns.
    public static void RotateTo(GameObject target, Hashtable args)
    {
        // A new rotation replaces one still running on the object.
        foreach (iTween running in target.GetComponents<iTween>())
        {
            running.enabled = false;
            Destroy(running);
        }
        iTween tween = target.AddComponent<iTween>();
        // Only rotation, time, easetype and the three oncomplete keys are read here; other
        // RotateTo keys, such as delay or islocal, are ignored, unlike iTween, which honours them.
        tween.m_To = args.Contains("rotation") ? (Vector3)args["rotation"] : target.transform.eulerAngles;
        tween.m_Time = args.Contains("time") ? Convert.ToSingle(args["time"]) : 1f;
        tween.m_Ease = Ease(args.Contains("easetype") ? args["easetype"] : null);
        tween.m_OnComplete = args.Contains("oncomplete") ? (string)args["oncomplete"] : null;
        tween.m_OnCompleteParams = args.Contains("oncompleteparams") ? args["oncompleteparams"] : null;
        tween.m_OnCompleteTarget = args.Contains("oncompletetarget") ? (GameObject)args["oncompletetarget"] : target;
    }

    private static Func<float, float> Ease(object easeType)
    {
        EaseType type;
        if (easeType is EaseType)
        {
            type = (EaseType)easeType;
        }
        else if (easeType is string && Enum.TryParse((string)easeType, out type))
        {
        }
        else
        {
            // iTween's default curve is easeOutExpo.
            return t => t >= 1f ? 1f : 1f - (float)Math.Pow(2, -10 * t);
        }
        // Only linear and easeOutQuad have curves here; any other ease name, such as
        // easeInOutSine, falls back to the easeOutExpo curve, whereas iTween gives each of its
        // many ease types its own curve.
        if (type == EaseType.easeOutQuad)
        {
            return t => 1f - (1f - t) * (1f - t);
        }
        return t => t;
    }

    private void Update()
    {
        if (!m_Started)
        {
            m_Started = true;
            m_From = transform.eulerAngles;
        }
        m_Passed += Time.deltaTime;
        bool done = m_Passed >= m_Time - Epsilon;
        float e = m_Ease(done ? 1f : m_Passed / m_Time);
        transform.eulerAngles = m_From + (m_To - m_From) * e;
        if (!done)
        {
            return;
        }
        Destroy(this);
        enabled = false;
        if (!string.IsNullOrEmpty(m_OnComplete) && m_OnCompleteTarget != null)
        {
            m_OnCompleteTarget.SendMessage(m_OnComplete, m_OnCompleteParams, SendMessageOptions.DontRequireReceiver);
        }
    }
}
