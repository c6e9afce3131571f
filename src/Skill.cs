/*
 * Models one purchasable timed skill whose numbers come from an XML row and whose button moves
 * through Lock, Buy, Use and Cool. Buying pays through ManaCenter.Pay, then UseA adds the New*
 * values to shared ManaCenter totals and UseB grants one-off coin and diamond rewards. DoUse and
 * DoCool count the timers down by Time.fixedDeltaTime per call. When use ends, AnnulA starts the
 * cooldown and AnnulB subtracts what UseA added. RegistValue must run after construction to fill
 * the New* fields, restore saved timers and bind the button.
 */
using System;
using System.Xml;
using System.Text;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class Skill : SkillRoot
{
    /// <summary>
    /// When false, ReceiveCool returns at once, so cooldown effects from any skill leave this one's
    /// CD, CdBuff and CoolTimer untouched.
    /// </summary>
    public bool
        CoolLock;

    /// <summary>
    /// Base values are read in the constructor; the New* copies are what UseA applies and
    /// GetDescription shows, and RegistValue sets them from the bases. Each stat pair holds either
    /// a flat value or a fraction, never both: "20%" gives buff 0.2 and value 0.
    /// </summary>
    public float
        CD,     //技能冷却CD(s)
        Person,   //技能产出人数
        SkillCD,  //技能释放冷却CD(缩短一定时间)
        UseAmt,   //用金币购买价格

        Duration,   //应用持续时间
        NewPlus,      //新的加成量
        NewPerson,    //新的产出人数
        NewSkillCD,   //新的技能CD
        NewDuration,  //新的应用持续时间

        CoinOnce, NewCoinOnce,    //单次小游戏金币收益
        CoinOnceBuff,
        CoinPerson, Plus,
        PersonBuff, NewPersonBuff,//人数加成比例
        SkillCdBuff, NewSkillCdBuff, //技能释放冷却加成比例
        NewCoinPerson, NewCoinOnceBuff,  //新的金币小游戏加成比例

        CdBuff = 1;   //当前技能冷却时间倍率
    public double NewUpgradeAmt;  //翻倍价格

    public int UnlockLv;   //解锁所需等级
    public float UnlockAmt; //解锁花费

    public float UnlockAheadAmt; //提前解锁花费
    public string UnlockPos;     //技能解锁等级位置描述

    public float DiamondOnce;

    public Current BuyCur;     //购买花费货币类型
    public Current UnlockCur;     //解锁花费货币类型
    public Current UpgradeCur;    //升级花费货币类型
    public Current UnlockAheadCur; //提前解锁花费货币类型

    public string Label;
    public string Anim;
    public string UpgradeCD;
    public string UpgradeFml;
    public string UpgradePlus;
    public string UpgradePerson;
    public string UpgradeDuration;
    public string UpgradeCoinOnce;
    public double UpgradeAmt;  //翻倍价格

    public float
        UseTimer,     //应用的时间计时
        CoolTimer;    //冷却的时间计时

    /// <summary>
    /// Fields are read by fixed attribute position, so the XML column order must match these
    /// indices. UnlockAmt is parsed before UpgradeAmtParse because an empty upgrade price falls
    /// back to it.
    /// </summary>
    public Skill(XmlAttributeCollection attribute)
    {
        base.ID_ = int.Parse(attribute[0].Value);
        Icon_ = attribute[30].Value;
        Anim = attribute[31].Value;
        Label = attribute[32].Value;
        UnlockPos = attribute[18].Value;
        UpgradeCD = attribute[28].Value;
        UpgradeFml = attribute[23].Value;
        UpgradePlus = attribute[24].Value;
        UpgradePerson = attribute[25].Value;
        UpgradeDuration = attribute[27].Value;
        UpgradeCoinOnce = attribute[26].Value;
        UnlockLv = Auxiliary.IntParse(attribute[13].Value, 0);
        ItemIndex = Auxiliary.IntParse(attribute[3].Value, 0);
        CD = Auxiliary.FloatParse(attribute[12].Value, 0);
        UseAmt = Auxiliary.FloatParse(attribute[20].Value, 0);
        Duration = Auxiliary.FloatParse(attribute[11].Value, 0);
        UnlockAmt = Auxiliary.FloatParse(attribute[17].Value, 0);
        DiamondOnce = Auxiliary.FloatParse(attribute[9].Value, 0);
        UnlockAheadAmt = Auxiliary.FloatParse(attribute[15].Value, 0);
        SkillTab = SkillClassParse(attribute[2].Value);
        CoolLock = Auxiliary.BoolParse(attribute[5].Value, false);
        UpgradeAmt = UpgradeAmtParse(attribute[22].Value);
        BuyCur = CurrentParse(attribute[19].Value);
        UnlockCur = CurrentParse(attribute[16].Value);
        UpgradeCur = CurrentParse(attribute[21].Value);
        UnlockAheadCur = CurrentParse(attribute[14].Value);
        ValueBuffParse(out Person, out PersonBuff, attribute[7].Value);
        ValueBuffParse(out SkillCD, out SkillCdBuff, attribute[10].Value);
        ValueBuffParse(out CoinOnce, out CoinOnceBuff, attribute[8].Value);
        // In this column the flat part lands in CoinPerson and the percentage part in Plus.
        ValueBuffParse(out CoinPerson, out Plus, attribute[6].Value);
        SkillType = SkillType.Skill;
    }
    public override string ID
    {
        get
        {
            return "Skill" + ID_;
        }
    }
    public override SkillStatus ItemStatus
    {
        get
        {
            return ItemStatus_;
        }
        // Only Buy leaves the button clickable, labelled as free or with its price and currency
        // icon; Lock shows the required level. Use and Cool keep the label because DoUse and
        // DoCool overwrite it with a countdown. ItemBtn and ItemBtnLab must already be bound by
        // RegistReference.
        set
        {
            ItemStatus_ = value;
            if (ItemStatus_ == SkillStatus.Buy)
            {
                ItemBtn.interactable = true;
                if (BuyCur == Current.Free)
                {
                    ManaLan.Add(ItemBtnLab, new LanStr("Common", "AD"));
                }
                else
                {
                    ManaLan.Add(ItemBtnLab, new LanStr("UI", "Fe_BtnLab3"), "\n", ImageParse(BuyCur), UseAmt.ToString("0"));
                }
            }
            else if (ItemStatus_ == SkillStatus.Use)
            {
                ItemBtn.interactable = false;
            }
            else if (ItemStatus_ == SkillStatus.Lock)
            {
                ItemBtn.interactable = false;
                ManaLan.Add(ItemBtnLab, new LanStr("UI", "Fe_BtnLab0"), "\n", new LanStr("UI", "Fe_BtnLab4"), UnlockLv.ToString());
            }
            else if (ItemStatus_ == SkillStatus.Cool)
            {
                ItemBtn.interactable = false;
            }
        }
    }
    /// <summary>
    /// Mirrors UseA's additions: subtracts the same New* amounts and passes negated cooldown
    /// amounts, which only balances if those New* values have not changed since UseA.
    /// </summary>
    public virtual void AnnulB()
    {
        //与使用中技能相关数值
        ManaCenter.SkillPlus -= NewPlus;
        ManaCenter.SkillPerson -= NewPerson;
        ManaCenter.SkillPersonBuff -= NewPersonBuff;
        ManaCenter.SkillCoinPerson -= NewCoinPerson;
        if (!NewSkillCD.Equal(0))
        {
            for (int i = 0; i < ManaCenter.SkillList.Count; i++)
            {
                ManaCenter.SkillList[i].ReceiveCool(-NewSkillCD, true);
            }
        }
        if (!NewSkillCdBuff.Equal(0))
        {
            for (int i = 0; i < ManaCenter.SkillList.Count; i++)
            {
                ManaCenter.SkillList[i].ReceiveCool(-NewSkillCdBuff, true, true);
            }
        }
    }
    /// <summary>
    /// Writes hours:minutes from one hour up and minutes:seconds below, rounding seconds up: 3725.3
    /// s becomes 3726 s, which is 1 h 2 min 6 s, shown as 01:02. Once the timer is at or below
    /// zero, it switches the skill back to Buy and returns true.
    /// </summary>
    public virtual bool DoCool()
    {
        CoolTimer -= Time.fixedDeltaTime;
        TimeSpan t = new TimeSpan(0, 0, Mathf.CeilToInt(CoolTimer));
        if (t.Hours >= 1)
        {
            ItemBtnLab.text = string.Format("{0}\n{1}{2}:{3}", Language.GetStr("UI", "Fe_BtnLab6"), Language.GetStr("UI", "Fe_BtnLab7"), t.Hours.ToString("00"), t.Minutes.ToString("00"));
        }
        else
        {
            ItemBtnLab.text = string.Format("{0}\n{1}{2}:{3}", Language.GetStr("UI", "Fe_BtnLab6"), Language.GetStr("UI", "Fe_BtnLab7"), t.Minutes.ToString("00"), t.Seconds.ToString("00"));
        }
        if (CoolTimer <= 0)
        {
            ItemStatus = SkillStatus.Buy;
            return true;
        }
        return false;
    }
    /// <summary>
    /// Runs the same countdown on UseTimer with the in-use caption; on expiry AnnulA moves the
    /// skill into cooldown.
    /// </summary>
    public override bool DoUse()
    {
        UseTimer -= Time.fixedDeltaTime;
        TimeSpan t = new TimeSpan(0, 0, Mathf.CeilToInt(UseTimer));
        if (t.Hours >= 1)
        {
            ItemBtnLab.text = string.Format("{0}\n{1}{2}:{3}", Language.GetStr("UI", "Fe_BtnLab8"), Language.GetStr("UI", "Fe_BtnLab7"), t.Hours.ToString("00"), t.Minutes.ToString("00"));
        }
        else
        {
            ItemBtnLab.text = string.Format("{0}\n{1}{2}:{3}", Language.GetStr("UI", "Fe_BtnLab8"), Language.GetStr("UI", "Fe_BtnLab7"), t.Minutes.ToString("00"), t.Seconds.ToString("00"));
        }
        if (UseTimer <= 0)
        {
            AnnulA();
            return true;
        }
        return false;
    }
    /// <summary>
    /// The cooldown is CD scaled by CdBuff minus one second, e.g. CD 600 and CdBuff 0.8 give 479.
    /// </summary>
    public override void AnnulA()
    {
        CoolTimer = CD * CdBuff - 1;
        ItemStatus = SkillStatus.Cool;
        ManaCenter.CoolList.Add(this);
        AnnulB();
    }
    /// <summary>
    /// Waits until ManaCenter.Complete is set, then only promotes Lock to Buy once the level
    /// reaches UnlockLv; other states are never changed.
    /// </summary>
    public override void UpdateStatus()
    {
        if (!ManaCenter.Complete)
        {
            return;
        }
        if (ManaCenter.Level >= UnlockLv)
        {
            if (ItemStatus == SkillStatus.Lock)
            {
                ItemStatus = SkillStatus.Buy;
            }
        }
    }
    /// <summary>
    /// Coins are the flat NewCoinOnce plus ManaCenter.CoinPerson times NewCoinOnceBuff, e.g. 0 +
    /// 200 * 0.5 = 100. The toast lists only non-zero rewards and is not shown when both are zero.
    /// </summary>
    protected virtual void UseB()
    {
        float t_coin = NewCoinOnce + ManaCenter.CoinPerson * NewCoinOnceBuff;
        ManaCenter.Coin += t_coin;
        ManaCenter.Diamond += DiamondOnce;
        StringBuilder sb = new StringBuilder();
        if (!t_coin.Equal(0))
        {
            sb.AppendFormat("{0}{1}{2}", Language.GetStr("UI", "J_Info0"), "<(金币)>", t_coin.ToString("0"));
        }
        if (!DiamondOnce.Equal(0))
        {
            sb.AppendFormat("{0}{1}{2}", Language.GetStr("UI", "J_Info0"), "<(钻石)>", DiamondOnce.ToString("0"));
        }
        string content = sb.ToString();
        if (!string.IsNullOrEmpty(content))
        {
            ManaInfo.Show(sb.ToString());
        }
    }
    /// <summary>
    /// Buy sets UseTimer to NewDuration - 1, so -1 marks a zero duration: such a skill skips Use
    /// and starts cooling at once. Otherwise it enters Use and joins ManaCenter.UseList.
    /// </summary>
    protected virtual void UseA()
    {
        if (UseTimer.Equal(-1))
        {
            AnnulA();
        }
        else
        {
            ItemStatus = SkillStatus.Use;
            ManaCenter.UseList.Add(this);
        }
        //与使用中技能相关数值
        ManaCenter.SkillPlus += NewPlus;
        ManaCenter.SkillPerson += NewPerson;
        ManaCenter.SkillPersonBuff += NewPersonBuff;
        ManaCenter.SkillCoinPerson += NewCoinPerson;
        if (!NewSkillCD.Equal(0))
        {
            for (int i = 0; i < ManaCenter.SkillList.Count; i++)
            {
                ManaCenter.SkillList[i].ReceiveCool(NewSkillCD, true);
            }
        }
        if (!NewSkillCdBuff.Equal(0))
        {
            for (int i = 0; i < ManaCenter.SkillList.Count; i++)
            {
                ManaCenter.SkillList[i].ReceiveCool(NewSkillCdBuff, true, true);
            }
        }
    }
    /// <summary>
    /// Everything after payment lives in the Pay delegate. SkillAmt counts only paid purchases, and
    /// UseTimer is set before UseA because UseA reads it.
    /// </summary>
    protected virtual void Buy()
    {
        ManaCenter.Pay(ID, UseAmt, BuyCur, delegate
        {
            ManaAudio.PlayClip(Clip.SkillClip);
            if (BuyCur != Current.Free)
            {               
                ManaCenter.SkillAmt++;
            }
            UseTimer = NewDuration - 1;
            UseA();
            UseB();
            ManaInfo.Show(string.Format("{0}{1}", Language.GetStr("UI", "J_Info1"), Language.GetStr("SkillName", ID)));
        }
        , true);
    }
    /// <summary>
    /// Free skills in Buy are bought at once. Paid or locked ones open the shared Fe_Info panel
    /// with this skill's name, icon, description and price, and Fe_Btn is rebound so that
    /// confirming buys or unlocks early, then closes the panel.
    /// </summary>
    protected virtual void OnClick()
    {
        ManaAudio.PlayClip(Clip.BtnClip);
        if (ItemStatus == SkillStatus.Buy)
        {
            if (BuyCur == Current.Free)
            {
                Buy();
            }
            else
            {
                ExtensionAnim.TweenForCG(ManaReso.Get("Fe_Info"));
                ManaReso.SetText("Fe_Tit", Name);
                ManaReso.SetSprite("Fe_Icon", Icon);
                ManaReso.SetText("Fe_Lab0", string.Empty);
                ManaReso.SetText("Fe_Lab1", GetDescription(0));
                ManaReso.SetText("Fe_BtnLab", string.Format("{0}({1}{2:0})", Language.GetStr("UI", "Fe_BtnLab3"), ImageParse(BuyCur), UseAmt));
                ManaReso.SetButtonEvent("Fe_Btn", delegate
                    {
                        Buy();
                        ExtensionAnim.TweenBacCG(ManaReso.Get("Fe_Info"));
                    });
            }
        }
        else if (ItemStatus == SkillStatus.Lock)
        {
            ExtensionAnim.TweenForCG(ManaReso.Get("Fe_Info"));
            ManaReso.SetText("Fe_Tit", Name);
            ManaReso.SetSprite("Fe_Icon", Icon);
            ManaReso.SetText("Fe_Lab0", string.Empty);
            ManaReso.SetText("Fe_Lab1", GetDescription(0));
            ManaReso.SetText("Fe_BtnLab", string.Format("{0}({1}{2:0})", Language.GetStr("UI", "Fe_BtnLab0"), ImageParse(UnlockAheadCur), UnlockAheadAmt));
            ManaReso.SetButtonEvent("Fe_Btn", delegate
            {
                UnlockAhead();
                ExtensionAnim.TweenBacCG(ManaReso.Get("Fe_Info"));
            });
        }
    }
    /// <summary>
    /// Moves Lock to Buy through the payment delegate, regardless of the player level.
    /// </summary>
    protected virtual void UnlockAhead()
    {
        ManaCenter.Pay(ID, UnlockAheadAmt, UnlockAheadCur, delegate
        {
            ManaAudio.PlayClip(Clip.BtnClip);
            ItemStatus = SkillStatus.Buy;
        }, true);
    }
    /// <summary>
    /// An in-use skill leaves UseList and withdraws its totals via AnnulB; a cooling one only
    /// leaves CoolList. ItemStatus is not changed.
    /// </summary>
    public override void Reactive()
    {
        if (ItemStatus == SkillStatus.Use)
        {
            AnnulB();
            ManaCenter.UseList.Remove(this);
        }
        else if (ItemStatus == SkillStatus.Cool)
        {
            ManaCenter.CoolList.Remove(this);
        }
    }
    /// <summary>
    /// Restores a save row. The status is written to ItemStatus_ directly and every New* field is
    /// reset to its base; only the final ItemStatus = ItemStatus reapplies the setter to redraw the
    /// button.
    /// </summary>
    public override void RegistValue(float elapse, List<List<Skill>> useList, XmlAttributeCollection attribute)
    {
        Level = int.Parse(attribute[3].Value);
        UseTimer = float.Parse(attribute[5].Value);
        CoolTimer = float.Parse(attribute[4].Value);
        ItemStatus_ = (SkillStatus)Enum.Parse(typeof(SkillStatus), attribute[2].Value);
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
        // An in-use skill re-adds its totals via UseA. If it ends within the span useList covers,
        // it goes to bucket 0 when UseTimer is below CircleTimer, else to bucket 1 +
        // floor((UseTimer - CircleTimer) / CircleTime). With CircleTimer 10, CircleTime 60 and 5
        // buckets the limit is 250, and UseTimer 130 lands in bucket 3. The limit keeps the index
        // below Count. Longer timers just lose the elapsed time.
        if (ItemStatus_ == SkillStatus.Use)
        {
            UseA();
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
                        int t_index = 1 + Mathf.FloorToInt((UseTimer - ManaCenter.CircleTimer) / ManaCenter.CircleTime);
                        useList[t_index].UniqueAdd(this);
                    }
                }
            }
            else
            {
                UseTimer -= elapse;
            }
        }
        else if (ItemStatus_ == SkillStatus.Cool)
        {
            // Offline time is taken off the cooldown; a timer already at or below zero ends on the
            // next DoCool call.
            CoolTimer -= elapse;
            ManaCenter.CoolList.Add(this);
        }
        // Clearing first stops repeated RegistValue calls from stacking OnClick handlers.
        ItemBtn.onClick.RemoveAllListeners();
        ItemBtn.onClick.AddListener(OnClick);
        ItemLab.text = GetDescription(0);
        ItemStatus = ItemStatus;
    }
    /// <summary>
    /// With current, only a skill already in Cool is touched: CoolTimer drops by CD * amt for a
    /// buff (CD 600 and amt 0.1 remove 60 s) or by amt seconds otherwise. Without current, a buff
    /// replaces CdBuff with 1 - amt for the next AnnulA, and a flat amt lowers CD. A negative amt,
    /// as AnnulB passes, adds time back.
    /// </summary>
    public override void ReceiveCool(float amt, bool current, bool buff)
    {
        if (!CoolLock)
        {
            return;
        }
        if (current)
        {
            if (ItemStatus != SkillStatus.Cool)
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
                CdBuff = 1 - amt;
            }
            else
            {
                CD -= amt;
            }
        }
    }
    /// <summary>
    /// Falls back to UnlockAmt for an empty cell; any other text must parse as a double.
    /// </summary>
    protected double UpgradeAmtParse(string str)
    {
        if (string.IsNullOrEmpty(str))
        {
            return UnlockAmt;
        }
        return double.Parse(str);
    }
    //获取str经过offset次升级后的信息
    protected override string GetDescription(int offset)
    {
        // Desc is split on square brackets. Each piece is either a placeholder, replaced by its
        // current value, or copied as is; pieces containing "lv" are dropped. With offset 0 no
        // upgrade is added, so "[&duration&/60]" with NewDuration 1800 gives 30.
        float t_value;
        StringBuilder sb = new StringBuilder();
        string[] strs = Desc.Split('[', ']');
        for (int i = 0; i < strs.Length; i++)
        {
            if (strs[i].Contains("lv"))
            {
                continue;
            }
            if (strs[i].Contains("&person&"))
            {
                if (!Person.Equal(0))
                {
                    t_value = NewPerson;
                    UpgradeValue(ref t_value, Person, UpgradePerson, offset);
                    UpgradeUnit(ref t_value, strs[i]);
                    // A fractional count prints as its floor plus "+", e.g. 2.5 gives "2+".
                    float t = t_value % 1;
                    if (t > 0)
                    {
                        sb.Append(Mathf.FloorToInt(t_value).ToString("0") + "+");
                    }
                    else
                    {
                        sb.Append(t_value.ToString("0"));
                    }
                }
                else if (!PersonBuff.Equal(0))
                {
                    t_value = NewPersonBuff;
                    UpgradeValue(ref t_value, UpgradePerson, offset);
                    // Fractions print times 100, e.g. 0.15 gives 15%.
                    sb.Append(string.Format("{0:0}%", t_value * 100));
                }
            }
            else if (strs[i].Contains("&duration&"))
            {
                t_value = NewDuration;
                UpgradeValue(ref t_value, Duration, UpgradeDuration, offset);
                UpgradeUnit(ref t_value, strs[i]);
                sb.Append(t_value.ToString("0"));
            }
            else if (strs[i].Contains("&coin_once&"))
            {
                if (!CoinOnce.Equal(0))
                {
                    t_value = NewCoinOnce;
                    UpgradeValue(ref t_value, CoinOnce, UpgradeCoinOnce, offset);
                    sb.Append(t_value.ToString("0"));
                }
                else if (!CoinOnceBuff.Equal(0))
                {
                    t_value = NewCoinOnceBuff;
                    UpgradeValue(ref t_value, UpgradeCoinOnce, offset);
                    sb.Append(t_value.ToString("0"));
                }
            }
            else if (strs[i].Contains("&diamond_once&"))
            {
                sb.Append(DiamondOnce.ToString("0"));
            }
            else if (strs[i].Contains("&coin_person&"))
            {
                if (!CoinPerson.Equal(0))
                {
                    t_value = NewCoinPerson;
                    UpgradeValue(ref t_value, CoinPerson, UpgradePlus, offset);
                    float t = t_value % 1;
                    if (t > 0)
                    {
                        sb.Append(Mathf.FloorToInt(t_value).ToString("0") + "+");
                    }
                    else
                    {
                        sb.Append(t_value.ToString("0"));
                    }
                }
                else if (!Plus.Equal(0))
                {
                    t_value = NewPlus;
                    UpgradeValue(ref t_value, UpgradePlus, offset);
                    sb.Append(string.Format("{0:0}%", t_value * 100));
                }
                else
                {
                    // Throws when the description names this placeholder but the skill has neither
                    // CoinPerson nor Plus.
                    throw new Exception();
                }
            }
            else
            {
                sb.Append(strs[i]);
            }
        }
        return sb.ToString();
    }
}
