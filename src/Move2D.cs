/*
 * Moves a Transform's position, in world or local space, from where it stands when StartMove runs
 * to a destination along a chosen curve. StartMove stores Origin and Delta, picks Func from
 * ManaAnim.CurveFuncDicV and enlists the object in ManaAnim.MoveForList. Each DoForward call then
 * advances Timer by the fixed time step.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


public class Move2D : MoveRoot
{
	public bool Local;
	public float Timer;
	public float Duration;
	public Vector3 Delta;
	public Vector3 Origin;
	public Vector3 Destination;
	public Transform Target;
	public CurveFunctionV Func;

	public Move2D (Transform target)
	{
		Target = target;
	}

	/// <summary>
	/// Recomputed on each read by checking the current position against Destination, with 0.0005
	/// passed to Equal.
	/// </summary>
	public override bool InDestination
	{
		get
		{
			if (Local)
			{
				if (Target.localPosition.Equal(Destination, 0.0005f))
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
				if (Target.position.Equal(Destination, 0.0005f))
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
			if (Local)
			{
				if (InDestination_)
				{
					Target.localPosition = Destination;
				}
			}
			else
			{
				if (InDestination_)
				{
					Target.position = Destination;
				}
			}
		}
	}

	public override bool DoForward ()
	{
		Timer += Time.fixedDeltaTime;
		// The test is strict, so a Duration of 0 ends on the first step, and the last step snaps
		// exactly to Destination instead of using Func.
		if (Timer > Duration)
		{
			Timer = 0;
			if (Local)
			{
				Target.localPosition = Destination;
			}
			else
			{
				Target.position = Destination;
			}
			if (OnForwardFinish != null)
			{
				OnForwardFinish();
			}
			return true;
		}
		if (Local)
		{
			Target.localPosition = Func(Timer, Duration, Origin, Delta);
		}
		else
		{
			Target.position = Func(Timer, Duration, Origin, Delta);
		}
		return false;
	}

	public override bool DoBackward ()
	{
		throw new Exception();
	}

	public void StartMove (Vector3 destination, float duration, bool local, Curve curve)
	{
		Timer = 0;
		InDestination = false;
		Local = local;
		if (Local)
		{
			// Example: a target at (1,0,0) with destination (4,2,0) gives Delta (3,2,0).
			Delta = destination - Target.localPosition;
			Origin = Target.localPosition;
		}
		else
		{
			Delta = destination - Target.position;
			Origin = Target.position;
		}
		Duration = duration;
		Destination = destination;
		Func = ManaAnim.CurveFuncDicV[curve];
		if (OnForwardStart != null)
		{
			OnForwardStart();
		}
		// Removing first keeps a single entry when a running move is restarted.
		ManaAnim.MoveForList.Remove(this);
		ManaAnim.MoveForList.Add(this);
	}
}
