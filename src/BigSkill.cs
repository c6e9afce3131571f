/*
 * Runs one skill in two places: a bar button that the player buys for a timed effect, and a panel
 * item that is unlocked and then upgraded. The bar cycles Buy, then Use, then Cool, then back to
 * Buy. Buy pays and calls UseA, which adds the New* values to the ManaCenter totals and joins
 * ManaCenter.UseList. DoUse and DoCool count the timers down and return true when their phase
 * ends. AnnulB subtracts exactly what UseA added, so every New* value must stay unchanged between
 * the two calls; Upgrade keeps this by annulling, recomputing and then reapplying. RegistValue
 * rebuilds all of this from saved XML attributes and the time elapsed offline.
 */
using LitJson;
using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// 功能按钮技能。
/// </summary>
public class BigSkill : Skill
{
    /// <summary>
    /// Read from attribute[4]. It picks the scene objects in RegistReference: index 2 gives
    /// "F_SkillLab2", "F_SkillBk20" and "F_SkillBk21".
    /// </summary>
    public int BarIndex;

    public Text BarLab;

    /// <summary>
    /// Cooldown overlay. It is shown only in Cool, and DoCool drives its fillAmount.
    /// </summary>
    public Image BarBk0;

    /// <summary>
    /// Image that carries the skill icon and owns BarBtn. It is grayed with a material until the
    /// skill is unlocked.
    /// </summary>
    public Image BarBk1;

    public Button BarBtn;

    /// <summary>
    /// Backing field. RegistValue writes it directly so the setter's image changes wait until
    /// everything has been restored.
    /// </summary>
    public SkillStatus BarStatus_;

    /// <summary>
    /// The setter only swaps visibility between the two images. Only Buy turns the button back on;
    /// UseA turns it off. Use leaves the images as they were.
    /// </summary>
    public SkillStatus BarStatus
    {
        get { return BarStatus_; }
        set
        {
            BarStatus_ = value;

            if (BarStatus_ == SkillStatus.Cool)
            {
                BarBk0.SetActive(true);
                BarBk1.SetActive(false);
            }
            else if (BarStatus_ == SkillStatus.UnLock)
            {
                BarBk0.SetActive(false);
                BarBk1.SetActive(true);
            }
            else if (BarStatus_ == SkillStatus.Buy)
            {
                BarBk0.SetActive(false);
                BarBk1.SetActive(true);

                BarBtn.interactable = true;
            }
        }
    }

    /// <summary>
    /// Rewrites the panel button label for each state. Skills with SkillTab.Null have no panel
    /// item, so they return before touching ItemBtnLab. Other states leave the label unchanged.
    /// </summary>
    public override SkillStatus ItemStatus
    {
        get { return ItemStatus_; }
        set
        {
            ItemStatus_ = value;

            if (SkillTab == SkillTab.Null)
            {
                return;
            }

            //根据状态修改显示文本。
            if (ItemStatus_ == SkillStatus.Lock)
            {
                ManaLan.Add(ItemBtnLab, new LanStr("UI", "Fe_BtnLab0"), "\n", new LanStr("UI", "Fe_BtnLab4"), UnlockLv);
            }
            else if (ItemStatus_ == SkillStatus.UnLock)
            {
                ManaLan.Add(ItemBtnLab, new LanStr("UI", "Fe_BtnLab1"), "\n", ImageParse(UnlockCur), UnlockAmt.ToString("0"));
            }
            else if (ItemStatus_ == SkillStatus.Upgrade)
            {
                ManaLan.Add(ItemBtnLab, new LanStr("UI", "Fe_BtnLab2"), "\n", ImageParse(UpgradeCur), Auxiliary.ShrinkNumberStr(NewUpgradeAmt, 1));
            }
        }
    }

    /// <summary>
    /// The base class parses the shared attributes; only the bar slot is read here.
    /// </summary>
    public BigSkill(XmlAttributeCollection attribute) : base(attribute)
    {
        BarIndex = Auxiliary.IntParse(attribute[4].Value);
        SkillType = SkillType.BigSkill;
    }

