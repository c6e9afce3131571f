/*
 * Animates a Transform's localScale through several segments, each eased by a vector curve
 * function and each but the last followed by a pause. Two layouts exist: a chain of points where
 * each segment runs from one point to the next (Consecutive), or a list of pairs where each
 * segment runs from Key to Value. The Start methods either load the first segment or, when the
 * opposite direction is running, remap Phase onto the same segment taken the other way. DoForward
 * and DoBackward are then called once per fixed step to advance Timer, write the scale, fire
 * per-segment start and finish actions and move to the next phase. The Temp fields hold the active
 * segment and are shared by all of these methods.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class StreamScale : StreamRoot
{
    /// <summary>
    /// End point, start point and their difference for the active segment; every Func call reads
    /// them and every phase change or reversal rewrites them.
    /// </summary>
    public Vector3 TempDest;
    public Vector3 TempDelta;
    public Vector3 TempOrigin;

    public Transform Target;

    /// <summary>
    /// Looked up from ManaAnim.CurveFuncDicV by the curve and called as Func(timer, duration,
    /// origin, delta) to produce the scale for the current step.
    /// </summary>
    public CurveFunctionV Func;

    /// <summary>
    /// Pair layout: entry p is one segment from Key to Value. Which of this list and DestList gets
    /// the caller's data depends on the constructor used.
    /// </summary>
    public List<VecPair> DestKvList = new List<VecPair>();
    /// <summary>
    /// Chain layout: segment p runs from DestList[p - 1] to DestList[p], so N points give N - 1
    /// segments.
    /// </summary>
    public List<Vector3> DestList = new List<Vector3>();

    /// <summary>
    /// Pair-layout constructor. With N pairs, phases run 0 to N - 1, so it requires N durations, N
    /// - 1 delays (the last segment has none) and, when supplied, N start and N finish actions. Any
    /// other count throws a bare Exception. An empty pair list always throws at the delay check,
    /// since 0 minus a count can never equal 1.
    /// </summary>
    public StreamScale(
        Transform target,
        List<float> delayList,
        List<float> durationList,
        List<VecPair> destKvList,
        bool originActive,
        bool destActive,
        Curve curve,
        bool cg = false,
        List<UnityAction> startActionList = null,
        List<UnityAction> finishActionList = null
        ) : base(cg, curve, target)
    {
        Func = ManaAnim.CurveFuncDicV[curve];
        Target = target;

        TotPhase = destKvList.Count - 1;

        // Picks the Key/Value indexing in every later branch instead of the chain indexing.
        Consecutive = false;

        DelayList = delayList;
        DestKvList = destKvList;
        DurationList = durationList;

        StartActionList = startActionList;
        FinishActionList = finishActionList;

        if (StartActionList.Valid() && DestKvList.Count != StartActionList.Count)
        {
            throw new System.Exception();
        }

        if (FinishActionList.Valid() && DestKvList.Count != FinishActionList.Count)
        {
            throw new System.Exception();
        }

        if (DestKvList.Count - DelayList.Count != 1)
        {
            throw new System.Exception();
        }

        if (DestKvList.Count - DurationList.Count != 0)
        {
            throw new System.Exception();
        }

        InForward = false;
        InBackward = false;

        DestActive = destActive;
        OriginActive = originActive;
    }

    /// <summary>
    /// Chain-layout constructor. With N points there are N - 1 segments, so it requires N - 1
    /// durations, N - 2 delays and, when supplied, N - 1 start and finish actions; a list of fewer
    /// than two points fails the delay check. Example: points A, B, C with durations [1, 0.5] and
    /// delays [0.2] give phase 1 from A to B over 1 s, a 0.2 s pause, then phase 2 from B to C over
    /// 0.5 s.
    /// </summary>
    public StreamScale(
        Transform target,
        List<float> delayList,
        List<float> durationList,
        List<Vector3> destList,
        bool originActive,
        bool destActive,
        Curve curve,
        bool cg = false,
        List<UnityAction> startActionList = null,
        List<UnityAction> finishActionList = null
        ) : base(cg, curve, target)
    {
        Func = ManaAnim.CurveFuncDicV[curve];
        Target = target;

        // Phases count from 1 in this layout, so TotPhase equals the number of segments.
        TotPhase = destList.Count - 1;

        Consecutive = true;

        DestList = destList;

        DelayList = delayList;
        DurationList = durationList;

        StartActionList = startActionList;
        FinishActionList = finishActionList;

        if (StartActionList.Valid() && DestList.Count - StartActionList.Count != 1)
        {
            throw new System.Exception();
        }

        if (FinishActionList.Valid() && DestList.Count - FinishActionList.Count != 1)
        {
            throw new System.Exception();
        }

        if (DestList.Count - DelayList.Count != 2)
        {
            throw new System.Exception();
        }

        if (DestList.Count - DurationList.Count != 1)
        {
            throw new System.Exception();
        }

        InForward = false;
        InBackward = false;

        DestActive = destActive;
        OriginActive = originActive;
    }

    /// <summary>
    /// Compared against the live scale on every read, using the first point or the first pair's
    /// Key, so the result follows the Transform rather than a stored flag.
    /// </summary>
    public override bool InOrigin
    {
        get
        {
            if (Consecutive)
            {
                if (Target.localScale.Equal(DestList[0]))
                {
                    InOrigin_ = true;
                }
                else
                {
                    InOrigin_ = false;
                }
            }
            else
            {
                if (Target.localScale.Equal(DestKvList[0].Key))
                {
                    InOrigin_ = true;
                }
                else
                {
                    InOrigin_ = false;
                }
            }

            return InOrigin_;
        }

        // Setting stops any running direction. Only true snaps the scale to the start and calls
        // BackwardFinish; false clears the flags and leaves the scale where it is.
        set
        {
            InOrigin_ = value;

            InPause = false;
            InForward = false;
            InBackward = false;
            AtDestination = true;

            if (InOrigin_)
            { 
                if (Consecutive)
                {
                    Target.localScale = DestList[0];
                }
                else
                {
                    Target.localScale = DestKvList[0].Key;
                }

                BackwardFinish();
            }
        }
    }

    /// <summary>
    /// Mirrors InOrigin, but checks and writes the end of the whole run, DestList.Last(0) or
    /// DestKvList.Last(0).Value.
    /// </summary>
    public override bool InDestination
    {
        get
        {
            if (Consecutive)
            {
                if (Target.localScale.Equal(DestList.Last(0)))
                {
                    InDestination_ = true;
                }
                else
                {
                    InDestination_ = false;
                }
            }
            else
            {
                if (Target.localScale.Equal(DestKvList.Last(0).Value))
                {
                    InDestination_ = true;
                }
                else
                {
                    InDestination_ = false;
                }
            }

            return InDestination_;
        }

        set
        {
            InDestination_ = value;

            InPause = false;
            InForward = false;
            InBackward = false;
            AtOrigin = true;

            if (InDestination_)
            { 
                if (Consecutive)
                {
                    Target.localScale = DestList.Last(0);
                }
                else
                {
                    Target.localScale = DestKvList.Last(0).Value;
                }

                ForwardFinish();
            }
        }
    }

    /// <summary>
    /// When the base call returns true, this returns true at once and changes no phase state.
    /// Otherwise it either turns a running backward pass around on its current segment or begins at
    /// the first segment. Only the fresh start fires a start action.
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

            // The chain maps backward phase q to forward phase TotPhase - q + 1, and the pair
            // layout maps it to TotPhase - q; both name the same segment. Example with points A,
            // B, C: backward phase 1 runs C to B, so it becomes forward phase 2 - 1 + 1 = 2, which
            // runs B to C.
            Phase = TotPhase - Phase + (Consecutive ? 1 : 0);

            if (Consecutive)
            {
                TempDest = DestList[Phase];
                TempOrigin = DestList[Phase - 1];
                TempDuration = DurationList[Phase - 1];

                TempDelta = TempDest - TempOrigin;

                // The last segment has no delay entry. TempDelay keeps its old value, which the
                // final-phase branch of DoForward never reads.
                if (Phase != DestList.Count - 1)
                {
                    TempDelay = DelayList[Phase - 1];
                }
            }
            else
            {
                TempDest = DestKvList[Phase].Value;
                TempOrigin = DestKvList[Phase].Key;
                TempDuration = DurationList[Phase];

                TempDelta = TempDest - TempOrigin;

                if (Phase != DestKvList.Count - 1)
                {
                    TempDelay = DelayList[Phase];
                }
            }

            // Timer is rebuilt from the present localScale and the new segment's origin, delta and
            // curve rather than reset to 0, so the turned-around segment carries on from the
            // current scale.
            Timer = ManaAnim.GetTimerVec(Target.localScale, TempDuration, TempOrigin, TempDelta, Curve);
        }
        else
        {
            // Fresh start: the chain begins at phase 1 (DestList[0] to DestList[1]) and the pair
            // layout at phase 0.
            if (Consecutive)
            {
                Phase = 1;

                TempDest = DestList[1];
                TempDelay = DelayList[0];
                TempOrigin = DestList[0];
                TempDuration = DurationList[0];
            }
            else
            {
                Phase = 0;

                TempDest = DestKvList[0].Value;
                TempDelay = DelayList[0];
                TempOrigin = DestKvList[0].Key;
                TempDuration = DurationList[0];
            }

            TempDelta = TempDest - TempOrigin;

            if (StartActionList.Valid())
            {
                StartActionList[0].SafeInvoke();
            }
        }

        return false;
    }

    /// <summary>
    /// Same scheme as StartForward, with every list read from the end. In the chain, phase q goes
    /// from Last(q - 1) to Last(q). In the pair layout, phase q uses Last(q) with Value as origin
    /// and Key as destination. Each forward segment is therefore retraced in reverse order.
    /// </summary>
    public override bool StartBackward()
    {
        if (base.StartBackward())
        {
            return true;
        }

        if (InForward)
        {
            InForward = false;

            // Same remap as in StartForward. Example with points A, B, C: forward phase 1 (A to B)
            // becomes backward phase 2, whose destination Last(2) is A and whose origin Last(1) is
            // B.
            Phase = TotPhase - Phase + (Consecutive ? 1 : 0);

            if (Consecutive)
            {
                TempDest = DestList.Last(Phase);
                TempOrigin = DestList.Last(Phase - 1);
                TempDuration = DurationList.Last(Phase - 1);

                TempDelta = TempDest - TempOrigin;

                if (Phase != DestList.Count - 1)
                {
                    TempDelay = DelayList.Last(Phase - 1);
                }
            }
            else
            {
                TempDest = DestKvList.Last(Phase).Key;
                TempOrigin = DestKvList.Last(Phase).Value;
                TempDuration = DurationList.Last(Phase);

                TempDelta = TempDest - TempOrigin;

                if (Phase != DestKvList.Count - 1)
                {
                    TempDelay = DelayList.Last(Phase);
                }
            }

            Timer = ManaAnim.GetTimerVec(Target.localScale, TempDuration, TempOrigin, TempDelta, Curve);
        }
        else
        {
            if (Consecutive)
            {
                Phase = 1;

                TempDest = DestList.Last(1);
                TempDelay = DelayList.Last(0);
                TempOrigin = DestList.Last(0);
                TempDuration = DurationList.Last(0);
            }
            else
            {
                Phase = 0;

                TempDest = DestKvList.Last(0).Key;
                TempDelay = DelayList.Last(0);
                TempOrigin = DestKvList.Last(0).Value;
                TempDuration = DurationList.Last(0);
            }

            TempDelta = TempDest - TempOrigin;

            if (StartActionList.Valid())
            {
                StartActionList.Last(0).SafeInvoke();
            }
        }

        return false;
    }

    /// <summary>
    /// Adds Time.fixedDeltaTime on each call and returns true only on the step that completes the
    /// final segment.
    /// </summary>
    public override bool DoForward()
    {
        Timer += Time.fixedDeltaTime;

        // Final segment: once Timer reaches its duration, InDestination = true snaps the scale to
        // the end point and clears the running flags. The last finish action, OnForwardFinish and
        // SetLoop then run, in that order.
        if (Phase == TotPhase)
        {
            if (Timer >= TempDuration)
            {
                InDestination = true;
                
                if (FinishActionList.Valid())
                {
                    FinishActionList.Last(0).SafeInvoke();
                }

                if (OnForwardFinish != null)
                {
                    OnForwardFinish();
                }

                SetLoop(EventType.ForwardFinish);

                return true;
            }

            Target.localScale = Func(Timer, TempDuration, TempOrigin, TempDelta);
        }
        else
        {
            // Earlier segments last duration + delay. Example with duration 1 and delay 0.2: below
            // 1 the scale is eased; from 1 to 1.2 it is held and this segment's finish action
            // fires once; at 1.2 or more the next phase loads with Timer back at 0.
            if (Timer >= TempDuration + TempDelay)
            {
                Phase++;
                Timer = 0;
                // Cleared so that the next segment's finish action can fire once.
                ActionLock = false;

                if (Consecutive)
                {
                    TempDest = DestList[Phase];
                    TempOrigin = DestList[Phase - 1];
                    TempDuration = DurationList[Phase - 1];

                    TempDelta = TempDest - TempOrigin;

                    if (Phase != DestList.Count - 1)
                    {
                        TempDelay = DelayList[Phase - 1];
                    }

                    // Action lists have one entry per segment, so chain phase p uses index p - 1,
                    // while the pair layout uses Phase directly.
                    if (StartActionList.Valid())
                    {
                        StartActionList[Phase - 1].SafeInvoke();
                    }
                }
                else
                {
                    TempDest = DestKvList[Phase].Value;
                    TempOrigin = DestKvList[Phase].Key;
                    TempDuration = DurationList[Phase];

                    TempDelta = TempDest - TempOrigin;

                    if (Phase != DestKvList.Count - 1)
                    {
                        TempDelay = DelayList[Phase];
                    }

                    if (StartActionList.Valid())
                    {
                        StartActionList[Phase].SafeInvoke();
                    }
                }
            }
            else
            {
                // Pause period: the scale is not written, and ActionLock stops the finish action
                // from firing again on each step of the delay.
                if (Timer >= TempDuration)
                {
                    if (!ActionLock)
                    {
                        if (Consecutive)
                        {
                            if (FinishActionList.Valid())
                            {
                                FinishActionList[Phase - 1].SafeInvoke();
                            }
                        }
                        else
                        {
                            if (FinishActionList.Valid())
                            {
                                FinishActionList[Phase].SafeInvoke();
                            }
                        }
                    }

                    ActionLock = true;
                }
                else
                {
                    Target.localScale = Func(Timer, TempDuration, TempOrigin, TempDelta);
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Same stepping as DoForward over the reversed segments, with action lists read from the end.
    /// On completion, InOrigin = true snaps the scale to the first point, and the first finish
    /// action then runs.
    /// </summary>
    public override bool DoBackward()
    {
        Timer += Time.fixedDeltaTime;
        if (Phase == TotPhase)
        {
            if (Timer >= TempDuration)
            {
                InOrigin = true;
                
                if (FinishActionList.Valid())
                {
                    FinishActionList[0].SafeInvoke();
                }

                if (OnBackwardFinish != null)
                {
                    OnBackwardFinish();
                }

                SetLoop(EventType.BackwardFinish);

                return true;
            }

            Target.localScale = Func(Timer, TempDuration, TempOrigin, TempDelta);
        }
        else
        {
            if (Timer >= TempDuration + TempDelay)
            {
                Phase++;
                Timer = 0;
                ActionLock = false;

                if (Consecutive)
                {
                    TempDest = DestList.Last(Phase);
                    TempOrigin = DestList.Last(Phase - 1);
                    TempDuration = DurationList.Last(Phase - 1);

                    TempDelta = TempDest - TempOrigin;

                    if (Phase != DestList.Count - 1)
                    {
                        TempDelay = DelayList.Last(Phase - 1);
                    }

                    if (StartActionList.Valid())
                    {
                        StartActionList.Last(Phase - 1).SafeInvoke();
                    }
                }
                else
                {
                    TempDest = DestKvList.Last(Phase).Key;
                    TempOrigin = DestKvList.Last(Phase).Value;
                    TempDuration = DurationList.Last(Phase);

                    TempDelta = TempDest - TempOrigin;

                    if (Phase != DestKvList.Count - 1)
                    {
                        TempDelay = DelayList.Last(Phase);
                    }

                    if (StartActionList.Valid())
                    {
                        StartActionList.Last(Phase).SafeInvoke();
                    }
                }
            }
            else
            {
                if (Timer >= TempDuration)
                {
                    if (!ActionLock)
                    {
                        if (Consecutive)
                        {
                            if (FinishActionList.Valid())
                            {
                                FinishActionList.Last(Phase - 1).SafeInvoke();
                            }
                        }
                        else
                        {
                            if (FinishActionList.Valid())
                            {
                                FinishActionList.Last(Phase).SafeInvoke();
                            }
                        }
                    }

                    ActionLock = true;
                }
                else
                {
                    Target.localScale = Func(Timer, TempDuration, TempOrigin, TempDelta);
                }
            }
        }

        return false;
    }
}
