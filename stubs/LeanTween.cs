// A small working replacement for the LeanTween tween library, which no registry here serves: move and
// scale a GameObject over the frames on scaled time, eased, then complete.
using System;
using System.Collections.Generic;
using UnityEngine;

public class LTDescr
{
    internal GameObject target;
    internal bool isScale;
    internal Vector3 from, to;
    internal float duration, passed;
    Func<float, float> ease = t => t;
    Action onComplete;
    bool destroyOnComplete;

    public LTDescr setOnComplete(Action onComplete) { this.onComplete = onComplete; return this; }
    public LTDescr setDestroyOnComplete(bool doesDestroy) { destroyOnComplete = doesDestroy; return this; }
    public LTDescr setEaseOutExpo() { ease = t => t >= 1 ? 1 : 1 - (float)Math.Pow(2, -10 * t); return this; }

    public LTDescr setEaseInOutBounce()
    {
        ease = t => t < 0.5f ? (1 - BounceOut(1 - 2 * t)) / 2 : (1 + BounceOut(2 * t - 1)) / 2;
        return this;
    }

    static float BounceOut(float t)
    {
        if (t < 1 / 2.75f) return 7.5625f * t * t;
        if (t < 2 / 2.75f) return 7.5625f * (t -= 1.5f / 2.75f) * t + 0.75f;
        if (t < 2.5f / 2.75f) return 7.5625f * (t -= 2.25f / 2.75f) * t + 0.9375f;
        return 7.5625f * (t -= 2.625f / 2.75f) * t + 0.984375f;
    }

    /// <summary>Advances the tween; true once it has completed or its target is gone.</summary>
    internal bool Step(float deltaTime)
    {
        if (!target)
            return true;
        passed += deltaTime;
        float t = Math.Min(1, passed / duration);
        var value = Vector3.Lerp(from, to, ease(t));
        if (isScale)
            target.transform.localScale = value;
        else
            target.transform.position = value;
        if (t < 1)
            return false;
        if (onComplete != null)
            onComplete();
        if (destroyOnComplete)
            UnityEngine.Object.Destroy(target);
        return true;
    }
}

public class LeanTween : MonoBehaviour
{
    static List<LTDescr> tweens = new List<LTDescr>();
    static LeanTween runner;

    public static LTDescr move(GameObject gameObject, Vector3 to, float time) { return Add(gameObject, false, gameObject.transform.position, to, time); }
    public static LTDescr scale(GameObject gameObject, Vector3 to, float time) { return Add(gameObject, true, gameObject.transform.localScale, to, time); }

    static LTDescr Add(GameObject target, bool isScale, Vector3 from, Vector3 to, float time)
    {
        if (!runner)
        {
            tweens.Clear();
            runner = new GameObject("~LeanTween").AddComponent<LeanTween>();
            DontDestroyOnLoad(runner.gameObject);
        }
        var tween = new LTDescr { target = target, isScale = isScale, from = from, to = to, duration = time };
        tweens.Add(tween);
        return tween;
    }

    void Update()
    {
        foreach (var tween in tweens.ToArray())
            if (tween.Step(Time.deltaTime))
                tweens.Remove(tween);
    }
}
