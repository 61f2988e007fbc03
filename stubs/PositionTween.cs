// Small working replacement for the tween library's Transform.positionTo extension that GameManager
// calls. Tweens are driven by Engine.RunFrame in game time, so they halt while Time.timeScale is 0.
using System;
using System.Collections.Generic;
using UnityEngine;

public class PositionTween
{
    private static readonly List<PositionTween> running = new List<PositionTween>();
    private readonly Transform target;
    private readonly Vector3 start;
    private readonly Vector3 end;
    private readonly float duration;
    private float elapsed;
    private Action<PositionTween> onComplete;

    internal PositionTween(Transform target, float duration, Vector3 end)
    {
        this.target = target;
        this.duration = duration;
        this.end = end;
        start = target.position;
        running.Add(this);
    }

    public PositionTween setOnCompleteHandler(Action<PositionTween> handler)
    {
        onComplete = handler;
        return this;
    }

    /// <summary>Puts the transform at the end and stops the tween.</summary>
    public void complete()
    {
        target.position = end;
        destroy();
    }

    public void destroy()
    {
        running.Remove(this);
    }

    internal static void UpdateAll()
    {
        foreach (PositionTween tween in running.ToArray())
        {
            if (!running.Contains(tween))
            {
                continue;
            }
            if (tween.target == null)
            {
                tween.destroy();
                continue;
            }
            tween.elapsed += Time.deltaTime;
            if (tween.elapsed < tween.duration)
            {
                tween.target.position = tween.start + (tween.end - tween.start) * (tween.elapsed / tween.duration);
                continue;
            }
            tween.complete();
            if (tween.onComplete != null)
            {
                tween.onComplete(tween);
            }
        }
    }
}

public static class PositionTweenExtensions
{
    /// <summary>Moves the transform to <paramref name="end"/> (to where it is + end when isRelative) over duration seconds.</summary>
    public static PositionTween positionTo(this Transform transform, float duration, Vector3 end, bool isRelative)
    {
        return new PositionTween(transform, duration, isRelative ? transform.position + end : end);
    }
}
