/*
 * Tweens a RectTransform's sizeDelta between two Vector2 values. It follows the same start, step
 * and finish cycle as the other TweenRoot subclasses. TweenRoot handles queuing and the active and
 * interactable state. This class supplies the size reads and writes, the re-timing of a reversed
 * run, and the snap to either end when a run passes Duration.
 */
using UnityEngine;
using UnityEngine.Events;

public class TweenRect : TweenRoot
{
    public Vector2 Delta;
    public Vector2 Origin;
    public Vector2 Destination;
    public RectTransform Target;

    public CurveFunctionV Func;

    public TweenRect(RectTransform target, Vector2 origin, Vector2 destination, float duration, bool originActive, bool destActive, Curve curve, bool cg = false) : base(cg, curve, target)
    {
        // This lookup runs whether or not cg was passed, replacing the base constructor's result.
        // The CanvasGroup is written to only when CG is true.
        CanvasGroup = target.GetComponent<CanvasGroup>();
        Func = ManaAnim.CurveFuncDicV[curve];
        Target = target;
        InForward = false;
        InBackward = false;
        // For example, origin (100,50) and destination (300,50) give Delta (200,0). Backward runs
        // start from (300,50) and use (-200,0).
        Delta = destination - origin;
        Origin = origin;
        Duration = duration;
        DestActive = destActive;
        Destination = destination;
        OriginActive = originActive;
    }

    public override bool InOrigin
    {
        get
        {
            // Whether the rect counts as at Origin is decided by the current sizeDelta each time
            // it is read.
            if (Target.sizeDelta.Equal(Origin))
                InOrigin_ = true;
            else
                InOrigin_ = false;
            return InOrigin_;
        }
        set
        {
            InOrigin_ = value;
            InPause = false;
            InForward = false;
            InBackward = false;
            // A false value only clears the flags. A true value snaps sizeDelta to Origin and then
            // applies OriginActive through BackwardFinish.
            if (InOrigin_)
            {
                Target.sizeDelta = Origin;
                BackwardFinish();
            }
        }
    }
    public override bool InDestination
    {
        get
        {
            if (Target.sizeDelta.Equal(Destination))
                InDestination_ = true;
            else
                InDestination_ = false;
            return InDestination_;
        }
        set
        {
            InDestination_ = value;
            InPause = false;
            InForward = false;
            InBackward = false;
            if (InDestination_)
            {
                Target.sizeDelta = Destination;
                ForwardFinish();
            }
        }
    }
    public override bool StartForward()
    {
        if (base.StartForward()) return true;
        // InBackward is still true here only when the base just switched a running backward tween
        // to forward. Timer is then recomputed from the current size instead of staying at the 0
        // the base set.
        if (InBackward)
        {
            InBackward = false;
            Timer = ManaAnim.GetTimerVec(Target.sizeDelta, Duration, Origin, Delta, Curve);
        }
        return false;
    }
    public override bool StartBackward()
    {
        if (base.StartBackward()) return true;
        if (InForward)
        {
            InForward = false;
            // The reverse timing measures from Destination with the negated delta, matching how
            // DoBackward evaluates the curve.
            Timer = ManaAnim.GetTimerVec(Target.sizeDelta, Duration, Destination, -Delta, Curve);
        }
        return false;
    }
    public override bool DoForward()
    {
        Timer += Time.fixedDeltaTime;
        if (Timer > Duration)
        {
            InDestination = true;
            OnForwardFinish?.Invoke();
            SetLoop(EventType.ForwardFinish);
            return true;
        }
        Target.sizeDelta = Func(Timer, Duration, Origin, Delta);
        return false;
    }
    public override bool DoBackward()
    {
        Timer += Time.fixedDeltaTime;
        if (Timer > Duration)
        {
            InOrigin = true;
            OnBackwardFinish?.Invoke();
            SetLoop(EventType.BackwardFinish);
            return true;
        }
        // Backward steps use the same curve but start at Destination and move by -Delta, so the
        // size eases back to Origin.
        Target.sizeDelta = Func(Timer, Duration, Destination, -Delta);
        return false;
    }
}
