/*
 * Runs value animations on Unity objects: position, shake, camera zoom, sprite and UI colour,
 * canvas-group alpha, font size, rect size, scale, outline colour, numeric text and audio volume.
 * Each animation object is kept in a static dictionary keyed by its Transform or AudioSource. The
 * Create methods build a fresh object for a key, pausing any previous one, and the For, Bac,
 * ReFor, ReBac and Get methods look that object up later, throwing a bare Exception when the key
 * is absent. Shake, Move and Zoom instead create on demand and start in a single call. The static
 * Linear and EaseOutQuad curves map elapsed time to a value, the Shake functions chain those
 * curves into decaying oscillations, and the Timer functions invert the curves to recover elapsed
 * time from a value. FixedUpdate steps the MoveRoot entries in two shared lists and drops each one
 * that reports completion.
 */
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Apart from the constructor, FixedUpdate and RegistImmed, every member is static, so the lookup
/// tables and animation dictionaries are shared by all instances and all callers.
/// </summary>
public class ManaAnim : Regist {

    public ManaAnim()
    {

    }

    /// <summary>
    /// The forward list is processed before the backward list on each step. Within each list,
    /// entries are handled in index order. Nothing in this class adds to either list; entries stay
    /// until their step call returns true.
    /// </summary>
    public void FixedUpdate()
    {
        // The loop bound is re-read on every pass because entries can be removed during the loop.
        for (int i = 0; i < MoveForList.Count; i++)
        {
            MoveRoot root = MoveForList[i];
            if (root.DoForward()){
                // Remove returns true only when it finds the entry. When it does, the following
                // entries shift down one slot.
                if (MoveForList.Remove(root))
                {
                    // This step back makes the element that slid into slot i get processed.
                    // Example: with the list [A, B, C], A finishes at i = 0 and leaves [B, C]. i
                    // becomes -1 and then 0 after the increment, so B is stepped instead of being
                    // skipped.
                    i--;
                }
            }
        }
        // This mirrors the forward loop, but calls DoBackward. An entry leaves this list when its
        // backward step returns true.
        for (int i = 0; i < MoveBacList.Count; i++)
        {
            MoveRoot root = MoveBacList[i];
            if (root.DoBackward()){
                if (MoveBacList.Remove(root))
                {
                    i--;
                }
            }
        }
    }

    /// <summary>
    /// These two lists are shared, public and static. Any code can add MoveRoot entries for
    /// FixedUpdate to drive, and the same entry may appear in both lists independently.
    /// </summary>
    public static List<MoveRoot> MoveForList = new List<MoveRoot>();
    public static List<MoveRoot> MoveBacList = new List<MoveRoot>();

    /// <summary>
    /// Maps each Curve to a function that turns a current value back into elapsed time. The
    /// GetTimer methods index this table directly, so a curve without an entry makes them throw
    /// KeyNotFoundException.
    /// </summary>
    public static Dictionary<Curve, TimerFunction> TimerFunctionDic = new Dictionary<Curve, TimerFunction>();
    /// <summary>
    /// The F, C and V tables receive the float, Color and Vector3 overloads of the shake functions
    /// in RegistImmed. The Curve key selects between the linear and ease-out versions.
    /// </summary>
    public static Dictionary<Curve, ShakeFunctionF> ShakeFuncDicF = new Dictionary<Curve, ShakeFunctionF>();
    public static Dictionary<Curve, ShakeFunctionC> ShakeFuncDicC = new Dictionary<Curve, ShakeFunctionC>();
    public static Dictionary<Curve, ShakeFunctionV> ShakeFuncDicV = new Dictionary<Curve, ShakeFunctionV>();
    /// <summary>
    /// These tables are filled like the shake tables, but with the plain single-segment curves
    /// Linear and EaseOutQuad.
    /// </summary>
    public static Dictionary<Curve, CurveFunctionF> CurveFuncDicF = new Dictionary<Curve, CurveFunctionF>();
    public static Dictionary<Curve, CurveFunctionC> CurveFuncDicC = new Dictionary<Curve, CurveFunctionC>();
    public static Dictionary<Curve, CurveFunctionV> CurveFuncDicV = new Dictionary<Curve, CurveFunctionV>();

    /// <summary>
    /// The Shake, Move2D, Move3D and Zoom2D objects are keyed by the animated Transform. A key's
    /// value changes only through the matching Create method, which pauses the old object and
    /// stores a new one.
    /// </summary>
    public static Dictionary<Transform, Shake> ShakeDic = new Dictionary<Transform, Shake>();
    public static Dictionary<Transform, Move2D> MoveDic2D = new Dictionary<Transform, Move2D>();
    public static Dictionary<Transform, Move3D> MoveDic3D = new Dictionary<Transform, Move3D>();
    public static Dictionary<Transform, Zoom2D> ZoomDic2D = new Dictionary<Transform, Zoom2D>();

    /// <summary>
    /// Each dictionary holds at most one tween object per Transform. TweenAudioDic alone is keyed
    /// by the AudioSource component, so the Transform and AudioSource overloads that resolve to the
    /// same component reach the same entry.
    /// </summary>
    public static Dictionary<Transform, TweenSr> TweenSrDic = new Dictionary<Transform, TweenSr>();
    public static Dictionary<Transform, TweenCG> TweenCgDic = new Dictionary<Transform, TweenCG>();
    public static Dictionary<Transform, TweenGra> TweenGraDic = new Dictionary<Transform, TweenGra>();
    public static Dictionary<Transform, TweenVec> TweenVecDic = new Dictionary<Transform, TweenVec>();
    public static Dictionary<Transform, TweenFont> TweenFontDic = new Dictionary<Transform, TweenFont>();
    public static Dictionary<Transform, TweenRect> TweenRectDic = new Dictionary<Transform, TweenRect>();
    public static Dictionary<Transform, TweenScale> TweenScaleDic = new Dictionary<Transform, TweenScale>();
    public static Dictionary<Transform, TweenOutline> TweenOutlineDic = new Dictionary<Transform, TweenOutline>();
    public static Dictionary<Transform, TweenNumber> TweenNumberDic = new Dictionary<Transform, TweenNumber>();
    public static Dictionary<AudioSource, TweenAudio> TweenAudioDic = new Dictionary<AudioSource, TweenAudio>();
    /// <summary>
    /// This is filled only by CreateStreamScale. The StreamFor, StreamBac, StreamReFor and
    /// StreamReBac methods and GetStreamScale throw when a target has no entry here.
    /// </summary>
    public static Dictionary<Transform, StreamScale> StreamScaleDic = new Dictionary<Transform, StreamScale>();

    /// <summary>
    /// This fills the curve tables. When the base RegistImmed returns true, it returns true
    /// immediately and adds nothing. Otherwise it registers the functions and returns false.
    /// </summary>
    public override bool RegistImmed()
    {
        if (base.RegistImmed())
        {
            return true;
        }
        // Each method group is converted to the table's delegate type, and that conversion picks
        // the overload whose parameter types match. Dictionary.Add throws ArgumentException if a
        // key is already present, so these lines must run only once per process.
        TimerFunctionDic.Add(Curve.Linear, LinearTimer);
        TimerFunctionDic.Add(Curve.EaseOutQuad, EaseOutQuadTimer);
        
        ShakeFuncDicF.Add(Curve.Linear, ShakeLinear);
        ShakeFuncDicF.Add(Curve.EaseOutQuad, ShakeEaseOutQuad);
        ShakeFuncDicC.Add(Curve.Linear, ShakeLinear);
        ShakeFuncDicC.Add(Curve.EaseOutQuad, ShakeEaseOutQuad);
        ShakeFuncDicV.Add(Curve.Linear, ShakeLinear);
        ShakeFuncDicV.Add(Curve.EaseOutQuad, ShakeEaseOutQuad);

        CurveFuncDicF.Add(Curve.Linear, Linear);
        CurveFuncDicF.Add(Curve.EaseOutQuad, EaseOutQuad);
        CurveFuncDicC.Add(Curve.Linear, Linear);
        CurveFuncDicC.Add(Curve.EaseOutQuad, EaseOutQuad);
        CurveFuncDicV.Add(Curve.Linear, Linear);
        CurveFuncDicV.Add(Curve.EaseOutQuad, EaseOutQuad);
        return false;
    }

    /// <summary>
    /// This inverts Linear: from value = start + delta * t / duration it solves for t. Example:
    /// start 0, delta 10, duration 2 and value 5 give (5 - 0) * 2 / 10 = 1. The caller must pass a
    /// non-zero delta.
    /// </summary>
    public static float LinearTimer(float value, float duration, float start, float delta)
    {
        return (value - start) * duration / delta;
    }
    
    /// <summary>
    /// This inverts EaseOutQuad. With p = (value - start) / delta and u = t / duration, the curve
    /// gives p = 2u - u², so u = 1 - sqrt(1 - p), written here as (2 - sqrt(4 - 4p)) / 2. Example:
    /// p = 0.75 gives sqrt(1) = 1 and u = 0.5, which times duration 2 gives t = 1. A p above 1
    /// makes Mathf.Sqrt receive a negative number and return NaN.
    /// </summary>
    public static float EaseOutQuadTimer(float value, float duration, float start, float delta)
    {
        return (2 - Mathf.Sqrt(4 - 4 * (value - start) / delta)) / 2 * duration;
    }

    /// <summary>
    /// 震动相关函数
    /// </summary>
    /// <param name="timer">当前时间</param>
    /// <param name="duration">总时长</param>
    /// <param name="repeat">震动次数</param>
    /// <param name="start">起始值</param>
    /// <param name="strength">震动强度</param>
    public static float ShakeLinear(float timer, float duration, int repeat, float start, float strength)
    {
        // Each wave of the shake takes four time slots of length delay. The value rises from start
        // to the peak in one slot, falls to the opposite peak in two slots, and returns to start
        // in one slot. Example: duration 1 and repeat 2 give delay = 1 / 8 = 0.125, so each wave
        // lasts 0.5.
        float delay = duration / (4 * repeat);
        // i advances by 4 per wave, so i / 4 is the zero-based wave number. Dividing the strength
        // by i / 4 + 1 makes the amplitude decay as strength, strength / 2, strength / 3, and so
        // on.
        for (int i = 0; i < repeat * 4; i += 4)
        {
            // A timer past the full duration settles on start. This check is reached on the first
            // pass, so an overrun timer never reaches the segment tests.
            if (timer > duration)
            {
                return start;
            }
            // First leg of the current wave: the timer is shifted to this slot's start, then moves
            // linearly from start up to start + amplitude over one delay.
            if (timer <= (i + 1) * delay)
            {
                timer = timer - i * delay;
                return Linear(timer, delay, start, strength / (i / 4 + 1));
            }
            else if (timer <= (i + 3) * delay)
            {
                // Middle leg, spanning two slots: the value goes from +amplitude to -amplitude, a
                // change of -2 × amplitude. Example with delay 0.125, strength s and timer 0.3 in
                // the first wave: the shifted timer is 0.175 out of 0.25, giving start + s - 2s ×
                // 0.7 = start - 0.4s.
                timer = timer - (i + 1) * delay;
                return Linear(timer, 2 * delay, start + strength / (i / 4 + 1), -2 * strength / (i / 4 + 1));
            }
            else if (timer <= (i + 4) * delay)
            {
                // Last leg: the value climbs from start - amplitude back to start, so consecutive
                // waves join without a jump. Example: a timer of 0.6 with delay 0.125 fails every
                // test in the first wave. In the second wave, 0.6 - 0.5 = 0.1 falls in the first
                // leg, giving start + (s / 2) × 0.8 = start + 0.4s.
                timer = timer - (i + 3) * delay;
                return Linear(timer, delay, start - strength / (i / 4 + 1), strength / (i / 4 + 1));
            }
        }
        // This is reached only when the loop finds no matching segment, for instance when repeat
        // is 0 or negative and the loop body never runs.
        throw new Exception();
    }

