/*
 * Builds and wires the game's screen interface. InitialInstantiate creates a UI root, the canvas,
 * main camera, event system and four layer groups. RegistValueA finds named widgets through
 * ManaReso, registers localized labels with ManaLan, creates the fade, slide and scale tweens each
 * panel uses, and attaches click handlers by button name. Most panels open by playing their tween
 * forward and close by playing it backward; the start and finish hooks of those tweens hide or
 * restore the main layer C_Main, switch music, toggle objects and chain the next tween.
 * RegistImmed stores the Transform that InitialInstantiate uses as the UI root's parent, and
 * UpdateHint reuses an outline tween created in RegistValueA.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class ManaUI : Regist
{
    /// <summary>
    /// Stays null until RegistValueA assigns this component to it.
    /// </summary>
    public static ManaUI Instance = null;
    /// <summary>
    /// Assigned in InitialInstantiate. It is also the parent of the four layer groups and the
    /// object registered in ManaReso.TraDic.
    /// </summary>
    public static Transform Canvas;
    //指向主相机
    public static Transform Camera;
    /// <summary>
    /// This component's own transform, stored by RegistImmed. InitialInstantiate parents the new UI
    /// root under it, so RegistImmed has to run first; otherwise the root gets a null parent, which
    /// in Unity leaves it at the scene root.
    /// </summary>
    public static Transform Transform;
    //事件触发器
    public static Transform EventSystem;

    /// <summary>
    /// Creates an empty "UI" object under Transform and loads the canvas, camera and event system
    /// under it. The four groups are loaded under the canvas and activated one by one, and the
    /// canvas is then registered by name.
    /// </summary>
    public static void InitialInstantiate()
    {
        Transform t_UI = new GameObject("UI").transform;
        t_UI.parent = Transform;

        // Canvas is loaded before the groups because each group below uses it as its parent.
        Canvas = ManaReso.Get("Canvas", Folder.UI, false, t_UI, false, ObjType.Canvas);
        Camera = ManaReso.Get("MainCamera", Folder.UI, true, t_UI, false, ObjType.MainCamera);
        EventSystem = ManaReso.Get("EventSystem", Folder.UI, false, t_UI, false, ObjType.EventSystem);

        // Each group is switched on right after it is loaded. The groups hang under Canvas, not
        // under the UI root.
        Transform t_GroupA = ManaReso.Get("GroupA", Folder.UI, true, Canvas, false, ObjType.GroupA);
        t_GroupA.SetActive(true);
        Transform t_GroupB = ManaReso.Get("GroupB", Folder.UI, true, Canvas, false, ObjType.GroupB);
        t_GroupB.SetActive(true);
        Transform t_GroupC = ManaReso.Get("GroupC", Folder.UI, true, Canvas, false, ObjType.GroupC);
        t_GroupC.SetActive(true);
        Transform t_GroupD = ManaReso.Get("GroupD", Folder.UI, true, Canvas, false, ObjType.GroupD);
        t_GroupD.SetActive(true);

        // The canvas is stored in ManaReso.TraDic, keyed by its object name.
        ManaReso.TraDic.Add(Canvas.name, Canvas);
    }

    /// <summary>
    /// When the base call returns true, this returns true at once and leaves Transform untouched.
    /// Otherwise it caches this component's transform for InitialInstantiate and returns false.
    /// </summary>
    public override bool RegistImmed()
    {
        if (base.RegistImmed())
        {
            return true;
        }

        Transform = transform;

        return false;
    }

    /// <summary>
    /// Tweens are created once here. Later code finds them again through the GetTween, TweenFor and
    /// TweenBac helpers, using the same object names, so a renamed object must be renamed at both
    /// places. Labels passed to ManaLan.Add pair a Text with a table and key. The language buttons
    /// further down call ManaLan.SwitchLanguage on the same class.
    /// </summary>
    public override void RegistValueA()
    {
        // Instance is assigned before any of the wiring below.
        Instance = this;

        //签到
        ManaReso.SetText("Ba_Lab");
        ManaReso.SetText("Ba_ConfirmLab");
        ManaReso.SetText("Bb_Title");
        ManaReso.SetText("Bb_GetLab");
        ManaReso.SetText("Bb_ConfirmLab");

        // B_SignIn opens with a 0.5 fade from 0 to 1. While it opens, C_Group0 is faded out. When
        // it has fully closed, C_Group0 fades back in and the C_Group tween is put back to its
        // origin state.
        TweenRoot tween = ExtensionAnim.CreateTweenCG(ManaReso.Get("B_SignIn", true), 0f, 1f, 0.5f, false, true, Curve.EaseOutQuad);
        tween.OnForwardStart += () =>
        {
            ExtensionAnim.TweenBacCG(ManaReso.Get("C_Group0", true));
        };
        tween.OnBackwardFinish += () =>
        {
            ExtensionAnim.TweenForCG(ManaReso.Get("C_Group0", true));
            ExtensionAnim.GetTweenCG(ManaReso.Get("C_Group", true)).InOrigin = true;
        };

        // Ba_Notice gets its own fade so that it can be closed apart from B_SignIn.
        ExtensionAnim.CreateTweenCG(ManaReso.Get("Ba_Notice", true), 0f, 1f, 0.5f, false, true, Curve.EaseOutQuad);

        ManaReso.AddButtonEvent("Ba_Confirm", () =>
        {
            ManaAudio.PlayClip(Clip.CurrentClip);

            // Year, month and day are subtracted field by field, and the claim step opens when any
            // difference is at least 1. Example: last sign on day 10 and server time on day 11 of
            // the same month gives t_Day 1, so Bb_SignIn opens. Sign on day 30 and server time on
            // day 1 of the next month gives t_Day -29 but t_Month 1, which also opens it. Equal
            // dates give zeros, and the whole sign-in overlay closes.
            int t_Day = ManaServer.Time.Day - ManaSign.SignTime.Day;
            int t_Year = ManaServer.Time.Year - ManaSign.SignTime.Year;
            int t_Month = ManaServer.Time.Month - ManaSign.SignTime.Month;

            if (t_Day >= 1 || t_Year >= 1 || t_Month >= 1)
            {
                // Ba_Notice is faded back and also deactivated, so it is not left under the claim
                // panel.
                ExtensionAnim.TweenBacCG(ManaReso.Get("Ba_Notice", true));
                ExtensionAnim.TweenForCG(ManaReso.Get("Bb_SignIn", true));
                ManaReso.SetActive("Ba_Notice", false);
            }
            else
            {
                ExtensionAnim.TweenBacCG(ManaReso.Get("B_SignIn", true));
                ExtensionAnim.TweenBacCG(ManaReso.Get("Ba_Notice", true));
            }
        });

        ManaReso.AddButtonEvent("Bb_Get", () =>
        {
            // The reward is taken through ManaSign.Get before the buttons swap. Bb_Get is then
            // hidden, so it cannot be pressed again during this opening, and the rotating effect
            // and confirm button appear.
            ManaSign.Get();
            ManaReso.SetActive("Bb_Get", false);
            ManaReso.SetActive("Bb_Rotate", true);
            ManaReso.SetActive("Bb_Confirm", true);
            ManaAudio.PlayClip(Clip.CurrentClip);
        });

        // Each time Bb_SignIn starts opening, it restores the pre-claim layout. Only Bb_Get is
        // visible, and both icons, Bb_Rotate and Bb_Confirm are hidden. This undoes what the
        // Bb_Get handler switched on.
        tween = ExtensionAnim.CreateTweenCG(ManaReso.Get("Bb_SignIn", true), 0f, 1f, 0.5f, false, true, Curve.EaseOutQuad);
        tween.OnForwardStart += () =>
        {
            ManaReso.SetActive("Bb_Get", true);
            ManaReso.SetActive("Bb_IconB", false);
            ManaReso.SetActive("Bb_IconA", false);
            ManaReso.SetActive("Bb_Rotate", false);
            ManaReso.SetActive("Bb_Confirm", false);
        };

        ManaReso.AddButtonEvent("Bb_Confirm", () =>
        {
            // All three sign-in layers close together. B_SignIn's backward-finish hook then brings
            // C_Group0 back.
            ExtensionAnim.TweenBacCG(ManaReso.Get("B_SignIn", true));
            ExtensionAnim.TweenBacCG(ManaReso.Get("Ba_Notice", true));
            ExtensionAnim.TweenBacCG(ManaReso.Get("Bb_SignIn", true));
            ManaAudio.PlayClip(Clip.BtnClip);
        });

        //主界面
        ManaLan.Add(ManaReso.Get<Text>("C_MiniGameLab", true), new LanStr("UI", "C_MiniGameLab"));

        // C_Main, C_Group and C_Group0 use quicker 0.25 fades. Most panels below fade C_Main out
        // when they open and back in when they close, so C_Main is the main-screen layer they
        // share.
        ExtensionAnim.CreateTweenCG(ManaReso.Get("C_Main", true), 0f, 1f, 0.25f, false, true, Curve.EaseOutQuad);
        ExtensionAnim.CreateTweenCG(ManaReso.Get("C_Group", true), 0f, 1f, 0.25f, false, true, Curve.EaseOutQuad);
        ExtensionAnim.CreateTweenCG(ManaReso.Get("C_Group0", true), 0f, 1f, 0.25f, false, true, Curve.EaseOutQuad);

        ManaReso.SetButtonEvent("C_Setting", () =>
        {
            ManaAudio.PlayClip(Clip.BtnClip);
            ExtensionAnim.TweenForCG(ManaReso.Get("L_Setting", true));
        });

        // Outline tween from 0 to 0.7882353 over 1, with PingPong on, so it keeps going back and
        // forth. C_Manage gets the same setup, and UpdateHint later starts, resumes or pauses that
        // tween.
        tween = ManaAnim.CreateTweenOutline(ManaReso.Get("C_Achieve", true), 0f, 0.7882353f, 1f, true, true, Curve.EaseOutQuad, false);
        tween.PingPong = true;
        ManaReso.AddButtonEvent("C_Achieve", () =>
        {
            // Opening achievements starts with the M_Achieve0 slide. Its forward hooks further
            // down activate M_Achieve and fade it in.
            ExtensionAnim.TweenForVec(ManaReso.Get("M_Achieve0", true));
            ManaAudio.PlayClip(Clip.BtnClip);
        });

        tween = ManaAnim.CreateTweenOutline(ManaReso.Get("C_Manage", true), 0f, 0.7882353f, 1f, true, true, Curve.EaseOutQuad, false);
        tween.PingPong = true;
        ManaReso.AddButtonEvent("C_Manage", () =>
        {
            // Opening management starts with the F_Manage0 slide. Its forward hooks activate
            // F_Manage and fade in its backdrop once the slide ends.
            ExtensionAnim.TweenForVec(ManaReso.Get("F_Manage0", true));
            ManaAudio.PlayClip(Clip.BtnClip);
        });

        ExtensionAnim.CreateTweenCG(ManaReso.Get("C_MiniGame", true), 0f, 1f, 0.25f, false, true, Curve.EaseOutQuad);
        // GardenMini slides in and D_MiniGame fades in. D_MiniGame's forward-start hook, set
        // below, hides C_Main and swaps the music. GameEnter is called right away rather than
        // after the fade.
        ManaReso.AddButtonEvent("C_MiniGame", () =>
        {
            ExtensionAnim.TweenForVec(ManaReso.Get("GardenMini", true));
            ExtensionAnim.TweenForCG(ManaReso.Get("D_MiniGame", true));
            ManaMiniGame.GameEnter();
            ManaAudio.PlayClip(Clip.BubbleClip);
        });

        // C_IncomeLab carries two 2-second tweens: a fade from 1 to 0 and a move toward C_Pos.
        // C_Pos.position is a Vector3 value read once here, so the target does not follow if C_Pos
        // moves later.
        ExtensionAnim.CreateTweenGra(ManaReso.Get("C_IncomeLab", true), 1f, 0f, 2f, true, false, Curve.EaseOutQuad, false);
        ExtensionAnim.CreateTweenVec2D(ManaReso.Get("C_IncomeLab", true), ManaReso.Get("C_Pos", true).position, 2f, false, true, false, Curve.EaseOutQuad, false);

        //拜访
        ManaReso.AddButtonEvent("C_Visit", () =>
        {
            // The whole visit start is the callback handed to ManaCenter.Pay, together with
            // ManaVisit.Cost in coins.
            ManaCenter.Pay(string.Empty, ManaVisit.Cost, Current.Coin, () =>
            {
                // Both flags are cleared before GetArchive starts. TweenComplete is set again only
                // when the mask fade below ends, just before Enter.
                ManaVisit.LoadComplete = false;
                ManaVisit.TweenComplete = false;
                ManaVisit.GetArchive();
                ManaAudio.PlayClip(Clip.BubbleClip);
                ManaReso.SetActive("C_Return", false);

                TweenRoot t_Tween;

                // With a nonzero cooldown, the visit button is locked and C_VisitLab's scale
                // stream runs. The one-time ForwardFinish handler unlocks the button, so the lock
                // ends when that stream finishes. With CoolTime 0 the button stays usable.
                if (ManaVisit.CoolTime != 0)
                {
                    ManaReso.Get<Button>("C_Visit", true).interactable = false;

                    t_Tween = ExtensionAnim.StreamReForScale(ManaReso.Get("C_VisitLab", true));
                    t_Tween.AddEventOnetime(EventType.ForwardFinish, () =>
                    {
                        ManaReso.Get<Button>("C_Visit", true).interactable = true;
                    });
                }

                // The mask tween is created further down with a 2.5 duration; here it is cut to
                // 0.5 each time. Only when its backward play finishes is TweenComplete set and
                // ManaVisit.Enter called. The handler is registered as a one-time event.
                t_Tween = ExtensionAnim.GetTweenCG(ManaReso.Get("I_BlackMask", true));
                t_Tween.Duration = 0.5f;
                t_Tween.StartBackward();
                t_Tween.AddEventOnetime(EventType.BackwardFinish, () =>
                {
                    ManaVisit.TweenComplete = true;
                    ManaVisit.Enter();
                });
            }, false);
        });

        // Both visit buttons are hidden first, so neither can be pressed during the 0.5 mask fade
        // that leads into ManaVisit.Exit.
        ManaReso.AddButtonEvent("C_Return", () =>
        {
            ManaReso.SetActive("C_Visit", false);
            ManaReso.SetActive("C_Return", false);

            TweenRoot t_Tween = ExtensionAnim.GetTweenCG(ManaReso.Get("I_BlackMask", true));
            t_Tween.Duration = 0.5f;
            t_Tween.StartBackward();
            t_Tween.AddEventOnetime(EventType.BackwardFinish, () =>
            {
                ManaVisit.Exit();
            });

            ManaAudio.PlayClip(Clip.BubbleClip);
        });

        //小游戏
        ManaReso.SetText("D_ScoreLab");
        // The score, begin and status labels get their first texts here. D_MiniGame's
        // forward-start hook sets them again, so every entry starts from these texts.
        ManaReso.SetText("D_BeginLab", Language.GetStr("UI", "D_BeginLab0"));
        ManaReso.SetText("D_StatusLab", Language.GetStr("UI", "D_StatusLab0"));

        ManaLan.Add(ManaReso.Get<Text>("Da_Lab", true), new LanStr("UI", "Da_Lab"));
        ManaLan.Add(ManaReso.Get<Text>("Da_QuitLab", true), new LanStr("UI", "Da_QuitLab"));
        ManaLan.Add(ManaReso.Get<Text>("Da_ScoreTit", true), new LanStr("UI", "Da_ScoreTit"));
        ManaLan.Add(ManaReso.Get<Text>("Da_CancelLab", true), new LanStr("UI", "Da_CancelLab"));
        ManaLan.Add(ManaReso.Get<Text>("Da_GetAwardLab", true), new LanStr("UI", "Da_GetAwardLab"));

        // D_Rip2, D_Water2 and D_Fertilize2 each hand their OpType to ManaMiniGame.Operate.
        ManaReso.AddButtonEvent("D_Rip2", () =>
        {
            ManaMiniGame.Operate(OpType.Rip);
        });
        // A 0.1 scale from 1 to 1.2 that plays back as soon as it finishes forward, giving a short
        // pulse. The water and fertilize buttons below use the same pattern.
        tween = ExtensionAnim.CreateTweenScale(ManaReso.Get("D_Rip2", true), new Vector3(1f, 1f, 1f), new Vector3(1.2f, 1.2f, 1.2f), 0.1f, true, true, Curve.EaseOutQuad, false);
        tween.OnForwardFinish += () =>
        {
            ExtensionAnim.TweenBacScale(ManaReso.Get("D_Rip2", true));
        };

        ManaReso.AddButtonEvent("D_Quit", () =>
        {
            ManaAudio.PlayClip(Clip.CloseClip);

            // Pause is set before the panel opens. Da_Cancel clears it, while Da_Quit ends the
            // game instead.
            ManaMiniGame.Pause = true;

            ExtensionAnim.TweenForCG(ManaReso.Get("Da_Info", true));
            // The coin and diamond scale tweens, created below from zero to one, are put at their
            // destination, so these groups show at full size at once.
            ExtensionAnim.GetTweenScale(ManaReso.Get("Da_CoinGroup", true)).InDestination = true;
            ExtensionAnim.GetTweenScale(ManaReso.Get("Da_DiamondGroup", true)).InDestination = true;

            // The quit prompt reuses the result panel Da_Info. The title, fixed coin and diamond
            // texts, and the quit and cancel buttons are shown. The score title, award button,
            // flower group and Da_HGroup1 are hidden.
            ManaReso.SetText("Da_Tit", Language.GetStr("UI", "Da_Tit0"));
            ManaReso.SetText("Da_CoinLab", "100+");
            ManaReso.SetText("Da_DiamondLab", "10+");

            ManaReso.SetActive("Da_Lab", true);
            ManaReso.SetActive("Da_Quit", true);
            ManaReso.SetActive("Da_Cancel", true);
            ManaReso.SetActive("Da_CoinLab", true);
            ManaReso.SetActive("Da_DiamondLab", true);
            ManaReso.SetActive("Da_HGroup1", false);
            ManaReso.SetActive("Da_ScoreTit", false);
            ManaReso.SetActive("Da_GetAward", false);
            ManaReso.SetActive("Da_FlowerGroup", false);
            ManaReso.SetActive("Da_DiamondGroup", true);

            // The labels are resized after their texts change, and the ContentSizeFitters on the
            // groups are then switched on, so each group fits its label.
            ExtensionResize.Resize(ManaReso.Get<Text>("Da_CoinLab", true), true, false);
            ExtensionResize.Resize(ManaReso.Get<Text>("Da_DiamondLab", true), true, false);

            ManaReso.Get<ContentSizeFitter>("Da_CoinGroup", true).enabled = true;
            ManaReso.Get<ContentSizeFitter>("Da_DiamondGroup", true).enabled = true;

            // Runs only while the flower award is not locked. The flower group's scale tween is
            // put at its end, and Da_Flower is filled from FlowerInfoDic. Award.FlowerID has to be
            // a key there, or the dictionary indexer throws KeyNotFoundException. The name key is
            // "Flower" followed by the info's ID_.
            if (!Award.FlowerLock)
            {
                ExtensionAnim.GetTweenScale(ManaReso.Get("Da_FlowerGroup", true)).InDestination = true;

                FlowerInfo t_FlowerInfo = ManaGarden.FlowerInfoDic[Award.FlowerID];

                ManaReso.SetActive("Da_Flower", true);
                ManaReso.Get<Image>("Da_FlowerIcon", true).sprite = t_FlowerInfo.Icon;
                ExtensionResize.Resize(ManaReso.Get<Image>("Da_FlowerIcon", true), true, 0.2f, 0.2f);
                ManaReso.SetText("Da_FlowerLab", Language.GetStr("FlowerName", "Flower" + t_FlowerInfo.ID_));

                // The label is marked layout-dirty again through Auxiliary.DelayCall with 2 as the
                // delay argument, so its layout is rebuilt after the text change rather than in
                // the same call.
                Auxiliary.Instance.DelayCall(() =>
                {
                    ManaReso.Get<Text>("Da_FlowerLab", true).SetLayoutDirty();
                }, 2);
            }
        });

        ManaReso.AddButtonEvent("D_Begin", () =>
        {
            // Begin only hands control to GamePrepare and plays a click.
            ManaMiniGame.GamePrepare();
            ManaAudio.PlayClip(Clip.BtnClip);
        });

        ManaReso.AddButtonEvent("D_Water2", () =>
        {
            ManaMiniGame.Operate(OpType.Water);
        });
        tween = ExtensionAnim.CreateTweenScale(ManaReso.Get("D_Water2", true), new Vector3(1f, 1f, 1f), new Vector3(1.2f, 1.2f, 1.2f), 0.1f, true, true, Curve.EaseOutQuad, false);
        tween.OnForwardFinish += () =>
        {
            ExtensionAnim.TweenBacScale(ManaReso.Get("D_Water2", true));
        };

        ManaReso.AddButtonEvent("D_Fertilize2", () =>
        {
            ManaMiniGame.Operate(OpType.Fertilize);
        });
        tween = ExtensionAnim.CreateTweenScale(ManaReso.Get("D_Fertilize2", true), new Vector3(1f, 1f, 1f), new Vector3(1.2f, 1.2f, 1.2f), 0.1f, true, true, Curve.EaseOutQuad, false);
        tween.OnForwardFinish += () =>
        {
            ExtensionAnim.TweenBacScale(ManaReso.Get("D_Fertilize2", true));
        };

        // The timer icon gets the TimerMat material, loaded from the UI folder.
        ManaReso.Get<Image>("D_TimerIcon", true).material = ManaReso.Load<Material>("TimerMat", Folder.UI, ObjType.Null);

        // The entry and exit of the mini game hang on these four hooks. Forward start hides
        // C_Main, fades the theme music, resets the labels and clears MiniLock. Forward finish
        // fades in the mini-game music, and backward start fades it out. Backward finish restores
        // C_Main, C_Group and the theme music, sets MiniLock and empties the game's object lists.
        tween = ExtensionAnim.CreateTweenCG(ManaReso.Get("D_MiniGame", true), 0f, 1f, 0.5f, false, true, Curve.EaseOutQuad);
        tween.OnForwardStart += () =>
        {
            ExtensionAnim.TweenBacCG(ManaReso.Get("C_Main", true));
            ExtensionAnim.TweenBacAudio(ManaAudio.MusicTheme);

            ManaReso.SetText("D_ScoreLab");
            ManaReso.SetText("D_BeginLab", Language.GetStr("UI", "D_BeginLab0"));
            ManaReso.SetText("D_StatusLab", Language.GetStr("UI", "D_StatusLab0"));

            ManaGarden.MiniLock = false;
        };
        tween.OnForwardFinish += () =>
        {
            ExtensionAnim.TweenForAudio(ManaAudio.MusicMini);
        };
        tween.OnBackwardStart += () =>
        {
            ExtensionAnim.TweenBacAudio(ManaAudio.MusicMini);
        };
        tween.OnBackwardFinish += () =>
        {
            ExtensionAnim.TweenForCG(ManaReso.Get("C_Main", true));
            ExtensionAnim.GetTweenCG(ManaReso.Get("C_Group", true)).InOrigin = true;
            ExtensionAnim.TweenForAudio(ManaAudio.MusicTheme);

            ManaGarden.MiniLock = true;

            // Each loop calls Retrieve and then RemoveAt(i--), which keeps i on the same slot
            // after the list shifts, so the list ends empty. Example with three items: i=0 removes
            // the first, i becomes -1, and the increment brings it back to 0; this repeats three
            // times. OpList is emptied only when GameA is set, FadeList only when GameB is set,
            // and IdleList always.
            if (ManaMiniGame.GameA)
            {
                for (int i = 0; i < ManaMiniGame.OpList.Count; i++)
                {
                    ManaMiniGame.OpList[i].Retrieve();
                    ManaMiniGame.OpList.RemoveAt(i--);
                }
            }

            if (ManaMiniGame.GameB)
            {
                for (int i = 0; i < ManaMiniGame.FadeList.Count; i++)
                {
                    // The icon's sprite tween is reset to its origin before the item is retrieved.
                    ExtensionAnim.GetTweenSr(ManaMiniGame.FadeList[i].FlowerIcon).InOrigin = true;
                    ManaMiniGame.FadeList[i].Retrieve();
                    ManaMiniGame.FadeList.RemoveAt(i--);
                }
            }

            for (int i = 0; i < ManaMiniGame.IdleList.Count; i++)
            {
                ManaMiniGame.IdleList[i].Retrieve();
                ManaMiniGame.IdleList.RemoveAt(i--);
            }
        };

        //倒计时
        Text t_PrepareText = ManaReso.Get<Text>("D_PrepareLab", true);
        // The same label is fetched as a Transform for the scale stream and as a Text for the
        // countdown digits.
        Transform t_PrepareTra = ManaReso.Get("D_PrepareLab", true);

        // These four lists go together to CreateStreamScale. The duration, vector and action lists
        // each hold eight entries and the delay list seven.
        List<float> t_DelayList = new List<float>
        {
            0.5f,
            0f,
            0.5f,
            0f,
            0.5f,
            0f,
            0.5f,
        };

        List<float> t_DurationList = new List<float>
        {
            0.25f,
            0.25f,
            0.25f,
            0.25f,
            0.25f,
            0.25f,
            0.25f,
            0.125f,
        };

        // The pairs alternate three times between a 2-and-1 entry and a 1-and-0 entry, then go 0
        // to 1, and the last one has 1.5 as the first component of its second vector.
        List<VecPair> t_VecList = new List<VecPair>
        {
            new VecPair(2f, 2f, 2f, 1f, 1f, 1f),
            new VecPair(1f, 1f, 1f, 0f, 0f, 0f),
            new VecPair(2f, 2f, 2f, 1f, 1f, 1f),
            new VecPair(1f, 1f, 1f, 0f, 0f, 0f),
            new VecPair(2f, 2f, 2f, 1f, 1f, 1f),
            new VecPair(1f, 1f, 1f, 0f, 0f, 0f),
            new VecPair(0f, 0f, 0f, 1f, 1f, 1f),
            new VecPair(1f, 1f, 1f, 1.5f, 0f, 1f),
        };

        // Entries 0, 2 and 4 show 3, 2 and 1 with the bubble sound, and entry 6 shows the
        // localized D_PrepareLab text with CurrentClip. The empty actions fill the odd positions,
        // so this list matches the other lists' eight entries.
        List<UnityEngine.Events.UnityAction> t_ActionList = new List<UnityEngine.Events.UnityAction>
        {
            () =>
            {
                t_PrepareText.text = "3";
                ManaAudio.PlayClip(Clip.BubbleClip);
            },
            () => { },
            () =>
            {
                t_PrepareText.text = "2";
                ManaAudio.PlayClip(Clip.BubbleClip);
            },
            () => { },
            () =>
            {
                t_PrepareText.text = "1";
                ManaAudio.PlayClip(Clip.BubbleClip);
            },
            () => { },
            () =>
            {
                t_PrepareText.text = Language.GetStr("UI", "D_PrepareLab");
                ManaAudio.PlayClip(Clip.CurrentClip);
            },
            () => { },
        };

        ExtensionAnim.CreateStreamScale(t_PrepareTra, t_DelayList, t_DurationList, t_VecList, false, false, Curve.EaseOutQuad, false, t_ActionList, null);

        // Each star scales from zero, since new Vector3() is the zero vector, up to one in 0.25.
        ExtensionAnim.CreateTweenScale(ManaReso.Get("Da_Star1", true), new Vector3(), new Vector3(1f, 1f, 1f), 0.25f, false, true, Curve.EaseOutQuad, false);
        ExtensionAnim.CreateTweenScale(ManaReso.Get("Da_Star2", true), new Vector3(), new Vector3(1f, 1f, 1f), 0.25f, false, true, Curve.EaseOutQuad, false);
        ExtensionAnim.CreateTweenScale(ManaReso.Get("Da_Star3", true), new Vector3(), new Vector3(1f, 1f, 1f), 0.25f, false, true, Curve.EaseOutQuad, false);

        ExtensionAnim.CreateTweenCG(ManaReso.Get("Da_Info", true), 0f, 1f, 0.25f, false, true, Curve.EaseOutQuad);

        // Quitting closes the panel, slides GardenMini back and fades D_MiniGame out. The
        // backward-finish hook of D_MiniGame then restores the main screen and empties the lists.
        // GameEnd is called right away.
        ManaReso.AddButtonEvent("Da_Quit", () =>
        {
            ManaAudio.PlayClip(Clip.CloseClip);
            ExtensionAnim.TweenBacCG(ManaReso.Get("Da_Info", true));
            ExtensionAnim.TweenBacVec(ManaReso.Get("GardenMini", true));
            ExtensionAnim.TweenBacCG(ManaReso.Get("D_MiniGame", true));
            ManaMiniGame.GameEnd();
        });

        // Font tween on the score title from 1 to 25 over 0.25.
        ExtensionAnim.CreateTweenFont(ManaReso.Get("Da_ScoreTit", true), 1, 25, 0.25f, false, true, Curve.EaseOutQuad, false);

        // Cancel only closes the panel and clears Pause, so the game paused by D_Quit goes on.
        ManaReso.AddButtonEvent("Da_Cancel", () =>
        {
            ManaAudio.PlayClip(Clip.BtnClip);
            ExtensionAnim.TweenBacCG(ManaReso.Get("Da_Info", true));
            ManaMiniGame.Pause = false;
        });

        ExtensionAnim.CreateTweenCG(ManaReso.Get("Da_GetAward", true), 0f, 1f, 0.25f, false, true, Curve.EaseOutQuad);

        // Collecting the award closes the mini game the same way as Da_Quit but does not call
        // GameEnd. It shows Award.Info through ManaInfo.Show with 10 as the second argument.
        ManaReso.AddButtonEvent("Da_GetAward", () =>
        {
            ManaAudio.PlayClip(Clip.CurrentClip);
            ExtensionAnim.TweenBacCG(ManaReso.Get("Da_Info", true));
            ExtensionAnim.TweenBacVec(ManaReso.Get("GardenMini", true));
            ExtensionAnim.TweenBacCG(ManaReso.Get("D_MiniGame", true));
            ManaInfo.Show(Award.Info, 10f);
        });

        // Reward groups scale from zero to one. D_Quit puts the coin, diamond and, when unlocked,
        // flower tweens straight at their end.
        ExtensionAnim.CreateTweenScale(ManaReso.Get("Da_CoinGroup", true), new Vector3(), new Vector3(1f, 1f, 1f), 0.25f, false, true, Curve.EaseOutQuad, false);
        ExtensionAnim.CreateTweenScale(ManaReso.Get("Da_FlowerGroup", true), new Vector3(), new Vector3(1f, 1f, 1f), 0.25f, false, true, Curve.EaseOutQuad, false);
        ExtensionAnim.CreateTweenScale(ManaReso.Get("Da_DiamondGroup", true), new Vector3(), new Vector3(1f, 1f, 1f), 0.25f, false, true, Curve.EaseOutQuad, false);

        // The mask graphic goes from 0 to 0.7058824 over 0.25.
        ExtensionAnim.CreateTweenGra(ManaReso.Get("D_Mask", true), 0f, 0.7058824f, 0.25f, false, true, Curve.EaseOutQuad, false);

        // The six flower buttons pass 1, 2, 4, 5, 7 and 8 to Operate, so past the second button
        // the argument differs from the button's number.
        ManaReso.AddButtonEvent("D_FlowerBtn1", () =>
        {
            ManaMiniGame.Operate(1);
        });
        ManaReso.AddButtonEvent("D_FlowerBtn2", () =>
        {
            ManaMiniGame.Operate(2);
        });
        ManaReso.AddButtonEvent("D_FlowerBtn3", () =>
        {
            ManaMiniGame.Operate(4);
        });
        ManaReso.AddButtonEvent("D_FlowerBtn4", () =>
        {
            ManaMiniGame.Operate(5);
        });
        ManaReso.AddButtonEvent("D_FlowerBtn5", () =>
        {
            ManaMiniGame.Operate(7);
        });
        ManaReso.AddButtonEvent("D_FlowerBtn6", () =>
        {
            ManaMiniGame.Operate(8);
        });

        //调试面板
        ManaReso.SetButtonEvent("E_ShowBtn", () =>
        {
            // The toggle reads E_Group's own active flag. Hiding the group also hides Ea_Central,
            // while showing it leaves Ea_Central closed. E_ShowLab switches between two fixed
            // strings.
            if (ManaReso.Get("E_Group", true).gameObject.activeSelf)
            {
                ManaReso.SetActive("E_Group", false);
                ManaReso.SetActive("Ea_Central", false);
                ManaReso.SetText("E_ShowLab", "显示");
            }
            else
            {
                ManaReso.SetActive("E_Group", true);
                ManaReso.SetText("E_ShowLab", "隐藏");
            }
        });

        ManaReso.AddButtonEvent("E_CentralBtn", () =>
        {
            ManaReso.SetActive("Ea_Central", true);
        });

        ManaReso.AddButtonEvent("Ea_Free", () =>
        {
            // Sets ManaTutorial.PayExempt; nothing in this class clears it.
            ManaTutorial.PayExempt = true;
        });

        ManaReso.AddButtonEvent("Ea_Send", () =>
        {
            ManaServer.Save();
        });

        ManaReso.AddButtonEvent("Ea_Close", () =>
        {
            ManaReso.SetActive("Ea_Central", false);
        });

        ManaReso.AddButtonEvent("Ea_Reset", () =>
        {
            // The default config is written before SaveXml, so the saved file holds the reset
            // values, and only then does the app quit. Application.Quit has no effect in the Unity
            // editor.
            ManaData.ResetPlayerConfig();
            ManaData.SaveXml();
            Application.Quit();
        });

        ManaReso.AddButtonEvent("Ea_Unlock", () =>
        {
            ManaGarden.UnlockSlot();
        });

        //管理
        ManaLan.Add(ManaReso.Get<Text>("F_ElfLab", true), new LanStr("UI", "F_ElfLab"));
        ManaLan.Add(ManaReso.Get<Text>("F_StoreLab", true), new LanStr("UI", "F_StoreLab"));
        ManaLan.Add(ManaReso.Get<Text>("F_MagicLab", true), new LanStr("UI", "F_MagicLab"));
        ManaLan.Add(ManaReso.Get<Text>("F_GardenLab", true), new LanStr("UI", "F_GardenLab"));
        ManaLan.Add(ManaReso.Get<Text>("Fg_Tit", true), new LanStr("UI", "Fg_Tit"));
        ManaLan.Add(ManaReso.Get<Text>("Fg_Lab", true), new LanStr("UI", "Fg_Lab0"));
        ManaLan.Add(ManaReso.Get<Text>("Fg_BtnLab", true), new LanStr("UI", "Fg_BtnLab"));

        ManaReso.AddButtonEvent("F_Close", () =>
        {
            ManaAudio.PlayClip(Clip.CloseClip);
            // Closing starts with the backdrop fading back. Its backward-finish hook slides
            // F_Manage0 away, and that slide's own backward finish restores C_Main and deactivates
            // F_Manage.
            ExtensionAnim.TweenBacGra(ManaReso.Get("F_Manage", true));
        });

        ManaReso.AddButtonEvent("F_Flower", () =>
        {
            ExtensionAnim.TweenForCG(ManaReso.Get("G_Flower", true));
        });

        // The four tabs share a 0.25 scale from 1 to 1.1. The chosen tab plays it forward and the
        // other three play it backward.
        ExtensionAnim.CreateTweenScale(ManaReso.Get("F_Elf", true), new Vector3(1f, 1f, 1f), new Vector3(1.1f, 1.1f, 1.1f), 0.25f, true, true, Curve.EaseOutQuad, false);
        ExtensionAnim.CreateTweenScale(ManaReso.Get("F_Store", true), new Vector3(1f, 1f, 1f), new Vector3(1.1f, 1.1f, 1.1f), 0.25f, true, true, Curve.EaseOutQuad, false);
        ExtensionAnim.CreateTweenScale(ManaReso.Get("F_Magic", true), new Vector3(1f, 1f, 1f), new Vector3(1.1f, 1.1f, 1.1f), 0.25f, true, true, Curve.EaseOutQuad, false);
        ExtensionAnim.CreateTweenScale(ManaReso.Get("F_Garden", true), new Vector3(1f, 1f, 1f), new Vector3(1.1f, 1.1f, 1.1f), 0.25f, true, true, Curve.EaseOutQuad, false);

        // The four tab handlers follow one pattern. The chosen tab grows and moves to the last
        // sibling slot, so Unity UI draws it above the others, and it turns non-interactable so it
        // cannot be chosen again. Only its own panel and icon are active. Here the Elf tab shows
        // Fd_Elf.
        ManaReso.AddButtonEvent("F_Elf", () =>
        {
            ManaAudio.PlayClip(Clip.BtnClip);

            ExtensionAnim.TweenForScale(ManaReso.Get("F_Elf", true));
            ExtensionAnim.TweenBacScale(ManaReso.Get("F_Store", true));
            ExtensionAnim.TweenBacScale(ManaReso.Get("F_Magic", true));
            ExtensionAnim.TweenBacScale(ManaReso.Get("F_Garden", true));

            ManaReso.Get("F_Elf", true).SetAsLastSibling();
            ManaReso.Get("F_Store", true).SetSiblingIndex(0);
            ManaReso.Get("F_Magic", true).SetSiblingIndex(1);
            ManaReso.Get("F_Garden", true).SetSiblingIndex(2);

            ManaReso.Get<Button>("F_Elf", true).interactable = false;
            ManaReso.Get<Button>("F_Store", true).interactable = true;
            ManaReso.Get<Button>("F_Magic", true).interactable = true;
            ManaReso.Get<Button>("F_Garden", true).interactable = true;

            ManaReso.SetActive("Fd_Elf", true);
            ManaReso.SetActive("Fc_Store", false);
            ManaReso.SetActive("Fb_Magic", false);
            ManaReso.SetActive("Fa_Garden", false);

            ManaReso.SetActive("F_ElfIcon", true);
            ManaReso.SetActive("F_StoreIcon", false);
            ManaReso.SetActive("F_MagicIcon", false);
            ManaReso.SetActive("F_GardenIcon", false);

            ManaReso.SetActive("Ff_SkillBar", false);
        });

        // Same tab pattern for the Store tab: Fc_Store and its icon are shown, and the skill bar
        // is hidden.
        ManaReso.AddButtonEvent("F_Store", () =>
        {
            ManaAudio.PlayClip(Clip.BtnClip);

            ExtensionAnim.TweenBacScale(ManaReso.Get("F_Elf", true));
            ExtensionAnim.TweenForScale(ManaReso.Get("F_Store", true));
            ExtensionAnim.TweenBacScale(ManaReso.Get("F_Magic", true));
            ExtensionAnim.TweenBacScale(ManaReso.Get("F_Garden", true));

            ManaReso.Get("F_Elf", true).SetSiblingIndex(1);
            ManaReso.Get("F_Store", true).SetAsLastSibling();
            ManaReso.Get("F_Magic", true).SetSiblingIndex(0);
            ManaReso.Get("F_Garden", true).SetSiblingIndex(2);

            ManaReso.Get<Button>("F_Elf", true).interactable = true;
            ManaReso.Get<Button>("F_Store", true).interactable = false;
            ManaReso.Get<Button>("F_Magic", true).interactable = true;
            ManaReso.Get<Button>("F_Garden", true).interactable = true;

            ManaReso.SetActive("Fd_Elf", false);
            ManaReso.SetActive("Fc_Store", true);
            ManaReso.SetActive("Fb_Magic", false);
            ManaReso.SetActive("Fa_Garden", false);

            ManaReso.SetActive("F_ElfIcon", false);
            ManaReso.SetActive("F_StoreIcon", true);
            ManaReso.SetActive("F_MagicIcon", false);
            ManaReso.SetActive("F_GardenIcon", false);

            ManaReso.SetActive("Ff_SkillBar", false);
        });

        // Same tab pattern for the Magic tab: Fb_Magic and its icon are shown, and the skill bar
        // is hidden.
        ManaReso.AddButtonEvent("F_Magic", () =>
        {
            ManaAudio.PlayClip(Clip.BtnClip);

            ExtensionAnim.TweenBacScale(ManaReso.Get("F_Elf", true));
            ExtensionAnim.TweenBacScale(ManaReso.Get("F_Store", true));
            ExtensionAnim.TweenForScale(ManaReso.Get("F_Magic", true));
            ExtensionAnim.TweenBacScale(ManaReso.Get("F_Garden", true));

            ManaReso.Get("F_Elf", true).SetSiblingIndex(1);
            ManaReso.Get("F_Store", true).SetSiblingIndex(0);
            ManaReso.Get("F_Magic", true).SetAsLastSibling();
            ManaReso.Get("F_Garden", true).SetSiblingIndex(2);

            ManaReso.Get<Button>("F_Elf", true).interactable = true;
            ManaReso.Get<Button>("F_Store", true).interactable = true;
            ManaReso.Get<Button>("F_Magic", true).interactable = false;
            ManaReso.Get<Button>("F_Garden", true).interactable = true;

            ManaReso.SetActive("Fd_Elf", false);
            ManaReso.SetActive("Fc_Store", false);
            ManaReso.SetActive("Fb_Magic", true);
            ManaReso.SetActive("Fa_Garden", false);

            ManaReso.SetActive("F_ElfIcon", false);
            ManaReso.SetActive("F_StoreIcon", false);
            ManaReso.SetActive("F_MagicIcon", true);
            ManaReso.SetActive("F_GardenIcon", false);

            ManaReso.SetActive("Ff_SkillBar", false);
        });

        // Same tab pattern for the Garden tab: Fa_Garden and its icon are shown.
        ManaReso.AddButtonEvent("F_Garden", () =>
        {
            ManaAudio.PlayClip(Clip.BtnClip);

            ExtensionAnim.TweenBacScale(ManaReso.Get("F_Elf", true));
            ExtensionAnim.TweenBacScale(ManaReso.Get("F_Store", true));
            ExtensionAnim.TweenBacScale(ManaReso.Get("F_Magic", true));
            ExtensionAnim.TweenForScale(ManaReso.Get("F_Garden", true));

            ManaReso.Get("F_Elf", true).SetSiblingIndex(2);
            ManaReso.Get("F_Store", true).SetSiblingIndex(0);
            ManaReso.Get("F_Magic", true).SetSiblingIndex(1);
            ManaReso.Get("F_Garden", true).SetAsLastSibling();

            ManaReso.Get<Button>("F_Elf", true).interactable = true;
            ManaReso.Get<Button>("F_Store", true).interactable = true;
            ManaReso.Get<Button>("F_Magic", true).interactable = true;
            ManaReso.Get<Button>("F_Garden", true).interactable = false;

            ManaReso.SetActive("Fd_Elf", false);
            ManaReso.SetActive("Fc_Store", false);
            ManaReso.SetActive("Fb_Magic", false);
            ManaReso.SetActive("Fa_Garden", true);

            ManaReso.SetActive("F_ElfIcon", false);
            ManaReso.SetActive("F_StoreIcon", false);
            ManaReso.SetActive("F_MagicIcon", false);
            ManaReso.SetActive("F_GardenIcon", true);

            // Garden is the only tab that turns Ff_SkillBar on; each of the other three tab
            // handlers turns it off.
            ManaReso.SetActive("Ff_SkillBar", true);
        });

        // The backdrop tweens toward black with alpha 0.7058824. Its duration is set in the start
        // hooks, 0.5 when opening and 0.25 when closing, so each direction uses its own value
        // whatever ran last. Its backward finish starts the panel's slide-out.
        TweenRoot t_ManageTween = ExtensionAnim.CreateTweenGra(ManaReso.Get("F_Manage", true), new Color(0f, 0f, 0f, 0.7058824f), 0.5f, true, true, Curve.EaseOutQuad, false);
        t_ManageTween.OnForwardStart += () =>
        {
            t_ManageTween.Duration = 0.5f;
        };
        t_ManageTween.OnBackwardStart += () =>
        {
            t_ManageTween.Duration = 0.25f;
        };
        t_ManageTween.OnBackwardFinish += () =>
        {
            ExtensionAnim.TweenBacVec(ManaReso.Get("F_Manage0", true));
        };

        // F_Manage0 slides to F_PosTra's position, read once here. Forward start hides C_Main and
        // activates F_Manage, and the backdrop fades in only after the slide ends. Backward finish
        // brings C_Main back and deactivates F_Manage.
        tween = ExtensionAnim.CreateTweenVec2D(ManaReso.Get("F_Manage0", true), ManaReso.Get("F_PosTra", true).position, 0.5f, false, false, true, Curve.EaseOutQuad, false);
        tween.OnForwardStart += () =>
        {
            ExtensionAnim.TweenBacCG(ManaReso.Get("C_Main", true));
            ManaReso.SetActive("F_Manage", true);
        };
        tween.OnForwardFinish += () =>
        {
            ExtensionAnim.TweenForGra(ManaReso.Get("F_Manage", true));
        };
        tween.OnBackwardFinish += () =>
        {
            ExtensionAnim.TweenForCG(ManaReso.Get("C_Main", true));
            ManaReso.SetActive("F_Manage", false);
        };

        ManaReso.AddButtonEvent("F_PersonBtn", () =>
        {
            ManaAudio.PlayClip(Clip.BtnClip);

            string t_Buff = string.Empty;

            // The Buff suffix is added unless ExtensionEqua.Equal reports SkillPerson equal to 0
            // with 0.0005 as its third argument. Read as a tolerance, 0.0003 would count as zero
            // and show no suffix, while 0.1 would show it.
            if (!ExtensionEqua.Equal(ManaCenter.SkillPerson, 0f, 0.0005f))
            {
                t_Buff = Language.GetStr("Common", "Buff");
            }

            // The bubble shows the localized title plus the optional suffix, the localized body
            // and a sprite loaded from the UI folder.
            Bubble.Show(Language.GetStr("UI", "F_PersonBtn0") + t_Buff, Language.GetStr("UI", "F_PersonBtn1"), ManaReso.LoadSprite("4大技能1", Folder.UI), null, null, true);
        });

        // Ping-pong outline pulse on the person label, with the same values as the main-screen
        // buttons.
        tween = ManaAnim.CreateTweenOutline(ManaReso.Get("F_PersonLab", true), 0f, 0.7882353f, 1f, true, true, Curve.EaseOutQuad, false);
        tween.PingPong = true;

        ManaReso.AddButtonEvent("F_CoinPersonBtn", () =>
        {
            ManaAudio.PlayClip(Clip.BtnClip);

            string t_Buff = string.Empty;

            // Same check as the person button, applied to SkillCoinPerson.
            if (!ExtensionEqua.Equal(ManaCenter.SkillCoinPerson, 0f, 0.0005f))
            {
                t_Buff = Language.GetStr("Common", "Buff");
            }

            Bubble.Show(Language.GetStr("UI", "F_CoinPersonBtn0") + t_Buff, Language.GetStr("UI", "F_CoinPersonBtn1"), ManaReso.LoadSprite("绿-免费金币", Folder.UI), null, null, true);
        });

        tween = ManaAnim.CreateTweenOutline(ManaReso.Get("F_CoinPersonLab", true), 0f, 0.7882353f, 1f, true, true, Curve.EaseOutQuad, false);
        tween.PingPong = true;

        // Fe_Info uses a faster 0.1 fade.
        ExtensionAnim.CreateTweenCG(ManaReso.Get("Fe_Info", true), 0f, 1f, 0.1f, false, true, Curve.EaseOutQuad);

        ManaReso.AddButtonEvent("Fe_Close", () =>
        {
            ManaAudio.PlayClip(Clip.CloseClip);
            ExtensionAnim.TweenBacCG(ManaReso.Get("Fe_Info", true));
        });

        //重新连接
        ManaReso.AddButtonEvent("Fg_Btn", () =>
        {
            // The button is disabled and the label switched before Login, so it cannot be pressed
            // again while a login is pending. LoginCallback turns it back on in both outcomes.
            ManaAudio.PlayClip(Clip.BtnClip);
            ManaReso.Get<Button>("Fg_Btn", true).interactable = false;
            ManaReso.SetText("Fg_Lab", Language.GetStr("UI", "Fg_Lab1"));
            ManaServer.Login(LoginCallback);
        });

        ManaReso.AddButtonEvent("Fg_Close", () =>
        {
            ManaAudio.PlayClip(Clip.CloseClip);
            ExtensionAnim.TweenBacCG(ManaReso.Get("Fg_Reconnect", true));
        });

        // Each opening of the reconnect panel resets Fg_Lab to the first message, replacing
        // whatever success or failure text LoginCallback left.
        tween = ExtensionAnim.CreateTweenCG(ManaReso.Get("Fg_Reconnect", true), 0f, 1f, 0.1f, false, true, Curve.EaseOutQuad);
        tween.OnForwardStart += () =>
        {
            ManaReso.SetText("Fg_Lab", Language.GetStr("UI", "Fg_Lab0"));
        };

        //花朵
        ManaLan.Add(ManaReso.Get<Text>("G_Tit", true), new LanStr("UI", "G_Tit"));
        ManaLan.Add(ManaReso.Get<Text>("G_SpecialLab", true), new LanStr("UI", "G_SpecialLab"));
        ManaLan.Add(ManaReso.Get<Text>("G_RegularLab", true), new LanStr("UI", "G_RegularLab"));
        ManaLan.Add(ManaReso.Get<Text>("G_RetrieveLab", true), new LanStr("UI", "G_RetrieveLab"));

        ManaReso.AddButtonEvent("G_Close", () =>
        {
            ManaAudio.PlayClip(Clip.CloseClip);
            ExtensionAnim.TweenBacCG(ManaReso.Get("G_Flower", true));
        });

        // The flower list hides C_Main while it opens. Its backward finish restores C_Main and
        // resets the C_Group tween to origin.
        tween = ExtensionAnim.CreateTweenCG(ManaReso.Get("G_Flower", true), 0f, 1f, 0.25f, false, true, Curve.EaseOutQuad);
        tween.OnForwardStart += () =>
        {
            ManaAudio.PlayClip(Clip.BubbleClip);
            ExtensionAnim.TweenBacCG(ManaReso.Get("C_Main", true));

            // G_Special is deactivated when MyFlowerSpec is 0.
            if (ManaGarden.MyFlowerSpec == 0)
            {
                ManaReso.SetActive("G_Special", false);
            }
        };
        tween.OnBackwardStart += () =>
        {
            // On close, each flower's UI particle animator gets the Stop trigger, so every entry
            // in FlowerInfoDic needs a UIPartical with an Animator.
            foreach (KeyValuePair<int, FlowerInfo> kv in ManaGarden.FlowerInfoDic)
            {
                kv.Value.UIPartical.Animator.SetTrigger("Stop");
            }
        };
        tween.OnBackwardFinish += () =>
        {
            ExtensionAnim.TweenForCG(ManaReso.Get("C_Main", true));
            ExtensionAnim.GetTweenCG(ManaReso.Get("C_Group", true)).InOrigin = true;
        };

        // The Special and Regular buttons toggle the two scroll views and mirror each other's
        // interactable state, so only the unselected one can be pressed.
        ManaReso.AddButtonEvent("G_Special", () =>
        {
            ManaAudio.PlayClip(Clip.BtnClip);
            ManaReso.SetActive("G_SpecialScrr", true);
            ManaReso.SetActive("G_RegularScrr", false);
            ManaReso.Get<Button>("G_Special", true).interactable = false;
            ManaReso.Get<Button>("G_Regular", true).interactable = true;
        });

        // G_Regular slides between the left and right anchor positions, both read once here.
        ExtensionAnim.CreateTweenVec2D(ManaReso.Get("G_Regular", true), ManaReso.Get("G_PosTraL", true).position, ManaReso.Get("G_PosTraR", true).position, 0.25f, false, true, true, Curve.EaseOutQuad, false);

        ManaReso.AddButtonEvent("G_Regular", () =>
        {
            ManaAudio.PlayClip(Clip.BtnClip);
            ManaReso.SetActive("G_SpecialScrr", false);
            ManaReso.SetActive("G_RegularScrr", true);
            ManaReso.Get<Button>("G_Special", true).interactable = true;
            ManaReso.Get<Button>("G_Regular", true).interactable = false;
        });

        ManaReso.AddButtonEvent("G_Retrieve", () =>
        {
            ManaAudio.PlayClip(Clip.CloseClip);
            ExtensionAnim.TweenBacCG(ManaReso.Get("G_Flower", true));
            // The panel starts closing before RetriveFlowerAll is called.
            ManaGarden.RetriveFlowerAll();
        });

        //花朵卡片
        ManaLan.Add(ManaReso.Get<Text>("H_RetrieveLab", true), new LanStr("UI", "H_RetrieveLab"));

        ManaReso.AddButtonEvent("H_Close", () =>
        {
            ManaAudio.PlayClip(Clip.CloseClip);
            ExtensionAnim.TweenBacCG(ManaReso.Get("H_FlowerCard", true));
        });

        // The card starts closing before RetriveFlower is called.
        ManaReso.AddButtonEvent("H_Retrieve", () =>
        {
            ManaAudio.PlayClip(Clip.BtnClip);
            ExtensionAnim.TweenBacCG(ManaReso.Get("H_FlowerCard", true));
            ManaGarden.RetriveFlower();
        });

        // The flower card hides C_Main as it opens.
        tween = ExtensionAnim.CreateTweenCG(ManaReso.Get("H_FlowerCard", true), 0f, 1f, 0.25f, false, true, Curve.EaseOutQuad);
        tween.OnForwardStart += () =>
        {
            ExtensionAnim.TweenBacCG(ManaReso.Get("C_Main", true));
        };

        // The black mask runs from 1 to 0 over 2.5. The visit and return handlers play it backward
        // with the duration cut to 0.5.
        ExtensionAnim.CreateTweenCG(ManaReso.Get("I_BlackMask", true), 1f, 0f, 2.5f, true, false, Curve.EaseOutQuad);

        // J_Info fades up to 0.9 instead of full opacity.
        ExtensionAnim.CreateTweenCG(ManaReso.Get("J_Info", true), 0f, 0.9f, 0.25f, false, true, Curve.EaseOutQuad);

        // The Bubble component goes on K_Bubble here; the handlers above call the static
        // Bubble.Show.
        Extension.AddScript<Bubble>(ManaReso.Get("K_Bubble", true));

        ManaLan.Add(ManaReso.Get<Text>("K_CancelLab", true), new LanStr("Common", "Cancel"));
        ManaLan.Add(ManaReso.Get<Text>("K_ConfirmLab", true), new LanStr("Common", "Confirm"));

        //设置
        ManaLan.Add(ManaReso.Get<Text>("L_Tit", true), new LanStr("UI", "L_Tit"));
        ManaLan.Add(ManaReso.Get<Text>("L_UserTit", true), new LanStr("UI", "L_UserTit"));
        ManaLan.Add(ManaReso.Get<Text>("L_AudioTit", true), new LanStr("UI", "L_AudioTit"));
        ManaLan.Add(ManaReso.Get<Text>("L_SupportTit", true), new LanStr("UI", "L_SupportTit"));
        ManaLan.Add(ManaReso.Get<Text>("L_LanguageTit", true), new LanStr("UI", "L_LanguageTit"));
        ManaLan.Add(ManaReso.Get<Text>("L_AudioLab", true), new LanStr("UI", "L_AudioLab"));
        ManaLan.Add(ManaReso.Get<Text>("L_MusicLab", true), new LanStr("UI", "L_MusicLab"));
        ManaLan.Add(ManaReso.Get<Text>("L_ReportLab", true), new LanStr("UI", "L_ReportLab"));
        ManaLan.Add(ManaReso.Get<Text>("L_ChangeLab", true), new LanStr("UI", "L_ChangeLab"));
        ManaLan.Add(ManaReso.Get<Text>("L_ShareLab", true), new LanStr("UI", "L_ShareLab"));
        ManaLan.Add(ManaReso.Get<Text>("L_ConfirmLab", true), new LanStr("UI", "L_ConfirmLab"));
        ManaLan.Add(ManaReso.Get<Text>("L_TraChiLab", true), new LanStr("UI", "L_TraChiLab"));
        ManaLan.Add(ManaReso.Get<Text>("L_SimChiLab", true), new LanStr("UI", "L_SimChiLab"));
        ManaLan.Add(ManaReso.Get<Text>("L_EnglishLab", true), new LanStr("UI", "L_EnglishLab"));
        ManaLan.Add(ManaReso.Get<Text>("La_Tit", true), new LanStr("UI", "La_Tit"));
        ManaLan.Add(ManaReso.Get<Text>("La_CancelLab", true), new LanStr("Common", "Cancel"));
        ManaLan.Add(ManaReso.Get<Text>("La_ConfirmLab", true), new LanStr("Common", "Confirm"));
        ManaLan.Add(ManaReso.Get<Text>("La_Placeholder", true), new LanStr("UI", "La_Placeholder"));
        ManaLan.Add(ManaReso.Get<Text>("Lb_Tit", true), new LanStr("UI", "Lb_Tit"));
        ManaLan.Add(ManaReso.Get<Text>("Lb_CancelLab", true), new LanStr("Common", "Cancel"));
        ManaLan.Add(ManaReso.Get<Text>("Lb_ConfirmLab", true), new LanStr("Common", "Confirm"));
        ManaLan.Add(ManaReso.Get<Text>("Lb_Placeholder", true), new LanStr("UI", "Lb_Placeholder"));

        // L_UserLab shows the player's ID string from ManaData, read once at registration.
        ManaReso.SetText("L_UserLab", ManaData.GetPlayerString("ID"));

        // Opening settings hides C_Main, and finishing the close brings it back.
        tween = ExtensionAnim.CreateTweenCG(ManaReso.Get("L_Setting", true), 0f, 1f, 0.25f, false, true, Curve.EaseOutQuad);
        tween.OnForwardStart += () =>
        {
            ExtensionAnim.TweenBacCG(ManaReso.Get("C_Main", true));
        };
        tween.OnBackwardFinish += () =>
        {
            ExtensionAnim.TweenForCG(ManaReso.Get("C_Main", true));
        };

        ManaReso.SetButtonEvent("L_Confirm", () =>
        {
            ManaAudio.PlayClip(Clip.CloseClip);
            ExtensionAnim.TweenBacCG(ManaReso.Get("L_Setting", true));
        });

        ManaReso.SetButtonEvent("L_ShareBtn", () =>
        {
            ManaIAP.Share();
            ManaAudio.PlayClip(Clip.BtnClip);
        });

        // Sharing is disabled on non-mobile platforms, though its handler stays attached.
        if (!Application.isMobilePlatform)
        {
            ManaReso.Get<Button>("L_ShareBtn", true).interactable = false;
        }

        ManaReso.SetButtonEvent("L_AudioBtn", () =>
        {
            ManaAudio.Instance.AudioSwitch();
            ManaAudio.PlayClip(Clip.BtnClip);
        });

        ManaReso.SetButtonEvent("L_MusicBtn", () =>
        {
            ManaAudio.PlayClip(Clip.BtnClip);
            ManaAudio.Instance.MusicSwitch();
        });

        ManaReso.SetButtonEvent("L_ReportBtn", () =>
        {
            ManaAudio.PlayClip(Clip.BtnClip);
            ExtensionAnim.TweenForCG(ManaReso.Get("Lb_Info", true));
        });

        ManaReso.AddButtonEvent("L_ChangeBtn", () =>
        {
            ManaAudio.PlayClip(Clip.BtnClip);
            ExtensionAnim.TweenForCG(ManaReso.Get("La_Info", true));
        });

        //切换语言
        ManaReso.SetButtonEvent("L_TraChi", () =>
        {
            ManaAudio.PlayClip(Clip.BtnClip);

            // Each language button disables itself, turns orange and greys the other two, then
            // calls SwitchLanguage.
            ManaReso.Get<Button>("L_TraChi", true).interactable = false;
            ManaReso.Get<Button>("L_SimChi", true).interactable = true;
            ManaReso.Get<Button>("L_English", true).interactable = true;

            ManaReso.Get<Button>("L_TraChi", true).image.color = Shortcut.Orange;
            ManaReso.Get<Button>("L_SimChi", true).image.color = Shortcut.LightGray;
            ManaReso.Get<Button>("L_English", true).image.color = Shortcut.LightGray;

            ManaLan.SwitchLanguage(Lan.ChineseTraditional);
        });

        ManaReso.SetButtonEvent("L_SimChi", () =>
        {
            ManaAudio.PlayClip(Clip.BtnClip);

            ManaReso.Get<Button>("L_TraChi", true).interactable = true;
            ManaReso.Get<Button>("L_SimChi", true).interactable = false;
            ManaReso.Get<Button>("L_English", true).interactable = true;

            ManaReso.Get<Button>("L_TraChi", true).image.color = Shortcut.LightGray;
            ManaReso.Get<Button>("L_SimChi", true).image.color = Shortcut.Orange;
            ManaReso.Get<Button>("L_English", true).image.color = Shortcut.LightGray;

            ManaLan.SwitchLanguage(Lan.ChineseSimplified);
        });

        ManaReso.SetButtonEvent("L_English", () =>
        {
            ManaAudio.PlayClip(Clip.BtnClip);

            ManaReso.Get<Button>("L_TraChi", true).interactable = true;
            ManaReso.Get<Button>("L_SimChi", true).interactable = true;
            ManaReso.Get<Button>("L_English", true).interactable = false;

            ManaReso.Get<Button>("L_TraChi", true).image.color = Shortcut.LightGray;
            ManaReso.Get<Button>("L_SimChi", true).image.color = Shortcut.LightGray;
            ManaReso.Get<Button>("L_English", true).image.color = Shortcut.Orange;

            ManaLan.SwitchLanguage(Lan.English);
        });

        //切换账号
        ExtensionAnim.CreateTweenCG(ManaReso.Get("La_Info", true), 0f, 1f, 0.25f, false, true, Curve.EaseOutQuad);

        ManaReso.AddButtonEvent("La_Cancel", () =>
        {
            ManaAudio.PlayClip(Clip.CloseClip);
            ExtensionAnim.TweenBacCG(ManaReso.Get("La_Info", true));
        });

        ManaReso.AddButtonEvent("La_Confirm", () =>
        {
            ManaAudio.PlayClip(Clip.BtnClip);

            // The entered text and the server ID are compared after ToLower, so "Abc" and "aBC"
            // count as the same account and only the bubble appears. Any other text goes to
            // ManaCenter.Download.
            string t_ID = ManaReso.Get<InputField>("La_InputField", true).text;

            if (t_ID.ToLower() == ManaServer.ID.ToLower())
            {
                Bubble.Show(null, Language.GetStr("Common", "IdenticalID"), null, null, null, true);
            }
            else
            {
                ManaCenter.Download(t_ID);
            }
        });

        //反馈
        ExtensionAnim.CreateTweenCG(ManaReso.Get("Lb_Info", true), 0f, 1f, 0.25f, false, true, Curve.EaseOutQuad);

        ManaReso.AddButtonEvent("Lb_Cancel", () =>
        {
            ManaAudio.PlayClip(Clip.CloseClip);
            ExtensionAnim.TweenBacCG(ManaReso.Get("Lb_Info", true));
        });

        ManaReso.AddButtonEvent("Lb_Confirm", () =>
        {
            ManaAudio.PlayClip(Clip.BtnClip);
            // Confirm sends the report through ManaServer.Report and leaves the panel open.
            ManaServer.Report();
        });

        //成就
        ManaLan.Add(ManaReso.Get<Text>("M_Tit", true), new LanStr("UI", "M_Tit"));

        ManaReso.AddButtonEvent("M_Close", () =>
        {
            ManaAudio.PlayClip(Clip.CloseClip);
            // Closing starts with the backdrop fading back; its backward finish slides M_Achieve0
            // away.
            ExtensionAnim.TweenBacGra(ManaReso.Get("M_Achieve", true));
        });

        // Same duration swap as the management backdrop: 0.5 when opening and 0.25 when closing.
        TweenRoot t_AchieveTween = ExtensionAnim.CreateTweenGra(ManaReso.Get("M_Achieve", true), new Color(0f, 0f, 0f, 0.7058824f), 0.5f, true, true, Curve.EaseOutQuad, false);
        t_AchieveTween.OnForwardStart += () =>
        {
            t_AchieveTween.Duration = 0.5f;
        };
        t_AchieveTween.OnBackwardStart += () =>
        {
            t_AchieveTween.Duration = 0.25f;
        };
        t_AchieveTween.OnBackwardFinish += () =>
        {
            ExtensionAnim.TweenBacVec(ManaReso.Get("M_Achieve0", true));
        };

        // Same slide-and-backdrop chain as management. The backward finish here also deactivates
        // M_Achieve0.
        tween = ExtensionAnim.CreateTweenVec2D(ManaReso.Get("M_Achieve0", true), ManaReso.Get("M_PosTra", true).position, 0.5f, false, false, true, Curve.EaseOutQuad, false);
        tween.OnForwardStart += () =>
        {
            ExtensionAnim.TweenBacCG(ManaReso.Get("C_Main", true));
            ManaReso.SetActive("M_Achieve", true);
        };
        tween.OnForwardFinish += () =>
        {
            ExtensionAnim.TweenForGra(ManaReso.Get("M_Achieve", true));
        };
        tween.OnBackwardFinish += () =>
        {
            ExtensionAnim.TweenForCG(ManaReso.Get("C_Main", true));
            ManaReso.SetActive("M_Achieve", false);
            ManaReso.SetActive("M_Achieve0", false);
        };

        // The Toast component is attached to O_Toast.
        Extension.AddScript<Toast>(ManaReso.Get("O_Toast", true));

        //教程
        ExtensionAnim.CreateTweenGra(ManaReso.Get("N_Mask", true), 0f, 0.7058824f, 0.25f, false, true, Curve.EaseOutQuad, false);
        // Tutorial arrow, panel and confirm button each get a 0.25 fade from 0 to 1.
        ExtensionAnim.CreateTweenCG(ManaReso.Get("N_Arrow", true), 0f, 1f, 0.25f, false, true, Curve.EaseOutQuad);
        ExtensionAnim.CreateTweenCG(ManaReso.Get("N_Tutorial", true), 0f, 1f, 0.25f, false, true, Curve.EaseOutQuad);
        ExtensionAnim.CreateTweenCG(ManaReso.Get("N_Confirm", true), 0f, 1f, 0.25f, false, true, Curve.EaseOutQuad);

        // The HudTarget is attached to C_MiniGame only when TutorialA is false, and it follows the
        // player's EnterGameTra child. The ChildDic lookup throws if that key is absent.
        if (!ManaTutorial.TutorialA)
        {
            HudTarget t_HudTarget = ExtensionComponent.AddComponent<HudTarget>(ManaReso.Get("C_MiniGame", true));
            t_HudTarget.PosTra = ManaPlayer.Player.ChildDic["EnterGameTra"];
        }
    }

    /// <summary>
    /// Attaches the same HudTarget as the end of RegistValueA, without the TutorialA check.
    /// </summary>
    public override void TutorialToRegular()
    {
        HudTarget t_HudTarget = ExtensionComponent.AddComponent<HudTarget>(ManaReso.Get("C_MiniGame", true));
        t_HudTarget.PosTra = ManaPlayer.Player.ChildDic["EnterGameTra"];
    }

    /// <summary>
    /// Passed to ManaServer.Login by the Fg_Btn handler, it branches on ManaServer.Connect. Both
    /// branches turn Fg_Btn back on. Success also closes the reconnect panel and shows the Fg_Lab2
    /// text, while failure keeps the panel open with the Fg_Lab3 text.
    /// </summary>
    public void LoginCallback(JsonData jsonData)
    {
        if (ManaServer.Connect)
        {
            ExtensionAnim.TweenBacCG(ManaReso.Get("Fg_Reconnect", true));
            ManaReso.Get<Button>("Fg_Btn", true).interactable = true;
            ManaReso.SetText("Fg_Lab", Language.GetStr("UI", "Fg_Lab2"));
        }
        else
        {
            ManaReso.Get<Button>("Fg_Btn", true).interactable = true;
            ManaReso.SetText("Fg_Lab", Language.GetStr("UI", "Fg_Lab3"));
        }
    }

    /// <summary>
    /// Returns at once while TutorialA is set. Otherwise the C_Manage outline pulse runs when any
    /// skill in SkillList has status UnLock. A paused tween is resumed with its outline re-enabled,
    /// any other tween is started forward, and the scan stops at the first match. With no such
    /// skill, or an empty list, the outline is switched off and the tween paused.
    /// </summary>
    public static void UpdateHint()
    {
        if (ManaTutorial.TutorialA)
        {
            return;
        }

        // Gets the outline tween that RegistValueA created on C_Manage, so RegistValueA has to
        // have run first.
        TweenOutline t_Outline = ExtensionAnim.GetTweenOutline(ManaReso.Get("C_Manage", true));

        for (int i = 0; i < ManaCenter.SkillList.Count; i++)
        {
            if (ManaCenter.SkillList[i].ItemStatus == SkillStatus.UnLock)
            {
                if (t_Outline.InPause)
                {
                    t_Outline.Resume();
                    t_Outline.Target.enabled = true;
                }
                else
                {
                    t_Outline.StartForward();
                }

                return;
            }
        }

        // Reached only when no skill matched: the outline component is disabled and the tween
        // paused, which sets up the resume branch above.
        t_Outline.Target.enabled = false;
        t_Outline.Pause();
    }
}
