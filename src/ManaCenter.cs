/*
 * Holds the game's static economy state (coin, diamond, visitor rates, achievement counters and
 * garden level) and drives its timed work from Unity's Update and FixedUpdate. Most property
 * setters store the value and then refresh a UI label or an achievement status, so
 * self-assignments such as Level = Level or Coin = Coin are used just to re-run those side
 * effects. Loading runs RegistValueB for saved values, then RegistSkill for offline time and skill
 * replay, then RegistIncome for offline coin; Reload, Reactive and LoginCallbackInitial each run
 * the last two in that order. Pay charges a price by currency, and the pause, quit and download
 * handlers save or stop saving through SaveLock and DownloadLock.
 */
using System;
using LitJson;
using System.Xml;
using UnityEngine;
using System.Diagnostics;
using System.Collections.Generic;
using UnityEngine.Analytics;
using Debug = UnityEngine.Debug;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using UnityEngine.Events;

/// <summary>
/// Instance is set in RegistValueB and must be set before Reload calls Instance.RegistValueB.
/// </summary>
public class ManaCenter : Regist
{
    /// <summary>
    /// Makes OnApplicationPause ignore the first resume, so it runs neither DataRecover nor a
    /// re-login.
    /// </summary>
    public static bool FirstFrame = true;

    private static double AdAmt_;
    private static double SkillAmt_;
    private static double SignAmt_;
    private static double ShareAmt_;
    private static double MiniGameAmt_;
    private static double ElfLevel_;
    private static double TotalCoin_;
    private static double FlowerCoin_;
    private static double TotalPerson_;
    private static int Level_;

    private static bool Pause_;

    private static float Person_;
    private static float CoinPerson_;

    private static double Coin_;
    private static double Diamond_;

