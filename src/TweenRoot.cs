/*
 * Holds the shared state machine for ManaAnim tweens: direction flags, Timer, Duration, loop mode,
 * optional CanvasGroup handling and four event delegates. StartForward and StartBackward move the
 * tween between ManaAnim.MoveForList and MoveBacList and reset Timer. Subclasses call these first
 * and then re-time any reversal. When a subclass step passes Duration, it sets InDestination or
 * InOrigin and then calls SetLoop, which may restart the run. Pause and Resume take the tween out
 * of its current list and put it back without changing direction.
 */
using UnityEngine;
using UnityEngine.Events;

public abstract class TweenRoot : MoveRoot
{
    public bool InOrigin_;
    /// <summary>
    /// When true, the CanvasGroup is made non-interactable while moving and set to DestActive or
    /// OriginActive at each end.
    /// </summary>
    public bool CG;
    /// <summary>
    /// Repeat takes precedence over PingPong in SetLoop when both are set.
    /// </summary>
    public bool Repeat;
    public bool PingPong;
    public bool InForward;
    public bool InBackward;
    public Curve Curve;
    public Component Component;
    public UnityAction OnBackwardStart;
    public UnityAction OnBackwardFinish;
    public CanvasGroup CanvasGroup;
    public float Duration;
    public float Timer;
    public bool DestActive;
    public bool OriginActive;

    public TweenRoot(bool cg, Curve curve, Component comp)
    {
        CG = cg;
        Curve = curve;
        Component = comp;
        if (cg)
            CanvasGroup = comp.GetComponent<CanvasGroup>();
    }
    public virtual bool InOrigin
    {
        get { return InOrigin_; }
        set { InOrigin_ = value; }
    }

    public override void Pause()
    {
        // Pausing a tween that is not moving in either direction does nothing, and InPause stays
        // false.
        if (!InPause)
        {
            if (InForward)
            {
                InPause = true;
                ManaAnim.MoveForList.Remove(this);
            }
            else if (InBackward)
            {
                InPause = true;
                ManaAnim.MoveBacList.Remove(this);
            }
        }
    }
    public override void Resume()
    {
        // The tween is re-added to the list matching its current direction, so the run continues
        // with the Timer it had when paused.
        if (InPause)
        {
            InPause = false;
            if (InForward)
                ManaAnim.MoveForList.Add(this);
            else if (InBackward)
                ManaAnim.MoveBacList.Add(this);
        }
    }
    public void SetLoop(EventType eventType)
    {
        if (eventType == EventType.ForwardFinish)
        {
            // With Repeat set, the tween jumps back to Origin and runs forward again. With only
            // PingPong set, it turns around from Destination.
            if (Repeat)
                ReForward();
            else if (PingPong)
                StartBackward();
        }
        else if (eventType == EventType.BackwardFinish)
        {
            if (Repeat)
                ReBackward();
            else if (PingPong)
                StartForward();
        }
    }
    public virtual void ReForward()
    {
        Timer = 0;
        // The tween is taken out of both lists first, so snapping to Origin and starting again
        // cannot leave it queued twice.
        if (InForward)
        {
            InForward = false;
            ManaAnim.MoveForList.Remove(this);
        }
        if (InBackward)
        {
            InBackward = false;
            ManaAnim.MoveBacList.Remove(this);
        }
        // This snaps the target to Origin and applies OriginActive. If Origin equals Destination,
        // the following StartForward sees InDestination as true and returns without starting,
        // which ends the loop.
        InOrigin = true;
        StartForward();
    }
    public virtual void ReBackward()
    {
        Timer = 0;
        if (InForward)
        {
            InForward = false;
            ManaAnim.MoveForList.Remove(this);
        }
        if (InBackward)
        {
            InBackward = false;
            ManaAnim.MoveBacList.Remove(this);
        }
        InDestination = true;
        StartBackward();
    }