    /// <summary>
    /// 技能功能之前取消技能。
    /// </summary>
    /// <returns>无返回值</returns>
    public override void AnnulA()
    {
        //初始化冷却倒计时。
        CoolTimer = CD * CdBuff - 1;

        //功能按钮技能状态为冷却倒数状态。
        BarStatus = SkillStatus.Cool;

        // The cooldown starts at CD * CdBuff - 1; CD 600 with CdBuff 0.8 gives 479 seconds. The
        // skill is queued so DoCool can tick it, and AnnulB then withdraws the effect.
        ManaCenter.CoolList.Add(this);

        AnnulB();
    }

    /// <summary>
    /// 技能功能之后取消技能。
    /// </summary>
    /// <returns>无返回值</returns>
    public override void AnnulB()
    {
        // Subtracts the same four values UseA added. These must still be the values used at UseA
        // time, or the ManaCenter totals drift.
        ManaCenter.SkillPlus -= NewPlus;
        ManaCenter.SkillPerson -= NewPerson;
        ManaCenter.SkillPersonBuff -= NewPersonBuff;
        ManaCenter.SkillCoinPerson -= NewCoinPerson;
    }

    /// <summary>
    /// Counts down by the frame delta and shows the rounded-up remainder. 3725.2 becomes 3726 s and
    /// shows "01 : 02" (hours and minutes). 125.4 becomes 126 s and shows "02 : 06" (minutes and
    /// seconds). When time runs out it calls AnnulA, which starts the cooldown, and returns true
    /// exactly then.
    /// </summary>
    public override bool DoUse()
    {
        //倒数时间。
        UseTimer -= Time.deltaTime;

        //格式化倒数时间。
        TimeSpan span = new TimeSpan(0, 0, 0, Mathf.CeilToInt(UseTimer));

        //判断是否到达小时上限。
        if (span.Hours >= 1)
        {
            BarLab.text = string.Format("{0} : {1}", span.Hours.ToString("00"), span.Minutes.ToString("00"));
        }
        else
        {
            BarLab.text = string.Format("{0} : {1}", span.Minutes.ToString("00"), span.Seconds.ToString("00"));
        }

        //技能倒数结束。
        if (UseTimer <= 0)
        {
            //初始化技能。
            AnnulA();

            return true;
        }

        return false;
    }

    /// <summary>
    /// Same countdown and display as DoUse. The fill fraction is CoolTimer / CD, so CoolTimer 300
    /// with CD 600 shows half. Because AnnulA starts at CD * CdBuff - 1, a CdBuff below 1 makes the
    /// fill start below full.
    /// </summary>
    public override bool DoCool()
    {
        //倒计时时间。
        CoolTimer -= Time.deltaTime;

        //格式化倒计时时间。
        TimeSpan span = new TimeSpan(0, 0, 0, Mathf.CeilToInt(CoolTimer));

        //判断是否到达小时上限。
        if (span.Hours >= 1)
        {
            BarLab.text = string.Format("{0} : {1}", span.Hours.ToString("00"), span.Minutes.ToString("00"));
        }
        else
        {
            BarLab.text = string.Format("{0} : {1}", span.Minutes.ToString("00"), span.Seconds.ToString("00"));
        }

        // On finishing, the label is cleared and Buy re-enables the button.
        BarBk0.fillAmount = CoolTimer / CD;

        //冷却倒数结束。
        if (CoolTimer <= 0)
        {
            BarLab.text = string.Empty;

            //功能按钮技能转为激活状态。
            BarStatus = SkillStatus.Buy;

            return true;
        }

        return false;
    }

    /// <summary>
    /// 重建功能按钮技能状态。
    /// </summary>
    /// <returns>无返回值</returns>
    public override void Reactive()
    {
        // Withdraws the skill from whichever ManaCenter list holds it. In Use the effect is also
        // reversed; other states need nothing.
        if (BarStatus == SkillStatus.Use)
        {
            AnnulB();
            ManaCenter.UseList.Remove(this);
        }
        else if (BarStatus == SkillStatus.Cool)
        {
            ManaCenter.CoolList.Remove(this);
        }
    }