    /// <summary>
    /// Each counter setter passes the new total to ManaAchieve.UpdateStatus under its own
    /// AchieveType, so writing the same value again still re-checks that achievement.
    /// </summary>
    public static double AdAmt
    {
        get { return AdAmt_; }
        set { AdAmt_ = value; ManaAchieve.UpdateStatus(AchieveType.AdAmt, AdAmt_); }
    }
    public static double SkillAmt
    {
        get { return SkillAmt_; }
        set { SkillAmt_ = value; ManaAchieve.UpdateStatus(AchieveType.SkillAmt, SkillAmt_); }
    }
    public static double SignAmt
    {
        get { return SignAmt_; }
        set { SignAmt_ = value; ManaAchieve.UpdateStatus(AchieveType.SignAmt, SignAmt_); }
    }
    public static double ShareAmt
    {
        get { return ShareAmt_; }
        set { ShareAmt_ = value; ManaAchieve.UpdateStatus(AchieveType.ShareAmt, ShareAmt_); }
    }
    public static double MiniGameAmt
    {
        get { return MiniGameAmt_; }
        set { MiniGameAmt_ = value; ManaAchieve.UpdateStatus(AchieveType.MiniGameAmt, MiniGameAmt_); }
    }
    public static double ElfLevel
    {
        get { return ElfLevel_; }
        set { ElfLevel_ = value; ManaAchieve.UpdateStatus(AchieveType.ElfLevel, ElfLevel_); }
    }
    public static double TotalCoin
    {
        get { return TotalCoin_; }
        set { TotalCoin_ = value; ManaAchieve.UpdateStatus(AchieveType.TotalCoin, TotalCoin_); }
    }
    public static double FlowerCoin
    {
        get { return FlowerCoin_; }
        set { FlowerCoin_ = value; ManaAchieve.UpdateStatus(AchieveType.FlowerCoin, FlowerCoin_); }
    }
    public static double TotalPerson
    {
        get { return TotalPerson_; }
        set { TotalPerson_ = value; ManaAchieve.UpdateStatus(AchieveType.TotalPerson, TotalPerson_); }
    }
    public static int Level
    {
        get { return Level_; }
        // Order: visit cost first, then the achievement, then every SkillRoot re-checks its
        // status. At level 8 or above, EnterC1 runs while tutorial C is pending, otherwise C_Visit
        // is shown; this happens on every assignment, including Level = Level.
        set
        {
            Level_ = value;
            ManaVisit.UpdateCost();
            ManaAchieve.UpdateStatus(AchieveType.GardenLevel, Level_);
            for (int i = 0; i < SkillList.Count; i++)
            {
                SkillList[i].UpdateStatus();
            }
            if (Level_ >= 8)
            {
                if (ManaTutorial.TutorialC_)
                {
                    ManaTutorial.EnterC1();
                }
                else
                {
                    ManaReso.SetActive("C_Visit", true);
                }
            }
        }
    }
    public static float Person
    {
        get { return Person_; }
        set
        {
            Person_ = value;
            // Label value is 60 times the effective visitor rate; e.g. Person 2, buff 0.5,
            // SkillPerson 1 gives 60 * (2 * 1.5 + 1) = 240. The buff scales only the base Person,
            // not SkillPerson.
            ManaReso.SetText("F_PersonLab", (60 * (Person_ * (1 + SkillPersonBuff_) + SkillPerson_)).ToString("0"));
        }
    }
    public static float SkillPerson
    {
        get { return SkillPerson_; }
        set
        {
            SkillPerson_ = value;
            // The outline tween marks an active skill bonus: a zero bonus pauses it and disables
            // its target, a paused tween is resumed and re-enabled, and otherwise it starts
            // forward.
            TweenOutline outline = ManaReso.Get("F_PersonLab").GetTweenOutline();
            if (SkillPerson_.Equal(0))
            {
                outline.Pause();
                outline.Target.enabled = false;
            }
            else
            {
                if (outline.InPause)
                {
                    outline.Resume();
                    outline.Target.enabled = true;
                }
                else
                {
                    outline.StartForward();
                }
            }
            ManaReso.SetText("F_PersonLab", (60 * (Person_ * (1 + SkillPersonBuff_) + SkillPerson_)).ToString("0"));
        }
    }
    public static float CoinPerson
    {
        get { return CoinPerson_; }
        set
        {
            CoinPerson_ = value;
            // Shows the base coin per visitor plus the skill bonus, rounded to a whole number.
            ManaReso.SetText("F_CoinPersonLab", (CoinPerson_ + SkillCoinPerson_).ToString("0"));
        }
    }
    public static float SkillPersonBuff
    {
        get { return SkillPersonBuff_; }
        set
        {
            SkillPersonBuff_ = value;
            ManaReso.SetText("F_PersonLab", (60 * (Person_ * (1 + SkillPersonBuff_) + SkillPerson_)).ToString("0"));
        }
    }
    public static float SkillCoinPerson
    {
        get { return SkillCoinPerson_; }
        set
        {
            SkillCoinPerson_ = value;
            // Same outline rule as SkillPerson, applied to the coin-per-visitor label.
            TweenOutline outline = ManaReso.Get("F_CoinPersonLab").GetTweenOutline();
            if (SkillCoinPerson_.Equal(0))
            {
                outline.Pause();
                outline.Target.enabled = false;
            }
            else
            {
                if (outline.InPause)
                {
                    outline.Resume();
                    outline.Target.enabled = true;
                }
                else
                {
                    outline.StartForward();
                }
            }
            ManaReso.SetText("F_CoinPersonLab", (CoinPerson_ + SkillCoinPerson_).ToString("0"));
        }
    }

    public static double Coin
    {
        get { return Coin_; }
        set
        {
            // Only increases are added to TotalCoin, so spending never lowers it; 100 to 150 adds
            // 50, while 150 to 120 adds nothing.
            if (value - Coin_ > 0)
            {
                TotalCoin += value - Coin_;
            }
            Coin_ = value;
            // Both the F and C panels show the coin total, so both labels are set.
            ManaReso.SetText("F_CoinLab", Auxiliary.ShrinkNumberStr(Coin_));
            ManaReso.SetText("C_CoinLab", Auxiliary.ShrinkNumberStr(Coin_));
            ManaAchieve.UpdateStatus(AchieveType.CurrentCoin, Coin_);
        }
    }
    public static double Diamond
    {
        get { return Diamond_; }
        set
        {
            Diamond_ = value;
            ManaReso.SetText("F_DiamondLab", Auxiliary.ShrinkNumberStr(Diamond_));
        }
    }