    /// <summary>
    /// This uses the same wave schedule as the float version, with Color arithmetic. Dividing and
    /// multiplying a Color by a float acts on all four channels, so alpha shakes along with RGB.
    /// </summary>
    public static Color ShakeLinear(float timer, float duration, int repeat, Color start, Color strength)
    {
        float delay = duration / (4 * repeat);
        for (int i = 0; i < repeat * 4; i += 4)
        {
            if (timer > duration)
            {
                return start;
            }
            if (timer <= (i + 1) * delay)
            {
                timer = timer - i * delay;
                return Linear(timer, delay, start, strength / (i / 4 + 1));
            }
            else if (timer <= (i + 3) * delay)
            {
                timer = timer - (i + 1) * delay;
                return Linear(timer, 2 * delay, start + strength / (i / 4 + 1), -2 * strength / (i / 4 + 1));
            }
            else if (timer <= (i + 4) * delay)
            {
                timer = timer - (i + 3) * delay;
                return Linear(timer, delay, start - strength / (i / 4 + 1), strength / (i / 4 + 1));
            }
        }
        throw new Exception();
    }

    /// <summary>
    /// This uses the same wave schedule as the float version. Each Vector3 axis follows its own
    /// strength component, so a zero component leaves that axis at start.
    /// </summary>
    public static Vector3 ShakeLinear(float timer, float duration, int repeat, Vector3 start, Vector3 strength)
    {
        float delay = duration / (4 * repeat);
        for (int i = 0; i < repeat * 4; i += 4)
        {
            if (timer > duration)
            {
                return start;
            }
            if (timer <= (i + 1) * delay)
            {
                timer = timer - i * delay;
                return Linear(timer, delay, start, strength / (i / 4 + 1));
            }
            else if (timer <= (i + 3) * delay)
            {
                timer = timer - (i + 1) * delay;
                return Linear(timer, 2 * delay, start + strength / (i / 4 + 1), -2 * strength / (i / 4 + 1));
            }
            else if (timer <= (i + 4) * delay)
            {
                timer = timer - (i + 3) * delay;
                return Linear(timer, delay, start - strength / (i / 4 + 1), strength / (i / 4 + 1));
            }
        }
        throw new Exception();
    }

    /// <summary>
    /// This has the same wave and decay layout as ShakeLinear, but each leg follows EaseOutQuad.
    /// The value therefore moves fast as a leg begins and slows toward that leg's end point before
    /// the next leg starts.
    /// </summary>
    public static float ShakeEaseOutQuad(float timer, float duration, int repeat,float start, float strength)
    {
        // With duration 1 and repeat 2, delay is 0.125, exactly as in the linear version. Only the
        // shape inside each leg differs.
        float delay = duration / (4 * repeat);
        for (int i = 0; i < repeat * 4; i += 4)
        {
            if (timer > duration)
            {
                return start;
            }
            if (timer <= (i + 1) * delay)
            {
                timer = timer - i * delay;
                return EaseOutQuad(timer, delay, start, strength / (i / 4 + 1));
            }
            else if (timer <= (i + 3) * delay)
            {
                timer = timer - (i + 1) * delay;
                // The middle leg eases from +amplitude to -amplitude over two delays, decelerating
                // into the opposite peak.
                return EaseOutQuad(timer, 2 * delay, start + strength / (i / 4 + 1), -2 * strength / (i / 4 + 1));
            }
            else if (timer <= (i + 4) * delay)
            {
                timer = timer - (i + 3) * delay;
                return EaseOutQuad(timer, delay, start - strength / (i / 4 + 1), strength / (i / 4 + 1));
            }
        }
        // This is thrown when no segment matches, for example when repeat is not positive.
        throw new Exception();
    }

    /// <summary>
    /// This is the Color form of the eased shake. All four channels, alpha included, follow the
    /// same eased legs.
    /// </summary>
    public static Color ShakeEaseOutQuad(float timer, float duration, int repeat, Color start, Color strength)
    {
        float delay = duration / (4 * repeat);
        for (int i = 0; i < repeat * 4; i += 4)
        {
            if (timer > duration)
            {
                return start;
            }
            if (timer <= (i + 1) * delay)
            {
                timer = timer - i * delay;
                return EaseOutQuad(timer, delay, start, strength / (i / 4 + 1));
            }
            else if (timer <= (i + 3) * delay)
            {
                timer = timer - (i + 1) * delay;
                return EaseOutQuad(timer, 2 * delay, start + strength / (i / 4 + 1), -2 * strength / (i / 4 + 1));
            }
            else if (timer <= (i + 4) * delay)
            {
                timer = timer - (i + 3) * delay;
                return EaseOutQuad(timer, delay, start - strength / (i / 4 + 1), strength / (i / 4 + 1));
            }
        }
        throw new Exception();
    }

    /// <summary>
    /// This is the Vector3 form of the eased shake. Each axis is scaled by its own strength
    /// component.
    /// </summary>
    public static Vector3 ShakeEaseOutQuad(float timer, float duration, int repeat, Vector3 start, Vector3 strength)
    {
        float delay = duration / (4 * repeat);
        for (int i = 0; i < repeat * 4; i += 4)
        {
            if (timer > duration)
            {
                return start;
            }
            if (timer <= (i + 1) * delay)
            {
                timer = timer - i * delay;
                return EaseOutQuad(timer, delay, start, strength / (i / 4 + 1));
            }
            else if (timer <= (i + 3) * delay)
            {
                timer = timer - (i + 1) * delay;
                return EaseOutQuad(timer, 2 * delay, start + strength / (i / 4 + 1), -2 * strength / (i / 4 + 1));
            }
            else if (timer <= (i + 4) * delay)
            {
                timer = timer - (i + 3) * delay;
                return EaseOutQuad(timer, delay, start - strength / (i / 4 + 1), strength / (i / 4 + 1));
            }
        }
        throw new Exception();
    }

    /// <summary>
    /// 线型曲线，随timer的增长以此到达start+delta，总时间duration
    /// </summary>
    /// <param name="timer">timer代表当前时间</param>
    /// <param name="duration">duration代表总时长</param>
    /// <param name="start">start代表开始值</param>
    /// <param name="delta">delta代表偏移值</param>
    public static float Linear(float timer, float duration, float start, float delta)
    {
        // Any timer at or past duration yields the exact end value start + delta, so a late or
        // overshooting frame lands precisely on the target. A negative timer is not clamped.
        if (timer >= duration)
        {
            return start + delta;
        }
        // This is reached only when timer is below duration. When ExtensionEqua.Equal reports
        // duration equal to 0, the end value is returned instead of dividing by duration.
        if (ExtensionEqua.Equal(duration,0))
        {
            return delta + start;
        }
        // This interpolates proportionally. Example: start 2, delta 6, timer 1 and duration 4 give
        // 6 × 1 / 4 + 2 = 3.5.
        return delta * timer / duration + start;

    }

    /// <summary>
    /// Applies the float Linear separately to r, g, b and a with the same timer. All four channels
    /// therefore reach the destination together.
    /// </summary>
    public static Color Linear(float timer, float duration, Color start, Color delta)
    {
        return new Color(Linear(timer, duration, start.r, delta.r), Linear(timer, duration, start.g, delta.g),
            Linear(timer, duration, start.b, delta.b), Linear(timer, duration, start.a, delta.a));
    }

    /// <summary>
    /// Applies Linear per axis. All three axes share one timer, so they start and finish together.
    /// </summary>
    public static Vector3 Linear(float timer, float duration, Vector3 start, Vector3 delta)
    {
        return new Vector3(Linear(timer, duration, start.x, delta.x), Linear(timer, duration, start.y, delta.y), Linear(timer, duration, start.z, delta.z));
    }

    public static float EaseOutQuad(float timer, float duration, float start, float delta)
    {
        // As in Linear, any timer at or past duration returns the exact end value.
        if (timer >= duration)
        {
            return start + delta;
        }
        // A duration judged equal to 0 returns the end value before the division below.
        if (ExtensionEqua.Equal(duration, 0))
        {
            return delta + start;
        }
        // This normalises time to u in [0, 1) and returns start + delta × u × (2 - u). Example: u
        // = 0.5 gives 0.5 × 1.5 = 0.75 of delta, so three quarters of the change is done at half
        // the time.
        timer = timer / duration;
        return -delta * timer * (timer - 2) + start;
    }

    /// <summary>
    /// This is the per-channel eased interpolation for Color, using one shared timer for r, g, b
    /// and a.
    /// </summary>
    public static Color EaseOutQuad(float timer, float duration, Color start, Color delta)
    {
        return new Color(EaseOutQuad(timer, duration, start.r, delta.r), EaseOutQuad(timer, duration, start.g, delta.g),
            EaseOutQuad(timer, duration, start.b, delta.b), EaseOutQuad(timer, duration, start.a, delta.a));
    }

    /// <summary>
    /// This is the per-axis eased interpolation for Vector3. Every axis follows the same eased
    /// progress.
    /// </summary>
    public static Vector3 EaseOutQuad(float timer, float duration, Vector3 start, Vector3 delta)
    {
        return new Vector3(EaseOutQuad(timer, duration, start.x, delta.x), EaseOutQuad(timer, duration, start.y, delta.y), EaseOutQuad(timer, duration, start.z, delta.z));
    }


    #region 动画方法，所有动画在这里执行

    /// <summary>
    /// 震动动画
    /// </summary>
    /// <param name="target">被执行动画的对象</param>
    /// <param name="duration">动画持续时间</param>
    /// <param name="repeat">震动波数</param>
    /// <param name="strength">一次震动的幅度值</param>
    /// <param name="curve">动画插值曲线</param>
    public static Shake Shake(Transform target, float duration, int repeat, Vector3 strength, Curve curve)
    {
        // This restarts an existing Shake for the target with the new settings. Otherwise it
        // creates one and starts it. Either way, the object returned is the one now stored in
        // ShakeDic. Note that StartShake takes repeat before duration, the reverse of this
        // method's parameters.
        Shake shakeScript;
        if (ShakeDic.TryGetValue(target, out shakeScript))
        {
            shakeScript.StartShake(repeat, duration, strength, curve);
        }
        else
        {
            // CreateShake finds no entry here, so it adds a new one rather than replacing.
            shakeScript = CreateShake(target);
            shakeScript.StartShake(repeat, duration, strength, curve);
        }
        return shakeScript;
    }