    public virtual bool StartForward()
    {
        // Calling Resume first means a paused tween is re-queued before the checks below. A start
        // request on a paused tween in either direction therefore continues instead of being
        // ignored.
        Resume();
        // The return value true means no new run began, either because it is already moving
        // forward or because it already sits at Destination. Subclasses stop at this result.
        if (InForward || InDestination) return true;
        Timer = 0;
        InForward = true;
        Component.SetActive(true);
        OnForwardStart.SafeInvoke();
        if (CG) CanvasGroup.interactable = false;
        // InBackward is deliberately left true so the subclass override can detect the reversal
        // and re-time it. The override clears the flag.
        if (InBackward)
        {
            ManaAnim.MoveBacList.Remove(this);
        }
        ManaAnim.MoveForList.Add(this);
        return false;
    }
    public virtual bool StartBackward()
    {
        Resume();
        if (InBackward || InOrigin) return true;
        Timer = 0;
        InBackward = true;
        Component.SetActive(true);
        OnBackwardStart.SafeInvoke();
        if (CG) CanvasGroup.interactable = false;
        if (InForward)
        {
            ManaAnim.MoveForList.Remove(this);
        }
        ManaAnim.MoveBacList.Add(this);
        return false;
    }


    public virtual void ForwardFinish()
    {
        // The final active state and interactability both follow DestActive. A tween that ends
        // with DestActive false deactivates its component.
        Component.SetActive(DestActive);
        if (CG) CanvasGroup.interactable = DestActive;
    }
    public virtual void BackwardFinish()
    {
        Component.SetActive(OriginActive);
        if (CG) CanvasGroup.interactable = OriginActive;
    }
    public override void PushEvent(EventType type, UnityAction action)
    {
        // Writing action + existing makes the new handler run before the ones already added.
        if (type == EventType.ForwardStart)
            OnForwardStart = action + OnForwardStart;
        else if (type == EventType.ForwardFinish)
            OnForwardFinish = action + OnForwardFinish;
        else if (type == EventType.BackwardStart)
            OnBackwardStart = action + OnBackwardStart;
        else if (type == EventType.BackwardFinish)
            OnBackwardFinish = action + OnBackwardFinish;
    }
    public override void AddEventOnetime(EventType type, UnityAction action)
    {
        if (type == EventType.ForwardStart)
        {
            // The lambda captures the variable action, which by the time the lambda runs holds the
            // combined delegate. The removal therefore takes out both the handler and the lambda
            // after their first call.
            action += () => { OnForwardStart -= action; };
            OnForwardStart += action;
        }
        else if (type == EventType.ForwardFinish)
        {
            action += () => { OnForwardFinish -= action; };
            OnForwardFinish += action;
        }
        else if (type == EventType.BackwardStart)
        {
            action += () => { OnBackwardStart -= action; };
            OnBackwardStart += action;
        }
        else if (type == EventType.BackwardFinish)
        {
            action += () => { OnBackwardFinish -= action; };
            OnBackwardFinish += action;
        }
    }
    public override void PushEventOnetime(EventType type, UnityAction action)
    {
        if (type == EventType.ForwardStart)
        {
            // This is the same one-shot pattern as AddEventOnetime, except that the combined
            // handler is placed ahead of the existing ones.
            action += () => { OnForwardStart -= action; };
            OnForwardStart = action + OnForwardStart;
        }
        else if (type == EventType.ForwardFinish)
        {
            action += () => { OnForwardFinish -= action; };
            OnForwardFinish = action + OnForwardFinish;
        }
        else if (type == EventType.BackwardStart)
        {
            action += () => { OnBackwardStart -= action; };
            OnBackwardStart = action + OnBackwardStart;
        }
        else if (type == EventType.BackwardFinish)
        {
            action += () => { OnBackwardFinish -= action; };
            OnBackwardFinish = action + OnBackwardFinish;
        }
    }
}
