// Stand-in for the LeanTween plug-in: LTDescr, one tween and its options.
using System;
using UnityEngine;

public class LTDescr
{
    internal enum TweenAction
    {
        Move,
        MoveLocal,
        MoveZ,
        MovePath,
        MoveLocalPath,
        Scale,
        Rotate,
        RotateLocal,
        RotateZ,
        Alpha,
        AlphaCanvas,
        Color,
        Value,
        DelayedCall,
        DelayedSound
    }

    // A tween counts as done this much before its end, so float sums of 1/60 s frames hit whole times.
    private const float Epsilon = 0.0001f;

    public float delay;

    internal TweenAction action;
    internal GameObject target;
    internal bool hasTarget;
    internal CanvasGroup canvasGroup;
    internal float time;
    internal Vector3 from;
    internal Vector3 to;
    internal Color toColor;
    internal LTBezierPath path;
    internal AudioClip clip;
    internal bool removed;

    private float m_Passed;
    private bool m_Started;
    private Color m_FromColor;
    private SpriteRenderer[] m_Sprites;
    private Func<float, float> m_Ease = Linear;
    private int m_Legs = 1;
    private bool m_LegsSet;
    private bool m_PingPong;
    private bool m_Backwards;
    private Action m_OnComplete;
    private Action<object> m_OnCompleteObject;
    private object m_OnCompleteParam;
    private Action<float> m_OnUpdateFloat;

    public LTDescr setDelay(float delay)
    {
        this.delay = delay;
        return this;
    }

    public LTDescr setEase(LeanTweenType easeType)
    {
        switch (easeType)
        {
            case LeanTweenType.easeInQuad:
                m_Ease = t => t * t;
                break;
            case LeanTweenType.easeOutQuad:
                m_Ease = t => 1f - (1f - t) * (1f - t);
                break;
            case LeanTweenType.easeInOutQuad:
                m_Ease = t => t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
                break;
            case LeanTweenType.easeOutSine:
                m_Ease = t => (float)Math.Sin(t * Math.PI / 2);
                break;
            case LeanTweenType.easeOutBack:
                m_Ease = EaseOutBack;
                break;
            // Every ease type not named above falls back to linear here, whereas LeanTween has a
            // curve of its own for each, such as easeInCubic or easeOutBounce.
            default:
                m_Ease = Linear;
                break;
        }
        return this;
    }

    public LTDescr setEaseInOutSine()
    {
        m_Ease = t => (float)(1 - Math.Cos(t * Math.PI)) / 2f;
        return this;
    }

    // Plays this many legs (one leg is one run from start to end).
    public LTDescr setLoopCount(int loopCount)
    {
        m_Legs = loopCount == 0 ? 1 : loopCount;
        m_LegsSet = true;
        return this;
    }

    // Goes to the end and back again, for the legs set before, or forever.
    public LTDescr setLoopPingPong()
    {
        m_PingPong = true;
        if (!m_LegsSet)
        {
            m_Legs = -1;
        }
        return this;
    }

    // One ping-pong is there and back; -1 is forever.
    public LTDescr setLoopPingPong(int loops)
    {
        m_PingPong = true;
        m_Legs = loops < 0 ? -1 : Math.Max(1, loops * 2);
        m_LegsSet = true;
        return this;
    }

    public LTDescr setOnComplete(Action onComplete)
    {
        m_OnComplete = onComplete;
        m_OnCompleteObject = null;
        return this;
    }

    public LTDescr setOnComplete(Action<object> onComplete)
    {
        m_OnCompleteObject = onComplete;
        m_OnComplete = null;
        return this;
    }

    public LTDescr setOnCompleteParam(object onCompleteParam)
    {
        m_OnCompleteParam = onCompleteParam;
        return this;
    }

    public LTDescr setOnUpdate(Action<float> onUpdate)
    {
        m_OnUpdateFloat = onUpdate;
        return this;
    }

    internal bool TargetLost
    {
        get
        {
            if (action == TweenAction.AlphaCanvas)
            {
                return canvasGroup == null;
            }
            return hasTarget && target == null;
        }
    }

    internal bool IsOn(GameObject obj)
    {
        return hasTarget && !removed && (object)target == (object)obj;
    }

    // Advances the tween by dt; true when its last leg has ended.
    internal bool Step(float dt)
    {
        if (delay > 0f)
        {
            delay -= dt;
            if (delay > Epsilon)
            {
                return false;
            }
            dt = delay < 0f ? -delay : 0f;
            delay = 0f;
        }
        if (!m_Started)
        {
            m_Started = true;
            Begin();
        }
        m_Passed += dt;
        bool legDone = m_Passed >= time - Epsilon;
        float ratio = legDone ? 1f : m_Passed / time;
        Apply(m_Ease(m_Backwards ? 1f - ratio : ratio));
        if (!legDone)
        {
            return false;
        }
        if (m_Legs == 1)
        {
            return true;
        }
        if (m_Legs > 1)
        {
            m_Legs--;
        }
        m_Passed = time > 0f ? Math.Max(0f, m_Passed - time) : 0f;
        if (m_PingPong)
        {
            m_Backwards = !m_Backwards;
        }
        return false;
    }