    /// <summary>
    /// MiniLock is set when MiniTimer runs out, and MiniThread then stops counting until the flag
    /// is cleared.
    /// </summary>
    public static bool MiniLock;
    public static bool SaveLock;
    public static bool LoginLock;
    public static bool OfflineLock;
    public static bool ReactiveLock;
    public static bool DownloadLock;
    /// <summary>
    /// Complete is false during Reload and set at the end of Reload or LoginCallbackInitial;
    /// LoginCallbackInitial returns at once when it is already true, so offline income is credited
    /// only once per load.
    /// </summary>
    public static bool Complete;
    public static bool Background;

    /// <summary>
    /// Elapse is the offline time in seconds after clamping: 0 when 120 s or less, and at most
    /// MaxTime.
    /// </summary>
    public static float Elapse;
    public static float OpTimer;
    public static float MiniTimer;
    public static float SaveTimer;
    public static float LoginTimer;
    public static float CircleTimer;

    public static float NewPerson;
    public static float NewCoinPerson;

    public static string OfflineFml;

    public static double MaxCoin;
    public static double MaxTime;
    public static float SkillPlus;
    /// <summary>
    /// These public backing fields can be written directly, which skips the label and outline
    /// updates their properties perform.
    /// </summary>
    public static float SkillPerson_;
    public static float SkillPersonBuff_;
    public static float SkillCoinPerson_;
    /// <summary>
    /// Length in seconds of one income cycle, used both live and for the offline replay.
    /// </summary>
    public static float CircleTime = 10;

    public static DateTime QuitTime;

    public static ManaCenter Instance;

    public static List<Skill> UseList = new List<Skill>();
    public static List<Skill> CoolList = new List<Skill>();

    public static List<Skill> TempCoolList = new List<Skill>();
    /// <summary>
    /// One inner list per offline cycle; RegistIncome ends the skills in each list at that cycle
    /// and moves them into TempCoolList.
    /// </summary>
    public static List<List<Skill>> TempUseList = new List<List<Skill>>();

    public static List<SkillRoot> SkillList = new List<SkillRoot>();
    public static Dictionary<string, SkillRoot> SkillDic = new Dictionary<string, SkillRoot>();

    /// <summary>
    /// Input idle handling pauses during tutorial A.
    /// </summary>
    private void Update()
    {
        if (ManaTutorial.TutorialA)
            return;
        OpThread();
    }
    private void FixedUpdate()
    {
        // Login runs even during tutorial A; all other timers pause then.
        LoginThread();
        if (ManaTutorial.TutorialA)
            return;
        SkillThread();
        MiniThread();
        SaveThread();
        CircleThread();
    }

    /// <summary>
    /// Any key release resets the idle timer and calls TweenForCG on C_Group; 60 s without a key
    /// release calls TweenBacCG and restarts the count.
    /// </summary>
    private void OpThread()
    {
        if (Auxiliary.AnyKeyUp)
        {
            OpTimer = 0;
            ManaReso.Get("C_Group").TweenForCG();
        }
        else
        {
            OpTimer += Time.deltaTime;
            if (OpTimer >= 60)
            {
                OpTimer = 0;
                ManaReso.Get("C_Group").TweenBacCG();
            }
        }
    }
    private void SkillThread()
    {
        // DoUse and DoCool return true when a skill is finished; RemoveAt(i--) keeps the index on
        // the element that shifted down, so no skill is skipped.
        for (int i = 0; i < UseList.Count; i++)
        {
            if (UseList[i].DoUse())
            {
                UseList.RemoveAt(i--);
            }
        }
        for (int i = 0; i < CoolList.Count; i++)
        {
            if (CoolList[i].DoCool())
            {
                CoolList.RemoveAt(i--);
            }
        }
    }
    private void MiniThread()
    {
        if (!MiniLock)
        {
            // MiniTimer counts down, and the mini game panel opens once it goes below zero.
            MiniTimer -= Time.deltaTime;
            if (MiniTimer < 0)
            {
                MiniLock = true;
                ManaReso.Get("C_MiniGame").TweenForCG();
            }
        }
    }
    private void SaveThread()
    {
        // Periodic saving stops for good once a download has been applied.
        if (DownloadLock)
            return;
        SaveTimer += Time.fixedDeltaTime;
        if (SaveTimer >= 60)
        {
            SaveTimer = 0;
            ManaServer.Save();
        }
    }
    private void LoginThread()
    {
        // Logs in every 10 s of fixed time with no callback.
        LoginTimer += Time.fixedDeltaTime;
        if (LoginTimer >= 10)
        {
            LoginTimer = 0;
            ManaServer.Login(null);
        }
    }
    private void CircleThread()
    {
        // Inside FixedUpdate, Unity returns the fixed step as Time.deltaTime, so the countdown
        // runs in fixed steps.
        CircleTimer -= Time.deltaTime;
        if (CircleTimer < 0)
        {
            CircleTimer = CircleTime;
            // Example: NewPerson 4, NewCoinPerson 3, CircleTime 10, SkillPlus 0.2 gives 4 * 3 * 10
            // * 1.2 = 144 coin; TotalPerson grows by 40.
            NewPerson = Person * (1 + SkillPersonBuff) + SkillPerson;
            NewCoinPerson = CoinPerson + SkillCoinPerson;
            TotalPerson += NewPerson * CircleTime;
            float newCoin = NewPerson * NewCoinPerson * CircleTime * (1 + SkillPlus);
            Coin += newCoin;
            ManaReso.Get("C_IncomeLab").TweenReForGra();
            ManaReso.Get("C_IncomeLab").TweenReForVec();
            ManaReso.SetText("C_IncomeLab", "+" + Auxiliary.ShrinkNumberStr(newCoin));
            ManaDebug.Log(string.Format("参观收益<color=red>{0:0.0}</color> = <color=red>{1}</color> * <color=red>{2}</color> * <color=red>{3}</color> * <color=red>{4}</color> (人次*金币*时间*加成)", newCoin, NewPerson, NewCoinPerson, CircleTime, 1 + SkillPlus));
        }
    }