    /// <summary>
    /// 技能还原。
    /// </summary>
    /// <param name="elapse">时差时间。</param>
    /// <param name="useList">技能处理队列。</param>
    /// <param name="attribute">属性归类。</param>
    /// <returns>无返回值</returns>
    public override void RegistValue(float elapse, List<List<Skill>> useList, XmlAttributeCollection attribute)
    {
        // Saved attribute layout: [2] item status, [3] bar status, [4] level, [5] cooldown timer,
        // [6] use timer.
        Level = int.Parse(attribute[4].Value);
        UseTimer = float.Parse(attribute[6].Value);
        CoolTimer = float.Parse(attribute[5].Value);
        // Gray first; the gray is removed further down unless the bar is still waiting to be
        // unlocked.
        BarBk1.material = Shortcut.GrayMat;
        // Both statuses are written through the backing fields so no setter runs before the New*
        // values and listeners are ready. The two setters are re-run at the end.
        BarStatus_ = (SkillStatus)Enum.Parse(typeof(SkillStatus), attribute[3].Value);
        ItemStatus_ = (SkillStatus)Enum.Parse(typeof(SkillStatus), attribute[2].Value);
        // Reset every upgraded value to its base before re-deriving it from Level, so repeated
        // restores do not compound.
        NewPlus = Plus;
        NewPerson = Person;
        NewSkillCD = SkillCD;

        NewDuration = Duration;
        NewCoinOnce = CoinOnce;
        NewSkillCdBuff = SkillCdBuff;
        NewPersonBuff = PersonBuff;
        NewCoinPerson = CoinPerson;
        NewUpgradeAmt = UpgradeAmt;
        NewCoinOnceBuff = CoinOnceBuff;

        BarBk1.sprite = Icon;
        // Clearing first keeps repeated restores from stacking duplicate click handlers.
        BarBtn.onClick.RemoveAllListeners();
        BarBtn.onClick.AddListener(Buy);

        if (SkillTab != SkillTab.Null)
        {
            ItemLab.text = GetDescription(0);
            ItemBtn.onClick.RemoveAllListeners();
            ItemBtn.onClick.AddListener(OnClick);

            // Applies the cost formula once per level above 1, with "a" bound to the previous
            // cost. Level 3 runs it twice, the same as two Upgrade calls.
            for (int i = 0; i < Level - 1; i++)
            {
                NewUpgradeAmt = Auxiliary.FmlParse(UpgradeFml, "a", NewUpgradeAmt.ToString());
            }

            // Values are raised by Level - 1 steps in one call, mirroring the single-step calls in
            // Upgrade.
            if (ItemStatus_ == SkillStatus.Upgrade)
            {
                UpgradeValue(ref NewPlus, UpgradePlus, Level - 1);
                UpgradeValue(ref NewPersonBuff, UpgradePerson, Level - 1);
                UpgradeValue(ref NewCoinOnceBuff, UpgradeCoinOnce, Level - 1);
                UpgradeSkillCdBuff(ref NewSkillCdBuff, UpgradeCD, Level - 1);

                UpgradeValue(ref NewPerson, Person, UpgradePerson, Level - 1);
                UpgradeValue(ref NewSkillCD, SkillCD, UpgradeCD, Level - 1);
                UpgradeValue(ref NewDuration, Duration, UpgradeDuration, Level - 1);
                UpgradeValue(ref NewCoinOnce, CoinOnce, UpgradeCoinOnce, Level - 1);
                UpgradeValue(ref NewCoinPerson, CoinPerson, UpgradePlus, Level - 1);
            }
        }

        if (BarStatus_ == SkillStatus.Use)
        {
            // Re-adds the effect. A saved UseTimer of about -1 sends the skill straight to
            // cooldown instead.
            UseA();

            // If the effect ends within the span the useList buckets cover, the skill goes into
            // the bucket where it expires. Example: CircleTimer 2, CircleTime 5, 4 buckets covers
            // under 17 s. UseTimer 1 goes to bucket 0; UseTimer 9 goes to 1 + floor(7 / 5) = 2.
            // The guard keeps index at most Count - 1. Otherwise the offline time is subtracted.
            if (UseTimer < ManaCenter.CircleTimer + (useList.Count - 1) * ManaCenter.CircleTime)
            {
                if (useList.Count > 0)
                {
                    if (UseTimer < ManaCenter.CircleTimer)
                    {
                        useList[0].UniqueAdd(this);
                    }
                    else
                    {
                        int index = 1 + Mathf.FloorToInt((UseTimer - ManaCenter.CircleTimer) / ManaCenter.CircleTime);

                        useList[index].UniqueAdd(this);
                    }
                }
            }
            else
            {
                UseTimer -= elapse;
                BarBk1.SetActive(true);
            }
        }
        else if (BarStatus_ == SkillStatus.Cool)
        {
            // The timer may go negative here; DoCool then finishes it on its first tick.
            CoolTimer -= elapse;
            ManaCenter.CoolList.Add(this);
        }

        if (BarStatus_ != SkillStatus.UnLock)
        {
            BarBk1.material = null;
        }

        if (ItemStatus_ == SkillStatus.UnLock)
        {
            ManaUI.UpdateHint();
        }

        // Self-assignment re-runs both setters so images and labels match the restored state.
        BarStatus = BarStatus;
        ItemStatus = ItemStatus;
    }

