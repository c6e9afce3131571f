/*
 * Checks the tween and stream helpers of ManaAnim by running them frame by frame and sampling the
 * value each one drives. Each test starts on a reset game with the ManaAnim manager, builds a
 * component on a new GameObject, creates a tween on it, then starts, turns, pauses or restarts it
 * between calls to Game.Frames. ForthAndBack holds the round trip that the single-tween tests
 * share, with counters on its finish events. The traces below take a frame as 0.02 s, as the
 * Move2D test shows: 10 frames carry a 0.5 s linear move 0.4 of its way.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Xunit;

public class AnimTests
{
    public AnimTests() { Game.Reset(); Game.Manager<ManaAnim>(); }

    static T New<T>() where T : Component => new GameObject(typeof(T).Name, typeof(T)).GetComponent<T>();

    /// <summary>Puts a 0.5 s tween (hidden at its origin, shown at its destination) at its origin as the game does, starts it
    /// forward, turns it back and forward again mid-way, lets it reach its destination, then sends it back to its origin.</summary>
    static void ForthAndBack(TweenRoot tween, Action forward, Action backward, Func<float> value, float origin, float destination)
    {
        int forth = 0, back = 0;
        tween.OnForwardFinish += () => forth++;
        tween.OnBackwardFinish += () => back++;
        GameObject go = tween.Component.gameObject;
        // span is the distance between the two ends and way how far the value has gone from the
        // origin, so the checks hold whichever end is larger.
        float span = Math.Abs(destination - origin);
        Func<float> way = () => Math.Abs(value() - origin);
        tween.InOrigin = true;
        Assert.False(go.activeSelf);

        forward(); Game.Frames(10);
        float mid = way();
        Assert.True(go.activeSelf);
        // 10 frames are 0.2 s of the 0.5 s tween: a linear run is 40% of the way and EaseOutQuad
        // 64%, so the bounds leave room for either curve.
        Assert.InRange(mid, 0.2f * span, 0.9f * span);
        backward(); Game.Frames(1);
        float turn = way();
        // One frame back must move towards the origin by a positive amount under 20% of the span,
        // and the next check mirrors this forward, so a turn goes on from the value reached
        // instead of jumping to an end.
        Assert.InRange(turn, mid - 0.2f * span, mid - 1e-4f);
        forward(); Game.Frames(1);
        Assert.InRange(way(), turn + 1e-4f, turn + 0.2f * span);
        Game.Frames(30);
        Assert.Equal(destination, value(), 3);
        Assert.True(go.activeSelf);
        // The turns fired no finish; only the completed forward run counted.
        Assert.Equal((1, 0), (forth, back));

        backward(); Game.Frames(30);
        Assert.Equal(origin, value(), 3);
        Assert.False(go.activeSelf);
        Assert.Equal((1, 1), (forth, back));
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void TweenSrFadesASprite()
    {
        var sr = New<SpriteRenderer>();
        ForthAndBack(sr.CreateTweenSr(0f, 1f, 0.5f, false, true), () => sr.TweenForSr(), () => sr.TweenBacSr(), () => sr.color.a, 0, 1);
    }

    [Fact]
    public void TweenCGFadesAPanel()
    {
        var cg = New<CanvasGroup>();
        ForthAndBack(cg.CreateTweenCG(0f, 1f, 0.5f, false, true, Curve.EaseOutQuad), () => cg.TweenForCG(), () => cg.TweenBacCG(), () => cg.alpha, 0, 1);
        Assert.False(cg.interactable);
        cg.TweenForCG(); Game.Frames(30);
        Assert.True(cg.interactable);
    }

    [Fact]
    public void TweenGraFadesAGraphic()
    {
        var img = New<Image>();
        ForthAndBack(img.CreateTweenGra(0f, 0.8f, 0.5f, false, true, Curve.EaseOutQuad), () => img.TweenForGra(), () => img.TweenBacGra(), () => img.color.a, 0, 0.8f);
    }

    [Fact]
    public void TweenVecMovesAnObject()
    {
        var tra = new GameObject("GardenMini").transform;
        ForthAndBack(tra.CreateTweenVec2D(new Vector3(-6, 1, 2), new Vector3(4, 1, 2), 0.5f, false, false, true), () => tra.TweenForVec(), () => tra.TweenBacVec(), () => tra.position.x, -6, 4);
    }

    [Fact]
    public void TweenFontGrowsAText()
    {
        var text = New<Text>();
        ForthAndBack(text.CreateTweenFont(1, 25, 0.5f, false, true, Curve.EaseOutQuad), () => ManaAnim.TweenForFont(text.transform), () => ManaAnim.TweenBacFont(text.transform), () => text.fontSize, 1, 25);
    }

    [Fact]
    public void TweenRectResizesARect()
    {
        var rect = New<RectTransform>();
        ForthAndBack(ManaAnim.CreateTweenRect(rect, new Vector2(0, 50), new Vector2(300, 50), 0.5f, false, true, Curve.EaseOutQuad), () => ManaAnim.TweenForRect(rect), () => ManaAnim.TweenBacRect(rect), () => rect.sizeDelta.x, 0, 300);
    }

    [Fact]
    public void TweenScaleScalesAnObject()
    {
        var tra = new GameObject("Da_Star1").transform;
        ForthAndBack(tra.CreateTweenScale(new Vector3(), Vector3.one, 0.5f, false, true, Curve.EaseOutQuad), () => tra.TweenForScale(), () => tra.TweenBacScale(), () => tra.localScale.y, 0, 1);
    }

    [Fact]
    public void TweenAudioFadesTheMusic()
    {
        var music = New<AudioSource>();
        music.volume = 0;
        ForthAndBack(music.CreateTweenAudio(1f, 0.5f, false, true, Curve.EaseOutQuad), () => music.TweenForAudio(), () => music.TweenBacAudio(), () => music.volume, 0, 1);
    }

    [Fact]
    public void TweenOutlineFadesAnOutline()
    {
        var outline = New<Outline>();
        ForthAndBack(ManaAnim.CreateTweenOutline(outline.transform, 0f, 0.7882353f, 0.5f, false, true, Curve.EaseOutQuad), () => ManaAnim.TweenForOutline(outline.transform), () => ManaAnim.TweenBacOutline(outline.transform), () => outline.effectColor.a, 0, 0.7882353f);
        Assert.True(outline.enabled);
    }

    [Fact]
    public void TweenNumberCountsAText()
    {
        var text = New<Text>();
        ForthAndBack(text.CreateTweenNumber(0, 100, 0.5f, false, true), () => ManaAnim.TweenForNumber(text.transform), () => ManaAnim.TweenBacNumber(text.transform), () => int.Parse(text.text), 0, 100);
    }

    [Fact]
    public void StreamScaleRunsItsPhasesAndTheirActionsAndTurnsBackMidWay()
    {
        var lab = new GameObject("C_VisitLab").transform;
        var log = new List<string>();
        UnityAction Log(string s) => () => log.Add(s);
        Vector3 big = Vector3.one * 0.75f, half = Vector3.one * 0.4f;
        // Two 0.25 s phases, big to half then half to zero, with one 0.1 s wait; each phase has a
        // start and a finish action that log their names.
        StreamScale stream = lab.CreateStreamScale(new List<float> { 0.1f }, new List<float> { 0.25f, 0.25f },
            new List<VecPair> { new VecPair(big, half), new VecPair(half, Vector3.zero) }, true, false, Curve.EaseOutQuad, false,
            new List<UnityAction> { Log("s0"), Log("s1") }, new List<UnityAction> { Log("f0"), Log("f1") });
        stream.InOrigin = true;

        // 16 frames, 0.32 s, end the first phase but not the 0.1 s wait after it, so only s0 and
        // f0 are logged and the scale rests at half.
        lab.StreamForScale(); Game.Frames(16);
        Assert.Equal("s0 f0", string.Join(" ", log));
        Assert.Equal(0.4f, lab.localScale.x, 2);
        // 6 more frames reach 0.44 s, 0.09 s into the second phase; EaseOutQuad makes that about
        // 0.59 of the way from 0.4 to 0, near 0.16.
        Game.Frames(6);
        float mid = lab.localScale.x;
        Assert.InRange(mid, 0.05f, 0.35f);
        ManaAnim.StreamBacScale(lab); Game.Frames(1);
        Assert.InRange(lab.localScale.x, mid + 0.001f, mid + 0.05f);
        Game.Frames(30);
        // Going back, the second phase logs f1 and the first s0 and f0, so each phase fires its
        // own actions in either direction; the run ends at big with the object shown.
        Assert.Equal("s0 f0 s1 f1 s0 f0", string.Join(" ", log));
        Assert.Equal(big, lab.localScale);
        Assert.True(lab.gameObject.activeSelf);

        lab.StreamForScale(); Game.Frames(40);
        Assert.Equal("s0 f0 s1 f1 s0 f0 s0 f0 s1 f1", string.Join(" ", log));
        Assert.Equal(Vector3.zero, lab.localScale);
        Assert.False(lab.gameObject.activeSelf);
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void AConsecutiveStreamScaleTurnsBackInAnyPhaseAndRunsBackThroughEach()
    {
        var lab = new GameObject("PrepareLab").transform;
        // Three points make two linear 0.2 s phases, 0 to 1 and 1 to 2, with a 0.1 s wait between.
        ManaAnim.CreateStreamScale(lab, new List<float> { 0.1f }, new List<float> { 0.2f, 0.2f },
            new List<Vector3> { Vector3.zero, Vector3.one, Vector3.one * 2 }, true, true, Curve.Linear).InOrigin = true;

        // 5 frames, 0.1 s, put the scale at 0.5; one frame back takes off 0.1, two more bring it
        // near 0.2, one frame forward adds 0.1 again.
        lab.StreamForScale(); Game.Frames(5);
        float mid = lab.localScale.x;
        ManaAnim.StreamBacScale(lab); Game.Frames(1);      // back from the first phase: towards the origin
        Assert.InRange(lab.localScale.x, mid - 0.15f, mid - 0.05f);
        Game.Frames(2);
        float back = lab.localScale.x;
        lab.StreamForScale(); Game.Frames(1);              // forward again from the last phase back
        Assert.InRange(lab.localScale.x, back + 0.05f, back + 0.15f);
        Game.Frames(40);
        Assert.Equal(Vector3.one * 2, lab.localScale);

        // 17 frames are 0.34 s: 0.2 s back down the upper phase to 1, the 0.1 s wait, then 0.04 s
        // down the lower one, near 0.8.
        ManaAnim.StreamBacScale(lab); Game.Frames(17);     // back through the first phase and its delay, into the second
        Assert.InRange(lab.localScale.x, 0.75f, 0.95f);
        Game.Frames(20);
        Assert.Equal(Vector3.zero, lab.localScale);
        Assert.Empty(Game.Errors);
    }

    [Theory]
    [InlineData(Curve.Linear, 0.5f)]
    [InlineData(Curve.EaseOutQuad, 0.75f)]
    public void CurvesShapeTheWayAndTheirTimersTurnItBackFromTheValue(Curve curve, float half)
    {
        var cg = New<CanvasGroup>();
        // A 1 s tween sampled after 25 frames, 0.5 s: Linear gives 0.5, EaseOutQuad 1 - 0.5
        // squared = 0.75.
        cg.CreateTweenCG(0f, 1f, 1f, true, true, curve).InOrigin = true;
        cg.TweenForCG(); Game.Frames(25);
        Assert.Equal(half, cg.alpha, 2);
        // Each turn goes on from the value already reached, moving it less than 0.05 in one frame
        // either way.
        cg.TweenBacCG(); Game.Frames(1);
        Assert.InRange(cg.alpha, half - 0.05f, half - 0.001f);
        Game.Frames(4);
        float back = cg.alpha;
        cg.TweenForCG(); Game.Frames(1);
        Assert.InRange(cg.alpha, back + 0.001f, back + 0.05f);
    }

    [Fact]
    public void ARepeatRestartsAndAPingPongComesBack()
    {
        var cloud = new GameObject("Cloud1").transform;
        cloud.position = new Vector3(10, 2, 0);
        // Given only a destination, the cloud runs from its x of 10 to -12, 22 units in 0.5 s.
        TweenVec repeat = cloud.CreateTweenVec2D(new Vector3(-12, 2, 0), 0.5f, false, false, true, Curve.Linear);
        repeat.Repeat = true;
        int laps = 0;
        repeat.OnForwardFinish += () => laps++;
        repeat.StartForward();
        var outline = New<Outline>();
        TweenOutline pingPong = ManaAnim.CreateTweenOutline(outline.transform, 0f, 1f, 0.5f, true, true, Curve.Linear);
        pingPong.PingPong = true;
        pingPong.InOrigin = true;
        int ends = 0;
        pingPong.OnForwardFinish += () => ends++;
        pingPong.OnBackwardFinish += () => ends += 10;
        ManaAnim.TweenForOutline(outline.transform);

        // At 0.6 s the repeat has done one lap and is 0.1 s into the next, near x 5.6; the
        // ping-pong reached 1 (ends 1) and came back 0.1 s, near 0.8.
        Game.Frames(30);
        Assert.Equal(1, laps);
        Assert.InRange(cloud.position.x, 4f, 9.5f);
        Assert.Equal(1, ends);
        Assert.InRange(outline.effectColor.a, 0.7f, 0.95f);
        // At 1.12 s the second lap is done, the ping-pong's way back ended at 1.0 s (adding 10),
        // and it is 0.12 s out again, near 0.24.
        Game.Frames(26);
        Assert.Equal(2, laps);
        Assert.Equal(11, ends);
        Assert.InRange(outline.effectColor.a, 0.01f, 0.3f);
    }

    [Fact]
    public void PauseHoldsATweenAndResumeGoesOnFromThere()
    {
        var cg = New<CanvasGroup>();
        TweenCG tween = cg.CreateTweenCG(0f, 1f, 0.5f, false, true, Curve.Linear);
        tween.InOrigin = true;
        cg.TweenForCG(); Game.Frames(10);
        tween.Pause();
        float held = cg.alpha;
        Game.Frames(30);
        Assert.Equal(held, cg.alpha);
        // The pause held alpha at 0.4; 5 frames after Resume add 0.1 s of a 0.5 s linear run, 0.2.
        tween.Resume(); Game.Frames(5);
        Assert.Equal(held + 0.2f, cg.alpha, 3);
        tween.Pause();
        cg.TweenForCG(); Game.Frames(5);   // started again while held: it goes on
        // Runs on from 0.6, so 5 more frames give 0.8.
        Assert.Equal(held + 0.4f, cg.alpha, 3);
    }

    [Fact]
    public void ReStartingARunningTweenKeepsItsSpeedAndFiresItsFinishOnce()
    {
        var cg = New<CanvasGroup>();
        TweenCG tween = cg.CreateTweenCG(0f, 1f, 0.5f, false, true, Curve.Linear);
        int forth = 0, back = 0;
        tween.OnForwardFinish += () => forth++;
        tween.OnBackwardFinish += () => back++;
        tween.InOrigin = true;
        cg.TweenForCG(); Game.Frames(10);
        // Restarts from the origin 0.2 s in: one frame later alpha is 0.02 / 0.5 = 0.04, the same
        // rate as before, and the interrupted run never fires its finish.
        cg.TweenReForCG(); Game.Frames(1);
        Assert.Equal(0.04f, cg.alpha, 3);
        Game.Frames(30);
        Assert.Equal(1, forth);

        cg.TweenBacCG(); Game.Frames(10);
        ManaAnim.TweenReBacCG(cg.transform); Game.Frames(1);
        // TweenReBacCG likewise restarts from 1, and one frame takes it to 0.96.
        Assert.Equal(0.96f, cg.alpha, 3);
        Game.Frames(30);
        Assert.Equal((1, 1), (forth, back));
    }

    [Fact]
    public void Move2DGoesToItsDestinationOrByItsOffsetAndKeepsItsDepth()
    {
        var page = new GameObject("GardenPage").transform;
        page.position = new Vector3(0, 0, 5);
        int finished = 0;
        page.Move2D(new Vector3(3, 4, 9), 0.5f, false, Curve.Linear).OnForwardFinish += () => finished++;
        Game.Frames(10);
        // 0.4 of the move takes x and y to 1.2 and 1.6, while z stays at 5 instead of heading for
        // 9.
        Assert.Equal(new Vector3(1.2f, 1.6f, 5), page.position);
        Game.Frames(20);
        Assert.Equal(new Vector3(3, 4, 5), page.position);
        page.MoveOffset2D(new Vector3(1, 1, 1), 0.5f, false, Curve.EaseOutQuad);
        Game.Frames(30);
        Assert.Equal(new Vector3(4, 5, 5), page.position);
        // The handler went on Move2D's tween only, yet counts 2, so MoveOffset2D's finish reaches
        // it too.
        Assert.Equal(2, finished);
    }

    [Fact]
    public void Move2DLocalKeepsItsLocalDepth()
    {
        var flower = new GameObject("Flower").transform;
        flower.position = new Vector3(0, 0, 0.5f);
        var badge = new GameObject("GoldBk").transform;
        badge.SetParent(flower, false);
        badge.localPosition = new Vector3(0, 2.5f, -0.2f);
        badge.MoveOffset2D(new Vector3(0, .5f, 0), 1, true, Curve.EaseOutQuad);
        Game.Frames(60);
        // The local move keeps local z at -0.2 and ends at y 2.5 + 0.5 once 60 frames outlast its
        // 1 s.
        Assert.Equal(new Vector3(0, 3, -0.2f), badge.localPosition);
    }

    [Fact]
    public void Move3DGoesToItsDestinationOrByItsOffset()
    {
        var tra = new GameObject("Elf").transform;
        ManaAnim.Move3D(tra, new Vector3(3, 4, 9), 0.5f, true, Curve.Linear);
        Game.Frames(10);
        // Unlike Move2D, z moves too: 0.4 of the way gives 3.6 of 9.
        Assert.Equal(new Vector3(1.2f, 1.6f, 3.6f), tra.localPosition);
        Game.Frames(20);
        ManaAnim.MoveOffset3D(tra, new Vector3(1, 1, 1), 0.5f, true, Curve.EaseOutQuad);
        Game.Frames(30);
        Assert.Equal(new Vector3(4, 5, 10), tra.localPosition);
    }

    [Fact]
    public void ShakeSwingsAroundItsPlaceAndSettlesThere()
    {
        var icon = new GameObject("OperateIcon").transform;
        icon.position = new Vector3(1, 2, 3);
        icon.Shake(0.5f, 3, new Vector3(0.2f, 0, 0));
        // Both extremes start at the rest x of 1 and widen every frame over 0.6 s, longer than the
        // 0.5 s shake.
        float min = 1, max = 1;
        for (int i = 0; i < 30; i++)
        {
            Game.Frames(1);
            min = Math.Min(min, icon.position.x);
            max = Math.Max(max, icon.position.x);
        }
        // The swing along x reaches 0.1 to 0.2 on each side, never past the 0.2 given, and the
        // icon ends where it began.
        Assert.InRange(max, 1.1f, 1.2001f);
        Assert.InRange(min, 0.7999f, 0.9f);
        Assert.Equal(new Vector3(1, 2, 3), icon.position);
    }

    [Fact]
    public void Zoom2DGoesToItsTargetStaysAndComesBack()
    {
        Scene.Objects("MainCamera", typeof(Camera), "Elf");
        Transform cam = ManaReso.Get("MainCamera");
        cam.position = new Vector3(0, 0, -10);
        ManaReso.Get("Elf").position = new Vector3(2, 3, 0);
        int finished = 0;
        cam.Zoom2D(3.5f, 3f, 1f, ManaReso.Get("Elf")).OnForwardFinish += () => finished++;

        // 25 frames, 0.5 s: the size is on its way down from the camera's default 5.
        Game.Frames(25);
        Assert.InRange(cam.GetComponent<Camera>().orthographicSize, 3.6f, 4.9f);
        Game.Frames(50);
        Assert.Equal(3.5f, cam.GetComponent<Camera>().orthographicSize);
        // At 75 frames the size is 3.5 and the camera sits over Elf's x and y, keeping its own z
        // of -10.
        Assert.Equal(new Vector3(2, 3, -10), cam.position);
        // By 160 frames, 3.2 s, size and position are back at 5 and the origin, and the finish has
        // fired once.
        Game.Frames(85);
        Assert.Equal(5f, cam.GetComponent<Camera>().orthographicSize);
        Assert.Equal(new Vector3(0, 0, -10), cam.position);
        Assert.Equal(1, finished);
    }
}
