// Stand-in for the LeanTween plug-in: the LeanTween entry points and the hidden object that steps every tween each frame.
using System;
using System.Collections.Generic;
using UnityEngine;

public class LeanTween : MonoBehaviour
{
    private static readonly List<LTDescr> s_Tweens = new List<LTDescr>();
    private static int s_MaxTweens = 400;
    private static LeanTween s_Runner;

    public static void init(int maxSimultaneousTweens)
    {
        s_MaxTweens = maxSimultaneousTweens;
        Runner();
    }

    public static LTDescr move(GameObject gameObject, Vector3 to, float time)
    {
        return Push(gameObject, LTDescr.TweenAction.Move, to, time);
    }

    public static LTDescr move(GameObject gameObject, Vector3[] to, float time)
    {
        return move(gameObject, new LTBezierPath(to), time);
    }

    public static LTDescr move(GameObject gameObject, LTBezierPath to, float time)
    {
        LTDescr d = Push(gameObject, LTDescr.TweenAction.MovePath, Vector3.zero, time);
        d.path = to;
        return d;
    }

    public static LTDescr moveLocal(GameObject gameObject, Vector3 to, float time)
    {
        return Push(gameObject, LTDescr.TweenAction.MoveLocal, to, time);
    }

    public static LTDescr moveLocal(GameObject gameObject, Vector3[] to, float time)
    {
        LTDescr d = Push(gameObject, LTDescr.TweenAction.MoveLocalPath, Vector3.zero, time);
        d.path = new LTBezierPath(to);
        return d;
    }

    public static LTDescr moveZ(GameObject gameObject, float to, float time)
    {
        return Push(gameObject, LTDescr.TweenAction.MoveZ, new Vector3(to, 0f, 0f), time);
    }

    public static LTDescr scale(GameObject gameObject, Vector3 to, float time)
    {
        return Push(gameObject, LTDescr.TweenAction.Scale, to, time);
    }

    public static LTDescr rotate(GameObject gameObject, Vector3 to, float time)
    {
        return Push(gameObject, LTDescr.TweenAction.Rotate, to, time);
    }

    public static LTDescr rotateLocal(GameObject gameObject, Vector3 to, float time)
    {
        return Push(gameObject, LTDescr.TweenAction.RotateLocal, to, time);
    }

    public static LTDescr rotateZ(GameObject gameObject, float to, float time)
    {
        return Push(gameObject, LTDescr.TweenAction.RotateZ, new Vector3(to, 0f, 0f), time);
    }

    // Fades the sprites of the object and its children.
    public static LTDescr alpha(GameObject gameObject, float to, float time)
    {
        return Push(gameObject, LTDescr.TweenAction.Alpha, new Vector3(to, 0f, 0f), time);
    }

    public static LTDescr alphaCanvas(CanvasGroup canvasGroup, float to, float time)
    {
        LTDescr d = Push(canvasGroup.gameObject, LTDescr.TweenAction.AlphaCanvas, new Vector3(to, 0f, 0f), time);
        d.canvasGroup = canvasGroup;
        return d;
    }

    // Tints the sprites of the object and its children.
    public static LTDescr color(GameObject gameObject, Color to, float time)
    {
        LTDescr d = Push(gameObject, LTDescr.TweenAction.Color, Vector3.zero, time);
        d.toColor = to;
        return d;
    }

    // Hands each eased value to the setOnUpdate callback.
    public static LTDescr value(float from, float to, float time)
    {
        LTDescr d = Push(null, LTDescr.TweenAction.Value, new Vector3(to, 0f, 0f), time);
        d.from = new Vector3(from, 0f, 0f);
        return d;
    }

    public static LTDescr delayedCall(float delayTime, Action callback)
    {
        return Push(null, LTDescr.TweenAction.DelayedCall, Vector3.zero, delayTime).setOnComplete(callback);
    }

    // Plays the clip at the position, once the tween starts.
    public static LTDescr delayedSound(AudioClip audio, Vector3 pos, float volume)
    {
        LTDescr d = Push(null, LTDescr.TweenAction.DelayedSound, pos, 0f);
        d.clip = audio;
        d.from = new Vector3(volume, 0f, 0f);
        return d;
    }

    public static bool isTweening(GameObject gameObject)
    {
        if (gameObject == null)
        {
            return false;
        }
        foreach (LTDescr d in s_Tweens)
        {
            if (d.IsOn(gameObject))
            {
                return true;
            }
        }
        return false;
    }

    public static void cancel(GameObject gameObject)
    {
        cancel(gameObject, false);
    }

    public static void cancel(GameObject gameObject, bool callOnComplete)
    {
        if ((object)gameObject == null)
        {
            return;
        }
        List<LTDescr> cancelled = new List<LTDescr>();
        foreach (LTDescr d in s_Tweens)
        {
            if (d.IsOn(gameObject))
            {
                d.removed = true;
                cancelled.Add(d);
            }
        }
        if (callOnComplete)
        {
            foreach (LTDescr d in cancelled)
            {
                Complete(d);
            }
        }
    }

    public static void cancelAll(bool callComplete)
    {
        List<LTDescr> cancelled = new List<LTDescr>();
        foreach (LTDescr d in s_Tweens)
        {
            if (!d.removed)
            {
                d.removed = true;
                cancelled.Add(d);
            }
        }
        if (callComplete)
        {
            foreach (LTDescr d in cancelled)
            {
                Complete(d);
            }
        }
    }

    private static LTDescr Push(GameObject gameObject, LTDescr.TweenAction action, Vector3 to, float time)
    {
        Runner();
        int live = 0;
        foreach (LTDescr t in s_Tweens)
        {
            if (!t.removed)
            {
                live++;
            }
        }
        if (live == s_MaxTweens)
        {
            // This stub logs only when the live count exactly equals the limit, and even then it
            // still adds the tween, so no call here ever returns null; the real LeanTween returns
            // null from a tween call once its spaces are used up.
            Debug.LogError("LeanTween - You have run out of available spaces for tweening. To avoid this error increase the number of spaces available for tweening when you initialize the LeanTween class ex: LeanTween.init( " + (s_MaxTweens * 2) + " );");
        }
        LTDescr d = new LTDescr();
        d.action = action;
        d.target = gameObject;
        d.hasTarget = (object)gameObject != null;
        d.to = to;
        d.time = time;
        s_Tweens.Add(d);
        return d;
    }

    private static void Runner()
    {
        if (s_Runner == null)
        {
            GameObject go = new GameObject("~LeanTween");
            s_Runner = go.AddComponent<LeanTween>();
            DontDestroyOnLoad(go);
        }
    }

    private static void Complete(LTDescr d)
    {
        try
        {
            d.CallOnComplete();
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }
    }

    private void Update()
    {
        if (s_Runner != this)
        {
            return;
        }
        float dt = Time.deltaTime;
        // Tweens added by callbacks during this pass start on the next frame.
        int count = s_Tweens.Count;
        for (int i = 0; i < count; i++)
        {
            LTDescr d = s_Tweens[i];
            if (d.removed)
            {
                continue;
            }
            if (d.TargetLost)
            {
                d.removed = true;
                continue;
            }
            bool done;
            try
            {
                done = d.Step(dt);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                done = false;
                d.removed = true;
            }
            if (done && !d.removed)
            {
                d.removed = true;
                Complete(d);
            }
        }
        s_Tweens.RemoveAll(d => d.removed);
    }
}
