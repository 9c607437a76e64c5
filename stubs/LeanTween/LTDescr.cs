// Stand-in for LeanTween's LTDescr (the asset-store tweening package can't be had here): one running
// tween, moved by LeanTween from the frame loop.
using System;
using UnityEngine;

public class LTDescr
{
    private readonly Func<Vector3> _current;
    private readonly Action<Vector3> _apply;
    private Vector3 _from;
    private Vector3 _to;
    private bool _hasFrom;
    private bool _started;
    private bool _backwards;
    private float _passed;
    private int _loops = 1;
    private bool _pingPong;
    private LeanTweenType _ease = LeanTweenType.linear;
    private Action _onComplete;
    private Action<float> _onUpdate;

    internal LTDescr(int uniqueId, GameObject target, float time, Func<Vector3> current, Action<Vector3> apply, Vector3 to)
    {
        this.uniqueId = uniqueId;
        Target = target;
        Time = time;
        _current = current;
        _apply = apply;
        _to = to;
    }

    public int uniqueId { get; private set; }

    public int id
    {
        get { return uniqueId; }
    }

    internal GameObject Target { get; private set; }

    internal float Time { get; private set; }

    internal Action OnComplete
    {
        get { return _onComplete; }
    }

    public LTDescr setEase(LeanTweenType ease)
    {
        _ease = ease;
        return this;
    }

    public LTDescr setOnComplete(Action onComplete)
    {
        _onComplete = onComplete;
        return this;
    }

    /// <summary>
    /// Called each frame with the tweened value (its x for vector tweens).
    /// </summary>
    public LTDescr setOnUpdate(Action<float> onUpdate)
    {
        _onUpdate = onUpdate;
        return this;
    }

    public LTDescr setFrom(float from)
    {
        return setFrom(new Vector3(from, 0f, 0f));
    }

    public LTDescr setFrom(Vector3 from)
    {
        _from = from;
        _hasFrom = true;
        return this;
    }

    /// <summary>
    /// Runs the tween this many times (a ping-pong leg counts as one); -1 repeats for ever.
    /// </summary>
    public LTDescr setRepeat(int repeat)
    {
        _loops = repeat;
        return this;
    }

    /// <summary>
    /// Goes back and forth; without setRepeat it does so for ever.
    /// </summary>
    public LTDescr setLoopPingPong()
    {
        _pingPong = true;
        if (_loops == 1) _loops = -1;
        return this;
    }

    public LTDescr setLoopType(LeanTweenType loopType)
    {
        return loopType == LeanTweenType.pingPong ? setLoopPingPong() : this;
    }

    /// <summary>
    /// Moves the tween on by deltaTime; true when it has finished.
    /// </summary>
    internal bool Advance(float deltaTime)
    {
        if (!_started)
        {
            _started = true;
            if (!_hasFrom) _from = _current != null ? _current() : Vector3.zero;
        }

        _passed += deltaTime;
        var ratio = Time <= 0f ? 1f : Math.Min(_passed / Time, 1f);
        var eased = Ease(_ease, ratio);
        var a = _backwards ? _to : _from;
        var b = _backwards ? _from : _to;
        var value = new Vector3(a.x + (b.x - a.x) * eased, a.y + (b.y - a.y) * eased, a.z + (b.z - a.z) * eased);
        if (_apply != null) _apply(value);
        if (_onUpdate != null) _onUpdate(value.x);

        if (ratio < 1f) return false;
        if (_loops > 1 || _loops < 0)
        {
            if (_loops > 1) _loops--;
            if (_pingPong) _backwards = !_backwards;
            _passed = Time > 0f ? _passed - Time : 0f;
            return false;
        }
        return true;
    }

    private static float Ease(LeanTweenType ease, float t)
    {
        const float c1 = 1.70158f;
        const float c3 = c1 + 1f;
        switch (ease)
        {
            case LeanTweenType.easeInSine:
                return 1f - (float)Math.Cos(t * Math.PI / 2);
            case LeanTweenType.easeOutSine:
                return (float)Math.Sin(t * Math.PI / 2);
            case LeanTweenType.easeInCubic:
                return t * t * t;
            case LeanTweenType.easeOutCubic:
                return 1f - (float)Math.Pow(1 - t, 3);
            case LeanTweenType.easeInOutCubic:
                return t < 0.5f ? 4f * t * t * t : 1f - (float)Math.Pow(-2 * t + 2, 3) / 2f;
            case LeanTweenType.easeInExpo:
                return t <= 0f ? 0f : (float)Math.Pow(2, 10 * t - 10);
            case LeanTweenType.easeOutExpo:
                return t >= 1f ? 1f : 1f - (float)Math.Pow(2, -10 * t);
            case LeanTweenType.easeInCirc:
                return 1f - (float)Math.Sqrt(1 - t * t);
            case LeanTweenType.easeInBack:
                return c3 * t * t * t - c1 * t * t;
            case LeanTweenType.easeOutBack:
                return 1f + c3 * (float)Math.Pow(t - 1, 3) + c1 * (float)Math.Pow(t - 1, 2);
            // Any other ease plays as linear here, while LeanTween gives each of its ease types
            // its own curve.
            default:
                return t;
        }
    }
}
