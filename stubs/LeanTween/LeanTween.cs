// Stand-in for LeanTween (the asset-store tweening package can't be had here): tweens are moved once a
// frame from the frame loop (UnityHost.Tick, by Time.deltaTime), really set the values and call
// setOnUpdate/setOnComplete when their time is up.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static class LeanTween
{
    private static readonly List<LTDescr> Tweens = new List<LTDescr>();
    private static int _lastId;

    public static LTDescr scale(GameObject gameObject, Vector3 to, float time)
    {
        var transform = gameObject.transform;
        return Add(gameObject, time, () => transform.localScale, v => transform.localScale = v, to);
    }

    public static LTDescr move(GameObject gameObject, Vector3 to, float time)
    {
        var transform = gameObject.transform;
        return Add(gameObject, time, () => transform.position, v => transform.position = v, to);
    }

    public static LTDescr moveX(RectTransform rectTransform, float to, float time)
    {
        return Add(rectTransform.gameObject, time, () => new Vector3(rectTransform.anchoredPosition.x, 0f, 0f),
            v => rectTransform.anchoredPosition = new Vector2(v.x, rectTransform.anchoredPosition.y), new Vector3(to, 0f, 0f));
    }

    public static LTDescr moveY(RectTransform rectTransform, float to, float time)
    {
        return Add(rectTransform.gameObject, time, () => new Vector3(rectTransform.anchoredPosition.y, 0f, 0f),
            v => rectTransform.anchoredPosition = new Vector2(rectTransform.anchoredPosition.x, v.x), new Vector3(to, 0f, 0f));
    }

    public static LTDescr moveLocalX(GameObject gameObject, float to, float time)
    {
        var transform = gameObject.transform;
        return Add(gameObject, time, () => new Vector3(transform.localPosition.x, 0f, 0f),
            v => transform.localPosition = new Vector3(v.x, transform.localPosition.y, transform.localPosition.z), new Vector3(to, 0f, 0f));
    }

    public static LTDescr moveLocalY(GameObject gameObject, float to, float time)
    {
        var transform = gameObject.transform;
        return Add(gameObject, time, () => new Vector3(transform.localPosition.y, 0f, 0f),
            v => transform.localPosition = new Vector3(transform.localPosition.x, v.x, transform.localPosition.z), new Vector3(to, 0f, 0f));
    }

    /// <summary>
    /// Turns the local z angle to the given degrees.
    /// </summary>
    public static LTDescr rotateZ(GameObject gameObject, float to, float time)
    {
        var transform = gameObject.transform;
        return Add(gameObject, time, () => new Vector3(transform.localEulerAngles.z, 0f, 0f),
            v => transform.localEulerAngles = new Vector3(transform.localEulerAngles.x, transform.localEulerAngles.y, v.x), new Vector3(to, 0f, 0f));
    }

    /// <summary>
    /// Turns the object by the given degrees about a local axis.
    /// </summary>
    public static LTDescr rotateAroundLocal(GameObject gameObject, Vector3 axis, float add, float time)
    {
        var transform = gameObject.transform;
        var turned = 0f;
        return Add(gameObject, time, null, v =>
        {
            transform.localRotation = transform.localRotation * Quaternion.AngleAxis(v.x - turned, axis);
            turned = v.x;
        }, new Vector3(add, 0f, 0f));
    }

    /// <summary>
    /// Fades the alpha of the UI graphic on the RectTransform.
    /// </summary>
    public static LTDescr alpha(RectTransform rectTransform, float to, float time)
    {
        var graphic = rectTransform.GetComponent<Graphic>();
        return Add(rectTransform.gameObject, time, () => new Vector3(graphic.color.a, 0f, 0f), v =>
        {
            var color = graphic.color;
            color.a = v.x;
            graphic.color = color;
        }, new Vector3(to, 0f, 0f));
    }

    public static LTDescr alphaCanvas(CanvasGroup canvasGroup, float to, float time)
    {
        return Add(canvasGroup.gameObject, time, () => new Vector3(canvasGroup.alpha, 0f, 0f),
            v => canvasGroup.alpha = v.x, new Vector3(to, 0f, 0f));
    }

    public static LTDescr value(GameObject gameObject, Action<float> callOnUpdate, float from, float to, float time)
    {
        return value(gameObject, from, to, time).setOnUpdate(callOnUpdate);
    }

    public static LTDescr value(GameObject gameObject, float from, float to, float time)
    {
        return Add(gameObject, time, null, null, new Vector3(to, 0f, 0f)).setFrom(from);
    }

    public static bool isTweening(GameObject gameObject)
    {
        return Tweens.Exists(t => t.Target == gameObject);
    }

    public static bool isTweening(int uniqueId)
    {
        return Tweens.Exists(t => t.uniqueId == uniqueId);
    }

    /// <summary>
    /// Stops every tween of the object, without their completion callbacks.
    /// </summary>
    public static void cancel(GameObject gameObject)
    {
        Tweens.RemoveAll(t => t.Target == gameObject);
    }

    public static void cancel(int uniqueId)
    {
        cancel(uniqueId, false);
    }

    public static void cancel(int uniqueId, bool callOnComplete)
    {
        var tween = Tweens.Find(t => t.uniqueId == uniqueId);
        if (tween == null) return;
        Tweens.Remove(tween);
        if (callOnComplete && tween.OnComplete != null) tween.OnComplete();
    }

    private static LTDescr Add(GameObject target, float time, Func<Vector3> current, Action<Vector3> apply, Vector3 to)
    {
        var tween = new LTDescr(++_lastId, target, time, current, apply, to);
        // The list grows with no limit here, while LeanTween holds tweens in a fixed-size pool set
        // by LeanTween.init.
        Tweens.Add(tween);
        // Subscribed again on each tween, as the host forgets its Tick subscribers when it is reset.
        UnityHost.Tick -= Update;
        UnityHost.Tick += Update;
        return tween;
    }

    private static void Update()
    {
        foreach (var tween in Tweens.ToArray())
        {
            if (!Tweens.Contains(tween)) continue;
            // A tween whose object was destroyed just stops.
            if (tween.Target == null)
            {
                Tweens.Remove(tween);
                continue;
            }
            if (!tween.Advance(Time.deltaTime)) continue;
            Tweens.Remove(tween);
            if (tween.OnComplete != null) tween.OnComplete();
        }
    }
}
