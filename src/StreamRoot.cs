/*
 * Adds forward and backward playback on top of TweenRoot and tracks whether the tween rests at its
 * origin or its destination. Starting one direction removes the object from the opposite ManaAnim
 * list and adds it to its own. The finish overrides set the resting flags.
 */
using UnityEngine;
using System.Collections.Generic;


public abstract class StreamRoot : TweenRoot
{
	public bool AtOrigin;
	public bool AtDestination;
	public int Phase;
	public int TotPhase;
	public bool ActionLock;
	public bool Consecutive;
	public float TempDelay;
	public float TempDuration;
	public List<float> DelayList = new List<float>();
	public List<float> DurationList = new List<float>();
	public List<UnityEngine.Events.UnityAction> StartActionList = new List<UnityEngine.Events.UnityAction>();
	public List<UnityEngine.Events.UnityAction> FinishActionList = new List<UnityEngine.Events.UnityAction>();
	
	public StreamRoot (bool cg, Curve curve, Component comp) : base(cg, curve, comp){}

	public override bool StartForward ()
	{
		Resume();
		// Returns true without restarting when the tween is already running forward or resting at
		// the destination.
		if (InForward || AtDestination)
		{
			return true;
		}
		Timer = 0;
		InForward = true;
		AtOrigin = false;
		Component.SetActive(true);
		// The start callback fires only while InOrigin holds.
		if (InOrigin)
		{
			OnForwardStart.SafeInvoke();
		}
		if (CG)
		{
			// Input on the CanvasGroup is switched off as the tween starts.
			CanvasGroup.interactable = false;
		}
		if (InBackward)
		{
			ManaAnim.MoveBacList.Remove(this);
		}
		ManaAnim.MoveForList.Add(this);
		return false;
	}

	public override bool StartBackward ()
	{
		Resume();
		if (InBackward || AtOrigin)
		{
			return true;
		}
		Timer = 0;
		InBackward = true;
		AtDestination = false;
		Component.SetActive(true);
		OnBackwardStart.SafeInvoke();
		if (CG)
		{
			CanvasGroup.interactable = false;
		}
		if (InForward)
		{
			ManaAnim.MoveForList.Remove(this);
		}
		ManaAnim.MoveBacList.Add(this);
		return false;
	}

	public override void ForwardFinish ()
	{
		base.ForwardFinish();
		AtOrigin = false;
		AtDestination = true;
	}

	public override void BackwardFinish ()
	{
		base.BackwardFinish();
		AtOrigin = true;
		AtDestination = false;
	}
}
