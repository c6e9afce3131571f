/*
 * Eases a UI Graphic's color between two colors over one duration, using a color curve function on
 * all four channels at once. Forward uses Origin with Delta, and backward uses Destination with
 * the per-channel negated Delta. The Start methods rebuild Timer only when turning a running pass
 * around. DoForward and DoBackward step until Timer exceeds Duration, then snap the color to the
 * end value and run the finish callback and loop handling.
 */
using UnityEngine;
using UnityEngine.UI;

public class TweenGra : TweenRoot
{
    /// <summary>
    /// Channel-wise destination - origin, which can hold negative components. Example: origin (1,
    /// 1, 1, 1) and destination (1, 0, 0, 0.5) give Delta (0, -1, -1, -0.5).
    /// </summary>
    public Color Delta;
    public Color Origin;
    public Color Destination;

    public Graphic Target;

    /// <summary>
    /// Taken from ManaAnim.CurveFuncDicC by the curve; Func returns a whole Color for the step.
    /// </summary>
    public CurveFunctionC Func;

    public TweenGra(
        Graphic target,
        Color origin,
        Color destination,
        float duration,
        bool originActive,
        bool destActive,
        Curve curve,
        bool cg = false
        ) : base(cg, curve, target)
    {
        Func = ManaAnim.CurveFuncDicC[curve];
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
    /// Compares the live color with Origin through Equal on every read.
    /// </summary>
    public override bool InOrigin
    {
        get
        {
            if (Target.color.Equal(Origin))
            {
                InOrigin_ = true;
            }
            else
            {
                InOrigin_ = false;
            }

            return InOrigin_;
        }

        // Only true assigns Origin and calls BackwardFinish; either value stops both directions.
        set
        {
            InOrigin_ = value;

            InPause = false;
            InForward = false;
            InBackward = false;

            if (InOrigin_)
            {
                Target.color = Origin;

                BackwardFinish();
            }
        }
    }

    public override bool InDestination
    {
        get
        {
            if (Target.color.Equal(Destination))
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
                Target.color = Destination;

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

            Timer = ManaAnim.GetTimerColor(Target.color, Duration, Origin, Delta, Curve);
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

            // The backward change is built channel by channel so Timer is matched against the same
            // curve that DoBackward evaluates.
            Timer = ManaAnim.GetTimerColor(Target.color, Duration, Destination, new Color(-Delta.r, -Delta.g, -Delta.b, -Delta.a), Curve);
        }

        return false;
    }

    public override bool DoForward()
    {
        Timer += Time.fixedDeltaTime;
        // Completion comes on the first step where Timer exceeds Duration; the In setter then
        // assigns the exact end color.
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

        Target.color = Func(Timer, Duration, Origin, Delta);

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

        // Uses the same per-channel negation as StartBackward, so the pass retraces the span from
        // Destination back to Origin.
        Target.color = Func(Timer, Duration, Destination, new Color(-Delta.r, -Delta.g, -Delta.b, -Delta.a));

        return false;
    }
}
