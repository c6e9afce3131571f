/*
 * Shakes a Transform around its world position at StartShake time for Duration seconds, with Func
 * computing each frame's position from Repeat and Strength. The z value is held fixed. When time
 * runs out, the target returns to Origin and OnForwardFinish fires.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


public class Shake : MoveRoot
{
	public int Repeat;
	public float Z;
	public float Timer;
	public float Duration;
	public Vector3 Origin;
	public Vector3 Strength;
	public Transform Target;
	public ShakeFunctionV Func;

	public Shake (Transform transform)
	{
		Target = transform;
	}

	public override bool InDestination
	{
		get
		{
			if (Target.position.Equal(Origin, 0.0005f))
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
			if (InDestination_)
			{
				Target.position = Origin;
			}
		}
	}

	public override bool DoForward ()
	{
		Timer += Time.fixedDeltaTime;
		if (Timer > Duration)
		{
			Timer = 0;
			// This uses the setter, which snaps the target back to Origin.
			InDestination = true;
			if (OnForwardFinish != null)
			{
				OnForwardFinish();
			}
			return true;
		}
		Target.position = Func(Timer, Duration, Repeat, Origin, Strength);
		// Restores the depth recorded at start, whatever z Func produced.
		Target.SetZ(Z);
		return false;
	}

	public override bool DoBackward ()
	{
		throw new Exception();
	}

	public void StartShake (int repeat, float duration, Vector3 strength, Curve curve)
	{
		Timer = 0;
		InDestination = false;
		Repeat = repeat;
		Z = Target.position.z;
		Origin = Target.position;
		Strength = strength;
		Duration = duration;
		Func = ManaAnim.ShakeFuncDicV[curve];
		OnForwardStart.SafeInvoke();
		ManaAnim.MoveForList.Remove(this);
		ManaAnim.MoveForList.Add(this);
	}
}
