// Stand-in for iTween (Bob Berkebile's tweening library for Unity, not available here): real per-frame tweens with easing and SendMessage callbacks.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType
    {
        easeInQuad,
        easeOutQuad,
        easeInOutQuad,
        easeInCubic,
        easeOutCubic,
        easeInOutCubic,
        easeInQuart,
        easeOutQuart,
        easeInOutQuart,
        easeInQuint,
        easeOutQuint,
        easeInOutQuint,
        easeInSine,
        easeOutSine,
        easeInOutSine,
        easeInExpo,
        easeOutExpo,
        easeInOutExpo,
        easeInCirc,
        easeOutCirc,
        easeInOutCirc,
        linear,
        spring,
        easeInBounce,
        easeOutBounce,
        easeInOutBounce,
        easeInBack,
        easeOutBack,
        easeInOutBack,
        easeInElastic,
        easeOutElastic,
        easeInOutElastic,
        punch,
    }

    private enum Kind
    {
        Value,
        Scale,
        Color,
    }

    private const float DefaultTime = 1f;
    private const EaseType DefaultEaseType = EaseType.easeOutExpo;

    public bool isRunning;

    private Kind m_Kind;
    private Hashtable m_Args;
    private float m_Time;
    private EaseType m_EaseType;
    private float m_RunningTime;
    private float m_Percentage;
    private bool m_Started;
    private bool m_Paused;
    private bool m_Disposed;

    private float m_FromValue;
    private float m_ToValue;
    private Vector3 m_FromScale;
    private Vector3 m_ToScale;
    private Renderer m_Renderer;
    private Color m_FromColor;
    private Color m_ToColor;

    /// <summary>
    /// Unlike iTween, "from" and "to" must convert to float here, and a missing "onupdate" is not
    /// reported; iTween also tweens Vector2, Vector3, Color and Rect values.
    /// </summary>
    public static void ValueTo(GameObject target, Hashtable args)
    {
        if (target == null || args == null)
        {
            return;
        }
        iTween tween = Launch(target, Kind.Value, args);
        tween.m_FromValue = Convert.ToSingle(args["from"]);
        tween.m_ToValue = Convert.ToSingle(args["to"]);
    }

    public static void ScaleTo(GameObject target, Vector3 scale, float time)
    {
        if (target == null)
        {
            return;
        }
        Launch(target, Kind.Scale, new Hashtable { { "scale", scale }, { "time", time } });
    }

    public static void ColorTo(GameObject target, Color color, float time)
    {
        if (target == null)
        {
            return;
        }
        Launch(target, Kind.Color, new Hashtable { { "color", color }, { "time", time } });
        Transform parent = target.transform;
        for (int i = 0; i < parent.childCount; i++)
        {
            ColorTo(parent.GetChild(i).gameObject, color, time);
        }
    }

    public static void Stop(GameObject target)
    {
        if (target == null)
        {
            return;
        }
        foreach (iTween tween in target.GetComponents<iTween>())
        {
            tween.Dispose();
        }
    }

    public static void Pause(GameObject target)
    {
        if (target == null)
        {
            return;
        }
        foreach (iTween tween in target.GetComponents<iTween>())
        {
            if (!tween.m_Disposed)
            {
                tween.m_Paused = true;
                tween.enabled = false;
            }
        }
    }

    public static void Resume(GameObject target)
    {
        if (target == null)
        {
            return;
        }
        foreach (iTween tween in target.GetComponents<iTween>())
        {
            if (!tween.m_Disposed)
            {
                tween.m_Paused = false;
                tween.enabled = true;
            }
        }
    }

    private static iTween Launch(GameObject target, Kind kind, Hashtable args)
    {
        iTween tween = target.AddComponent<iTween>();
        tween.m_Kind = kind;
        tween.m_Args = (Hashtable)args.Clone();
        // Only "time" and "easetype" are read. iTween also honours keys such as "delay", "speed",
        // "looptype", "ignoretimescale" and "onstart", which this stub ignores, and it accepts the
        // ease type as a name string, which falls back to easeOutExpo here.
        tween.m_Time = args.ContainsKey("time") ? Convert.ToSingle(args["time"]) : DefaultTime;
        tween.m_EaseType = args["easetype"] is EaseType easeType ? easeType : DefaultEaseType;
        return tween;
    }

    private void Start()
    {
        if (m_Disposed)
        {
            return;
        }
        ResolveConflicts();
        CaptureStartValues();
        m_Started = true;
        isRunning = true;
    }

    private void Update()
    {
        if (m_Disposed || m_Paused || !isRunning)
        {
            return;
        }
        if (m_Percentage < 1f && m_Time > 0f)
        {
            Apply();
            if (m_Kind == Kind.Value)
            {
                CallBack("onupdate");
            }
            m_RunningTime += Time.deltaTime;
            m_Percentage = m_RunningTime / m_Time;
        }
        else
        {
            Complete();
        }
    }

    private void ResolveConflicts()
    {
        if (m_Kind == Kind.Value)
        {
            return;
        }
        foreach (iTween other in gameObject.GetComponents<iTween>())
        {
            if (other != this && other.m_Kind == m_Kind && other.m_Started && !other.m_Disposed)
            {
                other.Dispose();
            }
        }
    }

    private void CaptureStartValues()
    {
        switch (m_Kind)
        {
            case Kind.Scale:
                m_FromScale = transform.localScale;
                m_ToScale = (Vector3)m_Args["scale"];
                break;
            case Kind.Color:
                // Only a Renderer's material colour is tinted; iTween's ColorTo also colours a
                // Light.
                m_Renderer = GetComponent<Renderer>();
                if (m_Renderer != null && m_Renderer.material != null)
                {
                    m_FromColor = m_Renderer.material.color;
                }
                m_ToColor = (Color)m_Args["color"];
                break;
        }
    }

    private void Apply()
    {
        float t = m_Percentage;
        switch (m_Kind)
        {
            case Kind.Value:
                m_Args["onupdateparams"] = Ease(m_EaseType, m_FromValue, m_ToValue, t);
                break;
            case Kind.Scale:
                transform.localScale = new Vector3(
                    Ease(m_EaseType, m_FromScale.x, m_ToScale.x, t),
                    Ease(m_EaseType, m_FromScale.y, m_ToScale.y, t),
                    Ease(m_EaseType, m_FromScale.z, m_ToScale.z, t));
                break;
            case Kind.Color:
                if (m_Renderer != null && m_Renderer.material != null)
                {
                    m_Renderer.material.color = new Color(
                        Ease(m_EaseType, m_FromColor.r, m_ToColor.r, t),
                        Ease(m_EaseType, m_FromColor.g, m_ToColor.g, t),
                        Ease(m_EaseType, m_FromColor.b, m_ToColor.b, t),
                        Ease(m_EaseType, m_FromColor.a, m_ToColor.a, t));
                }
                break;
        }
    }

    private void Complete()
    {
        isRunning = false;
        m_Percentage = 1f;
        Apply();
        if (m_Kind == Kind.Value)
        {
            CallBack("onupdate");
        }
        Dispose();
        CallBack("oncomplete");
    }

    private void CallBack(string callbackType)
    {
        if (!(m_Args[callbackType] is string method))
        {
            return;
        }
        GameObject target = m_Args[callbackType + "target"] as GameObject;
        if (target == null)
        {
            target = gameObject;
        }
        if (target != null)
        {
            target.SendMessage(method, m_Args[callbackType + "params"], SendMessageOptions.DontRequireReceiver);
        }
    }

    private void Dispose()
    {
        if (m_Disposed)
        {
            return;
        }
        m_Disposed = true;
        isRunning = false;
        Destroy(this);
    }

    private static float Ease(EaseType easeType, float start, float end, float t)
    {
        float c = end - start;
        switch (easeType)
        {
            case EaseType.easeInQuad:
                return c * t * t + start;
            case EaseType.easeOutQuad:
                return -c * t * (t - 2f) + start;
            case EaseType.easeInOutQuad:
                return InOut(t, u => u * u, start, c);
            case EaseType.easeInCubic:
                return c * t * t * t + start;
            case EaseType.easeOutCubic:
                return c * (1f - MathF.Pow(1f - t, 3f)) + start;
            case EaseType.easeInOutCubic:
                return InOut(t, u => u * u * u, start, c);
            case EaseType.easeInQuart:
                return c * MathF.Pow(t, 4f) + start;
            case EaseType.easeOutQuart:
                return c * (1f - MathF.Pow(1f - t, 4f)) + start;
            case EaseType.easeInOutQuart:
                return InOut(t, u => MathF.Pow(u, 4f), start, c);
            case EaseType.easeInQuint:
                return c * MathF.Pow(t, 5f) + start;
            case EaseType.easeOutQuint:
                return c * (1f - MathF.Pow(1f - t, 5f)) + start;
            case EaseType.easeInOutQuint:
                return InOut(t, u => MathF.Pow(u, 5f), start, c);
            case EaseType.easeInSine:
                return -c * MathF.Cos(t * MathF.PI / 2f) + c + start;
            case EaseType.easeOutSine:
                return c * MathF.Sin(t * MathF.PI / 2f) + start;
            case EaseType.easeInOutSine:
                return -c / 2f * (MathF.Cos(MathF.PI * t) - 1f) + start;
            case EaseType.easeInExpo:
                return c * ExpoIn(t) + start;
            case EaseType.easeOutExpo:
                return c * (1f - ExpoIn(1f - t)) + start;
            case EaseType.easeInOutExpo:
                return InOut(t, ExpoIn, start, c);
            case EaseType.easeInCirc:
                return c * CircIn(t) + start;
            case EaseType.easeOutCirc:
                return c * (1f - CircIn(1f - t)) + start;
            case EaseType.easeInOutCirc:
                return InOut(t, CircIn, start, c);
            case EaseType.spring:
                return start + c * Spring(t);
            case EaseType.easeInBounce:
                return c * (1f - BounceOut(1f - t)) + start;
            case EaseType.easeOutBounce:
                return c * BounceOut(t) + start;
            case EaseType.easeInOutBounce:
                return InOut(t, u => 1f - BounceOut(1f - u), start, c);
            case EaseType.easeInBack:
                return c * BackIn(t, 1.70158f) + start;
            case EaseType.easeOutBack:
                return c * (1f - BackIn(1f - t, 1.70158f)) + start;
            case EaseType.easeInOutBack:
                return InOut(t, u => BackIn(u, 1.70158f * 1.525f), start, c);
            case EaseType.easeInElastic:
                return c * ElasticIn(t) + start;
            case EaseType.easeOutElastic:
                return c * (1f - ElasticIn(1f - t)) + start;
            case EaseType.easeInOutElastic:
                return InOut(t, ElasticIn, start, c);
            case EaseType.punch:
                return start + c * t + Punch(c, t);
            default:
                return start + c * t;
        }
    }

    private static float InOut(float t, Func<float, float> easeIn, float start, float c)
    {
        if (t < 0.5f)
        {
            return c * 0.5f * easeIn(t * 2f) + start;
        }
        return c * (1f - 0.5f * easeIn((1f - t) * 2f)) + start;
    }

    private static float ExpoIn(float t)
    {
        return t <= 0f ? 0f : MathF.Pow(2f, 10f * (t - 1f));
    }

    private static float CircIn(float t)
    {
        return 1f - MathF.Sqrt(MathF.Max(0f, 1f - t * t));
    }

    private static float BackIn(float t, float s)
    {
        return t * t * ((s + 1f) * t - s);
    }

    private static float ElasticIn(float t)
    {
        if (t <= 0f || t >= 1f)
        {
            return t <= 0f ? 0f : 1f;
        }
        const float period = 0.3f;
        float u = t - 1f;
        return -MathF.Pow(2f, 10f * u) * MathF.Sin((u - period / 4f) * (2f * MathF.PI) / period);
    }

    private static float BounceOut(float t)
    {
        const float k = 7.5625f;
        if (t < 1f / 2.75f)
        {
            return k * t * t;
        }
        if (t < 2f / 2.75f)
        {
            t -= 1.5f / 2.75f;
            return k * t * t + 0.75f;
        }
        if (t < 2.5f / 2.75f)
        {
            t -= 2.25f / 2.75f;
            return k * t * t + 0.9375f;
        }
        t -= 2.625f / 2.75f;
        return k * t * t + 0.984375f;
    }

    private static float Spring(float t)
    {
        t = Math.Clamp(t, 0f, 1f);
        return (MathF.Sin(t * MathF.PI * (0.2f + 2.5f * t * t * t)) * MathF.Pow(1f - t, 2.2f) + t) * (1f + 1.2f * (1f - t));
    }

    private static float Punch(float amplitude, float t)
    {
        if (t <= 0f || t >= 1f)
        {
            return 0f;
        }
        const float period = 0.3f;
        return amplitude * MathF.Pow(2f, -10f * t) * MathF.Sin(t * (2f * MathF.PI) / period);
    }
}
