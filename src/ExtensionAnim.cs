/*
 * Lets any component start or fetch ManaAnim animations in extension-method form. Each method
 * passes the component's transform, plus its other arguments unchanged, to the ManaAnim method of
 * the same name and returns that result, so the behaviour and any errors come from ManaAnim. The
 * audio methods are the exception: they take an AudioSource and pass the source itself. The
 * defaults declared here are the ones callers get, because each wrapper passes every argument
 * explicitly, so ManaAnim's own defaults never apply through these methods.
 */
using UnityEngine.Events;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ManaAnim 的扩展形式
/// </summary>
public static class ExtensionAnim {
    /// <summary>
    /// Of the first four, only Shake and Zoom2D default the curve to EaseOutQuad. Move2D and
    /// MoveOffset2D require it.
    /// </summary>
    public static Shake Shake(this Component target, float duration, int repeat, Vector3 strength, Curve curve = Curve.EaseOutQuad) { return ManaAnim.Shake(target.transform, duration, repeat, strength, curve); }
    /// <summary>
    /// Move2D takes a destination and MoveOffset2D an offset. Both pass the local flag and the
    /// curve through.
    /// </summary>
    public static Move2D Move2D(this Component target, Vector3 destination, float duration, bool local, Curve curve) { return ManaAnim.Move2D(target.transform, destination, duration, local, curve); }
    public static Move2D MoveOffset2D(this Component target, Vector3 offset, float duration, bool local, Curve curve) { return ManaAnim.MoveOffset2D(target.transform, offset, duration, local, curve); }
    /// <summary>
    /// Zoom2D forwards a second transform, zoom, alongside the target, together with a stay time.
    /// </summary>
    public static Zoom2D Zoom2D(this Component target, float destination, float duration, float stay, Transform zoom, Curve curve = Curve.EaseOutQuad) { return ManaAnim.Zoom2D(target.transform, destination, duration, stay, zoom, curve); }
    /// <summary>
    /// The For, Bac and ReFor groups take nothing beyond the target, so everything else about the
    /// run is decided inside ManaAnim.
    /// </summary>
    public static StreamScale StreamForScale(this Component target) { return ManaAnim.StreamForScale(target.transform); }
    public static StreamScale StreamReForScale(this Component target) { return ManaAnim.StreamReForScale(target.transform); }
    public static TweenSr TweenForSr(this Component target) { return ManaAnim.TweenForSr(target.transform); }
    public static TweenCG TweenForCG(this Component target) { return ManaAnim.TweenForCG(target.transform); }
    public static TweenGra TweenForGra(this Component target) { return ManaAnim.TweenForGra(target.transform); }
    public static TweenVec TweenForVec(this Component target) { return ManaAnim.TweenForVec(target.transform); }
    public static TweenScale TweenForScale(this Component target) { return ManaAnim.TweenForScale(target.transform); }
    /// <summary>
    /// The audio forms are typed on AudioSource, so they cannot be called on any other component.
    /// </summary>
    public static TweenAudio TweenForAudio(this AudioSource target) { return ManaAnim.TweenForAudio(target); }
    public static TweenSr TweenBacSr(this Component target) { return ManaAnim.TweenBacSr(target.transform); }
    public static TweenCG TweenBacCG(this Component target) { return ManaAnim.TweenBacCG(target.transform); }
    public static TweenGra TweenBacGra(this Component target) { return ManaAnim.TweenBacGra(target.transform); }
    public static TweenVec TweenBacVec(this Component target) { return ManaAnim.TweenBacVec(target.transform); }
    public static TweenScale TweenBacScale(this Component target) { return ManaAnim.TweenBacScale(target.transform); }
    public static TweenAudio TweenBacAudio(this AudioSource target) { return ManaAnim.TweenBacAudio(target); }
    /// <summary>
    /// Only the ReFor group has Font and Number forms. It has no audio form, and For and Bac have
    /// no Font or Number forms.
    /// </summary>
    public static TweenSr TweenReForSr(this Component target) { return ManaAnim.TweenReForSr(target.transform); }
    public static TweenCG TweenReForCG(this Component target) { return ManaAnim.TweenReForCG(target.transform); }
    public static TweenGra TweenReForGra(this Component target) { return ManaAnim.TweenReForGra(target.transform); }
    public static TweenVec TweenReForVec(this Component target) { return ManaAnim.TweenReForVec(target.transform); }
    public static TweenFont TweenReForFont(this Component target) { return ManaAnim.TweenReForFont(target.transform); }
    public static TweenScale TweenReForScale(this Component target) { return ManaAnim.TweenReForScale(target.transform); }
    public static TweenNumber TweenReForNumber(this Component target) { return ManaAnim.TweenReForNumber(target.transform); }
    /// <summary>
    /// The Get group covers StreamScale and seven tween kinds, including Outline, which has no
    /// other wrapper here. There is no Get form for Gra or Audio.
    /// </summary>
    public static StreamScale GetStreamScale(this Component target) { return ManaAnim.GetStreamScale(target.transform); }
    public static TweenSr GetTweenSr(this Component target) { return ManaAnim.GetTweenSr(target.transform); }
    public static TweenCG GetTweenCG(this Component target) { return ManaAnim.GetTweenCG(target.transform); }
    public static TweenVec GetTweenVec(this Component target) { return ManaAnim.GetTweenVec(target.transform); }
    public static TweenFont GetTweenFont(this Component target) { return ManaAnim.GetTweenFont(target.transform); }
    public static TweenScale GetTweenScale(this Component target) { return ManaAnim.GetTweenScale(target.transform); }
    public static TweenOutline GetTweenOutline(this Component target) { return ManaAnim.GetTweenOutline(target.transform); }
    public static TweenNumber GetTweenNumber(this Component target) { return ManaAnim.GetTweenNumber(target.transform); }
    /// <summary>
    /// Takes only the target.
    /// </summary>
    public static Move2D CreateMove2D(this Component target) { return ManaAnim.CreateMove2D(target.transform); }
    /// <summary>
    /// The delay, duration and destination lists and the optional action lists are passed on as the
    /// same list objects; this wrapper copies none of them.
    /// </summary>
    public static StreamScale CreateStreamScale(this Component target, List<float> delayList, List<float> durationList, List<VecPair> destKvList, bool originActive, bool destActive, Curve curve, bool cg = false, List<UnityAction> startActionList = null, List<UnityAction> finishActionList = null) { return ManaAnim.CreateStreamScale(target.transform, delayList, durationList, destKvList, originActive, destActive, curve, cg, startActionList, finishActionList); }
    /// <summary>
    /// Two CreateTweenSr overloads exist. This one takes alpha floats and defaults every flag. The
    /// next takes full Colors and requires originActive, destActive and curve. Only CreateTweenSr
    /// has the trailing group flag, which defaults to false.
    /// </summary>
    public static TweenSr CreateTweenSr(this Component target, float originAlpha, float destAlpha, float duration, bool originActive = true, bool destActive = true, Curve curve = Curve.EaseOutQuad, bool cg = false, bool group = false) { return ManaAnim.CreateTweenSr(target.transform, originAlpha, destAlpha, duration, originActive, destActive, curve, cg, group); }
    public static TweenSr CreateTweenSr(this Component target, Color origin, Color destination, float duration, bool originActive, bool destActive, Curve curve, bool cg = false, bool group = false) { return ManaAnim.CreateTweenSr(target.transform, origin, destination, duration, originActive, destActive, curve, cg, group); }
    /// <summary>
    /// CreateTweenCG has no defaults and no cg flag, so every argument must be given.
    /// </summary>
    public static TweenCG CreateTweenCG(this Component target, float origin, float destination, float duration, bool originActive, bool destActive, Curve curve) { return ManaAnim.CreateTweenCG(target.transform, origin, destination, duration, originActive, destActive, curve); }
    /// <summary>
    /// There are three CreateTweenGra forms: alpha floats with only cg defaulted; origin and
    /// destination Colors with all flags defaulted; and a destination Color only.
    /// </summary>
    public static TweenGra CreateTweenGra(this Component target, float originAlpha, float destAlpha, float duration, bool originActive, bool destActive, Curve curve, bool cg = false) { return ManaAnim.CreateTweenGra(target.transform, originAlpha, destAlpha, duration, originActive, destActive, curve, cg); }
    public static TweenGra CreateTweenGra(this Component target, Color origin, Color destination, float duration, bool originActive = true, bool destActive = true, Curve curve = Curve.EaseOutQuad, bool cg = false) { return ManaAnim.CreateTweenGra(target.transform, origin, destination, duration, originActive, destActive, curve, cg); }
    public static TweenGra CreateTweenGra(this Component target, Color destination, float duration, bool originActive, bool destActive, Curve curve, bool cg = false) { return ManaAnim.CreateTweenGra(target.transform, destination, duration, originActive, destActive, curve, cg); }
    /// <summary>
    /// Both Vec2D forms default every flag, with local false, and differ only in whether an origin
    /// is given. Vec3D has no origin form and requires its flags.
    /// </summary>
    public static TweenVec CreateTweenVec2D(this Component target, Vector3 origin, Vector3 destination, float duration, bool local = false, bool originActive = true, bool destActive = true, Curve curve = Curve.EaseOutQuad, bool cg = false) { return ManaAnim.CreateTweenVec2D(target.transform, origin, destination, duration, local, originActive, destActive, curve, cg); }
    public static TweenVec CreateTweenVec2D(this Component target, Vector3 destination, float duration, bool local = false, bool originActive = true, bool destActive = true, Curve curve = Curve.EaseOutQuad, bool cg = false) { return ManaAnim.CreateTweenVec2D(target.transform, destination, duration, local, originActive, destActive, curve, cg); }
    public static TweenVec CreateTweenVec3D(this Component target, Vector3 destination, float duration, bool local, bool originActive, bool destActive, Curve curve, bool cg = false) { return ManaAnim.CreateTweenVec3D(target.transform, destination, duration, local, originActive, destActive, curve, cg); }
    /// <summary>
    /// Origin and destination are ints.
    /// </summary>
    public static TweenFont CreateTweenFont(this Component target, int origin, int destination, float duration, bool originActive, bool destActive, Curve curve, bool cg = false) { return ManaAnim.CreateTweenFont(target.transform, origin, destination, duration, originActive, destActive, curve, cg); }
    /// <summary>
    /// There are four CreateTweenScale forms: float or Vector3, each with or without an origin.
    /// Only this float form with an origin defaults its flags. A call (.9f, 1f, true, true,
    /// EaseOutQuad) cannot use this form, because the bool in third place is no float. It therefore
    /// resolves to the next form, with destination .9 and duration 1.
    /// </summary>
    public static TweenScale CreateTweenScale(this Component target, float origin, float destination, float duration, bool originActive = true, bool destActive = true, Curve curve = Curve.EaseOutQuad, bool cg = false) { return ManaAnim.CreateTweenScale(target.transform, origin, destination, duration, originActive, destActive, curve, cg); }
    public static TweenScale CreateTweenScale(this Component target, float destination, float duration, bool originActive, bool destActive, Curve curve, bool cg = false) { return ManaAnim.CreateTweenScale(target.transform, destination, duration, originActive, destActive, curve, cg); }
    /// <summary>
    /// Called as (Vector3, Vector3, 1, true, true, curve), the int 1 converts to the float
    /// duration.
    /// </summary>
    public static TweenScale CreateTweenScale(this Component target, Vector3 origin, Vector3 destination, float duration, bool originActive, bool destActive, Curve curve, bool cg = false) { return ManaAnim.CreateTweenScale(target.transform, origin, destination, duration, originActive, destActive, curve, cg); }
    public static TweenScale CreateTweenScale(this Component target, Vector3 destination, float duration, bool originActive, bool destActive, Curve curve, bool cg = false) { return ManaAnim.CreateTweenScale(target.transform, destination, duration, originActive, destActive, curve, cg); }
    /// <summary>
    /// Takes a single float destination plus duration and flags.
    /// </summary>
    public static TweenAudio CreateTweenAudio(this AudioSource target, float destination, float duration, bool originActive, bool destActive, Curve curve, bool cg = false) { return ManaAnim.CreateTweenAudio(target, destination, duration, originActive, destActive, curve, cg); }
    /// <summary>
    /// Takes int origin and destination, and all flags default.
    /// </summary>
    public static TweenNumber CreateTweenNumber(this Component target, int origin, int destination, float duration, bool originActive = true, bool destActive = true, Curve curve = Curve.EaseOutQuad, bool cg = false) { return ManaAnim.CreateTweenNumber(target.transform, origin, destination, duration, originActive, destActive, curve, cg); }
}