    public override void ReceiveCool(float amt, bool current, bool buff)
    {
        // Does nothing unless CoolLock is set.
        if (!CoolLock)
        {
            return;
        }

        // current=true shortens a running cooldown and only acts in Cool. With buff it removes a
        // fraction of CD: amt 0.1 with CD 600 removes 60 s. current=false changes the skill
        // permanently.
        if (current)
        {
            if (BarStatus != SkillStatus.Cool)
            {
                return;
            }

            if (buff)
            {
                CoolTimer -= CD * amt;
            }
            else
            {
                CoolTimer -= amt;
            }
        }
        else
        {
            if (buff)
            {
                // CdBuff is replaced, not accumulated: amt 0.2 gives 0.8.
                CdBuff = 1 - amt;
            }
            else
            {
                // A negative amt lengthens CD; Pack.AnnulA uses this to undo its earlier
                // reduction.
                CD -= amt;
            }
        }
    }

    /// <summary>
    /// 更新状态。
    /// </summary>
    /// <returns>无返回值</returns>
    public override void UpdateStatus()
    {
        // Waits until ManaCenter reports Complete, then gates on player level. Tabless skills
        // unlock directly from the bar. Tabbed skills with a free unlock cost unlock at once; the
        // others become UnLock and wait for the player to pay.
        if (!ManaCenter.Complete)
        {
            return;
        }

        if (ManaCenter.Level >= UnlockLv)
        {
            if (SkillTab == SkillTab.Null)
            {
                if (BarStatus == SkillStatus.UnLock)
                {
                    Unlock();
                }
            }
            else
            {
                if (ItemStatus == SkillStatus.Lock)
                {
                    if (UnlockCur == Current.Free)
                    {
                        Unlock();
                    }
                    else
                    {
                        ItemStatus = SkillStatus.UnLock;

                        ManaUI.UpdateHint();
                    }
                }
            }
        }
    }

    public override void RegistReference()
    {
        // Must run before any status setter or RegistValue, since they all touch these images and
        // the button.
        base.RegistReference();

        BarLab = ManaReso.Get<Text>(string.Format("F_SkillLab{0}", BarIndex), true);
        BarBk0 = ManaReso.Get<Image>(string.Format("F_SkillBk{0}0", BarIndex), true);
        BarBk1 = ManaReso.Get<Image>(string.Format("F_SkillBk{0}1", BarIndex), true);
        BarBtn = BarBk1.GetComponent<Button>();
    }

    /// <summary>
    /// 解锁按钮技能。
    /// </summary>
    /// <returns>无返回值</returns>
    protected void Unlock()
    {
        // All state changes are in the callback handed to ManaCenter.Pay. Level starts at 1 and
        // the gray material is dropped.
        ManaCenter.Pay(ID, UnlockAmt, UnlockCur, () =>
        {
            ManaAudio.PlayClip(Clip.SkillClip);

            BarStatus = SkillStatus.Buy;
            ItemStatus = SkillStatus.Upgrade;

            if (UnlockCur != Current.Free)
            {
                ManaUI.UpdateHint();
            }

            Level = 1;
            BarBk1.material = null;
        }, true);
    }