    public static void Reload()
    {
        // Complete stays false while state is rebuilt, so the Level setter's effects run only
        // once, through Level = Level at the end.
        Complete = false;
        SaveTimer = 0;
        ManaTutorial.TutorialB_ = ManaData.GetPlayerBool("TutorialB");
        ManaTutorial.TutorialC_ = ManaData.GetPlayerBool("TutorialC");
        ManaTutorial.TutorialIndexB = ManaData.GetPlayerInt("TutorialIndexB");
        ManaTutorial.TutorialIndexC = ManaData.GetPlayerInt("TutorialIndexC");
        // Every skill is reactivated before the lists are replaced and RegistSkill registers the
        // saved skills again.
        foreach (var item in SkillDic)
        {
            item.Value.Reactive();
        }
        ManaReso.Get("Tree1").GetTweenSr().InOrigin = true;
        ManaReso.Get("Tree2").GetTweenSr().InOrigin = true;
        ManaReso.Get("Rainbow").GetTweenSr().InOrigin = true;
        UseList = new List<Skill>();
        CoolList = new List<Skill>();
        // Reloads saved coin, diamond, timers, offline limits and counters before the offline time
        // is computed from them.
        Instance.RegistValueB();
        RegistSkill();
        RegistIncome();
        // After a real offline gap and outside tutorials A and B, the main group is tweened back
        // and the sign-in and notice panels are tweened forward.
        if (OfflineLock && !ManaTutorial.TutorialA && !ManaTutorial.TutorialB)
        {
            ManaReso.Get("C_Group").TweenBacCG();
            ManaReso.Get("B_SignIn").TweenForCG();
            ManaReso.Get("Ba_Notice").TweenForCG();
        }
        Complete = true;
        Level = Level;
    }
    /// <summary>
    /// Like the tail of Reload, but keeps the current values and UseList and CoolList, and does not
    /// reset Complete or SaveTimer.
    /// </summary>
    public override void Reactive()
    {
        foreach (var item in SkillDic)
        {
            item.Value.Reactive();
        }
        RegistSkill();
        RegistIncome();
        if (OfflineLock && !ManaTutorial.TutorialA && !ManaTutorial.TutorialB)
        {
            ManaReso.Get("C_Group").TweenBacCG();
            ManaReso.Get("B_SignIn").TweenForCG();
            ManaReso.Get("Ba_Notice").TweenForCG();
        }
    }