    internal void CallOnComplete()
    {
        if (m_OnComplete != null)
        {
            m_OnComplete();
        }
        else if (m_OnCompleteObject != null)
        {
            m_OnCompleteObject(m_OnCompleteParam);
        }
    }

    private void Begin()
    {
        Transform t = hasTarget ? target.transform : null;
        switch (action)
        {
            case TweenAction.Move:
                from = t.position;
                break;
            case TweenAction.MoveLocal:
                from = t.localPosition;
                break;
            case TweenAction.MoveZ:
                from = new Vector3(t.position.z, 0f, 0f);
                break;
            case TweenAction.Scale:
                from = t.localScale;
                break;
            case TweenAction.Rotate:
                from = t.eulerAngles;
                to = from + AngleDelta(from, to);
                break;
            case TweenAction.RotateLocal:
                from = t.localEulerAngles;
                to = from + AngleDelta(from, to);
                break;
            case TweenAction.RotateZ:
                from = new Vector3(t.localEulerAngles.z, 0f, 0f);
                to = new Vector3(from.x + DeltaAngle(from.x, to.x), 0f, 0f);
                break;
            case TweenAction.Alpha:
            case TweenAction.Color:
                // Only SpriteRenderers under the target, inactive ones included, are faded or
                // tinted, and the start color is taken from the first of them; LeanTween also
                // changes the color of other renderers' materials.
                m_Sprites = target.GetComponentsInChildren<SpriteRenderer>(true);
                m_FromColor = m_Sprites.Length > 0 ? m_Sprites[0].color : new Color(1f, 1f, 1f, 1f);
                from = new Vector3(m_FromColor.a, 0f, 0f);
                break;
            case TweenAction.AlphaCanvas:
                from = new Vector3(canvasGroup.alpha, 0f, 0f);
                break;
            case TweenAction.DelayedSound:
                GameObject holder = new GameObject("One shot audio");
                holder.transform.position = to;
                AudioSource source = holder.AddComponent<AudioSource>();
                source.volume = from.x;
                source.PlayOneShot(clip);
                UnityEngine.Object.Destroy(holder);
                break;
        }
    }

    private void Apply(float e)
    {
        switch (action)
        {
            case TweenAction.Move:
                target.transform.position = from + (to - from) * e;
                break;
            case TweenAction.MoveLocal:
                target.transform.localPosition = from + (to - from) * e;
                break;
            case TweenAction.MoveZ:
                Vector3 p = target.transform.position;
                p.z = from.x + (to.x - from.x) * e;
                target.transform.position = p;
                break;
            case TweenAction.MovePath:
                target.transform.position = path.point(e);
                break;
            case TweenAction.MoveLocalPath:
                target.transform.localPosition = path.point(e);
                break;
            case TweenAction.Scale:
                target.transform.localScale = from + (to - from) * e;
                break;
            case TweenAction.Rotate:
                target.transform.eulerAngles = from + (to - from) * e;
                break;
            case TweenAction.RotateLocal:
                target.transform.localEulerAngles = from + (to - from) * e;
                break;
            case TweenAction.RotateZ:
                Vector3 r = target.transform.localEulerAngles;
                r.z = from.x + (to.x - from.x) * e;
                target.transform.localEulerAngles = r;
                break;
            case TweenAction.Alpha:
                float a = from.x + (to.x - from.x) * e;
                foreach (SpriteRenderer sprite in m_Sprites)
                {
                    if (sprite != null)
                    {
                        Color c = sprite.color;
                        c.a = a;
                        sprite.color = c;
                    }
                }
                break;
            case TweenAction.Color:
                Color col = new Color(m_FromColor.r + (toColor.r - m_FromColor.r) * e, m_FromColor.g + (toColor.g - m_FromColor.g) * e,
                    m_FromColor.b + (toColor.b - m_FromColor.b) * e, m_FromColor.a + (toColor.a - m_FromColor.a) * e);
                foreach (SpriteRenderer sprite in m_Sprites)
                {
                    if (sprite != null)
                    {
                        sprite.color = col;
                    }
                }
                break;
            case TweenAction.AlphaCanvas:
                canvasGroup.alpha = from.x + (to.x - from.x) * e;
                break;
            case TweenAction.Value:
                if (m_OnUpdateFloat != null)
                {
                    m_OnUpdateFloat(from.x + (to.x - from.x) * e);
                }
                break;
        }
    }

    private static float Linear(float t)
    {
        return t;
    }

    private static float EaseOutBack(float t)
    {
        const float s = 1.70158f;
        float u = t - 1f;
        return 1f + (s + 1f) * u * u * u + s * u * u;
    }

    private static float DeltaAngle(float current, float target)
    {
        float d = (target - current) % 360f;
        if (d > 180f)
        {
            d -= 360f;
        }
        else if (d < -180f)
        {
            d += 360f;
        }
        return d;
    }

    private static Vector3 AngleDelta(Vector3 a, Vector3 b)
    {
        return new Vector3(DeltaAngle(a.x, b.x), DeltaAngle(a.y, b.y), DeltaAngle(a.z, b.z));
    }
}
