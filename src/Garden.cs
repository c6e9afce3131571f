/*
 * Pages the garden sideways by horizontal drags, moving the flower page plus the player and three
 * background layers at different rates for parallax. All state is static: CurPage indexes PagePos,
 * and each layer has two endpoint positions that are linearly interpolated by CurPage / (Page -
 * 1). OnDrag moves the layers directly. A drag past 300 px calls NextPage or PrevPage, while
 * reversing direction or lifting the pointer calls Return to snap back. Those three methods clear
 * DragReady so that only one snap happens per gesture, and OnEndDrag restores it. PageReady is
 * false while the GardenPage move tween runs, which blocks drags mid-animation.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Garden : Regist, IDragHandler, IPointerClickHandler, IEndDragHandler, IBeginDragHandler
{
    #region Drag
    /// <summary>
    /// DragReady is cleared by Return, NextPage and PrevPage, and is set back only in OnEndDrag.
    /// PageReady follows the GardenPage move tween's start and finish callbacks.
    /// </summary>
    public static bool DragReady = true, PageReady = true;
    /// <summary>
    /// SlideSensi scales drag speed. Each Ratio scales how far one layer moves per unit of page
    /// movement, so for example Garden2 moves a quarter as far as GardenPage.
    /// </summary>
    public static float SlideSensi = .1f, Ratio2 = .25f, Ratio3 = .5f, Ratio4 = .75f, RatioPlayer = .75f;
    public static int CurPage;
    public static Garden Instance;
    /// <summary>
    /// Locked from the first horizontal delta of a gesture and reset at drag begin and end.
    /// </summary>
    public static Direction Direction;
    public static Transform Player;
    //背景二
    //背景三
    //背景四
    public static Transform Garden2, Garden3, Garden4;

    //花页
    //page
    public static Transform GardenPage;
    /// <summary>
    /// One GardenPage target position per page, indexed by CurPage. Reload empties it.
    /// </summary>
    public static List<Vector3> PagePos = new List<Vector3>();

    /// <summary>
    /// Each of these lists holds two endpoints, index 0 and index 1. Layers are interpolated
    /// between them by page fraction.
    /// </summary>
    public static List<Vector3> PlayerPos = new List<Vector3>();
    
    //背景二
    public static List<Vector3> GardenPos2 = new List<Vector3>();
    
    //背景三
    public static List<Vector3> GardenPos3 = new List<Vector3>();
    
    //背景四
    public static List<Vector3> GardenPos4 = new List<Vector3>();

    /// <summary>
    /// One less than the count of ManaGarden.PageList. For example, 4 entries give Page 3. Dragging
    /// moves CurPage only within 0..Page-1.
    /// </summary>
    public static int Page
    {
        get
        {
            return ManaGarden.PageList.Count - 1;
        }
    }
    #endregion

    /// <summary>
    /// ResetPage reads PagePos[0], so it must run before the list is replaced.
    /// </summary>
    public static void Reload()
    {
        ResetPage();
        CurPage = 0;
        PagePos = new List<Vector3>();
    }

    #region Initialize
    /// <summary>
    /// Builds fade tweens for the background pieces, repeating cloud drifts and the GardenPage move
    /// tween. GardenPage must already be assigned when this runs.
    /// </summary>
    public override void RegistValueA()
    {
        Instance = this;

        //背景一：啄木鸟
        TweenRoot WoodPeckerSrTwwen = ExtensionAnim.CreateTweenSr(ManaReso.Get("Bird0"), 0, 1, 2, false, true, Curve.EaseOutQuad, false, true);

        //背景二：树
        TweenRoot Tree1SrTween = ExtensionAnim.CreateTweenSr(ManaReso.Get("Tree1"), 0, 1, 2, false, true, Curve.EaseOutQuad, false, false);
        TweenRoot TreeSrTween = ExtensionAnim.CreateTweenSr(ManaReso.Get("Tree2"), 0, 1, 2, false, true, Curve.EaseOutQuad, false, false);

        //背景三
        TweenRoot Rainbow1SrTween = ExtensionAnim.CreateTweenSr(ManaReso.Get("Rainbow"), 0, 1, 2, false, true, Curve.EaseOutQuad, false, false);

        // Each cloud drifts linearly to x = -12 and repeats. The durations of 50, 75 and 100 give
        // each cloud a different speed.
        Transform Cloud1 = ManaReso.Get("Cloud1", true);
        TweenRoot Cloud1Tween = ExtensionAnim.CreateTweenVec2D(Cloud1, new Vector3(-12, Cloud1.position.y, Cloud1.position.z), 50,
            false, false, true, Curve.Linear);
        Cloud1Tween.Repeat = true;
        Cloud1Tween.StartForward();

        Transform Cloud2 = ManaReso.Get("Cloud2", true);
        TweenRoot Cloud2Tween = ExtensionAnim.CreateTweenVec2D(Cloud2, new Vector3(-12, Cloud2.position.y, Cloud2.position.z), 75,
            false, false, true, Curve.Linear);
        Cloud2Tween.Repeat = true;
        Cloud2Tween.StartForward();

        Transform Cloud3 = ManaReso.Get("Cloud3", true);
        TweenRoot Cloud3Tween = ExtensionAnim.CreateTweenVec2D(Cloud3, new Vector3(-12, Cloud3.position.y, Cloud3.position.z), 100,
            false, false, true, Curve.Linear);
        Cloud3Tween.Repeat = true;
        Cloud3Tween.StartForward();

        //背景四：小屋砖块
        ExtensionAnim.CreateTweenVec2D(ManaReso.Get("GardenMini"), ManaReso.Get("MiniPos").position, .5f, false, false, true, Curve.EaseOutQuad);


        // The page move tween toggles PageReady, so OnDrag and OnEndDrag ignore input while the
        // page slides.
        Move2D GardenPageMoveTween = ExtensionAnim.CreateMove2D(GardenPage);

        GardenPageMoveTween.OnForwardStart += () =>
        {
            PageReady = false;
        };
        GardenPageMoveTween.OnForwardFinish += () =>
        {
            PageReady = true;
        };
    }
    /// <summary>
    /// Captures the layer endpoints from marker objects at registration time. PlayerPos is filled
    /// only outside TutorialA; otherwise TutorialToRegular fills it later. Return and the paging
    /// methods index PlayerPos[0] and [1].
    /// </summary>
    public override void RegistReference()
    {
        //背景二
        Garden2 = ManaReso.Get("Garden2", true);
        //背景三
        Garden3 = ManaReso.Get("Garden3", true);
        //背景四
        Garden4 = ManaReso.Get("Garden4", true);

        //花页
        //page
        GardenPage = ManaReso.Get("GardenPage", true);

        // Index 0 is the endpoint for the first page and index 1 the endpoint at interpolation
        // fraction 1.
        GardenPos2.Add(ManaReso.Get("Pos21", true).position);
        GardenPos2.Add(ManaReso.Get("Pos22", true).position);
        GardenPos3.Add(ManaReso.Get("Pos31", true).position);
        GardenPos3.Add(ManaReso.Get("Pos32", true).position);
        GardenPos4.Add(ManaReso.Get("Pos41", true).position);
        GardenPos4.Add(ManaReso.Get("Pos42", true).position);

        if (!ManaTutorial.TutorialA)
        {
            //小凡
            Player = ManaReso.Get("Player", true);
            //角色
            PlayerPos.Add(ManaPlayer.Player.ChildDic["Pos1"].position);
            PlayerPos.Add(ManaPlayer.Player.ChildDic["Pos2"].position);
        }
    }
    #region TutorialB
    /// <summary>
    /// Does the player setup that RegistReference skipped during TutorialA.
    /// </summary>
    public override void TutorialToRegular()
    {
        //小凡
        Player = ManaReso.Get("Player", true);
        //角色
        PlayerPos.Add(ManaPlayer.Player.ChildDic["Pos1"].position);
        PlayerPos.Add(ManaPlayer.Player.ChildDic["Pos2"].position);
    }
    #endregion
    #endregion

    #region Drag
    /// <summary>
    /// Runs only when no snap has happened in this gesture and the page is not animating.
    /// </summary>
    public void OnDrag(PointerEventData eventData)
    {
        if (DragReady && PageReady)
        {
            // A zero delta on the first event counts as Left.
            if (Direction == Direction.Null)
            {
                if (eventData.delta.x > 0)
                {
                    Direction = Direction.Right;
                }
                else
                {
                    Direction = Direction.Left;
                }
            }

            // Moving against the locked direction snaps back through Return. That clears
            // DragReady, so the rest of this gesture is ignored.
            if (Direction == Direction.Left)
            {
                if (eventData.delta.x > 0)
                {
                    Return();
                }
                else
                {
                    // r is the total horizontal travel since the press. Passing -300 px turns to
                    // the next page.
                    float r = eventData.position.x - eventData.pressPosition.x;
                    if (CurPage < Page - 1)
                    {
                        // The per-event delta is divided by 10, clamped to ±2, then scaled by
                        // SlideSensi / (Page - 1). For example, a delta of -30 gives -3, clamped
                        // to -2, times 0.1 is -0.2; with Page 3 this is halved to -0.1, and
                        // Garden2 moves -0.025.
                        float f = Mathf.Clamp(eventData.delta.x / 10f, -2, 2);
                        //第三层滑动方法
                        if (Page == 1)
                        {
                            f *= SlideSensi;
                        }
                        else
                        {
                            f *= SlideSensi / (Page - 1);
                        }
                        Player.Translate(Player.right * f * RatioPlayer, Space.World);
                        Garden2.Translate(Garden2.right * f * Ratio2, Space.World);
                        Garden3.Translate(Garden3.right * f * Ratio3, Space.World);
                        Garden4.Translate(Garden4.right * f * Ratio4, Space.World);
                        GardenPage.Translate(GardenPage.right * f, Space.World);
                        if (r < -300)
                        {
                            NextPage();
                        }
                    }
                    else
                    {
                        // At the last reachable page only GardenPage moves, with growing
                        // resistance. TempL is the distance from the PagePos entry picked by
                        // ExtensionList.Last, divided by 0.7. At 0.35 units the factor is 0.05,
                        // and at 0.7 or beyond it reaches 0, so the page stops.
                        float TempL = Mathf.Abs(GardenPage.position.x - ExtensionList.Last(PagePos, 1).x) / .7f;
                        float TempD = Mathf.Lerp(SlideSensi, 0, TempL);
                        float TempG = Mathf.Clamp(eventData.delta.x / 10f, -2, 2) * TempD;
                        GardenPage.Translate(GardenPage.right * TempG, Space.World);

                    }
                }
            }
            else if (Direction == Direction.Right)
            {
                if (eventData.delta.x < 0)
                {
                    Return();
                }
                else
                {
                    float r = eventData.position.x - eventData.pressPosition.x;
                    // Mirrors the left case: layers move only when a previous page exists, and
                    // passing +300 px turns back a page.
                    if (CurPage > 0)
                    {
                        float f = Mathf.Clamp(eventData.delta.x / 10f, -2, 2);
                        //第三层滑动方法
                        if (Page == 1)
                        {
                            f *= SlideSensi;
                        }
                        else
                        {
                            f *= SlideSensi / (Page - 1);
                        }
                        Player.Translate(Player.right * f * RatioPlayer, Space.World);
                        Garden2.Translate(Garden2.right * f * Ratio2, Space.World);
                        Garden3.Translate(Garden3.right * f * Ratio3, Space.World);
                        Garden4.Translate(Garden4.right * f * Ratio4, Space.World);
                        GardenPage.Translate(GardenPage.right * f, Space.World);
                        if (r > 300)
                        {
                            PrevPage();
                        }
                    }
                    else
                    {
                        // Same resistance as the last-page case, measured from the first page
                        // position.
                        float TempL = Mathf.Abs(GardenPage.position.x - PagePos[0].x) / .7f;
                        float TempD = Mathf.Lerp(SlideSensi, 0, TempL);
                        float TempG = Mathf.Clamp(eventData.delta.x / 10f, -2, 2) * TempD;
						GardenPage.Translate(GardenPage.right * TempG, Space.World);

                    }
                }
            }
        }
    }

    /// <summary>
    /// Snaps back only if no snap or page move already happened. It then re-arms dragging and
    /// clears the direction for the next gesture.
    /// </summary>
    public void OnEndDrag(PointerEventData eventData)
    {
        if (DragReady && PageReady)
        {
            Return();
        }

        DragReady = true;
        Direction = Direction.Null;
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        Direction = Direction.Null;
    }
    #endregion

    /// <summary>
    /// Ignores clicks whose pointer left the pressed object. A click on an object whose name
    /// contains "Slot" looks up its parent Slot. If Lock is false it shows the UnlockSlot toast;
    /// otherwise it opens the flower panel. Visits block this.
    /// </summary>
    public void OnPointerClick(PointerEventData eventData)
    {
        if (!eventData.hovered.Contains(eventData.rawPointerPress)) { return; }

        if (eventData.rawPointerPress.transform.name.Contains("Slot"))
        {
            if (ManaVisit.InVisit)
            { 
                return;
            }
            Slot m_Slot = eventData.rawPointerPress.GetComponentInParent<Slot>();
            if (!m_Slot.Lock)
            {
                Toast.Show(1.5f, Language.GetStr("Common", "UnlockSlot"));
            }
            else
            {
                ExtensionAnim.TweenForCG(ManaReso.Get("G_Flower"));
            }
        }
    }

    #region 移动方法
    /// <summary>
    /// Snaps every layer to the positions for CurPage over 0.5 s. With Page 1 the fraction is
    /// forced to 0 to avoid dividing by zero. For example, Page 3 and CurPage 1 give 0.5, the
    /// midpoint of each endpoint pair.
    /// </summary>
    public static void Return()
    {
        DragReady = false;

        float TempL;
        //第三层归位方法
        if (Page == 1)
        {
            TempL = 0;
        }
        else
        {
            TempL = CurPage / (Page - 1f);
        }

        Vector3 PlayerPosCache = Vector3.Lerp(PlayerPos[0], PlayerPos[1], TempL);
        Vector3 Garden2PosCache = Vector3.Lerp(GardenPos2[0], GardenPos2[1], TempL);
        Vector3 Garden3PosCache = Vector3.Lerp(GardenPos3[0], GardenPos3[1], TempL);
        Vector3 Garden4PosCache = Vector3.Lerp(GardenPos4[0], GardenPos4[1], TempL);
        ExtensionAnim.Move2D(Player, PlayerPosCache, .5f, false, Curve.EaseOutQuad);
        ExtensionAnim.Move2D(Garden2, Garden2PosCache, .5f, false, Curve.EaseOutQuad);
        ExtensionAnim.Move2D(Garden3, Garden3PosCache, .5f, false, Curve.EaseOutQuad);
        ExtensionAnim.Move2D(Garden4, Garden4PosCache, .5f, false, Curve.EaseOutQuad);
        ExtensionAnim.Move2D(GardenPage, Garden.PagePos[CurPage], .5f, false, Curve.EaseOutQuad);


    }

    /// <summary>
    /// Decrements CurPage before computing the fraction. OnDrag calls this only when CurPage &gt;
    /// 0, so CurPage stays non-negative there.
    /// </summary>
    public static void PrevPage()
    {
        CurPage -= 1;
        DragReady = false;

        float TempL = CurPage / (Page - 1f);

        Vector3 PlayerPosCache = Vector3.Lerp(PlayerPos[0], PlayerPos[1], TempL);
        Vector3 Garden2PosCache = Vector3.Lerp(GardenPos2[0], GardenPos2[1], TempL);
        Vector3 Garden3PosCache = Vector3.Lerp(GardenPos3[0], GardenPos3[1], TempL);
        Vector3 Garden4PosCache = Vector3.Lerp(GardenPos4[0], GardenPos4[1], TempL);
        ExtensionAnim.Move2D(Player, PlayerPosCache, .5f, false, Curve.EaseOutQuad);
        ExtensionAnim.Move2D(Garden2, Garden2PosCache, .5f, false, Curve.EaseOutQuad);
        ExtensionAnim.Move2D(Garden3, Garden3PosCache, .5f, false, Curve.EaseOutQuad);
        ExtensionAnim.Move2D(Garden4, Garden4PosCache, .5f, false, Curve.EaseOutQuad);
        ExtensionAnim.Move2D(GardenPage, PagePos[CurPage], .5f, false, Curve.EaseOutQuad);
    }

    /// <summary>
    /// OnDrag calls this only when CurPage &lt; Page - 1, so afterwards the fraction is at most 1.
    /// </summary>
    public static void NextPage()
    {
        CurPage += 1;
        DragReady = false;

        float TempL = CurPage / (Page - 1f);
        Vector3 PlayerPosCache = Vector3.Lerp(PlayerPos[0], PlayerPos[1], TempL);
        Vector3 Garden2PosCache = Vector3.Lerp(GardenPos2[0], GardenPos2[1], TempL);
        Vector3 Garden3PosCache = Vector3.Lerp(GardenPos3[0], GardenPos3[1], TempL);
        Vector3 Garden4PosCache = Vector3.Lerp(GardenPos4[0], GardenPos4[1], TempL);
        ExtensionAnim.Move2D(Player, PlayerPosCache, .5f, false, Curve.EaseOutQuad);
        ExtensionAnim.Move2D(Garden2, Garden2PosCache, .5f, false, Curve.EaseOutQuad);
        ExtensionAnim.Move2D(Garden3, Garden3PosCache, .5f, false, Curve.EaseOutQuad);
        ExtensionAnim.Move2D(Garden4, Garden4PosCache, .5f, false, Curve.EaseOutQuad);
        ExtensionAnim.Move2D(GardenPage, PagePos[CurPage], .5f, false, Curve.EaseOutQuad);



    }

    /// <summary>
    /// Places the background layers and the page at their first-page positions instantly. The
    /// player transform is left where it is.
    /// </summary>
    public static void ResetPage()
    {
        Garden2.position = GardenPos2[0];
        Garden3.position = GardenPos3[0];
        Garden4.position = GardenPos4[0];

        GardenPage.position = PagePos[0];
    }
    #endregion
}