    public override void Instantiate()
    {
        // Each config row's field count picks the type: 17 Pack, 23 Ability, 33 Skill or BigSkill
        // depending on whether field 4 is empty. Any other count throws with the count as the
        // message, and a duplicate ID throws from SkillDic.Add.
        var configs = ManaData.GetSkillConfig();
        for (int i = 0; i < configs.Count; i++)
        {
            SkillRoot root;
            if (configs[i].Count == 17)
            {
                root = new Pack(configs[i]);
            }
            else if (configs[i].Count == 23)
            {
                root = new Ability(configs[i]);
            }
            else if (configs[i].Count == 33)
            {
                if (string.IsNullOrEmpty(configs[i][4].Value))
                {
                    root = new Skill(configs[i]);
                }
                else
                {
                    root = new BigSkill(configs[i]);
                }
            }
            else
            {
                throw new Exception(configs[i].Count + "");
            }
            SkillDic.Add(root.ID, root);
            SkillList.Add(root);
        }

        // Skills are sorted before the UI items are made, so items appear in SkillRoot.Sort order;
        // skills with SkillTab.Null get no item.
        SkillList.Sort(SkillRoot.Sort);

        for (int i = 0; i < SkillList.Count; i++)
        {
            if (SkillList[i].SkillTab != SkillTab.Null)
            {
                ManaReso.GetSkillItem(SkillList[i]);
            }
        }
    }

    public override void RegistValueB()
    {
        Instance = this;
        // The Elf, Store and Magic buttons start grayed out and not interactable.
        ManaReso.Get<Graphic>("F_Elf").material = ManaReso.Load<Material>("GrayMat", Folder.UI);
        ManaReso.Get<Graphic>("F_Store").material = ManaReso.Load<Material>("GrayMat", Folder.UI);
        ManaReso.Get<Graphic>("F_Magic").material = ManaReso.Load<Material>("GrayMat", Folder.UI);
        ManaReso.Get<Graphic>("F_ElfLab").material = ManaReso.Load<Material>("GrayMat", Folder.UI);
        ManaReso.Get<Graphic>("F_StoreLab").material = ManaReso.Load<Material>("GrayMat", Folder.UI);
        ManaReso.Get<Graphic>("F_MagicLab").material = ManaReso.Load<Material>("GrayMat", Folder.UI);
        ManaReso.Get<Button>("F_Elf").interactable = false;
        ManaReso.Get<Button>("F_Store").interactable = false;
        ManaReso.Get<Button>("F_Magic").interactable = false;
        // Values are assigned through the setters, so their labels and achievements refresh on
        // load.
        Coin = ManaData.GetPlayerDouble("Coin");
        Diamond = ManaData.GetPlayerDouble("Diamond");
        MiniTimer = ManaData.GetPlayerFloat("MiniTimer");
        CircleTimer = ManaData.GetPlayerFloat("CircleTimer");
        ManaServer.ID = ManaData.GetPlayerString("ID");

        // Offline config: index 0 is the income formula, 1 the time cap and 2 the coin cap.
        var fml = ManaData.GetOfflineConfig();
        MaxCoin = Auxiliary.LongParse(fml[2]);
        MaxTime = Auxiliary.LongParse(fml[1]);
        OfflineFml = fml[0];

        // Assignments are mapped by index, not in index order; each setter acts on its own counter
        // only.
        var achieves = ManaData.GetAchieveData();
        AdAmt = achieves[0];
        ElfLevel = achieves[4];
        SkillAmt = achieves[1];
        SignAmt = achieves[2];
        ShareAmt = achieves[3];
        FlowerCoin = achieves[6];
        TotalPerson = achieves[7];
        MiniGameAmt = achieves[5];
    }