    /// <summary>
    /// 升级技能。
    /// </summary>
    /// <returns>无返回值</returns>
    protected void Upgrade()
    {
        // Inside the payment callback the order matters. The active effect is annulled with the
        // old values, the values are recomputed one step, and then the effect is re-added with the
        // new ones. This keeps AnnulB and UseA symmetric.
        ManaCenter.Pay(ID, NewUpgradeAmt, UpgradeCur, () =>
        {
            ManaAudio.PlayClip(Clip.SkillClip);

            Level++;

            //先撤销当前技能效果。
            if (BarStatus == SkillStatus.Use)
            {
                AnnulB();
                ManaCenter.UseList.Remove(this);
            }

            NewUpgradeAmt = Auxiliary.FmlParse(UpgradeFml, "a", NewUpgradeAmt.ToString("0.00"));

            UpgradeValue(ref NewPlus, UpgradePlus, 1);
            UpgradeValue(ref NewPersonBuff, UpgradePerson, 1);
            UpgradeValue(ref NewCoinOnceBuff, UpgradeCoinOnce, 1);
            UpgradeSkillCdBuff(ref NewSkillCdBuff, UpgradeCD, 1);
            UpgradeValue(ref NewPerson, Person, UpgradePerson, 1);
            UpgradeValue(ref NewSkillCD, SkillCD, UpgradeCD, 1);
            UpgradeValue(ref NewDuration, Duration, UpgradeDuration, 1);
            UpgradeValue(ref NewCoinOnce, CoinOnce, UpgradeCoinOnce, 1);
            UpgradeValue(ref NewCoinPerson, CoinPerson, UpgradePlus, 1);

            //重新应用升级后的技能效果。
            if (BarStatus == SkillStatus.Use)
            {
                ManaCenter.UseList.Add(this);
                ManaCenter.SkillPlus += NewPlus;
                ManaCenter.SkillPerson += NewPerson;
                ManaCenter.SkillPersonBuff += NewPersonBuff;
                ManaCenter.SkillCoinPerson += NewCoinPerson;
            }
        }, true);
    }

    /// <summary>
    /// 使用技能。
    /// </summary>
    /// <returns>无返回值</returns>
    protected override void Buy()
    {
        // Without a server connection only the reconnect panel is shown and nothing is paid.
        if (!ManaServer.Connect)
        {
            ManaReso.Get("Fg_Reconnect", true).TweenForCG();

            return;
        }

        ManaCenter.Pay(ID, UseAmt, BuyCur, () =>
        {
            ManaAudio.PlayClip(Clip.SkillClip);

            ManaReso.GetLightwall();
            ManaCenter.SkillAmt++;
            // The - 1 matches AnnulA's countdown start. A zero NewDuration yields -1, which UseA
            // treats as going straight to cooldown.
            UseTimer = NewDuration - 1;

            UseA();
            UseB();

            ManaInfo.Show(string.Format("{0}{1}", Language.GetStr("UI", "J_Info1"), Language.GetStr("SkillName", ID)), 10);
        }, true);
    }

    /// <summary>
    /// 技能功能之前使用技能。
    /// </summary>
    /// <returns>无返回值</returns>
    protected override void UseA()
    {
        // A UseTimer of about -1 skips the Use phase. AnnulA's AnnulB then subtracts before the
        // lines below add, so the totals net to zero and only the cooldown starts.
        BarBtn.interactable = false;

        if (UseTimer.Equal(-1f, 0.0005f))
        {
            AnnulA();
        }
        else
        {
            BarStatus = SkillStatus.Use;
            ManaCenter.UseList.Add(this);
        }

        //执行技能功能。
        ManaCenter.SkillPlus += NewPlus;
        ManaCenter.SkillPerson += NewPerson;
        ManaCenter.SkillPersonBuff += NewPersonBuff;
        ManaCenter.SkillCoinPerson += NewCoinPerson;

        // Non-zero cooldown effects cut the running cooldown of every skill in
        // ManaCenter.SkillList: a flat amount first, then a fraction of each skill's CD.
        if (!NewSkillCD.Equal(0f, 0.0005f))
        {
            for (int i = 0; i < ManaCenter.SkillList.Count; i++)
            {
                ManaCenter.SkillList[i].ReceiveCool(NewSkillCD, true, false);
            }
        }

        if (!NewSkillCdBuff.Equal(0f, 0.0005f))
        {
            for (int i = 0; i < ManaCenter.SkillList.Count; i++)
            {
                ManaCenter.SkillList[i].ReceiveCool(NewSkillCdBuff, true, true);
            }
        }
    }