    public static Move2D Move2D(Transform target, Vector3 destination, float duration, bool local, Curve curve)
    {
        Move2D move2DScript;
        // The destination's z is overwritten with the target's current z, in local or world space
        // to match the local flag. A 2D move therefore never changes depth. Example: a destination
        // of (3, 4, 99) with localPosition.z = -1 becomes (3, 4, -1).
        if (local)
        {
            destination.z = target.localPosition.z;
        }
        else
        {
            destination.z = target.position.z;
        }
        // An existing Move2D is restarted toward the new destination. Otherwise one is created and
        // started.
        if (MoveDic2D.TryGetValue(target, out move2DScript))
        {
            move2DScript.StartMove(destination, duration, local, curve);
        }
        else
        {
            move2DScript = CreateMove2D(target);
            move2DScript.StartMove(destination, duration, local, curve);
        }
        return move2DScript;
    }

    /// <summary>
    /// Unlike Move2D, the destination is used as given, so z animates too.
    /// </summary>
    public static Move3D Move3D(Transform target, Vector3 destination, float duration, bool local, Curve curve)
    {
        Move3D move3DScript;
        if (MoveDic3D.TryGetValue(target, out move3DScript))
        {
            move3DScript.StartMove(destination, duration, local, curve);
        }
        else
        {
            move3DScript = CreateMove3D(target);
            move3DScript.StartMove(destination, duration, local, curve);
        }
        return move3DScript;
    }

    public static Move2D MoveOffset2D(Transform target, Vector3 offset, float duration, bool local, Curve curve)
    {
        Move2D move2DScript;
        Vector3 destination;
        // The destination is the current position plus the offset, in local or world space. The
        // offset's z is then discarded by resetting z to the current depth. Example: position (1,
        // 1, 5) plus offset (2, 0, 7) gives (3, 1, 5).
        if (local)
        {
            destination = target.localPosition + offset;
            destination.z = target.localPosition.z;
        }
        else
        {
            destination = target.position + offset;
            destination.z = target.position.z;
        }
        if (MoveDic2D.TryGetValue(target, out move2DScript))
        {
            move2DScript.StartMove(destination, duration, local, curve);
        }
        else
        {
            move2DScript = CreateMove2D(target);
            move2DScript.StartMove(destination, duration, local, curve);
        }
        return move2DScript;
    }

    /// <summary>
    /// This offsets all three axes from the current position, so the offset's z is applied.
    /// </summary>
    public static Move3D MoveOffset3D(Transform target, Vector3 offset, float duration, bool local, Curve curve)
    {
        Move3D move3DScript;
        Vector3 destination;
        if (local)
        {
            destination = target.localPosition + offset;
        }
        else
        {
            destination = target.position + offset;
        }
        if (MoveDic3D.TryGetValue(target, out move3DScript))
        {
            move3DScript.StartMove(destination, duration, local, curve);
        }
        else
        {
            move3DScript = CreateMove3D(target);
            move3DScript.StartMove(destination, duration, local, curve);
        }
        return move3DScript;
    }

    /// <summary>
    /// （会自动生成脚本）
    /// 对象缩放动画
    /// </summary>
    public static Zoom2D Zoom2D(Transform target, float origin, float destination, float duration, float stay, Transform zoom, Curve curve)
    {
        // An existing Zoom2D for the target is restarted with explicit origin and destination
        // values. Otherwise CreateZoom2D builds one from the target's Camera, which must therefore
        // exist.
        Zoom2D zoomScript;
        if (ZoomDic2D.TryGetValue(target, out zoomScript))
        {
            zoomScript.StartZoom(origin, destination, duration, stay, zoom, curve);
        }
        else
        {
            zoomScript = CreateZoom2D(target);
            zoomScript.StartZoom(origin, destination, duration, stay, zoom, curve);
        }
        return zoomScript;
    }

    public static Zoom2D Zoom2D(Transform target, float destination, float duration, float stay, Transform zoom, Curve curve)
    {
        Zoom2D zoomScript;
        // The camera's current orthographicSize is the starting value, so the target must carry a
        // Camera. The size is read before the lookup, at the moment of this call.
        Camera cam = target.GetComponent<Camera>();
        if (ZoomDic2D.TryGetValue(target, out zoomScript))
        {
            zoomScript.StartZoom(cam.orthographicSize, destination, duration, stay, zoom, curve);
        }
        else
        {
            zoomScript = CreateZoom2D(target);
            zoomScript.StartZoom(cam.orthographicSize, destination, duration, stay, zoom, curve);
        }
        return zoomScript;
    }

    #region 开始执行动画序列
    /// <summary>
    /// 强制启动一次f归动画
    /// </summary>
    /// <param name="target">播放动画的对象</param>
    public static StreamScale StreamForScale(Transform target)
    {
        // This only restarts an object that CreateStreamScale already built, and never creates
        // one. A target without an entry raises a message-less Exception.
        StreamScale streamScript;
        if (StreamScaleDic.TryGetValue(target, out streamScript))
        {
            streamScript.StartForward();
            return streamScript;
        }
        throw new Exception();
    }
    /// <summary>
    /// 强制启动一次r归动画
    /// </summary>
    /// <param name="target">播放动画的对象</param>
    public static StreamScale StreamBacScale(Transform target)
    {
        // This is the backward counterpart of StreamForScale: it calls StartBackward on the stored
        // StreamScale and throws when the target has none.
        StreamScale streamScript;
        if (StreamScaleDic.TryGetValue(target, out streamScript))
        {
            streamScript.StartBackward();
            return streamScript;
        }
        throw new Exception();
    }

    /// <summary>
    /// 重启f归动画
    /// </summary>
    /// <param name="target">播放动画的对象</param>
    public static StreamScale StreamReForScale(Transform target)
    {
        // This calls ReForward on the stored StreamScale. As with the other stream starters, the
        // target must first have been passed to CreateStreamScale.
        StreamScale streamScript;
        if (StreamScaleDic.TryGetValue(target, out streamScript))
        {
            streamScript.ReForward();
            return streamScript;
        }
        throw new Exception();
    }
    /// <summary>
    /// 重启r归动画
    /// </summary>
    /// <param name="target">播放动画的对象</param>
    public static StreamScale StreamReBacScale(Transform target)
    {
        // This calls ReBackward on the stored StreamScale, and throws a bare Exception when the
        // target has no entry.
        StreamScale streamScript;
        if (StreamScaleDic.TryGetValue(target, out streamScript))
        {
            streamScript.ReBackward();
            return streamScript;
        }
        throw new Exception();
    }
    #endregion

    #region 开始执行动画
    /// <summary>
    /// The TweenFor methods all share one pattern. Each looks up the tween stored by the matching
    /// Create method, calls StartForward and returns the tween. A target never passed to that
    /// Create method throws an Exception with no message.
    /// </summary>
    public static TweenSr TweenForSr(Transform target)
    {
        TweenSr tweenScript;
        if (TweenSrDic.TryGetValue(target, out tweenScript))
        {
            tweenScript.StartForward();
            return tweenScript;
        }
        throw new Exception();
    }

    public static TweenCG TweenForCG(Transform target)
    {
        TweenCG tweenScript;
        if (TweenCgDic.TryGetValue(target, out tweenScript))
        {
            tweenScript.StartForward();
            return tweenScript;
        }
        throw new Exception();
    }

    public static TweenGra TweenForGra(Transform target)
    {
        TweenGra tweenScript;
        if (TweenGraDic.TryGetValue(target, out tweenScript))
        {
            tweenScript.StartForward();
            return tweenScript;
        }
        throw new Exception();
    }

    public static TweenVec TweenForVec(Transform target)
    {
        TweenVec tweenScript;
        if (TweenVecDic.TryGetValue(target, out tweenScript))
        {
            tweenScript.StartForward();
            return tweenScript;
        }
        throw new Exception();
    }

    public static TweenFont TweenForFont(Transform target)
    {
        TweenFont tweenScript;
        if (TweenFontDic.TryGetValue(target, out tweenScript))
        {
            tweenScript.StartForward();
            return tweenScript;
        }
        throw new Exception();
    }

    public static TweenRect TweenForRect(Transform target)
    {
        TweenRect tweenScript;
        if (TweenRectDic.TryGetValue(target, out tweenScript))
        {
            tweenScript.StartForward();
            return tweenScript;
        }
        throw new Exception();
    }

    public static TweenScale TweenForScale(Transform target)
    {
        TweenScale tweenScript;
        if (TweenScaleDic.TryGetValue(target, out tweenScript))
        {
            tweenScript.StartForward();
            return tweenScript;
        }
        throw new Exception();
    }

    /// <summary>
    /// This overload resolves the target's AudioSource first, because TweenAudioDic is keyed by
    /// that component rather than by the Transform.
    /// </summary>
    public static TweenAudio TweenForAudio(Transform target)
    {
        TweenAudio tweenScript;
        AudioSource audioSource = target.GetComponent<AudioSource>();
        if (TweenAudioDic.TryGetValue(audioSource, out tweenScript))
        {
            tweenScript.StartForward();
            return tweenScript;
        }
        throw new Exception();
    }

    /// <summary>
    /// This looks up the AudioSource directly, reaching the same entry as the Transform overload
    /// when they refer to the same component.
    /// </summary>
    public static TweenAudio TweenForAudio(AudioSource audioSource)
    {
        TweenAudio tweenScript;
        if (TweenAudioDic.TryGetValue(audioSource, out tweenScript))
        {
            tweenScript.StartForward();
            return tweenScript;
        }
        throw new Exception();
    }

    public static TweenOutline TweenForOutline(Transform target)
    {
        TweenOutline tweenScript;
        if (TweenOutlineDic.TryGetValue(target, out tweenScript))
        {
            tweenScript.StartForward();
            return tweenScript;
        }
        throw new Exception();
    }

    public static TweenNumber TweenForNumber(Transform target)
    {
        TweenNumber tweenScript;
        if (TweenNumberDic.TryGetValue(target, out tweenScript))
        {
            tweenScript.StartForward();
            return tweenScript;
        }
        throw new Exception();
    }

    /// <summary>
    /// The TweenBac methods mirror the TweenFor methods but call StartBackward. The lookup rules
    /// and the bare Exception on a missing entry are the same.
    /// </summary>
    public static TweenSr TweenBacSr(Transform target)
    {
        TweenSr tweenScript;
        if (TweenSrDic.TryGetValue(target, out tweenScript))
        {
            tweenScript.StartBackward();
            return tweenScript;
        }
        throw new Exception();
    }