    public static void RegistSkill()
    {
        // Offline state is reset first, so a call with no saved quit leaves Elapse 0 and
        // OfflineLock false.
        OfflineLock = false;
        Elapse = 0;
        if (ManaServer.Connect && ManaData.GetPlayerBool("QuitFlag"))
        {
            QuitTime = DateTime.Parse(ManaData.GetPlayerString("QuitTime"));
            Elapse = (float)ManaServer.Time.Subtract(QuitTime).TotalSeconds;
            // MiniTimer is reduced by the raw offline time, before the 120 s threshold and the
            // MaxTime cap.
            MiniTimer -= Elapse;
            ManaDebug.Log(string.Format("离线时间<color=red>{0}</color>", Elapse));
            // Example: 300 s offline with MaxTime 7200 keeps Elapse 300 and sets OfflineLock; 100
            // s offline sets Elapse to 0.
            if (Elapse <= 120)
            {
                Elapse = 0;
            }
            else
            {
                OfflineLock = true;
            }
            if (Elapse > MaxTime)
            {
                Elapse = (long)MaxTime;
            }
        }
        TempUseList = new List<List<Skill>>();
        TempCoolList = new List<Skill>();
        if (Elapse > CircleTimer)
        {
            // Counts the cycle ticks that fell inside the offline span: CircleTimer 4, Elapse 25,
            // CircleTime 10 gives 1 + floor(21 / 10) = 3 ticks, at 4, 14 and 24 s.
            int circleAmt = 1 + Mathf.FloorToInt((Elapse - CircleTimer) / CircleTime);
            for (int i = 0; i < circleAmt; i++)
            {
                TempUseList.Add(new List<Skill>());
            }
            ManaDebug.Log(string.Format("离线周期<color=red>{0}</color>", circleAmt));
        }
        var configs = ManaData.GetSkillList(null);
        for (int i = 0; i < configs.Count; i++)
        {
            // Each saved skill row is looked up by its ID in field 0; an ID missing from SkillDic
            // throws KeyNotFoundException.
            var skill = SkillDic[configs[i][0].Value];
            skill.RegistReference();
            skill.RegistValue(Elapse, TempUseList, configs[i]);
        }
    }
    public static void RegistIncome()
    {
        // Replays each offline cycle in order: cooling skills age by one cycle, the skills ending
        // in this cycle are removed from UseList, annulled and put on cooldown, and then income is
        // added at the rates that remain.
        double newCoin = 0;
        for (int a = 0; a < TempUseList.Count; a++)
        {
            for (int i = 0; i < TempCoolList.Count; i++)
            {
                TempCoolList[i].CoolTimer -= CircleTime;
            }
            for (int i = 0; i < TempUseList[a].Count; i++)
            {
                UseList.Remove(TempUseList[a][i]);
                TempUseList[a][i].AnnulA();
                // A skill added here is not aged in its own cycle, because the cooldown step for
                // this cycle has already run.
                TempCoolList.Add(TempUseList[a][i]);
            }
            NewPerson = Person * (1 + SkillPersonBuff_) + SkillPerson;
            NewCoinPerson = CoinPerson + SkillCoinPerson;
            TotalPerson += NewPerson * CircleTime;
            newCoin += NewPerson * NewCoinPerson * CircleTime * (1 + SkillPlus);
        }
        // Time left until the next tick after the offline span: with CircleTimer 4 and Elapse 25,
        // (25 + 10 - 4) % 10 = 1, so CircleTimer becomes 9. With Elapse 0 it stays 4.
        CircleTimer = CircleTime - (Elapse + CircleTime - CircleTimer) % CircleTime;
        for (int i = 0; i < TempCoolList.Count; i++)
        {
            // Ages cooldowns by the time since the last replayed tick: 10 - 9 = 1 s in the example
            // above (25 - 24).
            TempCoolList[i].CoolTimer -= CircleTime - CircleTimer;
        }
        // The offline formula is evaluated with c set to the raw sum, cut to a whole number and
        // then capped at MaxCoin.
        newCoin = (long)Auxiliary.FmlParse(OfflineFml, new string[] { "c", newCoin.ToString() });

        if (newCoin > MaxCoin)
        {
            newCoin = MaxCoin;
        }
        Coin += newCoin;
        // Shows the credited offline amount on the notice icon.
        ManaReso.SetText("Ba_IconLab", newCoin.ToString("0"));
    }

    public static void SwitchLanguage()
    {
        // Self-assignment only refreshes the labels; the difference is zero, so TotalCoin does not
        // change.
        Coin = Coin;
        Diamond = Diamond;
    }

