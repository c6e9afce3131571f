/*
 * Moves a Transform between Origin and Destination along a ManaAnim curve in either local or world
 * space, as chosen by Local. The space is fixed at construction and applies to every read and
 * write of the position. The rest of the cycle is the same as in the other TweenRoot subclasses:
 * the base queues the tween and resets Timer, each step advances Timer by the fixed time step, and
 * passing Duration snaps to the end point and runs SetLoop.
 */
using UnityEngine;
using UnityEngine.Events;

public class TweenVec : TweenRoot
{
    /// <summary>
    /// When true, localPosition is read and written, so Origin and Destination are taken relative
    /// to the parent. When false, world position is used.
    /// </summary>
    public bool Local;
    public Vector3 Delta;
    public Vector3 Origin;
    public Vector3 Destination;
    public Transform Target;

    public CurveFunctionV Func;

    public TweenVec(Transform target, Vector3 origin, Vector3 destination, float duration, bool local, bool originActive, bool destActive, Curve curve, bool cg = false) : base(cg, curve, target)
    {
        // The CanvasGroup lookup here runs regardless of cg and replaces the base constructor's
        // result. It is used only when CG is true.
        CanvasGroup = target.GetComponent<CanvasGroup>();
        Curve = curve;
        Func = ManaAnim.CurveFuncDicV[curve];
        Target = target;
        InForward = false;
        InBackward = false;
        Local = local;
        // For example, origin (0,0,0) and destination (0,5,0) give Delta (0,5,0). Backward runs
        // use (0,-5,0) starting from (0,5,0).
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
            if (Local)
            {
                if (Target.localPosition.Equal(Origin))
                    InOrigin_ = true;
                else
                    InOrigin_ = false;
            }
            else
            {
                if (Target.position.Equal(Origin))
                    InOrigin_ = true;
                else
                    InOrigin_ = false;
            }
            BackwardFinish();
            return InOrigin_;
        }
        set
        {
            InOrigin_ = value;
            InPause = false;
            InForward = false;
            InBackward = false;
            // Setting true snaps the position in the chosen space and applies OriginActive.
            // Setting false leaves the transform where it is and only clears the flags.
            if (InOrigin_)
            {
                if (Local)
                    Target.localPosition = Origin;
                else
                    Target.position = Origin;
                BackwardFinish();
            }
        }
    }
    public override bool InDestination
    {
        get
        {
            if (Local)
            {
                if (Target.localPosition.Equal(Destination))
                    InDestination_ = true;
                else
                    InDestination_ = false;
            }
            else
            {
                if (Target.position.Equal(Destination))
                    InDestination_ = true;
                else
                    InDestination_ = false;
            }
            ForwardFinish();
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
                if (Local)
                    Target.localPosition = Destination;
                else
                    Target.position = Destination;
                ForwardFinish();
            }
        }
    }

    public override bool StartForward()
    {
        if (base.StartForward()) return true;
        // InBackward survives the base call only when a running backward move was turned around.
        // Timer is then recomputed from the current position in the chosen space.
        if (InBackward)
        {
            InBackward = false;
            Timer = ManaAnim.GetTimerVec(Local ? Target.localPosition : Target.position, Duration, Origin, Delta, Curve);
        }
        return false;
    }
    public override bool StartBackward()
    {
        if (base.StartBackward()) return true;
        if (InForward)
        {
            InForward = false;
            // The reverse re-timing measures from Destination along -Delta, in the same space that
            // DoBackward writes to.
            Timer = ManaAnim.GetTimerVec(Local ? Target.localPosition : Target.position, Duration, Destination, -Delta, Curve);
        }
        return false;
    }
    public override bool DoForward()
    {
        Timer += Time.fixedDeltaTime;
        // A run finishes on the first step with Timer past Duration. The position snaps exactly to
        // Destination and the finish event fires, after which SetLoop may start a repeat or the
        // return trip.
        if (Timer > Duration)
        {
            InDestination = true;
            OnForwardFinish?.Invoke();
            SetLoop(EventType.ForwardFinish);
            return true;
        }
        // The curve result goes to localPosition or position according to Local, the same space
        // used by the snaps and the reversal timing.
        if (Local)
            Target.localPosition = Func(Timer, Duration, Origin, Delta);
        else
            Target.position = Func(Timer, Duration, Origin, Delta);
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
        if (Local)
            Target.localPosition = Func(Timer, Duration, Destination, -Delta);
        else
            Target.position = Func(Timer, Duration, Destination, -Delta);
        return false;
    }
}