    public static TweenCG TweenBacCG(Transform target)
    {
        TweenCG tweenScript;
        if (TweenCgDic.TryGetValue(target, out tweenScript))
        {
            tweenScript.StartBackward();
            return tweenScript;
        }
        throw new Exception();
    }

    public static TweenGra TweenBacGra(Transform target)
    {
        TweenGra tweenScript;
        if (TweenGraDic.TryGetValue(target, out tweenScript))
        {
            tweenScript.StartBackward();
            return tweenScript;
        }
        // For the Graphic and vector tweens, the thrown Exception carries the target's name as its
        // message. The other starters throw without one.
        throw new Exception(target.name);
    }

    public static TweenVec TweenBacVec(Transform target)
    {
        TweenVec tweenScript;
        if (TweenVecDic.TryGetValue(target, out tweenScript))
        {
            tweenScript.StartBackward();
            return tweenScript;
        }
        throw new Exception(target.name);
    }

    public static TweenFont TweenBacFont(Transform target)
    {
        TweenFont tweenScript;
        if (TweenFontDic.TryGetValue(target, out tweenScript))
        {
            tweenScript.StartBackward();
            return tweenScript;
        }
        throw new Exception();
    }

    public static TweenRect TweenBacRect(Transform target)
    {
        TweenRect tweenScript;
        if (TweenRectDic.TryGetValue(target, out tweenScript))
        {
            tweenScript.StartBackward();
            return tweenScript;
        }
        throw new Exception();
    }

    public static TweenScale TweenBacScale(Transform target)
    {
        TweenScale tweenScript;
        if (TweenScaleDic.TryGetValue(target, out tweenScript))
        {
            tweenScript.StartBackward();
            return tweenScript;
        }
        throw new Exception();
    }

    /// <summary>
    /// The Transform overload goes through GetComponent&lt;AudioSource&gt;, so it reaches the same
    /// entry as the AudioSource overload below.
    /// </summary>
    public static TweenAudio TweenBacAudio(Transform target)
    {
        TweenAudio tweenScript;
        AudioSource audioSource = target.GetComponent<AudioSource>();
        if (TweenAudioDic.TryGetValue(audioSource, out tweenScript))
        {
            tweenScript.StartBackward();
            return tweenScript;
        }
        throw new Exception();
    }

    public static TweenAudio TweenBacAudio(AudioSource audioSource)
    {
        TweenAudio tweenScript;
        if (TweenAudioDic.TryGetValue(audioSource, out tweenScript))
        {
            tweenScript.StartBackward();
            return tweenScript;
        }
        throw new Exception();
    }

    public static TweenOutline TweenBacOutline(Transform target)
    {
        TweenOutline tweenScript;
        if (TweenOutlineDic.TryGetValue(target, out tweenScript))
        {
            tweenScript.StartBackward();
            return tweenScript;
        }
        throw new Exception();
    }

    public static TweenNumber TweenBacNumber(Transform target)
    {
        TweenNumber tweenScript;
        if (TweenNumberDic.TryGetValue(target, out tweenScript))
        {
            tweenScript.StartBackward();
            return tweenScript;
        }
        throw new Exception();
    }

    /// <summary>
    /// The TweenReFor methods call ReForward on the stored tween, under the same lookup rules and
    /// exception as the other starters.
    /// </summary>
    public static TweenSr TweenReForSr(Transform target)
    {
        TweenSr tweenScript;
        if (TweenSrDic.TryGetValue(target, out tweenScript))
        {
            tweenScript.ReForward();
            return tweenScript;
        }
        throw new Exception();
    }

    public static TweenCG TweenReForCG(Transform target)
    {
        TweenCG tweenScript;
        if (TweenCgDic.TryGetValue(target, out tweenScript))
        {
            tweenScript.ReForward();
            return tweenScript;
        }
        throw new Exception();
    }

    public static TweenGra TweenReForGra(Transform target)
    {
        TweenGra tweenScript;
        if (TweenGraDic.TryGetValue(target, out tweenScript))
        {
            tweenScript.ReForward();
            return tweenScript;
        }
        throw new Exception();
    }
    public static TweenVec TweenReForVec(Transform target)
    {
        TweenVec tweenScript;
        if (TweenVecDic.TryGetValue(target, out tweenScript))
        {
            tweenScript.ReForward();
            return tweenScript;
        }
        throw new Exception();
    }

    public static TweenFont TweenReForFont(Transform target)
    {
        TweenFont tweenScript;
        if (TweenFontDic.TryGetValue(target, out tweenScript))
        {
            tweenScript.ReForward();
            return tweenScript;
        }
        throw new Exception();
    }

    public static TweenRect TweenReForRect(Transform target)
    {
        TweenRect tweenScript;
        if (TweenRectDic.TryGetValue(target, out tweenScript))
        {
            tweenScript.ReForward();
            return tweenScript;
        }
        throw new Exception();
    }

    public static TweenScale TweenReForScale(Transform target)
    {
        TweenScale tweenScript;
        if (TweenScaleDic.TryGetValue(target, out tweenScript))
        {
            tweenScript.ReForward();
            return tweenScript;
        }
        throw new Exception();
    }

    /// <summary>
    /// This resolves the AudioSource from the Transform, then calls ReForward on the tween stored
    /// for that component.
    /// </summary>
    public static TweenAudio TweenReForAudio(Transform target)
    {
        TweenAudio tweenScript;
        AudioSource audioSource = target.GetComponent<AudioSource>();
        if (TweenAudioDic.TryGetValue(audioSource, out tweenScript))
        {
            tweenScript.ReForward();
            return tweenScript;
        }
        throw new Exception();
    }

    public static TweenAudio TweenReForAudio(AudioSource audioSource)
    {
        TweenAudio tweenScript;
        if (TweenAudioDic.TryGetValue(audioSource, out tweenScript))
        {
            tweenScript.ReForward();
            return tweenScript;
        }
        throw new Exception();
    }

    public static TweenOutline TweenReForOutline(Transform target)
    {
        TweenOutline tweenScript;
        if (TweenOutlineDic.TryGetValue(target, out tweenScript))
        {
            tweenScript.ReForward();
            return tweenScript;
        }
        throw new Exception();
    }

    public static TweenNumber TweenReForNumber(Transform target)
    {
        TweenNumber tweenScript;
        if (TweenNumberDic.TryGetValue(target, out tweenScript))
        {
            tweenScript.ReForward();
            return tweenScript;
        }
        throw new Exception();
    }

    /// <summary>
    /// The TweenReBac methods call ReBackward on the stored tween. A missing entry throws, and the
    /// Graphic and vector variants put the target's name in the message.
    /// </summary>
    public static TweenSr TweenReBacSr(Transform target)
    {
        TweenSr tweenScript;
        if (TweenSrDic.TryGetValue(target, out tweenScript))
        {
            tweenScript.ReBackward();
            return tweenScript;
        }
        throw new Exception();
    }

    public static TweenCG TweenReBacCG(Transform target)
    {
        TweenCG tweenScript;
        if (TweenCgDic.TryGetValue(target, out tweenScript))
        {
            tweenScript.ReBackward();
            return tweenScript;
        }
        throw new Exception();
    }

    public static TweenGra TweenReBacGra(Transform target)
    {
        TweenGra tweenScript;
        if (TweenGraDic.TryGetValue(target, out tweenScript))
        {
            tweenScript.ReBackward();
            return tweenScript;
        }
        throw new Exception(target.name);
    }

    public static TweenVec TweenReBacVec(Transform target)
    {
        TweenVec tweenScript;
        if (TweenVecDic.TryGetValue(target, out tweenScript))
        {
            tweenScript.ReBackward();
            return tweenScript;
        }
        throw new Exception(target.name);
    }

    public static TweenFont TweenReBacFont(Transform target)
    {
        TweenFont tweenScript;
        if (TweenFontDic.TryGetValue(target, out tweenScript))
        {
            tweenScript.ReBackward();
            return tweenScript;
        }
        throw new Exception();
    }

    public static TweenRect TweenReBacRect(Transform target)
    {
        TweenRect tweenScript;
        if (TweenRectDic.TryGetValue(target, out tweenScript))
        {
            tweenScript.ReBackward();
            return tweenScript;
        }
        throw new Exception();
    }

    public static TweenScale TweenReBacScale(Transform target)
    {
        TweenScale tweenScript;
        if (TweenScaleDic.TryGetValue(target, out tweenScript))
        {
            tweenScript.ReBackward();
            return tweenScript;
        }
        throw new Exception();
    }

    /// <summary>
    /// This resolves the AudioSource from the Transform, because the audio table is keyed by the
    /// component.
    /// </summary>
    public static TweenAudio TweenReBacAudio(Transform target)
    {
        TweenAudio tweenScript;
        AudioSource audioSource = target.GetComponent<AudioSource>();
        if (TweenAudioDic.TryGetValue(audioSource, out tweenScript))
        {
            tweenScript.ReBackward();
            return tweenScript;
        }
        throw new Exception();
    }

    public static TweenAudio TweenReBacAudio(AudioSource audioSource)
    {
        TweenAudio tweenScript;
        if (TweenAudioDic.TryGetValue(audioSource, out tweenScript))
        {
            tweenScript.ReBackward();
            return tweenScript;
        }
        throw new Exception();
    }

    public static TweenOutline TweenReBacOutline(Transform target)
    {
        TweenOutline tweenScript;
        if (TweenOutlineDic.TryGetValue(target, out tweenScript))
        {
            tweenScript.ReBackward();
            return tweenScript;
        }
        throw new Exception();
    }

    public static TweenNumber TweenReBacNumber(Transform target)
    {
        TweenNumber tweenScript;
        if (TweenNumberDic.TryGetValue(target, out tweenScript))
        {
            tweenScript.ReBackward();
            return tweenScript;
        }
        throw new Exception();
    }
    #endregion

    #region 获取时间值
    /// <summary>
    /// This recovers elapsed time from a current vector value. Every axis is interpolated with one
    /// shared timer, so any axis that actually changes gives the same answer. The first axis with a
    /// non-zero delta is used, which keeps the timer functions from dividing by zero.
    /// </summary>
    public static float GetTimerVec(Vector3 value, float duration, Vector3 start, Vector3 delta, Curve curve)
    {
        // The axes are checked in x, y, z order. Example: a delta of (0, 4, 0) skips x and solves
        // using y.
        if (!ExtensionEqua.Equal(delta.x, 0))
        {
            return TimerFunctionDic[curve](value.x, duration, start.x, delta.x);
        }
        else if (!ExtensionEqua.Equal(delta.y, 0))
        {
            return TimerFunctionDic[curve](value.y, duration, start.y, delta.y);
        }
        else if (!ExtensionEqua.Equal(delta.z, 0))
        {
            return TimerFunctionDic[curve](value.z, duration, start.z, delta.z);
        }
        // This is thrown when all three delta components count as zero, since no axis then carries
        // any time information.
        throw new Exception();
    }

