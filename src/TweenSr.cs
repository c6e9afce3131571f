/*
 * Tweens a SpriteRenderer's color and, when Group is set, tints the renderers under it to match.
 * Every real start refreshes ChildList from the target's child renderers and records each newly
 * seen renderer's material _Color in ColorDic as its base color. Each step and each snap to either
 * end then writes every child's color as its base color multiplied by the sprite's current color,
 * or only the multiplied alpha when AlphaOnly is set. Children that are no longer under the target
 * are dropped from ChildList as they are found. The start, stop, loop and reversal logic is the
 * same as in the other TweenRoot subclasses.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

public class TweenSr : TweenRoot
{
    /// <summary>
    /// When true, the renderers under Target follow the sprite's color as well as the sprite
    /// itself.
    /// </summary>
    public bool Group;
    /// <summary>
    /// AlphaOnly is not set by the constructor. When true, children keep their own RGB and only
    /// their alpha is scaled.
    /// </summary>
    public bool AlphaOnly;
    public Color Delta;
    public Color Origin;
    public Color Destination;
    public SpriteRenderer Target;

    public CurveFunctionC Func;
    /// <summary>
    /// Holds the renderers found at the last real start, not counting the target's own. The list
    /// stays empty until the first start.
    /// </summary>
    public List<Renderer> ChildList = new List<Renderer>();
    /// <summary>
    /// Maps each child renderer to the _Color its material had when it was first seen, so later
    /// tints multiply from that base instead of from an already tinted color.
    /// </summary>
    public Dictionary<Renderer, Color> ColorDic = new Dictionary<Renderer, Color>();

    public TweenSr(SpriteRenderer target, Color origin, Color destination, float duration, bool originActive, bool destActive, Curve curve, bool cg = false, bool group = false) : base(cg, curve, target)
    {
        Func = ManaAnim.CurveFuncDicC[curve];
        Target = target;
        InForward = false;
        InBackward = false;
        Delta = destination - origin;
        Origin = origin;
        Group = group;
        Duration = duration;
        DestActive = destActive;
        Destination = destination;
        OriginActive = originActive;
    }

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
        set
        {
            InOrigin_ = value;
            InPause = false;
            InForward = false;
            InBackward = false;
            // Because the snap also re-tints the group, children end exactly at base times Origin
            // instead of at the last curve value.
            if (InOrigin_)
            {
                Target.color = Origin;
                if (Group)
                {
                    for (int i = 0; i < ChildList.Count; i++)
                    {
                        // A child moved out from under Target is removed. The i-- makes the next
                        // iteration re-read the same index, which now holds the following
                        // renderer.
                        if (!ChildList[i].transform.IsChildOf(Target.transform))
                        {
                            ChildList.RemoveAt(i--);
                            continue;
                        }
                        Color c = ColorDic[ChildList[i]];
                        if (AlphaOnly)
                            ChildList[i].material.SetAlpha("_Color", c.a * Target.color.a);
                        else
                            ChildList[i].material.SetColor("_Color", c * Target.color);
                    }
                }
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
                if (Group)
                {
                    for (int i = 0; i < ChildList.Count; i++)
                    {
                        if (!ChildList[i].transform.IsChildOf(Target.transform))
                        {
                            ChildList.RemoveAt(i--);
                            continue;
                        }
                        Color c = ColorDic[ChildList[i]];
                        if (AlphaOnly)
                            ChildList[i].material.SetAlpha("_Color", c.a * Target.color.a);
                        else
                            ChildList[i].material.SetColor("_Color", c * Target.color);
                    }
                }
                // ForwardFinish runs after the children are tinted, so the activation change comes
                // last.
                ForwardFinish();
            }
        }
    }

    public override bool StartForward()
    {
        if (base.StartForward()) return true;
        // The group refresh happens only when the base actually started a run, not when
        // StartForward returned early.
        if (Group)
        {
            // By default GetComponentsInChildren returns only active renderers and lists the
            // target's own object first. The loop below therefore starts at index 1 to leave out
            // the sprite's own renderer.
            var comps = Target.GetComponentsInChildren<Renderer>();
            ChildList = new List<Renderer>();
            for (int i = 1; i < comps.Length; i++)
            {
                Renderer r = comps[i];
                ChildList.Add(r);
                // A renderer already in ColorDic keeps its first recorded color. Starting again
                // mid-tint therefore does not capture a tinted color as its base.
                if (!ColorDic.ContainsKey(r))
                    ColorDic.Add(r, r.material.GetColor("_Color"));
            }
            // The keys are copied to a list because the dictionary cannot be changed while its
            // keys are being enumerated. Any renderer not found in this start is forgotten.
            var keys = ColorDic.Keys.ToList();
            for (int i = 0; i < keys.Count; i++)
            {
                if (!ChildList.Contains(keys[i]))
                    ColorDic.Remove(keys[i]);
            }
        }
        if (InBackward)
        {
            InBackward = false;
            // This is reached only when the base switched a backward run to forward. Timer is
            // recomputed from the sprite's current color.
            Timer = ManaAnim.GetTimerColor(Target.color, Duration, Origin, Delta, Curve);
        }
        return false;
    }
    public override bool StartBackward()
    {
        if (base.StartBackward()) return true;
        if (Group)
        {
            // The group is rebuilt in the same way as in StartForward, so a backward start also
            // picks up added or removed children.
            var comps = Target.GetComponentsInChildren<Renderer>();
            ChildList = new List<Renderer>();
            for (int i = 1; i < comps.Length; i++)
            {
                Renderer r = comps[i];
                ChildList.Add(r);
                if (!ColorDic.ContainsKey(r))
                    ColorDic.Add(r, r.material.GetColor("_Color"));
            }
            var keys = ColorDic.Keys.ToList();
            for (int i = 0; i < keys.Count; i++)
            {
                if (!ChildList.Contains(keys[i]))
                    ColorDic.Remove(keys[i]);
            }
        }
        if (InForward)
        {
            InForward = false;
            Timer = ManaAnim.GetTimerColor(Target.color, Duration, Destination, Delta.Negative(), Curve);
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
        // The children are tinted from the sprite's new color in the same step, so they never lag
        // behind it by a frame.
        Target.color = Func(Timer, Duration, Origin, Delta);
        if (Group)
        {
            for (int i = 0; i < ChildList.Count; i++)
            {
                if (!ChildList[i].transform.IsChildOf(Target.transform))
                {
                    ChildList.RemoveAt(i--);
                    continue;
                }
                Color c = ColorDic[ChildList[i]];
                if (AlphaOnly)
                    ChildList[i].material.SetAlpha("_Color", c.a * Target.color.a);
                else
                    ChildList[i].material.SetColor("_Color", c * Target.color);
            }
        }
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
        // Backward steps evaluate from Destination along the negated Delta and then re-tint the
        // group in the same way.
        Target.color = Func(Timer, Duration, Destination, Delta.Negative());
        if (Group)
        {
            for (int i = 0; i < ChildList.Count; i++)
            {
                if (!ChildList[i].transform.IsChildOf(Target.transform))
                {
                    ChildList.RemoveAt(i--);
                    continue;
                }
                Color c = ColorDic[ChildList[i]];
                if (AlphaOnly)
                    ChildList[i].material.SetAlpha("_Color", c.a * Target.color.a);
                else
                    ChildList[i].material.SetColor("_Color", c * Target.color);
            }
        }
        return false;
    }
}
