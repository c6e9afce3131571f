/*
 * Eases an AudioSource's volume between two values over one duration. Forward runs from Origin by
 * Delta, and backward runs from Destination by -Delta. The Start methods only handle turning a
 * running pass around, rebuilding Timer from the current volume. DoForward and DoBackward are then
 * called once per fixed step until Timer passes Duration; at that point the matching In property
 * snaps the volume to its end value, and the finish callback and loop handling run.
 */
using UnityEngine;

public class TweenAudio : TweenRoot
{
    /// <summary>
    /// Fixed at construction as destination - origin and reused, negated, for the backward pass;
    /// changing Origin or Destination later does not update it.
    /// </summary>
    public float Delta;
    public float Origin;
    public float Destination;

    public AudioSource Target;

    /// <summary>
    /// Picked from ManaAnim.CurveFuncDicF by the curve; Func(timer, duration, start, change) yields
    /// the volume.
    /// </summary>
    public CurveFunctionF Func;

    public TweenAudio(
        AudioSource target,
        float origin,
        float destination,
        float duration,
        bool originActive,
        bool destActive,
        Curve curve,
        bool cg = false
        ) : base(cg, curve, target)
    {
        Func = ManaAnim.CurveFuncDicF[curve];
        Target = target;

        InForward = false;
        InBackward = false;

        Delta = destination - origin;

        Origin = origin;
        Duration = duration;
        Destination = destination;

        DestActive = destActive;
        OriginActive = originActive;
    }

    /// <summary>
    /// Read from the live volume through Equal, so it reports the AudioSource's state rather than a
    /// stored flag.
    /// </summary>
    public override bool InOrigin
    {
        get
        {
            if (Target.volume.Equal(Origin))
            {
                InOrigin_ = true;
            }
            else
            {
                InOrigin_ = false;
            }

            return InOrigin_;
        }

        // Setting stops both directions; only true writes Origin and calls BackwardFinish.
        set
        {
            InOrigin_ = value;

            InPause = false;
            InForward = false;
            InBackward = false;

            if (InOrigin_)
            {
                Target.volume = Origin;

                BackwardFinish();
            }
        }
    }

    public override bool InDestination
    {
        get
        {
            if (Target.volume.Equal(Destination))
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
                Target.volume = Destination;

                ForwardFinish();
            }
        }
    }

    /// <summary>
    /// When the base call returns true, this returns true and does nothing else. Turning a backward
    /// pass around rebuilds Timer from the present volume on the forward curve instead of
    /// restarting at 0.
    /// </summary>
    public override bool StartForward()
    {
        if (base.StartForward())
        {
            return true;
        }

        if (InBackward)
        {
            InBackward = false;

            Timer = ManaAnim.GetTimerFloat(Target.volume, Duration, Origin, Delta, Curve);
        }

        return false;
    }

    public override bool StartBackward()
    {
        if (base.StartBackward())
        {
            return true;
        }

        if (InForward)
        {
            InForward = false;

            Timer = ManaAnim.GetTimerFloat(Target.volume, Duration, Destination, -Delta, Curve);
        }

        return false;
    }

    public override bool DoForward()
    {
        Timer += Time.fixedDeltaTime;
        // The strict comparison means a step that lands exactly on Duration is still eased;
        // completion comes on the following step.
        if (Timer > Duration)
        {
            InDestination = true;

            if (OnForwardFinish != null)
            {
                OnForwardFinish();
            }

            SetLoop(EventType.ForwardFinish);

            return true;
        }

        Target.volume = Func(Timer, Duration, Origin, Delta);

        return false;
    }

    /// <summary>
    /// Example: origin 0.2 and destination 1 give Delta 0.8, so this pass eases from 1 by -0.8 back
    /// to 0.2.
    /// </summary>
    public override bool DoBackward()
    {
        Timer += Time.fixedDeltaTime;
        if (Timer > Duration)
        {
            InOrigin = true;

            if (OnBackwardFinish != null)
            {
                OnBackwardFinish();
            }

            SetLoop(EventType.BackwardFinish);

            return true;
        }

        Target.volume = Func(Timer, Duration, Destination, -Delta);

        return false;
    }
}