    /// <summary>
    /// Unlike the vector and color forms, no channel check happens here. With delta 0, the float
    /// division yields infinity or NaN rather than an exception.
    /// </summary>
    public static float GetTimerFloat(float value, float duration, float start, float delta, Curve curve)
    {
        return TimerFunctionDic[curve](value, duration, start, delta);
    }

    /// <summary>
    /// Like GetTimerVec, this uses the first of r, g, b and a whose delta is non-zero. All channels
    /// share one timer, so that channel alone fixes the elapsed time.
    /// </summary>
    public static float GetTimerColor(Color value, float duration, Color start, Color delta, Curve curve)
    {
        if (!ExtensionEqua.Equal(delta.r, 0))
        {
            return TimerFunctionDic[curve](value.r, duration, start.r, delta.r);
        }
        else if (!ExtensionEqua.Equal(delta.g, 0))
        {
            return TimerFunctionDic[curve](value.g, duration, start.g, delta.g);
        }
        else if (!ExtensionEqua.Equal(delta.b, 0))
        {
            return TimerFunctionDic[curve](value.b, duration, start.b, delta.b);
        }
        else if (!ExtensionEqua.Equal(delta.a, 0))
        {
            return TimerFunctionDic[curve](value.a, duration, start.a, delta.a);
        }
        // This is thrown when all four colour deltas count as zero.
        throw new Exception();
    }
    #endregion

    #region Getter
    #region 获取动画脚本实例
    /// <summary>
    /// The Get methods return the stored object without starting or changing it, and throw a
    /// message-less Exception when the key is absent.
    /// </summary>
    public static Shake GetShake(Transform target)
    {
        Shake shakeScript;
        if (ShakeDic.TryGetValue(target, out shakeScript))
        {
            return shakeScript;
        }
        throw new Exception();
    }

    public static Move2D GetMove2D(Transform target)
    {
        Move2D move2DScript;
        if (MoveDic2D.TryGetValue(target, out move2DScript))
        {
            return move2DScript;
        }
        throw new Exception();
    }

    public static Move3D GetMove3D(Transform target)
    {
        Move3D move3DScript;
        if (MoveDic3D.TryGetValue(target, out move3DScript))
        {
            return move3DScript;
        }
        throw new Exception();
    }

    /// <summary>
    /// 获得组合动画脚本的实例
    /// </summary>
    public static Zoom2D GetZoom2D(Transform target)
    {
        // This returns the Zoom2D stored by Zoom2D or CreateZoom2D, and throws when the target has
        // none.
        Zoom2D zoomScript;
        if (ZoomDic2D.TryGetValue(target, out zoomScript))
        {
            return zoomScript;
        }
        throw new Exception();
    }

    /// <summary>
    /// 获得序列缩放动画脚本的实例
    /// </summary>
    public static StreamScale GetStreamScale(Transform target)
    {
        // This returns the StreamScale stored by CreateStreamScale. A target never passed to
        // CreateStreamScale throws.
        StreamScale streamScript;
        if (StreamScaleDic.TryGetValue(target, out streamScript))
        {
            return streamScript;
        }
        throw new Exception();
    }

    public static TweenSr GetTweenSr(Transform target)
    {
        TweenSr tweenScript;
        if (TweenSrDic.TryGetValue(target, out tweenScript))
        {
            return tweenScript;
        }
        throw new Exception();
    }

    public static TweenCG GetTweenCG(Transform target)
    {
        TweenCG tweenScript;
        if (TweenCgDic.TryGetValue(target, out tweenScript))
        {
            return tweenScript;
        }
        throw new Exception();
    }

    public static TweenGra GetTweenGra(Transform target)
    {
        TweenGra tweenScript;
        if (TweenGraDic.TryGetValue(target, out tweenScript))
        {
            return tweenScript;
        }
        throw new Exception();
    }

    public static TweenVec GetTweenVec(Transform target)
    {
        TweenVec tweenScript;
        if (TweenVecDic.TryGetValue(target, out tweenScript))
        {
            return tweenScript;
        }
        throw new Exception();
    }

    public static TweenFont GetTweenFont(Transform target)
    {
        TweenFont tweenScript;
        if (TweenFontDic.TryGetValue(target, out tweenScript))
        {
            return tweenScript;
        }
        throw new Exception();
    }

    public static TweenRect GetTweenRect(Transform target)
    {
        TweenRect tweenScript;
        if (TweenRectDic.TryGetValue(target, out tweenScript))
        {
            return tweenScript;
        }
        throw new Exception();
    }

    public static TweenScale GetTweenScale(Transform target)
    {
        TweenScale tweenScript;
        if (TweenScaleDic.TryGetValue(target, out tweenScript))
        {
            return tweenScript;
        }
        throw new Exception();
    }

    /// <summary>
    /// The lookup key is the target's AudioSource component, matching how the audio tweens are
    /// stored.
    /// </summary>
    public static TweenAudio GetTweenAudio(Transform target)
    {
        TweenAudio tweenScript;
        AudioSource audioSource = target.GetComponent<AudioSource>();
        if (TweenAudioDic.TryGetValue(audioSource, out tweenScript))
        {
            return tweenScript;
        }
        throw new Exception();
    }

    public static TweenAudio GetTweenAudio(AudioSource audioSource)
    {
        TweenAudio tweenScript;
        if (TweenAudioDic.TryGetValue(audioSource, out tweenScript))
        {
            return tweenScript;
        }
        throw new Exception();
    }

    public static TweenOutline GetTweenOutline(Transform target)
    {
        TweenOutline tweenScript;
        if (TweenOutlineDic.TryGetValue(target, out tweenScript))
        {
            return tweenScript;
        }
        throw new Exception();
    }

    public static TweenNumber GetTweenNumber(Transform target)
    {
        TweenNumber tweenScript;
        if (TweenNumberDic.TryGetValue(target, out tweenScript))
        {
            return tweenScript;
        }
        throw new Exception();
    }
    #endregion
    #endregion
    #endregion

    #region 创建以及获取动画，动画均为缓存池管理，会数据重置
    #region 加入执行队列的动画
    #region 对Shake
    /**Create方法通过构造函数建立一个新的Shake脚本实例，如果实例存在就直接构造一个新的
    返回值为相应的实例*/
    public static Shake CreateShake(Transform target)
    {
        // If the target already has a Shake, it is paused and replaced by a new one. The returned
        // object is always the newly stored instance, and any reference the caller held to the old
        // one now points at a paused object no longer in the table.
        if (ShakeDic.ContainsKey(target))
        {
            Shake temp = ShakeDic[target];
            // The old instance is paused before it is dropped from the dictionary, because the
            // table no longer tracks it afterwards.
            temp.Pause();
            ShakeDic[target] = new Shake(target);
            return ShakeDic[target];
        }
        else
        {
            // This creates the first Shake for this target. The method only constructs it;
            // starting is done by the caller, as in the Shake method.
            Shake temp = new Shake(target);
            ShakeDic.Add(target, temp);
            return temp;
        }
    }
    #endregion

    #region 对Move2d
    /// <summary>
    /// This follows the replace-or-add rule of CreateShake: any existing Move2D is paused and a
    /// fresh one stored. Move2D and MoveOffset2D call it only when no entry exists.
    /// </summary>
    public static Move2D CreateMove2D(Transform target)
    {
        if (MoveDic2D.ContainsKey(target))
        {
            Move2D temp = MoveDic2D[target];
            temp.Pause();
            MoveDic2D[target] = new Move2D(target);
            return MoveDic2D[target];
        }
        else
        {
            Move2D temp = new Move2D(target);
            MoveDic2D.Add(target, temp);
            return temp;
        }
    }
    #endregion

    #region 对Move3D
    /// <summary>
    /// This uses the same replace-or-add rule for Move3D objects, keyed by Transform.
    /// </summary>
    public static Move3D CreateMove3D(Transform target)
    {
        if (MoveDic3D.ContainsKey(target))
        {
            Move3D temp = MoveDic3D[target];
            temp.Pause();
            MoveDic3D[target] = new Move3D(target);
            return MoveDic3D[target];
        }
        else
        {
            Move3D temp = new Move3D(target);
            MoveDic3D.Add(target, temp);
            return temp;
        }
    }
    #endregion

    /// <summary>
    /// （会自动生成脚本）
    /// 创建组合动画（收缩、停留、放大）的脚本实例，调用相应方法进行动画操作
    /// </summary>
    /// <param name="target">带相机的对象</param>
    public static Zoom2D CreateZoom2D(Transform target)
    {
        // The Zoom2D is built from the target's Camera component, not from the Transform, yet the
        // dictionary key is still the Transform. Any existing entry is paused and replaced.
        if (ZoomDic2D.ContainsKey(target))
        {
            Zoom2D temp = ZoomDic2D[target];
            temp.Pause();
            ZoomDic2D[target] = new Zoom2D(target.GetComponent<Camera>());
            return ZoomDic2D[target];
        }
        else
        {
            Zoom2D temp = new Zoom2D(target.GetComponent<Camera>());
            ZoomDic2D.Add(target, temp);
            return temp;
        }
    }

    /// <summary>
    /// 对一个对象创建并返回一个序列缩放动画
    /// </summary>
    /// <param name="target">连续缩放的对象</param>
    public static StreamScale CreateStreamScale(Transform target, List<float> delayList, List<float> durationList, List<VecPair> destKvList, bool originActive,
        bool destActive, Curve curve, bool cg = false, List<UnityAction> startActionList = null, List<UnityAction> finishActionList = null)
    {
        // The target's StreamScale is rebuilt from the given per-step delay, duration and
        // destination lists. Any previous one is paused first. The new object is not started here,
        // so StreamForScale or StreamBacScale must be called to run it.
        StreamScale streamScript;
        if (StreamScaleDic.ContainsKey(target))
        {
            streamScript = StreamScaleDic[target];
            streamScript.Pause();
            StreamScaleDic[target] = new StreamScale(target, delayList, durationList, destKvList, originActive, destActive, curve, cg, startActionList, finishActionList);
            return StreamScaleDic[target];
        }
        else
        {
            streamScript = new StreamScale(target, delayList, durationList, destKvList, originActive, destActive, curve, cg, startActionList, finishActionList);
            StreamScaleDic.Add(target, streamScript);
            return streamScript;
        }
    }

    /// <summary>
    /// This is the same as the VecPair overload, except that the destinations are supplied as a
    /// List of Vector3. The table entry is replaced in the same way.
    /// </summary>
    public static StreamScale CreateStreamScale(Transform target, List<float> delayList, List<float> durationList, List<Vector3> destList, bool originActive,
        bool destActive, Curve curve, bool cg = false, List<UnityAction> startActionList = null, List<UnityAction> finishActionList = null)
    {
        StreamScale streamScript;
        if (StreamScaleDic.ContainsKey(target))
        {
            streamScript = StreamScaleDic[target];
            streamScript.Pause();
            StreamScaleDic[target] = new StreamScale(target, delayList, durationList, destList, originActive, destActive, curve, cg, startActionList, finishActionList);
            return StreamScaleDic[target];
        }
        else
        {
            streamScript = new StreamScale(target, delayList, durationList, destList, originActive, destActive, curve, cg, startActionList, finishActionList);
            StreamScaleDic.Add(target, streamScript);
            return streamScript;
        }
    }