    public static void Pay(string id, double amt, Current current, UnityAction callback, bool navigate = true)
    {
        // During tutorial exemption the callback runs with no charge for every currency.
        if (ManaTutorial.PayExempt)
        {
            callback();
            return;
        }

        // The price is shrunk with Auxiliary.ShrinkNumber before it is compared with the balance.
        amt = Auxiliary.ShrinkNumber(amt);
        if (current == Current.Free)
        {
            callback();
        }
        else if (current == Current.AD)
        {
            ManaIAP.PlayAD(callback);
        }
        else if (current == Current.Cash)
        {
            // The cash branch only starts the purchase; callback is not invoked here.
            ManaIAP.Purchase(id);
        }
        else if (current == Current.Coin)
        {
            if (Coin >= amt)
            {
                Coin -= amt;
                callback();
            }
            else
            {
                // On a shortfall Fe_Info is tweened back and a bubble shows; with navigate,
                // confirming waits for the bubble's backward tween to finish, opens the magic
                // panel, and after DelayCall scrolls Fb_Grid to its last child.
                ManaReso.Get("Fe_Info").TweenBacCG();
                if (navigate)
                {
                    Bubble.Show(Language.GetStr("Common", "ShortCoin"), Language.GetStr("Common", "NavigateCoin"), ManaReso.LoadSprite("金币", Folder.UI),
                        () =>
                        {
                            TweenRoot tween = ManaReso.Get("K_Bubble0").GetTweenScale();
                            tween.AddEventOnetime(EventType.BackwardFinish, () =>
                            {
                                ManaReso.Get<Button>("F_Magic").onClick.Invoke();
                                Auxiliary.Instance.DelayCall(() =>
                                {
                                    int currentIndex = ManaReso.Get("Fb_Grid").childCount - 1;
                                    ManaReso.Get<ScrollRect>("Fb_Scrr").Locate(currentIndex, .25f, Curve.EaseOutQuad, LocatePos.Down);
                                }, 1);
                            });
                        });
                }
                else
                {
                    Bubble.Show(Language.GetStr("Common", "ShortCoin"), null, ManaReso.LoadSprite("金币", Folder.UI));
                }
            }
        }
        else if (current == Current.Diamond)
        {
            if (Diamond >= amt)
            {
                Diamond -= amt;
                callback();
            }
            else
            {
                // Same shortfall path for diamonds, opening the store panel and scrolling Fc_Grid
                // instead.
                ManaReso.Get("Fe_Info").TweenBacCG();
                if (navigate)
                {
                    Bubble.Show(Language.GetStr("Common", "ShortDiamond"), Language.GetStr("Common", "NavigateDiamond"), ManaReso.LoadSprite("钻石", Folder.UI),
                        () =>
                        {
                            TweenRoot tween = ManaReso.Get("K_Bubble0").GetTweenScale();
                            tween.AddEventOnetime(EventType.BackwardFinish, () =>
                            {
                                ManaReso.Get<Button>("F_Store").onClick.Invoke();
                                Auxiliary.Instance.DelayCall(() =>
                                {
                                    int currentIndex = ManaReso.Get("Fc_Grid").childCount - 1;
                                    ManaReso.Get<ScrollRect>("Fc_Scrr").Locate(currentIndex, .25f, Curve.EaseOutQuad, LocatePos.Down);
                                }, 1);
                            });
                        });
                }
                else
                {
                    Bubble.Show(Language.GetStr("Common", "ShortDiamond"), null, ManaReso.LoadSprite("钻石", Folder.UI));
                }
            }
        }
        else
        {
            // Any currency not handled above throws with its name.
            throw new Exception(current.ToString());
        }
    }