    /// <summary>
    /// Fills the shared info panel and rebinds Fe_Btn to the action for the current state: early
    /// unlock, paid unlock or upgrade.
    /// </summary>
    protected override void OnClick()
    {
        ManaAudio.PlayClip(Clip.BtnClip);

        ManaReso.Get("Fe_Info", true).TweenForCG();
        ManaReso.SetText("Fe_Tit", Name);
        ManaReso.SetSprite("Fe_Icon", Icon);

        if (ItemStatus == SkillStatus.Lock)
        {
            ManaReso.SetText("Fe_Lab0", string.Empty);
            ManaReso.SetText("Fe_Lab1", GetDescription(0));
            ManaReso.SetText("Fe_BtnLab", string.Format("{0}({1}{2:0})", Language.GetStr("UI", "Fe_BtnLab0"), ImageParse(UnlockAheadCur), UnlockAheadAmt));

            ManaReso.SetButtonEvent("Fe_Btn", () =>
            {
                UnlockAhead();
                ManaReso.Get("Fe_Info", true).TweenBacCG();
            });
        }
        else if (ItemStatus == SkillStatus.UnLock)
        {
            ManaReso.SetText("Fe_Lab0", string.Empty);
            ManaReso.SetText("Fe_Lab1", GetDescription(0));
            ManaReso.SetText("Fe_BtnLab", string.Format("{0}({1}{2:0})", Language.GetStr("UI", "Fe_BtnLab1"), ImageParse(UnlockCur), UnlockAmt));

            ManaReso.SetButtonEvent("Fe_Btn", () =>
            {
                Unlock();
                ManaReso.Get("Fe_Info", true).TweenBacCG();
            });
        }
        else if (ItemStatus == SkillStatus.Upgrade)
        {
            ManaReso.SetText("Fe_Lab0", GetDescription(0));
            ManaReso.SetText("Fe_Lab1", GetDescription(1));
            ManaReso.SetText("Fe_BtnLab", string.Format("{0}({1}{2:0})", Language.GetStr("UI", "Fe_BtnLab2"), ImageParse(UpgradeCur), Auxiliary.ShrinkNumberStr(NewUpgradeAmt, 1)));

            ManaReso.SetButtonEvent("Fe_Btn", () =>
            {
                // After Upgrade the item label and the panel texts are rewritten from the values
                // it updates.
                Upgrade();

                ItemLab.text = GetDescription(0);
                ItemBtnLab.text = Language.GetStr("UI", "Fe_BtnLab2") + "\n" + ImageParse(UpgradeCur) + Auxiliary.ShrinkNumberStr(NewUpgradeAmt, 1);
                ManaReso.SetText("Fe_Tit", Name);
                ManaReso.SetText("Fe_Lab0", GetDescription(0));
                ManaReso.SetText("Fe_Lab1", GetDescription(1));
                ManaReso.SetText("Fe_BtnLab", string.Format("{0}({1}{2:0})", Language.GetStr("UI", "Fe_BtnLab2"), ImageParse(UpgradeCur), Auxiliary.ShrinkNumberStr(NewUpgradeAmt, 1)));
            });
        }
    }

    /// <summary>
    /// 提前解锁功能。
    /// </summary>
    /// <returns>无返回值</returns>
    protected override void UnlockAhead()
    {
        // If the regular unlock is free, this goes on into Unlock, which completes it. Otherwise
        // it only moves the item to UnLock, leaving that payment to the player.
        ManaCenter.Pay(ID, UnlockAheadAmt, UnlockAheadCur, () =>
        {
            if (UnlockCur == Current.Free)
            {
                Unlock();
            }
            else
            {
                ManaAudio.PlayClip(Clip.SkillClip);
                ItemStatus = SkillStatus.UnLock;
            }
        }, true);
    }
}