    #region Ani2D
    #region 对SpriteRenderer
    /// <summary>
    /// Both endpoints start as copies of the sprite's current colour, and only their alpha is
    /// replaced. RGB therefore stays fixed while alpha animates. Color is a struct, so editing
    /// origin does not touch destination or the sprite.
    /// </summary>
    public static TweenSr CreateTweenSr(Transform target, float originAlpha, float destAlpha,
        float duration, bool originActive, bool destActive, Curve curve, bool cg = false, bool group = false)
    {
        TweenSr tweenScript;
        SpriteRenderer sprite = target.GetComponent<SpriteRenderer>();
        Color origin = sprite.color;
        Color destination = sprite.color;
        // Example: the sprite colour (1, 0.5, 0, 1) with originAlpha 0 and destAlpha 1 gives
        // origin (1, 0.5, 0, 0) and destination (1, 0.5, 0, 1).
        origin.a = originAlpha;
        destination.a = destAlpha;
        if (TweenSrDic.ContainsKey(target))
        {
            tweenScript = TweenSrDic[target];
            tweenScript.Pause();
            TweenSrDic[target] = new TweenSr(sprite, origin, destination, duration, originActive, destActive, curve, cg, group);
            return TweenSrDic[target];
        }
        else
        {
            tweenScript = new TweenSr(sprite, origin, destination, duration, originActive, destActive, curve, cg, group);
            TweenSrDic.Add(target, tweenScript);
            return tweenScript;
        }
    }

    /// <summary>
    /// The origin is the sprite's colour at the time of this call, and the destination is that
    /// colour with its alpha replaced. The tween is built but not started.
    /// </summary>
    public static TweenSr CreateTweenSr(Transform target, float destAlpha, float duration,
    bool originActive, bool destActive, Curve curve, bool cg = false, bool group = false)
    {
        TweenSr tweenScript;
        SpriteRenderer sprite = target.GetComponent<SpriteRenderer>();
        Color destination = sprite.color;
        destination.a = destAlpha;
        if (TweenSrDic.ContainsKey(target))
        {
            tweenScript = TweenSrDic[target];
            tweenScript.Pause();
            // The old tween is paused before sprite.color is read. If that tween had changed the
            // colour, the new origin is wherever it stopped.
            TweenSrDic[target] = new TweenSr(sprite, sprite.color, destination, duration, originActive, destActive, curve, cg, group);
            return TweenSrDic[target];
        }
        else
        {
            tweenScript = new TweenSr(sprite, sprite.color, destination, duration, originActive, destActive, curve, cg, group);
            TweenSrDic.Add(target, tweenScript);
            return tweenScript;
        }
    }

    /// <summary>
    /// Both colours are used exactly as given, so RGB can animate as well as alpha.
    /// </summary>
    public static TweenSr CreateTweenSr(Transform target, Color origin, Color destination,
    float duration, bool originActive, bool destActive, Curve curve, bool cg = false, bool group = false)
    {
        TweenSr tweenScript;
        SpriteRenderer sprite = target.GetComponent<SpriteRenderer>();
        if (TweenSrDic.ContainsKey(target))
        {
            tweenScript = TweenSrDic[target];
            tweenScript.Pause();
            TweenSrDic[target] = new TweenSr(sprite, origin, destination, duration, originActive, destActive, curve, cg, group);
            return TweenSrDic[target];
        }
        else
        {
            tweenScript = new TweenSr(sprite, origin, destination, duration, originActive, destActive, curve, cg, group);
            TweenSrDic.Add(target, tweenScript);
            return tweenScript;
        }
    }

    /// <summary>
    /// The origin is the sprite's current colour and the destination is the given colour unchanged.
    /// </summary>
    public static TweenSr CreateTweenSr(Transform target, Color destination,
    float duration, bool originActive, bool destActive, Curve curve, bool cg = false, bool group = false)
    {
        TweenSr tweenScript;
        SpriteRenderer sprite = target.GetComponent<SpriteRenderer>();
        if (TweenSrDic.ContainsKey(target))
        {
            tweenScript = TweenSrDic[target];
            tweenScript.Pause();
            TweenSrDic[target] = new TweenSr(sprite, sprite.color, destination, duration, originActive, destActive, curve, cg, group);
            return TweenSrDic[target];
        }
        else
        {
            tweenScript = new TweenSr(sprite, sprite.color, destination, duration, originActive, destActive, curve, cg, group);
            TweenSrDic.Add(target, tweenScript);
            return tweenScript;
        }
    }

    #endregion

    #region 对CanvasGroup
    /// <summary>
    /// The tween is built against the target's CanvasGroup using the given alpha range, replacing
    /// and pausing any earlier one.
    /// </summary>
    public static TweenCG CreateTweenCG(Transform target, float origin, float destination, float duration, bool originActive,
        bool destActive, Curve curve)
    {
        TweenCG tweenScript;
        CanvasGroup cg = target.GetComponent<CanvasGroup>();
        if (TweenCgDic.ContainsKey(target))
        {
            tweenScript = TweenCgDic[target];
            tweenScript.Pause();
            TweenCgDic[target] = new TweenCG(cg, origin, destination, duration, originActive, destActive, curve);
            return TweenCgDic[target];
        }
        else
        {
            tweenScript = new TweenCG(cg, origin, destination, duration, originActive, destActive, curve);
            TweenCgDic.Add(target, tweenScript);
            return tweenScript;
        }
    }

    /// <summary>
    /// The starting alpha is the CanvasGroup's alpha at this call, read after any previous tween
    /// has been paused.
    /// </summary>
    public static TweenCG CreateTweenCG(Transform target, float destination, float duration, bool originActive,
        bool destActive, Curve curve)
    {
        TweenCG tweenScript;
        CanvasGroup cg = target.GetComponent<CanvasGroup>();
        if (TweenCgDic.ContainsKey(target))
        {
            tweenScript = TweenCgDic[target];
            tweenScript.Pause();
            TweenCgDic[target] = new TweenCG(cg, cg.alpha, destination, duration, originActive, destActive, curve);
            return TweenCgDic[target];
        }
        else
        {
            tweenScript = new TweenCG(cg, cg.alpha, destination, duration, originActive, destActive, curve);
            TweenCgDic.Add(target, tweenScript);
            return tweenScript;
        }
    }
    #endregion

    #region Graphic
    /// <summary>
    /// This is the alpha-only tween for any Graphic. The endpoints are copies of the Graphic's
    /// current colour with only alpha replaced.
    /// </summary>
    public static TweenGra CreateTweenGra(Transform target, float originAlpha, float destAlpha, float duration,
        bool originActive, bool destActive, Curve curve, bool cg = false)
    {
        Graphic gra = target.GetComponent<Graphic>();
        TweenGra tweenScript;
        Color origin = gra.color;
        Color destination = gra.color;
        origin.a = originAlpha;
        destination.a = destAlpha;
        if (TweenGraDic.ContainsKey(target))
        {
            tweenScript = TweenGraDic[target];
            tweenScript.Pause();
            TweenGraDic[target] = new TweenGra(gra, origin, destination, duration, originActive, destActive, curve, cg);
            return TweenGraDic[target];
        }
        else
        {
            tweenScript = new TweenGra(gra, origin, destination, duration, originActive, destActive, curve, cg);
            TweenGraDic.Add(target, tweenScript);
            return tweenScript;
        }
    }

    /// <summary>
    /// The origin is the Graphic's current colour and the destination is that colour with
    /// destAlpha.
    /// </summary>
    public static TweenGra CreateTweenGra(Transform target, float destAlpha, float duration,
        bool originActive, bool destActive, Curve curve, bool cg = false)
    {
        Graphic gra = target.GetComponent<Graphic>();
        TweenGra tweenScript;
        Color destination = gra.color;
        destination.a = destAlpha;
        if (TweenGraDic.ContainsKey(target))
        {
            tweenScript = TweenGraDic[target];
            tweenScript.Pause();
            TweenGraDic[target] = new TweenGra(gra, gra.color, destination, duration, originActive, destActive, curve, cg);
            return TweenGraDic[target];
        }
        else
        {
            tweenScript = new TweenGra(gra, gra.color, destination, duration, originActive, destActive, curve, cg);
            TweenGraDic.Add(target, tweenScript);
            return tweenScript;
        }
    }

    /// <summary>
    /// This is the full-colour Graphic tween, with both endpoints given explicitly.
    /// </summary>
    public static TweenGra CreateTweenGra(Transform target, Color origin, Color destination, float duration,
        bool originActive, bool destActive, Curve curve, bool cg = false)
    {
        Graphic gra = target.GetComponent<Graphic>();
        TweenGra tweenScript;
        if (TweenGraDic.ContainsKey(target))
        {
            tweenScript = TweenGraDic[target];
            tweenScript.Pause();
            TweenGraDic[target] = new TweenGra(gra, origin, destination, duration, originActive, destActive, curve, cg);
            return TweenGraDic[target];
        }
        else
        {
            tweenScript = new TweenGra(gra, origin, destination, duration, originActive, destActive, curve, cg);
            TweenGraDic.Add(target, tweenScript);
            return tweenScript;
        }
    }

    /// <summary>
    /// The origin is read from the Graphic's current colour, and the destination is used as given.
    /// </summary>
    public static TweenGra CreateTweenGra(Transform target, Color destination, float duration,
        bool originActive, bool destActive, Curve curve, bool cg = false)
    {
        Graphic gra = target.GetComponent<Graphic>();
        TweenGra tweenScript;
        if (TweenGraDic.ContainsKey(target))
        {
            tweenScript = TweenGraDic[target];
            tweenScript.Pause();
            TweenGraDic[target] = new TweenGra(gra, gra.color, destination, duration, originActive, destActive, curve, cg);
            return TweenGraDic[target];
        }
        else
        {
            tweenScript = new TweenGra(gra, gra.color, destination, duration, originActive, destActive, curve, cg);
            TweenGraDic.Add(target, tweenScript);
            return tweenScript;
        }
    }
    #endregion

    #region 对Vector
    /// <summary>
    /// Both endpoints have their z overwritten with the target's current depth in the chosen space,
    /// so the tween moves only in x and y. Example: an origin of (0, 0, 3) and a destination of (5,
    /// 5, 9), with localPosition.z = 1, become (0, 0, 1) and (5, 5, 1).
    /// </summary>
    public static TweenVec CreateTweenVec2D(Transform target, Vector3 origin, Vector3 destination, float duration, bool local,
        bool originActive, bool destActive, Curve curve, bool cg = false)
    {
        TweenVec tweenScript;
        if (local)
        {
            origin.z = target.localPosition.z;
            destination.z = target.localPosition.z;
        }
        else
        {
            origin.z = target.position.z;
            destination.z = target.position.z;
        }
        if (TweenVecDic.ContainsKey(target))
        {
            tweenScript = TweenVecDic[target];
            tweenScript.Pause();
            TweenVecDic[target] = new TweenVec(target, origin, destination, duration, local, originActive, destActive, curve, cg);
            return TweenVecDic[target];
        }
        else
        {
            tweenScript = new TweenVec(target, origin, destination, duration, local, originActive, destActive, curve, cg);
            TweenVecDic.Add(target, tweenScript);
            return tweenScript;
        }
    }

