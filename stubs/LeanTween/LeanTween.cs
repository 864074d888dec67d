// Stand-in for LeanTween's LeanTween class and extension methods (own small replacement written from the callers in src/, not the vendor's code).
using System;
using System.Collections.Generic;
using UnityEngine;

public static class LeanTween
{
    /// <summary>
    /// The list here has no size limit. The library keeps its tweens in a fixed-size pool whose
    /// size is set by LeanTween.init.
    /// </summary>
    static readonly List<LTDescr> Tweens = new List<LTDescr>();

    public static LTDescr delayedCall(float delayTime, Action callback)
    {
        return Add(new LTDescr(null, null, null, Vector3.zero, Vector3.zero, 0f)).setDelay(delayTime).setOnComplete(callback);
    }

    public static LTDescr value(float from, float to, float time)
    {
        return Add(new LTDescr(null, null, null, new Vector3(from, 0f, 0f), new Vector3(to, 0f, 0f), time));
    }

    /// <summary>
    /// Only the GameObject form is given here. The library can also cancel a single tween by its
    /// id.
    /// </summary>
    public static void cancel(GameObject gameObject)
    {
        foreach (var tween in Tweens)
        {
            if (ReferenceEquals(tween.Owner, gameObject))
            {
                tween.Done = true;
            }
        }
        Tweens.RemoveAll(tween => tween.Done);
    }

    public static void cancelAll()
    {
        foreach (var tween in Tweens)
        {
            tween.Done = true;
        }
        Tweens.Clear();
    }

    public static bool isTweening(GameObject gameObject)
    {
        return Tweens.Exists(tween => !tween.Done && ReferenceEquals(tween.Owner, gameObject));
    }

    internal static LTDescr Add(LTDescr tween)
    {
        Tweens.Add(tween);
        return tween;
    }

    // Called once a frame by the engine loop (EngineHost.Frame).
    internal static void Step(float deltaTime)
    {
        foreach (var tween in Tweens.ToArray())
        {
            if (!tween.Done)
            {
                tween.Step(deltaTime);
            }
        }
        Tweens.RemoveAll(tween => tween.Done);
    }
}

public static class LeanTweenExt
{
    // A Transform moves its world position.
    public static LTDescr LeanMove(this Transform transform, Vector3 to, float time)
    {
        return Tween(transform, to, time, () => transform.position, v => transform.position = v);
    }

    // A RectTransform moves its anchored position.
    public static LTDescr LeanMove(this RectTransform transform, Vector3 to, float time)
    {
        return Tween(transform, to, time,
            () => new Vector3(transform.anchoredPosition.x, transform.anchoredPosition.y, 0f),
            v => transform.anchoredPosition = new Vector2(v.x, v.y));
    }

    public static LTDescr LeanMoveY(this Transform transform, float to, float time)
    {
        return Tween(transform, new Vector3(to, 0f, 0f), time, () => new Vector3(transform.position.y, 0f, 0f), v =>
        {
            var position = transform.position;
            position.y = v.x;
            transform.position = position;
        });
    }

    public static LTDescr LeanScale(this Transform transform, Vector3 to, float time)
    {
        return Tween(transform, to, time, () => transform.localScale, v => transform.localScale = v);
    }

    // Turns each euler axis the shortest way from the current angles; ends exactly on Euler(to).
    public static LTDescr LeanRotate(this Transform transform, Vector3 to, float time)
    {
        return LeanTween.Add(new LTDescr(transform, () => transform.eulerAngles,
            v => transform.rotation = Quaternion.Euler(v), Vector3.zero, to, time, rotation: true));
    }

    public static LTDescr LeanAlpha(this CanvasGroup canvasGroup, float to, float time)
    {
        return Tween(canvasGroup, new Vector3(to, 0f, 0f), time, () => new Vector3(canvasGroup.alpha, 0f, 0f), v => canvasGroup.alpha = v.x);
    }

    static LTDescr Tween(Component target, Vector3 to, float time, Func<Vector3> read, Action<Vector3> write)
    {
        return LeanTween.Add(new LTDescr(target, read, write, Vector3.zero, to, time));
    }
}