    public static void LoginCallbackInitial(JsonData jsonData)
    {
        // Runs only after both Initializer and ManaServer are complete and only before this class
        // has completed loading.
        if (!Initializer.Complete || !ManaServer.Complete || Complete)
            return;
        // A saved ID of "Default" is replaced by the server's "o" field when connected.
        if (ManaServer.Connect && ManaData.GetPlayerString("ID") == "Default")
        {
            ManaServer.ID = ManaServer.JsonData["o"].ToString();
            ManaReso.SetText("L_UserLab", ManaServer.ID);
        }
        RegistSkill();
        RegistIncome();
        if (OfflineLock)
        {
            if (!ManaTutorial.TutorialA)
            {
                ManaReso.Get("B_SignIn").TweenForCG();
                ManaReso.Get("Ba_Notice").TweenForCG();
            }
        }
        else
        {
            if (!ManaTutorial.TutorialA && ManaData.GetPlayerBool("QuitFlag"))
            {
                // Shows sign-in when any date part has grown: signing on Jan 31 and returning Feb
                // 1 gives day -30 but month 1, so the panel opens.
                int day = ManaServer.Time.Day - ManaSign.SignTime.Day;
                int year = ManaServer.Time.Year - ManaSign.SignTime.Year;
                int month = ManaServer.Time.Month - ManaSign.SignTime.Month;
                if (day >= 1 || year >= 1 || month >= 1)
                {
                    ManaReso.Get("B_SignIn").TweenForCG();
                    ManaReso.Get("Bb_SignIn").TweenForCG();
                }
            }
        }
        Analytics.SetUserId(ManaServer.ID);
        Complete = true;
        // Runs the level effects now that Complete is true.
        Level = Level;
    }
    public static void LoginCallbackReactive(JsonData jsonData)
    {
        // Clears the lock set in OnApplicationPause so the next resume can log in again, then
        // reactivates every registered Regist.
        LoginLock = false;
        for (int i = 0; i < Initializer.RegistList.Count; i++)
        {
            Initializer.RegistList[i].Reactive();
        }
    }

    public static void Download(string id)
    {
        // Shows the label and mask while the download request is pending.
        ManaReso.SetText("La_Lab", "连接中");
        ManaReso.SetActive("La_Lab", true);
        ManaReso.SetActive("La_Mask", true);
        ManaServer.Download(id, DownloadCallback);
    }
    public static void DownloadCallback(JsonData jsonData)
    {
        // A reply with key "l" carries the player XML and replaces the local document; the local
        // Version value is kept across the swap.
        if (jsonData.Inst_Object.Keys.Contains("l"))
        {
            ManaReso.Get("La_Info").TweenBacCG();
            ManaReso.SetText("La_Lab", Language.GetStr("UI", "La_Lab0"));
            int Version = ManaData.GetPlayerInt("Version");
            // A null resolver keeps LoadXml from resolving external resources while parsing.
            ManaData.PlayerDoc.XmlResolver = null;
            ManaData.PlayerDoc.LoadXml(jsonData["l"].ToString());
            ManaData.PlayerNode = ManaData.PlayerDoc.SelectSingleNode("PlayerConfig");
            ManaData.SavePlayerInt("Version", Version);
            ManaReso.SetText("L_UserLab", ManaData.GetPlayerString("ID"));
            ManaServer.ID = ManaData.GetPlayerString("ID");
            Bubble.Show(null, Language.GetStr("UI", "La_Lab0"), null, () =>
            {
                Application.Quit();
            }, null, false);
            // SaveLock and DownloadLock are set before SaveXml, so after this write the pause,
            // quit and periodic saves are skipped until the app quits from the bubble.
            SaveLock = true;
            DownloadLock = true;
            ManaData.SaveXml();
        }
        else
        {
            ManaReso.SetText("La_Lab", Language.GetStr("UI", "La_Lab1"));
            ManaReso.SetActive("La_Mask", false);
        }
    }

    public void OnApplicationQuit()
    {
        // Skipped after a download, so the downloaded data stays as written.
        if (!SaveLock)
        {
            ManaVisit.DataReverse();
            ManaData.SavePlayerConfig();
            ManaData.SaveXml();
        }
    }
    public void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            Background = true;
            // DataReverse runs on every pause, but saving is skipped while SaveLock is set.
            ManaVisit.DataReverse();
            if (!SaveLock)
            {
                ManaData.SavePlayerConfig();
                ManaData.SaveXml();
            }
        }
        else
        {
            Background = false;
            if (FirstFrame)
            {
                FirstFrame = false;
            }
            else
            {
                // Resume steps in order: nothing before initialization or after a download;
                // DataRecover otherwise; then no login while one is pending; and a set
                // ReactiveLock skips one re-login and is cleared.
                if (!Initializer.Complete)
                    return;
                if (DownloadLock)
                    return;
                ManaVisit.DataRecover();
                if (LoginLock)
                    return;
                if (ReactiveLock)
                {
                    ReactiveLock = false;
                    return;
                }
                // LoginLock stays set until LoginCallbackReactive clears it, so resumes cannot
                // start overlapping logins.
                LoginLock = true;
                ManaServer.Login(LoginCallbackReactive);
            }
        }
    }
}