    /// <summary>
    /// The origin is the target's current position in the chosen space. The destination's z is
    /// forced to that position's z.
    /// </summary>
    public static TweenVec CreateTweenVec2D(Transform target, Vector3 destination, float duration, bool local,
        bool originActive, bool destActive, Curve curve, bool cg = false)
    {
        TweenVec tweenScript;
        Vector3 origin;
        if (local)
        {
            origin = target.localPosition;
            destination.z = target.localPosition.z;
        }
        else
        {
            origin = target.position;
            destination.z = target.position.z;
        }
        if (TweenVecDic.ContainsKey(target))
        {
            tweenScript = TweenVecDic[target];
            tweenScript.Pause();
            TweenVecDic[target] = new TweenVec(target, origin, destination, duration, local, originActive, destActive, curve, cg);
            return TweenVecDic[target];
        }
        else
        {
            tweenScript = new TweenVec(target, origin, destination, duration, local, originActive, destActive, curve, cg);
            TweenVecDic.Add(target, tweenScript);
            return tweenScript;
        }
    }

    /// <summary>
    /// The destination is the current position plus the offset, with z restored to the current
    /// depth. The offset's z therefore has no effect.
    /// </summary>
    public static TweenVec CreateTweenVecOffset2D(Transform target, Vector3 offset, float duration, bool local,
        bool originActive, bool destActive, Curve curve, bool cg = false)
    {
        TweenVec tweenScript;
        Vector3 origin, destination;
        if (local)
        {
            origin = target.localPosition;
            destination = target.localPosition + offset;
            destination.z = target.localPosition.z;
        }
        else
        {
            origin = target.position;
            destination = target.position + offset;
            destination.z = target.position.z;
        }
        if (TweenVecDic.ContainsKey(target))
        {
            tweenScript = TweenVecDic[target];
            tweenScript.Pause();
            TweenVecDic[target] = new TweenVec(target, origin, destination, duration, local, originActive, destActive, curve, cg);
            return TweenVecDic[target];
        }
        else
        {
            tweenScript = new TweenVec(target, origin, destination, duration, local, originActive, destActive, curve, cg);
            TweenVecDic.Add(target, tweenScript);
            return tweenScript;
        }
    }

    /// <summary>
    /// This is the 3D form: the endpoints keep their own z values, so depth animates as well.
    /// </summary>
    public static TweenVec CreateTweenVec3D(Transform target, Vector3 origin, Vector3 destination, float duration, bool local,
        bool originActive, bool destActive, Curve curve, bool cg = false)
    {
        TweenVec tweenScript;
        if (TweenVecDic.ContainsKey(target))
        {
            tweenScript = TweenVecDic[target];
            tweenScript.Pause();
            TweenVecDic[target] = new TweenVec(target, origin, destination, duration, local, originActive, destActive, curve, cg);
            return TweenVecDic[target];
        }
        else
        {
            tweenScript = new TweenVec(target, origin, destination, duration, local, originActive, destActive, curve, cg);
            TweenVecDic.Add(target, tweenScript);
            return tweenScript;
        }
    }

    /// <summary>
    /// The origin is the current local or world position, and all three destination axes are used.
    /// </summary>
    public static TweenVec CreateTweenVec3D(Transform target, Vector3 destination, float duration, bool local,
        bool originActive, bool destActive, Curve curve, bool cg = false)
    {
        TweenVec tweenScript;
        Vector3 origin;
        if (local)
        {
            origin = target.localPosition;
        }
        else
        {
            origin = target.position;
        }
        if (TweenVecDic.ContainsKey(target))
        {
            tweenScript = TweenVecDic[target];
            tweenScript.Pause();
            TweenVecDic[target] = new TweenVec(target, origin, destination, duration, local, originActive, destActive, curve, cg);
            return TweenVecDic[target];
        }
        else
        {
            tweenScript = new TweenVec(target, origin, destination, duration, local, originActive, destActive, curve, cg);
            TweenVecDic.Add(target, tweenScript);
            return tweenScript;
        }
    }

    /// <summary>
    /// The destination is the current position plus the full offset, including z.
    /// </summary>
    public static TweenVec CreateTweenVecOffset3D(Transform target, Vector3 offset, float duration, bool local,
        bool originActive, bool destActive, Curve curve, bool cg = false)
    {
        TweenVec tweenScript;
        Vector3 origin, destination;
        if (local)
        {
            origin = target.localPosition;
            destination = target.localPosition + offset;
        }
        else
        {
            origin = target.position;
            destination = target.position + offset;
        }
        if (TweenVecDic.ContainsKey(target))
        {
            tweenScript = TweenVecDic[target];
            tweenScript.Pause();
            TweenVecDic[target] = new TweenVec(target, origin, destination, duration, local, originActive, destActive, curve, cg);
            return TweenVecDic[target];
        }
        else
        {
            tweenScript = new TweenVec(target, origin, destination, duration, local, originActive, destActive, curve, cg);
            TweenVecDic.Add(target, tweenScript);
            return tweenScript;
        }
    }
    #endregion

    #region 对Text
    /// <summary>
    /// The tween is built against the target's Text component with explicit integer font sizes. Any
    /// existing entry is paused and replaced.
    /// </summary>
    public static TweenFont CreateTweenFont(Transform target, int origin, int destination, float duration, bool originActive,
        bool destActive, Curve curve, bool cg = false)
    {
        Text txt = target.GetComponent<Text>();
        TweenFont tweenScript;
        if (TweenFontDic.ContainsKey(target))
        {
            tweenScript = TweenFontDic[target];
            tweenScript.Pause();
            TweenFontDic[target] = new TweenFont(txt, origin, destination, duration, originActive, destActive, curve, cg);
            return TweenFontDic[target];
        }
        else
        {
            tweenScript = new TweenFont(txt, origin, destination, duration, originActive, destActive, curve, cg);
            TweenFontDic.Add(target, tweenScript);
            return tweenScript;
        }
    }

    /// <summary>
    /// The starting size is the Text's current fontSize at this call.
    /// </summary>
    public static TweenFont CreateTweenFont(Transform target, int destination, float duration, bool originActive,
        bool destActive, Curve curve, bool cg = false)
    {
        Text txt = target.GetComponent<Text>();
        TweenFont tweenScript;
        if (TweenFontDic.ContainsKey(target))
        {
            tweenScript = TweenFontDic[target];
            tweenScript.Pause();
            TweenFontDic[target] = new TweenFont(txt, txt.fontSize, destination, duration, originActive, destActive, curve, cg);
            return TweenFontDic[target];
        }
        else
        {
            tweenScript = new TweenFont(txt, txt.fontSize, destination, duration, originActive, destActive, curve, cg);
            TweenFontDic.Add(target, tweenScript);
            return tweenScript;
        }
    }
    #endregion

    #region  对Rect
    /// <summary>
    /// This animates a RectTransform between two Vector2 values given explicitly.
    /// </summary>
    public static TweenRect CreateTweenRect(Transform target, Vector2 origin, Vector2 destination,
        float duration, bool originActive, bool destActive, Curve curve, bool cg = false)
    {
        TweenRect tweenScript;
        RectTransform rect = target.GetComponent<RectTransform>();
        if (TweenRectDic.ContainsKey(target))
        {
            tweenScript = TweenRectDic[target];
            tweenScript.Pause();
            TweenRectDic[target] = new TweenRect(rect, origin, destination, duration, originActive, destActive, curve, cg);
            return TweenRectDic[target];
        }
        else
        {
            tweenScript = new TweenRect(rect, origin, destination, duration, originActive, destActive, curve, cg);
            TweenRectDic.Add(target, tweenScript);
            return tweenScript;
        }
    }

    public static TweenRect CreateTweenRect(Transform target, Vector2 destination,
        float duration, bool originActive, bool destActive, Curve curve, bool cg = false)
    {
        TweenRect tweenScript;
        RectTransform rect = target.GetComponent<RectTransform>();
        if (TweenRectDic.ContainsKey(target))
        {
            tweenScript = TweenRectDic[target];
            tweenScript.Pause();
            // The origin is rect.rect.size, the current width and height of the RectTransform,
            // read after the old tween is paused.
            TweenRectDic[target] = new TweenRect(rect, rect.rect.size, destination, duration, originActive, destActive, curve, cg);
            return TweenRectDic[target];
        }
        else
        {
            tweenScript = new TweenRect(rect, rect.rect.size, destination, duration, originActive, destActive, curve, cg);
            TweenRectDic.Add(target, tweenScript);
            return tweenScript;
        }
    }
    #endregion
    #endregion
    #region 对Ani3D
    #region 对localScale数值
    public static TweenScale CreateTweenScale(Transform target, float origin, float destination, float duration, bool originActive,
        bool destActive, Curve curve, bool cg = false)
    {
        // A single number becomes a uniform scale vector. Example: origin 0.5 and destination 2
        // give (0.5, 0.5, 0.5) and (2, 2, 2).
        Vector3 d = new Vector3(destination, destination, destination);
        Vector3 o = new Vector3(origin, origin, origin);
        TweenScale tweenScript;
        if (TweenScaleDic.ContainsKey(target))
        {
            tweenScript = TweenScaleDic[target];
            tweenScript.Pause();
            TweenScaleDic[target] = new TweenScale(target, o, d, duration, originActive, destActive, curve, cg);
            return TweenScaleDic[target];
        }
        else
        {
            TweenScale temp = new TweenScale(target, o, d, duration, originActive, destActive, curve, cg);
            TweenScaleDic.Add(target, temp);
            return temp;
        }
    }

    /// <summary>
    /// The origin is the target's localScale at this call, which may be non-uniform. The
    /// destination is uniform.
    /// </summary>
    public static TweenScale CreateTweenScale(Transform target, float destination, float duration, bool originActive,
        bool destActive, Curve curve, bool cg = false)
    {
        Vector3 d = new Vector3(destination, destination, destination);
        TweenScale tweenScript;
        if (TweenScaleDic.ContainsKey(target))
        {
            tweenScript = TweenScaleDic[target];
            tweenScript.Pause();
            TweenScaleDic[target] = new TweenScale(target, target.localScale, d, duration, originActive, destActive, curve, cg);
            return TweenScaleDic[target];
        }
        else
        {
            tweenScript = new TweenScale(target, target.localScale, d, duration, originActive, destActive, curve, cg);
            TweenScaleDic.Add(target, tweenScript);
            return tweenScript;
        }
    }

