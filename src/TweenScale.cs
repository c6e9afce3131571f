/*
 * Tweens a Transform's localScale from Origin to Destination and back. Starting, pausing and
 * looping are left to TweenRoot. This class evaluates the curve into localScale on each step and
 * recomputes Timer from the current scale when a run reverses. The InOrigin and InDestination
 * setters snap the scale exactly to either end and apply the matching activation.
 */
using UnityEngine;
using UnityEngine.Events;

public class TweenScale : TweenRoot
{
    public Vector3 Delta;
    public Vector3 Origin;
    public Vector3 Destination;
    public Transform Target;

    public CurveFunctionV Func;

    public TweenScale(Transform target, Vector3 origin, Vector3 destination, float duration, bool originActive, bool destActive, Curve curve, bool cg = false) : base(cg, curve, target)
    {
        // The CanvasGroup is looked up even when cg is false, replacing what the base constructor
        // found. It is only used when CG is true.
        CanvasGroup = target.GetComponent<CanvasGroup>();
        Func = ManaAnim.CurveFuncDicV[curve];
        Target = target;
        InForward = false;
        InBackward = false;
        // For example, origin (1,1,1) and destination (2,2,2) give Delta (1,1,1). DoBackward then
        // evaluates from (2,2,2) with (-1,-1,-1).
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
            // The getter is recalculated from the live localScale on every read, so an external
            // change to the scale changes the result.
            if (Target.localScale.Equal(Origin))
            {
                InOrigin_ = true;
            }
            else
            {
                InOrigin_ = false;
            }
            return InOrigin_;
        }
        set
        {
            InOrigin_ = value;
            InPause = false;
            InForward = false;
            InBackward = false;
            // Only a true value moves the transform. A false value just clears the pause and
            // motion flags.
            if (InOrigin_)
            {
                Target.localScale = Origin;
                BackwardFinish();
            }
        }
    }
    public override bool InDestination
    {
        get
        {
            if (Target.localScale.Equal(Destination))
            {
                InDestination_ = true;
            }
            else
            {
                InDestination_ = false;
            }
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
                Target.localScale = Destination;
                ForwardFinish();
            }
        }
    }

    public override bool StartForward()
    {
        if (base.StartForward()) return true;
        // This is reached with InBackward still true only when the base switched a backward run to
        // forward. The timer is then derived from the current scale, Origin and Delta instead of
        // restarting at 0.
        if (InBackward)
        {
            InBackward = false;
            Timer = ManaAnim.GetTimerVec(Target.localScale, Duration, Origin, Delta, Curve);
        }
        return false;
    }
    public override bool StartBackward()
    {
        if (base.StartBackward()) return true;
        if (InForward)
        {
            InForward = false;
            // The reverse case mirrors this, measuring from Destination along the negated Delta.
            Timer = ManaAnim.GetTimerVec(Target.localScale, Duration, Destination, -Delta, Curve);
        }
        return false;
    }
    public override bool DoForward()
    {
        Timer += Time.fixedDeltaTime;
        // Passing Duration snaps the scale to Destination, applies DestActive, fires
        // OnForwardFinish and then lets SetLoop decide on a repeat or ping-pong.
        if (Timer > Duration)
        {
            InDestination = true;
            OnForwardFinish?.Invoke();
            SetLoop(EventType.ForwardFinish);
            return true;
        }
        // While Timer is at or below Duration, the scale comes straight from the curve function.
        Target.localScale = Func(Timer, Duration, Origin, Delta);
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
        Target.localScale = Func(Timer, Duration, Destination, -Delta);
        return false;
    }
}
