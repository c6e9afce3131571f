/*
 * Zooms an orthographic camera toward a target and back. It eases size and position over
 * OnewayTime, holds for Stay seconds, then eases back to the start. StartZoom computes the
 * endpoints, picks a curve pair from ManaAnim and registers the object in ManaAnim.MoveForList.
 * DoForward then advances by Time.fixedDeltaTime on each call.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class Zoom2D : MoveRoot {

    public float Stay;
    public float Timer;
    public float Duration;
    public float TempTime;
    public float OnewayTime;
    public float SizeDelta;
    public float SizeOrigin;
    public float SizeDestination;
    public Vector3 PosDelta;
    public Vector3 PosOrigin;
    public Vector3 PosDestination;
    public Camera Camera;
    public Transform Target;
    public ZoomPhase Phase;
    public CurveFunctionF SizeFunc;
    public CurveFunctionV VecFunc;

    public Zoom2D(Camera camera) {
        this.Camera = camera;
    }

    /// <summary>
    /// Timer runs within the current phase, and TempTime is that phase's length. When a phase ends,
    /// Forward snaps to the destination and starts Stay, and Stay starts Bacward. Bacward snaps
    /// back to the origin, raises OnForwardFinish and returns true; every other call returns false.
    /// </summary>
    public override bool DoForward() {
        this.Timer += Time.fixedDeltaTime;
        if (this.Timer < this.TempTime) {
            if (this.Phase == ZoomPhase.Forward) {
                this.Camera.orthographicSize = this.SizeFunc(this.Timer, this.OnewayTime, this.SizeOrigin, this.SizeDelta);
                this.Camera.transform.position = this.VecFunc(this.Timer, this.OnewayTime, this.PosOrigin, this.PosDelta);
            } else if (this.Phase == ZoomPhase.Bacward) {
                // The return leg starts at the destination with negated deltas, so the curve ends
                // at the origin.
                this.Camera.orthographicSize = this.SizeFunc(this.Timer, this.OnewayTime, this.SizeDestination, -this.SizeDelta);
                this.Camera.transform.position = this.VecFunc(this.Timer, this.OnewayTime, this.PosDestination, -this.PosDelta);
            }
            return false;
        } else {
            if (this.Phase == ZoomPhase.Forward) {
                this.Phase = ZoomPhase.Stay;
                this.Timer = 0;
                this.TempTime = this.Stay;
                this.Camera.orthographicSize = this.SizeDestination;
                this.Camera.transform.position = this.PosDestination;
            } else if (this.Phase == ZoomPhase.Stay) {
                this.Phase = ZoomPhase.Bacward;
                this.Timer = 0;
                this.TempTime = this.OnewayTime;
            } else if (this.Phase == ZoomPhase.Bacward) {
                this.Timer = 0;
                this.Camera.orthographicSize = this.SizeOrigin;
                this.Camera.transform.position = this.PosOrigin;
                this.OnForwardFinish.SafeInvoke();
                return true;
            } else {
                throw new Exception();
            }
            return false;
        }
    }

    public override bool DoBackward() {
        throw new Exception();
    }

    public void StartZoom(float sizeOrigin, float sizeDestination, float duration, float stay, Transform target, Curve curve) {
        this.OnForwardStart.SafeInvoke();
        this.Stay = stay;
        this.Duration = duration;
        // The two legs split what Stay leaves of duration: duration 3 and stay 1 give 1 second
        // each way.
        this.OnewayTime = (duration - stay) / 2;
        this.SizeDelta = sizeDestination - sizeOrigin;
        this.SizeOrigin = sizeOrigin;
        this.SizeDestination = sizeDestination;
        // The z of PosDelta is zeroed below, and PosDestination takes the camera's z, so only x
        // and y move.
        this.PosDelta = target.position - this.Camera.transform.position;
        this.PosOrigin = this.Camera.transform.position;
        this.PosDestination = target.position;
        this.PosDelta.z = 0;
        this.PosDestination.z = this.Camera.transform.position.z;
        this.Target = target;
        this.TempTime = OnewayTime;
        this.Phase = ZoomPhase.Forward;
        this.VecFunc = ManaAnim.CurveFuncDicV[curve];
        this.SizeFunc = ManaAnim.CurveFuncDicF[curve];

        // Removing first keeps a restarted zoom in the list only once.
        ManaAnim.MoveForList.Remove(this);
        ManaAnim.MoveForList.Add(this);
    }
}