    /// <summary>
    /// Both scale endpoints are given per axis.
    /// </summary>
    public static TweenScale CreateTweenScale(Transform target, Vector3 origin, Vector3 destination, float duration, bool originActive,
        bool destActive, Curve curve, bool cg = false)
    {
        TweenScale tweenScript;
        if (TweenScaleDic.ContainsKey(target))
        {
            tweenScript = TweenScaleDic[target];
            tweenScript.Pause();
            TweenScaleDic[target] = new TweenScale(target, origin, destination, duration, originActive, destActive, curve, cg);
            return TweenScaleDic[target];
        }
        else
        {
            tweenScript = new TweenScale(target, origin, destination, duration, originActive, destActive, curve, cg);
            TweenScaleDic.Add(target, tweenScript);
            return tweenScript;
        }
    }

    /// <summary>
    /// The origin is the current localScale and the destination is used per axis.
    /// </summary>
    public static TweenScale CreateTweenScale(Transform target, Vector3 destination, float duration, bool originActive,
        bool destActive, Curve curve, bool cg = false)
    {
        TweenScale tweenScript;
        if (TweenScaleDic.ContainsKey(target))
        {
            tweenScript = TweenScaleDic[target];
            tweenScript.Pause();
            TweenScaleDic[target] = new TweenScale(target, target.localScale, destination, duration, originActive, destActive, curve, cg);
            return TweenScaleDic[target];
        }
        else
        {
            tweenScript = new TweenScale(target, target.localScale, destination, duration, originActive, destActive, curve, cg);
            TweenScaleDic.Add(target, tweenScript);
            return tweenScript;
        }
    }
    #endregion
    #endregion

    #region 对Ani音效
    #region 对Audio
    public static TweenAudio CreateTweenAudio(Transform target, float origin, float destination, float duration, bool originActive,
        bool destActive, Curve curve, bool cg = false)
    {
        TweenAudio tweenScript;
        // The entry is keyed by the AudioSource found on the target. Calling this overload or the
        // AudioSource overload for the same component replaces the same entry.
        AudioSource audioSource = target.GetComponent<AudioSource>();
        if (TweenAudioDic.ContainsKey(audioSource))
        {
            tweenScript = TweenAudioDic[audioSource];
            tweenScript.Pause();
            TweenAudioDic[audioSource] = new TweenAudio(audioSource, origin, destination, duration, originActive, destActive, curve, cg);
            return TweenAudioDic[audioSource];
        }
        else
        {
            tweenScript = new TweenAudio(audioSource, origin, destination, duration, originActive, destActive, curve, cg);
            TweenAudioDic.Add(audioSource, tweenScript);
            return tweenScript;
        }
    }

    /// <summary>
    /// The starting value is the AudioSource's volume at the time of this call.
    /// </summary>
    public static TweenAudio CreateTweenAudio(Transform target, float destination, float duration, bool originActive,
        bool destActive, Curve curve, bool cg = false)
    {
        TweenAudio tweenScript;
        AudioSource audioSource = target.GetComponent<AudioSource>();
        if (TweenAudioDic.ContainsKey(audioSource))
        {
            tweenScript = TweenAudioDic[audioSource];
            tweenScript.Pause();
            TweenAudioDic[audioSource] = new TweenAudio(audioSource, audioSource.volume, destination, duration, originActive, destActive, curve, cg);
            return TweenAudioDic[audioSource];
        }
        else
        {
            tweenScript = new TweenAudio(audioSource, audioSource.volume, destination, duration, originActive, destActive, curve, cg);
            TweenAudioDic.Add(audioSource, tweenScript);
            return tweenScript;
        }
    }

    /// <summary>
    /// This overload takes the AudioSource directly and uses explicit volume endpoints.
    /// </summary>
    public static TweenAudio CreateTweenAudio(AudioSource audioSource, float origin, float destination, float duration, bool originActive,
        bool destActive, Curve curve, bool cg = false)
    {
        TweenAudio tweenScript;
        if (TweenAudioDic.ContainsKey(audioSource))
        {
            tweenScript = TweenAudioDic[audioSource];
            tweenScript.Pause();
            TweenAudioDic[audioSource] = new TweenAudio(audioSource, origin, destination, duration, originActive, destActive, curve, cg);
            return TweenAudioDic[audioSource];
        }
        else
        {
            tweenScript = new TweenAudio(audioSource, origin, destination, duration, originActive, destActive, curve, cg);
            TweenAudioDic.Add(audioSource, tweenScript);
            return tweenScript;
        }
    }

    /// <summary>
    /// The origin is the AudioSource's current volume, and the destination is the given value.
    /// </summary>
    public static TweenAudio CreateTweenAudio(AudioSource audioSource, float destination, float duration, bool originActive,
        bool destActive, Curve curve, bool cg = false)
    {
        TweenAudio tweenScript;
        if (TweenAudioDic.ContainsKey(audioSource))
        {
            tweenScript = TweenAudioDic[audioSource];
            tweenScript.Pause();
            TweenAudioDic[audioSource] = new TweenAudio(audioSource, audioSource.volume, destination, duration, originActive, destActive, curve, cg);
            return TweenAudioDic[audioSource];
        }
        else
        {
            tweenScript = new TweenAudio(audioSource, audioSource.volume, destination, duration, originActive, destActive, curve, cg);
            TweenAudioDic.Add(audioSource, tweenScript);
            return tweenScript;
        }
    }
    #endregion
    #region 对Outline
    public static TweenOutline CreateTweenOutline(Transform target, float originAlpha, float destAlpha, float duration,
    bool originActive, bool destActive, Curve curve, bool cg = false)
    {
        Outline outline = target.GetComponent<Outline>();
        TweenOutline tweenScript;
        // Both endpoints copy the Outline's current effectColor, and only alpha differs between
        // them. The outline's RGB is therefore preserved.
        Color origin = outline.effectColor;
        Color destination = outline.effectColor;
        origin.a = originAlpha;
        destination.a = destAlpha;
        if (TweenOutlineDic.ContainsKey(target))
        {
            tweenScript = TweenOutlineDic[target];
            tweenScript.Pause();
            TweenOutlineDic[target] = new TweenOutline(outline, origin, destination, duration, originActive, destActive, curve, cg);
            return TweenOutlineDic[target];
        }
        else
        {
            tweenScript = new TweenOutline(outline, origin, destination, duration, originActive, destActive, curve, cg);
            TweenOutlineDic.Add(target, tweenScript);
            return tweenScript;
        }
    }

    /// <summary>
    /// The origin is the current effectColor, and the destination is that colour with destAlpha.
    /// </summary>
    public static TweenOutline CreateTweenOutline(Transform target, float destAlpha, float duration,
        bool originActive, bool destActive, Curve curve, bool cg = false)
    {
        Outline outline = target.GetComponent<Outline>();
        TweenOutline tweenScript;
        Color destination = outline.effectColor;
        destination.a = destAlpha;
        if (TweenOutlineDic.ContainsKey(target))
        {
            tweenScript = TweenOutlineDic[target];
            tweenScript.Pause();
            TweenOutlineDic[target] = new TweenOutline(outline, outline.effectColor, destination, duration, originActive, destActive, curve, cg);
            return TweenOutlineDic[target];
        }
        else
        {
            tweenScript = new TweenOutline(outline, outline.effectColor, destination, duration, originActive, destActive, curve, cg);
            TweenOutlineDic.Add(target, tweenScript);
            return tweenScript;
        }
    }

    /// <summary>
    /// Both outline colours are given explicitly, so RGB can change too.
    /// </summary>
    public static TweenOutline CreateTweenOutline(Transform target, Color origin, Color destination, float duration,
        bool originActive, bool destActive, Curve curve, bool cg = false)
    {
        Outline outline = target.GetComponent<Outline>();
        TweenOutline tweenScript;
        if (TweenOutlineDic.ContainsKey(target))
        {
            tweenScript = TweenOutlineDic[target];
            tweenScript.Pause();
            TweenOutlineDic[target] = new TweenOutline(outline, origin, destination, duration, originActive, destActive, curve, cg);
            return TweenOutlineDic[target];
        }
        else
        {
            tweenScript = new TweenOutline(outline, origin, destination, duration, originActive, destActive, curve, cg);
            TweenOutlineDic.Add(target, tweenScript);
            return tweenScript;
        }
    }

    /// <summary>
    /// The origin is the current effectColor, and the destination is the given colour.
    /// </summary>
    public static TweenOutline CreateTweenOutline(Transform target, Color destination, float duration,
        bool originActive, bool destActive, Curve curve, bool cg = false)
    {
        Outline outline = target.GetComponent<Outline>();
        TweenOutline tweenScript;
        if (TweenOutlineDic.ContainsKey(target))
        {
            tweenScript = TweenOutlineDic[target];
            tweenScript.Pause();
            TweenOutlineDic[target] = new TweenOutline(outline, outline.effectColor, destination, duration, originActive, destActive, curve, cg);
            return TweenOutlineDic[target];
        }
        else
        {
            tweenScript = new TweenOutline(outline, outline.effectColor, destination, duration, originActive, destActive, curve, cg);
            TweenOutlineDic.Add(target, tweenScript);
            return tweenScript;
        }
    }
    #endregion
    /// <summary>
    /// The tween is built against the target's Text component with explicit integer endpoints,
    /// replacing and pausing any earlier one.
    /// </summary>
    public static TweenNumber CreateTweenNumber(Transform target, int origin, int destination, float duration, bool originActive,
        bool destActive, Curve curve, bool cg = false)
    {
        Text txt = target.GetComponent<Text>();
        TweenNumber tweenScript;
        if (TweenNumberDic.ContainsKey(target))
        {
            tweenScript = TweenNumberDic[target];
            tweenScript.Pause();
            TweenNumberDic[target] = new TweenNumber(txt, origin, destination, duration, originActive, destActive, curve, cg);
            return TweenNumberDic[target];
        }
        else
        {
            tweenScript = new TweenNumber(txt, origin, destination, duration, originActive, destActive, curve, cg);
            TweenNumberDic.Add(target, tweenScript);
            return tweenScript;
        }
    }

    public static TweenNumber CreateTweenNumber(Transform target, int destination, float duration, bool originActive,
        bool destActive, Curve curve, bool cg = false)
    {
        Text txt = target.GetComponent<Text>();
        TweenNumber tweenScript;
        if (TweenNumberDic.ContainsKey(target))
        {
            tweenScript = TweenNumberDic[target];
            tweenScript.Pause();
            // The starting number is parsed from the Text's current content. Int32.Parse throws
            // FormatException for text that is not a plain integer, such as "12.5", and
            // ArgumentNullException if the text is null.
            TweenNumberDic[target] = new TweenNumber(txt, Int32.Parse(txt.text), destination, duration, originActive, destActive, curve, cg);
            return TweenNumberDic[target];
        }
        else
        {
            tweenScript = new TweenNumber(txt, Int32.Parse(txt.text), destination, duration, originActive, destActive, curve, cg);
            TweenNumberDic.Add(target, tweenScript);
            return tweenScript;
        }
    }
    #endregion
    #endregion
    #endregion
}
