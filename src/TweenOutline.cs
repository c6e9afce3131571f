/*
 * Animates an Outline effect's effectColor between Origin and Destination over Duration as a
 * TweenRoot. Every start runs TweenRoot's logic first, which resets Timer and moves the tween into
 * ManaAnim's forward or backward list. The overrides here only enable the Outline and re-time a
 * run that reverses midway. Each DoForward or DoBackward call advances Timer by the fixed time
 * step and writes the curve value. The InOrigin and InDestination setters snap the color and apply
 * the end-of-run activation.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class TweenOutline : TweenRoot
{
    public Color Delta;
    public Color Origin;
    public Color Destination;
    public Outline Target;

    public CurveFunctionC Func;

    public TweenOutline(Outline target, Color origin, Color destination, float duration, bool originActive, bool destActive, Curve curve, bool cg = false) : base(cg, curve, target)
    {
        Func = ManaAnim.CurveFuncDicC[curve];
        Target = target;
        InForward = false;
        InBackward = false;
        // Delta is computed once. Forward runs evaluate Func from Origin with Delta, and backward
        // runs evaluate it from Destination with Delta negated.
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
            // The getter compares the live effectColor, not a stored flag. It reports true
            // whenever the color matches Origin, even if something else set it.
            if (Target.effectColor.Equal(Origin))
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
            // Setting false only clears the pause and motion flags. Setting true also snaps the
            // color and applies OriginActive through BackwardFinish.
            if (InOrigin_)
            {
                Target.effectColor = Origin;
                BackwardFinish();
            }
        }
    }
    public override bool InDestination
    {
        get
        {
            if (Target.effectColor.Equal(Destination))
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
                Target.effectColor = Destination;
                ForwardFinish();
            }
        }
    }

    public override bool StartForward()
    {
        if (base.StartForward()) return true;
        // This runs only when the base did not return early. The Outline is enabled for any real
        // start, including a reversal.
        Target.enabled = true;
        // TweenRoot.StartForward leaves InBackward set when it moves the tween from the backward
        // list to the forward list, which is how a reversal mid-run is detected here. The Timer
        // that the base reset to 0 is then replaced with a value that ManaAnim.GetTimerColor
        // computes from the current color, Origin and Delta.
        if (InBackward)
        {
            InBackward = false;
            Timer = ManaAnim.GetTimerColor(Target.effectColor, Duration, Origin, Delta, Curve);
        }
        return false;
    }
    public override bool StartBackward()
    {
        if (base.StartBackward()) return true;
        Target.enabled = true;
        if (InForward)
        {
            InForward = false;
            Timer = ManaAnim.GetTimerColor(Target.effectColor, Duration, Destination, Delta.Negative(), Curve);
        }
        return false;
    }
    public override bool DoForward()
    {
        Timer += Time.fixedDeltaTime;
        // When Timer equals Duration the curve is still evaluated. The run ends on the first step
        // past Duration: the color snaps to Destination before OnForwardFinish fires, and SetLoop
        // may then start the next run.
        if (Timer > Duration)
        {
            InDestination = true;
            OnForwardFinish?.Invoke();
            SetLoop(EventType.ForwardFinish);
            return true;
        }
        Target.effectColor = Func(Timer, Duration, Origin, Delta);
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
        Target.effectColor = Func(Timer, Duration, Destination, Delta.Negative());
        return false;
    }
}
