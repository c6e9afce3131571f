/*
 * Base for moves driven through ManaAnim.MoveForList. It holds the arrival flag, the pause state
 * and the forward start and finish callbacks, and Pause and Resume take the object off that list
 * and put it back.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Events;


public abstract class MoveRoot
{
	public bool InDestination_;
	public bool InPause;
	public UnityAction OnForwardStart;
	public UnityAction OnForwardFinish;

	public virtual bool InDestination
	{
		get
		{
			return InDestination_;
		}
		set
		{
			InDestination_ = value;
		}
	}

	public virtual void Pause ()
	{
		// The InPause guard stops repeated Pause or Resume calls from removing or adding the
		// object twice.
		if (!InPause)
		{
			InPause = true;
			ManaAnim.MoveForList.Remove(this);
		}
	}

	public virtual void Resume ()
	{
		if (InPause)
		{
			InPause = false;
			ManaAnim.MoveForList.Add(this);
		}
	}

	public virtual void PushEvent (EventType type, UnityAction action)
	{
		if (type == EventType.ForwardStart)
		{
			// Prepending makes the new action run before handlers that are already attached.
			OnForwardStart = action + OnForwardStart;
		}
		else if (type == EventType.ForwardFinish)
		{
			OnForwardFinish = action + OnForwardFinish;
		}
	}

	public virtual void AddEventOnetime (EventType type, UnityAction action)
	{
		if (type == EventType.ForwardStart)
		{
			// The lambda captures the variable, which afterwards holds action plus the lambda, so
			// that whole delegate removes itself after its first call.
			action += () => {OnForwardStart -= action;};
			OnForwardStart += action;
		}
		else if (type == EventType.ForwardFinish)
		{
			action += () => {OnForwardFinish -= action;};
			OnForwardFinish += action;
		}
	}

	public virtual void PushEventOnetime (EventType type, UnityAction action)
	{
		if (type == EventType.ForwardStart)
		{
			action += () => {OnForwardStart -= action;};
			OnForwardStart = action + OnForwardStart;
		}
		else if (type == EventType.ForwardFinish)
		{
			action += () => {OnForwardFinish -= action;};
			OnForwardFinish = action + OnForwardFinish;
		}
	}

	public abstract bool DoForward ();

	public abstract bool DoBackward ();
}
