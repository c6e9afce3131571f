/*
 * Runs a timed flower mini game in one of two modes, keeping all of its state in static fields
 * that are shared by this component's FixedUpdate and by static entry points called from UI code.
 * GameEnter picks the mode and lays out flowers, GamePrepare starts a three second countdown, and
 * PrepareThread then calls GameBegin. FixedUpdate drives the matching game thread each physics
 * step until GameTimer reaches GameTime, when GameOver grants the award. In mode A, flowers
 * receive queued operations that the player must answer oldest first. In mode B, flowers fade one
 * by one in IndexList order and the player taps their buttons in that same order. GameEnd resets
 * the shared state so the next GameEnter starts clean.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

public class ManaMiniGame : Regist
{
    /// <summary>
    /// Backing fields for the properties below, whose setters also refresh UI labels or the timer
    /// bar.
    /// </summary>
    private static int Score_;
    private static bool Game_;
    private static bool Pause_;
    private static bool Panalty_;
    private static float GameTimer_;

    public static Text TimerLab;
    public static Text PrepareLab;
    public static Image TimerBk;
    public static Award Award;
    public static Transform D_Grid;
    public static Transform D_Timer;
    public static Transform D_Begin;
    public static Transform D_Status1;
    public static Transform D_Status2;
    public static Transform D_Operate1;
    public static Transform D_Operate2;
    /// <summary>
    /// Slot numbers in the order mode B fades flowers and expects them tapped; Operate(int)
    /// consumes it from the front.
    /// </summary>
    public static List<int> IndexList = new List<int>();
    public static List<Drop> DropList = new List<Drop>();
    /// <summary>
    /// Flowers with a pending operation, oldest first; only OpList[0] can be answered.
    /// </summary>
    public static List<Flower> OpList = new List<Flower>();
    /// <summary>
    /// Flowers free to get a new operation (mode A) or to fade (mode B).
    /// </summary>
    public static List<Flower> IdleList = new List<Flower>();
    /// <summary>
    /// Flowers faded this round; six means the whole sequence has been shown.
    /// </summary>
    public static List<Flower> FadeList = new List<Flower>();
    /// <summary>
    /// Slot number to flower, filled only by GameEnterB and read by Operate(int), Fade and
    /// GamePrepare.
    /// </summary>
    public static Dictionary<int, Flower> FlowerDic = new Dictionary<int, Flower>();

    public static int MiniGameIndex;
    /// <summary>
    /// Static, so the tutorial's scripted watering step runs at most once per process.
    /// </summary>
    public static bool TutorialLock = true;
    public static string ScoreLab;

    /// <summary>
    /// Mode flags; each game thread returns early when the other mode's flag is set.
    /// </summary>
    public static bool GameA;
    public static bool GameB;
    public static bool Prepare;
    /// <summary>
    /// True while an award roll is in effect; GameOver clears it so the next GameEnter rolls again.
    /// </summary>
    public static bool FlowerLock;
    public static bool DropDiamond;

    /// <summary>
    /// Base intervals and durations in seconds.
    /// </summary>
    public static float OpTime = 1.5f;
    public static float FadeTime = 2f;
    public static float GameTime = 45f;
    public static float PanaltyTime = 1f;
    public static float OpTimer;
    public static float FadeTimer;
    public static float GoldTimer;
    public static float PanaltyTimer;
    public static float PrepareTimer;
    public static float DiamondTimer;
    /// <summary>
    /// Intervals that shrink as play goes on; GameBegin restores them to OpTime and FadeTime.
    /// </summary>
    public static float NewOpTime;
    public static float NewFadeTime;
    public static int Score
    {
        get { return Score_; }
        set
        {
            Score_ = value;
            // ScoreLab is loaded in GameEnter, so the label shows only the number until then.
            ManaReso.SetText("D_ScoreLab", ScoreLab + Score_);
        }
    }
    public static bool Game
    {
        get { return Game_; }
        set
        {
            Game_ = value;
            if (Game_)
            {
                ManaReso.SetText("D_StatusLab", Language.GetStr("UI", "D_StatusLab1"));
            }
            else
            {
                ManaReso.SetText("D_StatusLab", Language.GetStr("UI", "D_StatusLab0"));
            }
        }
    }
    /// <summary>
    /// During play this only swaps the status text; during the countdown it also pauses the
    /// PrepareLab scale stream, keeping its animation in step with PrepareTimer, which FixedUpdate
    /// stops as well.
    /// </summary>
    public static bool Pause
    {
        get { return Pause_; }
        set
        {
            Pause_ = value;
            if (Game)
            {
                if (Pause_)
                {
                    ManaReso.SetText("D_StatusLab", Language.GetStr("UI", "D_StatusLab2"));
                }
                else
                {
                    ManaReso.SetText("D_StatusLab", Language.GetStr("UI", "D_StatusLab1"));
                }
            }
            else if (Prepare)
            {
                if (Pause_)
                {
                    PrepareLab.GetStreamScale().Pause();
                }
                else
                {
                    PrepareLab.GetStreamScale().Resume();
                }
            }
        }
    }
    /// <summary>
    /// Only changes the label while Game is true, so GameEnd, which clears Game first, leaves the
    /// ended status shown.
    /// </summary>
    public static bool Panalty
    {
        get { return Panalty_; }
        set
        {
            Panalty_ = value;
            if (Game)
            {
                if (Panalty_)
                {
                    ManaReso.SetText("D_StatusLab", Language.GetStr("UI", "D_StatusLab3"));
                }
                else
                {
                    ManaReso.SetText("D_StatusLab", Language.GetStr("UI", "D_StatusLab1"));
                }
            }
        }
    }

    public static float GameTimer
    {
        get { return GameTimer_; }
        set
        {
            GameTimer_ = value;
            // Shows remaining time: with GameTimer at 12 and GameTime 45 the label reads "33.0"
            // and the fill is 12/45, about 0.267.
            TimerLab.text = (GameTime - GameTimer_).ToString("0.0");
            TimerBk.fillAmount = GameTimer_ / GameTime;
            TimerBk.material.SetFloat("_Fill", TimerBk.fillAmount);
        }
    }
    void FixedUpdate()
    {
        // Pause halts both game threads and the prepare countdown.
        if (Pause)
        {
            return;
        }
        // Both threads are called, but each bails out when the other mode is set, so only the
        // active mode advances GameTimer.
        if (Game)
        {
            GameThreadA();
            GameThreadB();
        }
        if (Prepare)
        {
            PrepareThread();
        }
    }
    void GameThreadA()
    {
        if (GameB)
        {
            return;
        }
        GameTimer += Time.fixedDeltaTime;
        if (GameTimer >= GameTime)
        {
            // GameOver ends in GameEnd, which clears Game, so no thread runs on the next step.
            GameOver();
            return;
        }
        // A penalty lasts until PanaltyTimer runs out here; Operate ignores input meanwhile.
        if (Panalty)
        {
            PanaltyTimer -= Time.fixedDeltaTime;
            if (PanaltyTimer <= 0)
            {
                Panalty = false;
            }
        }
        if (IdleList.Count > 0)
        {
            OpTimer -= Time.fixedDeltaTime;
            if (OpTimer <= 0)
            {
                // Each new operation comes 3% sooner: 1.5 s, then 1.455 s, then about 1.411 s.
                NewOpTime -= NewOpTime * 0.03f;
                OpTimer = NewOpTime;
                CreateOperate();
            }
        }
        BonusThread();
    }
    void GameThreadB()
    {
        if (GameA)
        {
            return;
        }
        GameTimer += Time.fixedDeltaTime;
        if (GameTimer >= GameTime)
        {
            GameOver();
            return;
        }
        if (Panalty)
        {
            PanaltyTimer -= Time.fixedDeltaTime;
            if (PanaltyTimer <= 0)
            {
                Panalty = false;
            }
        }
        // At most six fades per round; Fade calls RoundBegin when the sixth lands.
        if (FadeList.Count < 6)
        {
            FadeTimer -= Time.fixedDeltaTime;
            if (FadeTimer <= 0)
            {
                FadeTimer = NewFadeTime;
                Fade();
            }
        }
        BonusThread();
    }
    void BonusThread()
    {
        GoldTimer -= Time.fixedDeltaTime;
        if (GoldTimer < 0)
        {
            // Gold drops come at random 3 to 6 second intervals for the whole game.
            GoldTimer = UnityEngine.Random.Range(3f, 6f);
            DropList.Add(ManaReso.GetDrop(ObjType.DropGold));
        }
        // DropDiamond is cleared on drop, so a diamond falls at most once per game.
        if (DropDiamond)
        {
            DiamondTimer -= Time.fixedDeltaTime;
            if (DiamondTimer < 0)
            {
                DropDiamond = false;
                DropList.Add(ManaReso.GetDrop(ObjType.DropDiamond));
            }
        }
    }
    void PrepareThread()
    {
        PrepareTimer -= Time.fixedDeltaTime;
        if (PrepareTimer <= 0)
        {
            // Prepare is cleared before GameBegin so the countdown cannot fire twice.
            Prepare = false;
            GameBegin();
        }
    }
    public override void RegistValueA()
    {
        Award = new Award(ManaData.GetAwardConfig());
        // Loads the persisted counter that GameBegin uses to guarantee a diamond every few games.
        MiniGameIndex = ManaData.GetPlayerInt("MiniGameIndex");
    }
    public override void RegistReference()
    {
        D_Grid = ManaReso.Get("D_Grid", true);
        D_Begin = ManaReso.Get("D_Begin", true);
        D_Timer = ManaReso.Get("D_Timer", true);
        D_Status1 = ManaReso.Get("D_Status1", true);
        D_Status2 = ManaReso.Get("D_Status2", true);
        D_Operate1 = ManaReso.Get("D_Operate1", true);
        D_Operate2 = ManaReso.Get("D_Operate2", true);
        TimerLab = ManaReso.Get<Text>("D_TimerLab", true);
        PrepareLab = ManaReso.Get<Text>("D_PrepareLab", true);
        TimerBk = ManaReso.Get<Image>("D_TimerIcon", true);
    }


    //ENTITY
    public static void Operate(int index)
    {
        // Input is ignored during a penalty.
        if (Panalty || !FadeList.Valid())
        {
            return;
        }
        if (IndexList.Count == 0)
        {
            return;
        }
        // A tap is right only if it matches the head of IndexList.
        if (index == IndexList[0])
        {
            // Converts the slot number to the 1 to 6 button number used in the UI names.
            int idx = IndexMap(IndexList[0]);
            ManaReso.Get<Image>("D_FlowerBtn" + idx, true).material = Shortcut.GrayMat;
            ManaReso.Get<Button>("D_FlowerBtn" + idx, true).interactable = false;
            ManaReso.Get<Image>("D_FlowerIcon" + idx, true).material = Shortcut.GrayMat;
            ManaReso.SetActive("D_FlowerTick" + idx, true);
            IndexList.RemoveAt(0);
            Flower flower = FlowerDic[index];
            ManaReso.GetHudText("+45", Color.white, 90, flower.ChildDic["ScorePosTra"], ManaReso.Get("D_HudParent", true), true, 7.5f, 0.5f, 0.5f);
            Score += 45;
            flower.PlayParticle();
            TweenRoot backward = flower.FlowerIcon.TweenBacSr();
            ManaAudio.PlayClip(Clip.BtnClip);
            // After the last correct tap, the next round starts only once that flower's backward
            // tween finishes.
            if (IndexList.Count == 0)
            {
                backward.AddEventOnetime(EventType.BackwardFinish, () => { RoundEnd(); RoundReset(); RoundBegin(); });
            }
        }
        else
        {
            // A wrong tap costs no score, only a PanaltyTime lockout.
            Panalty = true;
            PanaltyTimer = PanaltyTime;
            ManaAudio.PlayClip(Clip.ErrorClip);
        }
    }
    public static void Operate(OpType opType)
    {
        if (Panalty || !OpList.Valid())
        {
            return;
        }
        // The flower itself decides whether opType answers its pending operation.
        if (OpList[0].Operate(opType))
        {
            IdleList.Add(OpList[0]);
            OpList.Remove(OpList[0]);
            // Once the answered flower is removed, the new head and the one after it are marked
            // first and second.
            if (OpList.Count >= 2)
            {
                OpList[0].SetFirstOp();
                OpList[1].SetSecondOp();
            }
            else if (OpList.Count >= 1)
            {
                OpList[0].SetFirstOp();
            }
        }
        else
        {
            Panalty = true;
            PanaltyTimer = PanaltyTime;
        }
    }
    public static void ResetOprerate()
    {
        // Restores all six mode B buttons to normal material, clickable and without ticks.
        ManaReso.Get<Image>("D_FlowerBtn1", true).material = null;
        ManaReso.Get<Image>("D_FlowerBtn2", true).material = null;
        ManaReso.Get<Image>("D_FlowerBtn3", true).material = null;
        ManaReso.Get<Image>("D_FlowerBtn4", true).material = null;
        ManaReso.Get<Image>("D_FlowerBtn5", true).material = null;
        ManaReso.Get<Image>("D_FlowerBtn6", true).material = null;

        ManaReso.Get<Button>("D_FlowerBtn1", true).interactable = true;
        ManaReso.Get<Button>("D_FlowerBtn2", true).interactable = true;
        ManaReso.Get<Button>("D_FlowerBtn3", true).interactable = true;
        ManaReso.Get<Button>("D_FlowerBtn4", true).interactable = true;
        ManaReso.Get<Button>("D_FlowerBtn5", true).interactable = true;
        ManaReso.Get<Button>("D_FlowerBtn6", true).interactable = true;

        ManaReso.Get<Image>("D_FlowerIcon1", true).material = null;
        ManaReso.Get<Image>("D_FlowerIcon2", true).material = null;
        ManaReso.Get<Image>("D_FlowerIcon3", true).material = null;
        ManaReso.Get<Image>("D_FlowerIcon4", true).material = null;
        ManaReso.Get<Image>("D_FlowerIcon5", true).material = null;
        ManaReso.Get<Image>("D_FlowerIcon6", true).material = null;

        ManaReso.SetActive("D_FlowerTick1", false);
        ManaReso.SetActive("D_FlowerTick2", false);
        ManaReso.SetActive("D_FlowerTick3", false);
        ManaReso.SetActive("D_FlowerTick4", false);
        ManaReso.SetActive("D_FlowerTick5", false);
        ManaReso.SetActive("D_FlowerTick6", false);
    }
    public static void CreateOperate()
    {
        ManaAudio.PlayClip(Clip.BubbleClip);
        // The first operation of tutorial A is scripted: it pauses play and forces watering on
        // IdleList[4], which needs at least five idle flowers.
        if (ManaTutorial.TutorialA && TutorialLock)
        {
            Pause = true;
            TutorialLock = false;
            Flower flower = IdleList[4];
            flower.CreateOp(OpList.Count, OpType.Water);
            OpList.Add(flower);
            IdleList.Remove(flower);
            Tutorial.HightScreen(ManaReso.Get("D_WaterArrow0", true), ManaReso.Get("D_WaterArrow1", true), ManaReso.Get("D_Water1", true));
            Tutorial.SetArea(OpList[0].OperateIcon.transform, 0.1f,0.125f);
            // Play resumes only when D_Water2 is pressed.
            ManaReso.AddButtonEventOnetime("D_Water2", () => { Pause = false; Tutorial.HightDisable(); });
        }
        else
        {
            // Integer Random.Range excludes the maximum, so any idle flower can be picked.
            Flower flower = IdleList[UnityEngine.Random.Range(0, IdleList.Count)];
            flower.CreateOp(OpList.Count);
            OpList.Add(flower);
            IdleList.Remove(flower);
        }
    }
    public static void Fade()
    {
        // Fades one flower per call: the first in IndexList order not yet in FadeList, so flowers
        // fade in the order they must be tapped.
        for (int i = 0; i < IndexList.Count; i++)
        {
            Flower flower = FlowerDic[IndexList[i]];
            if (FadeList.UniqueAdd(flower))
            {
                IdleList.Remove(flower);
                flower.PlayParticle();
                flower.FlowerIcon.TweenForSr();
                if (FadeList.Count == 6)
                {
                    RoundBegin();
                }
                break;
            }
        }
    }
    /// <summary>
    /// Always leaves mode A selected, with both operate panels hidden until GameEnterA or
    /// GameEnterB shows one.
    /// </summary>
    public static void InitializeMode()
    {
        GameA = false;
        GameB = false;
        D_Operate1.SetActive(false);
        D_Operate2.SetActive(false);
        GameA = true;
    }
    public static void InitializeAward()
    {
        // Chance comes from the award formula with l set to the player level and f to the owned
        // flower count; a roll of 0.15 against a chance of 0.2 grants a flower.
        float chance = (float)Auxiliary.FmlParse(Award.FlowerFml, new string[] { "l", ManaCenter.Level.ToString(), "f", ManaGarden.MyFlower.ToString() });
        if (UnityEngine.Random.Range(0f, 1f) <= chance)
        {
            if (ManaGarden.MyFlower < ManaGarden.TotalFlower)
            {
                // The award is the first locked flower in the dictionary's enumeration order.
                foreach (var item in ManaGarden.FlowerInfoDic)
                {
                    if (!item.Value.Unlock)
                    {
                        // global:: names the Award type's static members, since this class also
                        // has a field called Award.
                        global::Award.FlowerID = item.Value.ID_;
                        global::Award.FlowerLock = false;
                        break;
                    }
                }
            }
            else
            {
                global::Award.FlowerLock = true;
            }
        }
        else
        {
            global::Award.FlowerLock = true;
        }
    }
    public static void GameEnd()
    {
        PrepareLab.GetStreamScale().InOrigin = true;
        // Game is still true only when the game ended during play; a quit during the countdown
        // skips the cooldown. A roll of 0.5 gives a MiniTimer of 240.
        if (Game)
        {
            ManaCenter.MiniLock = false;
            ManaCenter.MiniTimer = Mathf.Lerp(180, 300, UnityEngine.Random.Range(0f, 1f));
        }
        if (ManaCenter.MiniTimer <= 0)
        {
            ManaReso.Get("C_MiniGame", true).TweenForCG();
        }
        // Pause is cleared while Prepare is still true, so the countdown stream is resumed before
        // Prepare is turned off.
        Score = 0;
        Pause = false;
        Game = false;
        Panalty = false;
        Prepare = false;
        // Setting GameTimer to GameTime makes the label read 0.0 and the bar full.
        GameTimer = GameTime;
        for (int i = 0; i < OpList.Count; i++)
        {
            OpList[i].GameOver();
        }
        for (int i = 0; i < IdleList.Count; i++)
        {
            IdleList[i].GameOver();
        }
        // The i-- keeps the index on the element that moves down after RemoveAt, so the loop
        // empties DropList.
        for (int i = 0; i < DropList.Count; i++)
        {
            DropList[i].Retrieve();
            DropList.RemoveAt(i--);
        }
    }
    public static void GameOver()
    {
        ManaAudio.PlayClip(Clip.MiniEndClip);
        Award.GetAward(Score);
        ManaCenter.MiniGameAmt++;
        // Clearing FlowerLock makes the next GameEnter roll a new award.
        FlowerLock = false;
        GameEnd();
    }
    public static void GameEnter()
    {
        // Tutorial A always uses mode A with flower 1 and no award flower.
        if (ManaTutorial.TutorialA)
        {
            global::Award.FlowerID = 1;
            global::Award.FlowerLock = true;
            InitializeMode();
        }
        else
        {
            // Mode and award are rolled only when FlowerLock is clear; after a quit that skips
            // GameOver, the last mode and award carry over.
            if (!FlowerLock)
            {
                InitializeMode();
                InitializeAward();
                FlowerLock = true;
            }
        }
        // Tutorial B forces mode A again after any roll above.
        if (ManaTutorial.TutorialB)
        {
            InitializeMode();
        }
        if (GameA)
        {
            GameEnterA();
        }
        if (GameB)
        {
            GameEnterB();
        }
        ScoreLab = Language.GetStr("UI", "D_ScoreLab");
        // Shows a full time label and an empty bar before the countdown.
        TimerBk.fillAmount = 0f;
        TimerLab.text = GameTime.ToString("0");
        ManaReso.Get("C_MiniGame", true).TweenBacCG();
    }
    public static void GameEnterA()
    {
        D_Operate1.SetActive(true);
        D_Timer.SetParent(D_Status1);
        D_Grid.SetParent(D_Status1);
        D_Begin.SetParent(D_Operate1);
        PrepareLab.SetParent(ManaReso.Get("D_PrepareLayout1", true));
        ManaReso.SetActive("D_Rip1", false);
        ManaReso.SetActive("D_Water1", false);
        ManaReso.SetActive("D_Fertilize1", false);
        ManaReso.SetActive("D_Begin", true);
        // With no award flower, all nine slots get random unlocked flowers; the retry loop needs
        // at least one unlocked flower in FlowerInfoDic to end.
        if (Award.FlowerLock)
        {
            for (int i = 1; i < 10; i++)
            {

                while (true)
                {
                    FlowerInfo info = ManaGarden.FlowerInfoDic.Random();
                    if (info.Unlock == true)
                    {
                        IdleList.Add(ManaReso.GetFlower(info, ManaReso.Get("SlotMini" + i, true)));
                        break;
                    }
                }
            }
        }
        else
        {
            // The award flower goes into a random slot, and the loop fills every slot still left
            // in indexList with random unlocked flowers.
            List<int> indexList = new List<int> { 1, 2, 3, 4, 5, 6, 7, 8, 9 };
            int index = indexList.Random(true);
            Flower flower = ManaReso.GetFlower(ManaGarden.FlowerInfoDic[Award.FlowerID], ManaReso.Get("SlotMini" + index, true));
            IdleList.Add(flower);
            for (int i = 0; i < indexList.Count; i++)
            {

                while (true)
                {
                    FlowerInfo info = ManaGarden.FlowerInfoDic.Random();
                    if (info.Unlock == true)
                    {
                        flower = ManaReso.GetFlower(info, ManaReso.Get("SlotMini" + indexList[i], true));
                        IdleList.Add(flower);
                        break;
                    }
                }
            }
        }
    }
    /// <summary>
    /// Mode B uses only slots 1, 2, 4, 5, 7 and 8, matching IndexMap and the six buttons.
    /// </summary>
    public static void GameEnterB()
    {
        D_Operate2.SetActive(true);
        D_Timer.SetParent(D_Status2);
        D_Grid.SetParent(D_Status2);
        D_Begin.SetParent(D_Operate2);
        PrepareLab.SetParent(ManaReso.Get("D_PrepareLayout2", true));
        ResetOprerate();
        ManaReso.Get("D_Mask", true).TweenBacGra();
        ManaReso.SetActive("D_FlowerBtn1", false);
        ManaReso.SetActive("D_FlowerBtn2", false);
        ManaReso.SetActive("D_FlowerBtn3", false);
        ManaReso.SetActive("D_FlowerBtn4", false);
        ManaReso.SetActive("D_FlowerBtn5", false);
        ManaReso.SetActive("D_FlowerBtn6", false);
        ManaReso.SetActive("D_Begin", true);
        List<int> indexList = new List<int> { 1, 2, 4, 5, 7, 8 };
        // A fresh dictionary each entry keeps Add from hitting keys left from the last game.
        FlowerDic = new Dictionary<int, Flower>();
        Flower flower;
        if (Award.FlowerLock)
        {
            for (int i = 0; i < indexList.Count; i++)
            {

                while (true)
                {
                    FlowerInfo info = ManaGarden.FlowerInfoDic.Random();
                    if (info.Unlock == true)
                    {
                        flower = ManaReso.GetFlower(info, ManaReso.Get("SlotMini" + indexList[i], true));
                        IdleList.Add(flower);
                        FlowerDic.Add(indexList[i], flower);
                        break;
                    }
                }
            }
        }
        else
        {
            // Random() takes the picked slot out of indexList (RoundReset's loop depends on this),
            // so the loop below does not add that slot again.
            int index = indexList.Random();
            flower = ManaReso.GetFlower(ManaGarden.FlowerInfoDic[Award.FlowerID], ManaReso.Get("SlotMini" + index, true));
            IdleList.Add(flower);
            FlowerDic.Add(index, flower);
            for (int i = 0; i < indexList.Count; i++)
            {

                while (true)
                {
                    FlowerInfo info = ManaGarden.FlowerInfoDic.Random();
                    if (info.Unlock == true)
                    {
                        flower = ManaReso.GetFlower(info, ManaReso.Get("SlotMini" + indexList[i], true));
                        IdleList.Add(flower);
                        FlowerDic.Add(indexList[i], flower);
                        break;
                    }
                }
            }
        }
        // Sets up each flower icon's tween, which Fade and Operate later play forward and
        // backward.
        for (int i = 0; i < IdleList.Count; i++)
        {
            IdleList[i].FlowerIcon.CreateTweenSr(1, 0f, 0.25f, true, false, Curve.EaseOutQuad, false, true);
        }
    }
    public static void GameBegin()
    {
        Game = true;
        MiniGameIndex++;
        Score = 0;
        OpTimer = OpTime;
        FadeTimer = FadeTime;
        GoldTimer = UnityEngine.Random.Range(3f, 6f);
        GameTimer = 0f;
        NewOpTime = OpTime;
        NewFadeTime = FadeTime;
        // A diamond timer between 0 and 40 seconds makes the diamond fall at least 5 seconds
        // before the 45 second end.
        DiamondTimer = UnityEngine.Random.Range(0f, GameTime - 5f);
        if (GameA)
        {
            for (int i = 0; i < IdleList.Count; i++)
            {
                IdleList[i].GameBegin();
            }
        }
        if (GameB)
        {
            // The first round is built here, so it already uses the reduced fade interval: 2 s
            // becomes 1.4 s.
            RoundReset();
        }
        // Integer Range(5, 9) yields 5 to 8, so a diamond is guaranteed once MiniGameIndex reaches
        // that roll, after which the counter restarts; otherwise there is a 1% chance.
        if (UnityEngine.Random.Range(5, 9) <= MiniGameIndex)
        {
            MiniGameIndex = 0;
            DropDiamond = true;
        }
        else if (UnityEngine.Random.Range(0f, 1f) <= 0.01f)
        {
            DropDiamond = true;
        }
        else
        {
            DropDiamond = false;
        }
    }
    public static void GamePrepare()
    {
        Prepare = true;
        // Three seconds of countdown before PrepareThread calls GameBegin.
        PrepareTimer = 3;
        ManaReso.Get("D_Begin", true).SetActive(false);
        if (GameA)
        {
            ManaReso.Get("D_Rip1", true).SetActive(true);
            ManaReso.Get("D_Water1", true).SetActive(true);
            ManaReso.Get("D_Fertilize1", true).SetActive(true);
        }
        if (GameB)
        {
            ManaReso.Get("D_Mask", true).TweenForGra();
            ManaReso.SetActive("D_FlowerBtn1", true);
            ManaReso.SetActive("D_FlowerBtn2", true);
            ManaReso.SetActive("D_FlowerBtn3", true);
            ManaReso.SetActive("D_FlowerBtn4", true);
            ManaReso.SetActive("D_FlowerBtn5", true);
            ManaReso.SetActive("D_FlowerBtn6", true);
            // Button n shows the flower in the slot that IndexMap maps to n: buttons 3 to 6 take
            // slots 4, 5, 7 and 8.
            ManaReso.SetSprite("D_FlowerIcon1", FlowerDic[1].FlowerInfo.Icon).Resize();
            ManaReso.SetSprite("D_FlowerIcon2", FlowerDic[2].FlowerInfo.Icon).Resize();
            ManaReso.SetSprite("D_FlowerIcon3", FlowerDic[4].FlowerInfo.Icon).Resize();
            ManaReso.SetSprite("D_FlowerIcon4", FlowerDic[5].FlowerInfo.Icon).Resize();
            ManaReso.SetSprite("D_FlowerIcon5", FlowerDic[7].FlowerInfo.Icon).Resize();
            ManaReso.SetSprite("D_FlowerIcon6", FlowerDic[8].FlowerInfo.Icon).Resize();
        }
        PrepareLab.StreamForScale();
    }
    public static void RoundEnd()
    {
        ManaReso.Get("D_Mask", true).TweenForGra();
    }
    public static void RoundReset()
    {
        // Faded flowers go back to IdleList so they can fade again next round.
        for (int i = 0; i < FadeList.Count; i++)
        {
            IdleList.Add(FadeList[i]);
        }
        // Each round fades 30% faster: 2 s, then 1.4 s, then 0.98 s.
        NewFadeTime -= NewFadeTime * 0.3f;
        FadeTimer = NewFadeTime;
        FadeList = new List<Flower>();
        IndexList = new List<int>();
        List<int> indexList = new List<int> { 1, 2, 4, 5, 7, 8 };
        // Ends once every slot is drawn, leaving IndexList as a random order of the six slots.
        while (indexList.Count > 0)
        {
            IndexList.Add(indexList.Random());
        }
        ResetOprerate();
    }
    public static void RoundBegin()
    {
        ManaReso.Get("D_Mask", true).TweenBacGra();
        if (ManaTutorial.TutorialB)
        {
            ManaTutorial.EnterB1();
        }
    }
    /// <summary>
    /// Maps slot numbers 1, 2, 4, 5, 7 and 8 to buttons 1 to 6; any other slot throws.
    /// </summary>
    public static int IndexMap(int slotIndex)
    {
        if (slotIndex == 1)
        {
            return 1;
        }
        if (slotIndex == 2)
        {
            return 2;
        }
        if (slotIndex == 4)
        {
            return 3;
        }
        if (slotIndex == 5)
        {
            return 4;
        }
        if (slotIndex == 7)
        {
            return 5;
        }
        if (slotIndex == 8)
        {
            return 6;
        }
        throw new Exception();
    }

    public void OnApplicationPause(bool pause)
    {
        // On resuming the app outside tutorial A, a running game or countdown is ended by invoking
        // the quit button's click handlers.
        if (!pause && !ManaTutorial.TutorialA)
        {
            if (Game || Prepare)
            {
                ManaReso.Get<Button>("D_Quit", true).onClick.Invoke();
            }
        }
    }
}
