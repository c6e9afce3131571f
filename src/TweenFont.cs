/*
 * Eases a UI Text's font size between two integer sizes over one duration. Forward uses Origin
 * with Delta, and backward uses Destination with -Delta. Each step casts the curve value to int
 * before writing it. The Start methods rebuild Timer only when turning a running pass around. Once
 * Timer passes Duration, the matching In property snaps to the exact end size and the finish
 * callback and loop handling run.
 */
using UnityEngine;
using UnityEngine.UI;

public class TweenFont : TweenRoot
{
    /// <summary>
    /// Integer sizes; Delta is fixed at construction as destination - origin and is negated for the
    /// backward pass.
    /// </summary>
    public int Delta;
    public int Origin;
    public int Destination;

    public Text Target;

    /// <summary>
    /// Float curve taken from ManaAnim.CurveFuncDicF; its result is truncated to int before being
    /// written to fontSize.
    /// </summary>
    public CurveFunctionF Func;

    public TweenFont(
        Text target,
        int origin,
        int destination,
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
        DestActive = destActive;
        Destination = destination;

        OriginActive = originActive;
    }

    /// <summary>
    /// Checked against the live fontSize each read, so it reflects the Text component and not a
    /// stored flag.
    /// </summary>
    public override bool InOrigin
    {
        get
        {
            if (Target.fontSize.Equal(Origin))
            {
                InOrigin_ = true;
            }
            else
            {
                InOrigin_ = false;
            }

            return InOrigin_;
        }

        // Only true writes Origin and calls BackwardFinish; either value stops both directions.
        set
        {
            InOrigin_ = value;

            InPause = false;
            InForward = false;
            InBackward = false;

            if (InOrigin_)
            {
                Target.fontSize = Origin;

                BackwardFinish();
            }
        }
    }

    public override bool InDestination
    {
        get
        {
            if (Target.fontSize.Equal(Destination))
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
                Target.fontSize = Destination;

                ForwardFinish();
            }
        }
    }

    public override bool StartForward()
    {
        if (base.StartForward())
        {
            return true;
        }

        if (InBackward)
        {
            InBackward = false;

            // The integer fontSize is passed as a float, so Timer is rebuilt from the size as last
            // written, truncation included.
            Timer = ManaAnim.GetTimerFloat(Target.fontSize, Duration, Origin, Delta, Curve);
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

            Timer = ManaAnim.GetTimerFloat(Target.fontSize, Duration, Destination, -Delta, Curve);
        }

        return false;
    }

    public override bool DoForward()
    {
        Timer += Time.fixedDeltaTime;
        // Stepping past Duration ends the pass; the In setter then writes the exact end size,
        // which truncation may never have reached.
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

        // The cast truncates toward zero: with Origin 10 and Delta 5, a curve value of 12.9 writes
        // size 12.
        Target.fontSize = (int)Func(Timer, Duration, Origin, Delta);

        return false;
    }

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

        // Backward runs from Destination by -Delta; with sizes 10 and 15, this eases from 15 down
        // to 10, truncating each value.
        Target.fontSize = (int)Func(Timer, Duration, Destination, -Delta);

        return false;
    }
}
