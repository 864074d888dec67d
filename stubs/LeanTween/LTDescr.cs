// Stand-in for LeanTween's LTDescr and LeanTweenType (own small replacement written from the callers in src/, not the vendor's code).
using System;
using UnityEngine;

/// <summary>
/// Only seven ease types are listed. The LeanTween library's enum has many more, such as
/// easeOutQuad.
/// </summary>
public enum LeanTweenType
{
    linear,
    easeInOutSine,
    easeInCubic,
    easeOutCubic,
    easeInOutCubic,
    easeInOutCirc,
    easeOutBounce
}

// One tween: waits its delay, reads its start, then moves a value (up to three floats) toward its end.
public class LTDescr
{
    internal readonly GameObject Owner;
    internal bool Done;

    readonly Component _target;
    readonly Func<Vector3> _read;
    readonly Action<Vector3> _write;
    readonly bool _rotation;
    readonly float _time;
    readonly int _createdFrame = Time.frameCount;
    readonly Vector3 _end;
    Vector3 _from;
    Vector3 _to;
    float _delay;
    float _elapsed;
    bool _started;
    LeanTweenType _ease;
    AnimationCurve _curve;
    Action _onStart;
    Action _onComplete;
    Action<float> _onUpdate;

    internal LTDescr(Component target, Func<Vector3> read, Action<Vector3> write, Vector3 from, Vector3 end, float time, bool rotation = false)
    {
        _target = target;
        Owner = target is null ? null : target.gameObject;
        _read = read;
        _write = write;
        _from = from;
        _to = end;
        _end = end;
        _time = time;
        _rotation = rotation;
    }

    /// <summary>
    /// Only these setters exist here. The library's LTDescr also has others, such as
    /// setLoopPingPong.
    /// </summary>
    public LTDescr setEase(LeanTweenType ease) { _ease = ease; _curve = null; return this; }
    public LTDescr setEase(AnimationCurve curve) { _curve = curve; return this; }
    public LTDescr setEaseInCubic() => setEase(LeanTweenType.easeInCubic);
    public LTDescr setEaseOutCubic() => setEase(LeanTweenType.easeOutCubic);
    public LTDescr setEaseInOutCubic() => setEase(LeanTweenType.easeInOutCubic);
    public LTDescr setEaseInOutCirc() => setEase(LeanTweenType.easeInOutCirc);
    public LTDescr setEaseOutBounce() => setEase(LeanTweenType.easeOutBounce);
    public LTDescr setDelay(float delay) { _delay = delay; return this; }
    public LTDescr setOnStart(Action onStart) { _onStart = onStart; return this; }
    public LTDescr setOnUpdate(Action<float> onUpdate) { _onUpdate = onUpdate; return this; }
    public LTDescr setOnComplete(Action onComplete) { _onComplete = onComplete; return this; }

    internal void Step(float deltaTime)
    {
        // A tween whose object was destroyed stops silently; one made this frame starts counting next frame.
        if (_target is not null && (_target == null || Owner == null))
        {
            Done = true;
        }
        if (Done || Time.frameCount == _createdFrame || (_elapsed += deltaTime) < _delay)
        {
            return;
        }
        if (!_started)
        {
            _started = true;
            if (_read != null && !Call(() => _from = _read(), true))
            {
                return;
            }
            if (_rotation)
            {
                _to = _from + new Vector3(Shortest(_from.x, _end.x), Shortest(_from.y, _end.y), Shortest(_from.z, _end.z));
            }
            Call(_onStart);
        }
        float t = _time > 0f ? Mathf.Clamp01((_elapsed - _delay) / _time) : 1f;
        float f = _curve != null ? _curve.Evaluate(t) : Ease(_ease, t);
        var value = t >= 1f && f == 1f ? _end : _from + (_to - _from) * f;
        if (Done || (_write != null && !Call(() => _write(value), true)))
        {
            return;
        }
        Call(_onUpdate == null ? null : () => _onUpdate(value.x));
        if (t >= 1f && !Done)
        {
            Done = true;
            Call(_onComplete);
        }
    }

    static float Shortest(float from, float to)
    {
        float d = (to - from) % 360f;
        return d > 180f ? d - 360f : d < -180f ? d + 360f : d;
    }

    static float Ease(LeanTweenType ease, float t)
    {
        switch (ease)
        {
            case LeanTweenType.easeInOutSine:
                return (1f - Mathf.Cos(Mathf.PI * t)) / 2f;
            case LeanTweenType.easeInCubic:
                return t * t * t;
            case LeanTweenType.easeOutCubic:
                return 1f - (1f - t) * (1f - t) * (1f - t);
            case LeanTweenType.easeInOutCubic:
                return t < 0.5f ? 4f * t * t * t : 1f - 4f * (1f - t) * (1f - t) * (1f - t);
            case LeanTweenType.easeInOutCirc:
                return t < 0.5f ? (1f - Mathf.Sqrt(1f - 4f * t * t)) / 2f : (1f + Mathf.Sqrt(1f - 4f * (1f - t) * (1f - t))) / 2f;
            case LeanTweenType.easeOutBounce:
                // Falling arcs of half-widths w/2.75 that touch 1 at both ends.
                float w = t < 1f / 2.75f ? 1f : t < 2f / 2.75f ? 0.5f : t < 2.5f / 2.75f ? 0.25f : 0.125f;
                float x = t - (3f - 3f * w) / 2.75f;
                return 1f - w * w + 7.5625f * x * x;
            default:
                return t;
        }
    }

    // A callback that throws is logged and the tween goes on; a failed read or write of the target stops it.
    bool Call(Action action, bool stopOnError = false)
    {
        if (action == null || EngineHost.Guard(action))
        {
            return true;
        }
        Done |= stopOnError;
        return false;
    }
}
