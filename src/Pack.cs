/*
 * Sells a pack that can be bought repeatedly, with Level counting purchases. Each purchase runs
 * UseA for lasting effects and UseB for one-off grants. UseA unlocks flowers or grants diamonds in
 * their place, adds production bonuses to the ManaCenter totals and changes every skill's CD. UseB
 * grants a coin amount from a formula plus a fixed diamond amount. On load RegistValue replays
 * only UseA Level times, and Reactive undoes it Level times through AnnulA. UpdateStatus hides the
 * pack outside its player-level range, and GetDescription fills the description's placeholders.
 */
using LitJson;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Purchasing;

/// <summary>
/// 支持内购礼包。
/// </summary>
public class Pack : SkillRoot
{
    //适用等级下限。
    protected int MinUseLv;

    //适用等级上限。
    protected int MaxUseLv;

    /// <summary>
    /// Parsed together with PersonBuff from attribute[5].
    /// </summary>
    protected float Person;

    /// <summary>
    /// Flat change to every skill's CD, paired with SkillCdBuff from attribute[6].
    /// </summary>
    protected float SkillCD;

    //消耗货币值。
    protected float UseAmt;

    //金币产量幅度。
    protected float CoinPerson;

    //一次性钻石数量。
    protected float DiamondOnce;

    //计算金币。
    protected string CoinFml;

    //产量幅度。
    protected float Plus;

    //人均产量加成。
    protected float PersonBuff;

    //技能冷却幅度。
    protected float SkillCdBuff;

    protected string Label;

    protected string Anim;

    //解锁花朵ID集合。
    protected string Flower;

    /// <summary>
    /// Parallel to Diamonds: entry i is a flower ID, and Diamonds[i] is granted instead when that
    /// flower is already unlocked.
    /// </summary>
    protected string[] Flowers;

    //解锁钻石集合。
    protected string[] Diamonds;

    //使用货币种类。
    protected Current BuyCur;

    /// <summary>
    /// Numeric ID 7 gives "Pack7". This key is used for the name text, the payment and the IAP
    /// product registration.
    /// </summary>
    public override string ID
    {
        get
        {
            return "Pack" + ID_;
        }
    }

    /// <summary>
    /// 类名称。
    /// </summary>
    public override string Name
    {
        get
        {
            return Language.GetStr("SkillName", ID);
        }
    }

    /// <summary>
    /// Number of times the pack has been bought.
    /// </summary>
    public override int Level { get; set; }

    /// <summary>
    /// 礼包状态。
    /// </summary>
    public override SkillStatus ItemStatus
    {
        // Buy shows and enables the item with its price label; Lock hides it. Other states change
        // nothing.
        get { return ItemStatus_; }
        set
        {
            ItemStatus_ = value;

            if (ItemStatus_ == SkillStatus.Buy)
            {
                ItemBtn.interactable = true;
                SkillItem.SetActive(true);
                ManaLan.Add(ItemBtnLab, new LanStr("UI", "Fe_BtnLab3"), "\n", ImageParse(BuyCur), UseAmt.ToString("0"));
            }
            else if (ItemStatus_ == SkillStatus.Lock)
            {
                ItemBtn.interactable = false;
                SkillItem.SetActive(false);
            }
        }
    }

    public Pack(XmlAttributeCollection attribute)
    {
        ID_ = int.Parse(attribute[0].Value);
        Icon_ = attribute[14].Value;
        Anim = attribute[15].Value;
        Label = attribute[16].Value;
        Flower = attribute[9].Value;
        CoinFml = attribute[7].Value;
        // Field layout: [10] holds "min,max" player level, and [4], [5] and [6] each hold a
        // value/buff pair.
        UseAmt = Auxiliary.FloatParse(attribute[12].Value);
        ItemIndex = Auxiliary.IntParse(attribute[3].Value);
        DiamondOnce = Auxiliary.FloatParse(attribute[8].Value);

        BuyCur = CurrentParse(attribute[11].Value);
        SkillTab = SkillClassParse(attribute[2].Value);
        MinUseLv = MinLevelParse(attribute[10].Value);
        MaxUseLv = MaxLevelParse(attribute[10].Value);
        ValueBuffParse(out Person, out PersonBuff, attribute[5].Value);
        ValueBuffParse(out SkillCD, out SkillCdBuff, attribute[6].Value);
        ValueBuffParse(out CoinPerson, out Plus, attribute[4].Value);

        // Flower must be "ids diamonds", for example "3,5 100,200", giving Flowers {3,5} and
        // Diamonds {100,200}. Without the space-separated second part the [1] index throws.
        if (!string.IsNullOrEmpty(Flower))
        {
            Flowers = Flower.Split(' ')[0].Split(',');
            Diamonds = Flower.Split(' ')[1].Split(',');
        }

        SkillType = SkillType.Pack;
    }

    /// <summary>
    /// 功能之前取消礼包。
    /// </summary>
    /// <returns>无返回值</returns>
    public override void AnnulA()
    {
        // Negates UseA's bonuses and CD changes. Flowers and diamonds already granted stay.
        ManaCenter.SkillPlus -= Plus;
        ManaCenter.SkillPerson -= Person;
        ManaCenter.SkillPersonBuff -= PersonBuff;
        ManaCenter.SkillCoinPerson -= CoinPerson;

        if (!SkillCD.Equal(0f, 0.0005f))
        {
            for (int i = 0; i < ManaCenter.SkillList.Count; i++)
            {
                ManaCenter.SkillList[i].ReceiveCool(-SkillCD, false, false);
            }
        }

        if (!SkillCdBuff.Equal(0f, 0.0005f))
        {
            for (int i = 0; i < ManaCenter.SkillList.Count; i++)
            {
                ManaCenter.SkillList[i].ReceiveCool(-SkillCdBuff, false, true);
            }
        }
    }

    /// <summary>
    /// 重建礼包状态。
    /// </summary>
    /// <returns>无返回值</returns>
    public override void Reactive()
    {
        // Undoes one UseA per purchase.
        for (int i = 0; i < Level; i++)
        {
            AnnulA();
        }
    }

    /// <summary>
    /// 还原礼包。
    /// </summary>
    /// <param name="elapse">时差时间。</param>
    /// <param name="useList">技能处理队列。</param>
    /// <param name="attribute">属性归类。</param>
    /// <returns>无返回值</returns>
    public override void RegistValue(float elapse, List<List<Skill>> useList, XmlAttributeCollection attribute)
    {
        // Layout: [2] status and [3] level. UseA is replayed per purchase to restore lasting
        // effects; UseB is not, since its grants were already kept.
        Level = int.Parse(attribute[3].Value);
        ItemStatus_ = (SkillStatus)System.Enum.Parse(typeof(SkillStatus), attribute[2].Value);

        for (int i = 0; i < Level; i++)
        {
            UseA();
        }

        ItemBtn.onClick.RemoveAllListeners();
        ItemBtn.onClick.AddListener(OnClick);
        ItemLab.text = GetDescription(0);
        ManaLan.Add(ItemTit, new LanStr("SkillName", ID));

        // Links the pack ID to PurchaseResult in ManaIAP.ProductDic.
        ManaIAP.ProductDic.UniqueAdd(ID, PurchaseResult);

        ItemStatus = ItemStatus;
    }

    public override void UpdateStatus()
    {
        if (!ManaCenter.Complete)
        {
            return;
        }

        ItemLab.text = GetDescription(0);

        // Equal bounds, including the 0/0 from an empty range, mean the pack is always on sale.
        // Otherwise the range is inclusive: with "5,10", level 4 is Lock, 5 to 10 is Buy and 11 is
        // Lock.
        if (MaxUseLv == MinUseLv)
        {
            ItemStatus = SkillStatus.Buy;
        }
        else
        {
            if (ManaCenter.Level > MaxUseLv || ManaCenter.Level < MinUseLv)
            {
                ItemStatus = SkillStatus.Lock;
            }
            else
            {
                ItemStatus = SkillStatus.Buy;
            }
        }
    }

    /// <summary>
    /// 功能之后使用礼包。
    /// </summary>
    /// <returns>无返回值</returns>
    protected void UseB()
    {
        if (!string.IsNullOrEmpty(CoinFml))
        {
            // The formula is evaluated with "l" set to the player level and "c" set to CoinPerson
            // at three decimals.
            ManaCenter.Coin += Auxiliary.FmlParse(CoinFml, "l", ManaCenter.Level.ToString(), "c", ManaCenter.CoinPerson.ToString("0.000"));
        }

        ManaCenter.Diamond += DiamondOnce;
    }

    /// <summary>
    /// 功能之前使用礼包。
    /// </summary>
    /// <returns>无返回值</returns>
    protected void UseA()
    {
        if (!string.IsNullOrEmpty(Flower))
        {
            for (int i = 0; i < Flowers.Length; i++)
            {
                // A flower that is not yet unlocked is unlocked; one already owned pays its
                // Diamonds entry instead.
                FlowerInfo info = ManaGarden.FlowerInfoDic[int.Parse(Flowers[i])];

                if (!info.Unlock)
                {
                    info.Unlock = true;
                }
                else
                {
                    ManaCenter.Diamond += int.Parse(Diamonds[i]);
                }
            }
        }

        ManaCenter.SkillPlus += Plus;
        ManaCenter.SkillPerson += Person;
        ManaCenter.SkillPersonBuff += PersonBuff;
        ManaCenter.SkillCoinPerson += CoinPerson;

        if (!SkillCD.Equal(0f, 0.0005f))
        {
            for (int i = 0; i < ManaCenter.SkillList.Count; i++)
            {
                // current=false, so these permanently change every skill's CD or CdBuff rather
                // than a running cooldown.
                ManaCenter.SkillList[i].ReceiveCool(SkillCD, false, false);
            }
        }

        if (!SkillCdBuff.Equal(0f, 0.0005f))
        {
            for (int i = 0; i < ManaCenter.SkillList.Count; i++)
            {
                ManaCenter.SkillList[i].ReceiveCool(SkillCdBuff, false, true);
            }
        }
    }

    protected void OnClick()
    {
        ManaAudio.PlayClip(Clip.BtnClip);

        ManaReso.Get("Fe_Info", true).TweenForCG();

        ManaReso.SetText("Fe_Tit", Name);
        ManaReso.SetSprite("Fe_Icon", ItemIcon.sprite);

        if (ItemStatus == SkillStatus.Buy)
        {
            ManaReso.SetText("Fe_Lab0", string.Empty);
            ManaReso.SetText("Fe_Lab1", GetDescription(0));
            ManaReso.SetText("Fe_BtnLab", string.Format("{0}({1}{2:0})", Language.GetStr("UI", "Fe_BtnLab3"), ImageParse(BuyCur), UseAmt));

            ManaReso.SetButtonEvent("Fe_Btn", () =>
            {
                Purchase();
                ManaReso.Get("Fe_Info", true).TweenBacCG();
            });
        }
    }

    protected void Purchase()
    {
        ManaAudio.PlayClip(Clip.BtnClip);
        // Always charged as Current.Cash, with PurchaseResult as the completion callback.
        ManaCenter.Pay(ID, UseAmt, Current.Cash, PurchaseResult, true);
    }

    protected void PurchaseResult()
    {

        // The message is built before UseA, because UseA marks flowers unlocked and would turn
        // them all into diamond replacements. Example: DiamondOnce 50, Flowers "3,5", flower 3
        // owned, Diamonds "100,200" gives 150 diamonds and lists flower 5.
        int diamond = (int)DiamondOnce;
        string flower = string.Empty;

        if (!string.IsNullOrEmpty(Flower))
        {
            for (int i = 0; i < Flowers.Length; i++)
            {
                FlowerInfo info = ManaGarden.FlowerInfoDic[int.Parse(Flowers[i])];

                if (!info.Unlock)
                {
                    flower += string.Format("{0}{1}{2}    ", Language.GetStr("UI", "J_Info0"), "<(花朵)>", info.Name);
                }
                else
                {
                    diamond += int.Parse(Diamonds[i]);
                }
            }
        }

        StringBuilder builder = new StringBuilder();

        if (!string.IsNullOrEmpty(CoinFml))
        {
            builder.AppendFormat("{0}{1}{2}    ", Language.GetStr("UI", "J_Info0"), "<(金币)>", Auxiliary.FmlParse(CoinFml, "l", ManaCenter.Level.ToString(), "c", ManaCenter.CoinPerson.ToString("0.000")).ToString("0"));
        }

        if (diamond != 0)
        {
            builder.AppendFormat("{0}{1}{2}    ", Language.GetStr("UI", "J_Info0"), "<(钻石)>", diamond);
        }
        if (!string.IsNullOrEmpty(flower))
        {
            builder.Append(flower);
        }

        string content = builder.ToString();

        if (!string.IsNullOrEmpty(content))
        {
            ManaInfo.Show(content, 10);
        }

        Level++;

        ManaAudio.PlayClip(Clip.SkillClip);

        // Server save happens only for cash-priced packs.
        if (BuyCur == Current.Cash)
        {
            ManaServer.Save();
        }

        UseA();
        UseB();
    }

    /// <summary>
    /// 适用等级下限。
    /// </summary>
    /// <param name="str">代解析字符串。</param>
    /// <returns>等级下限。</returns>
    protected int MinLevelParse(string str)
    {
        // An empty range gives 0; together with MaxLevelParse this gives 0/0. A non-empty string
        // needs a comma for MaxLevelParse.
        if (string.IsNullOrEmpty(str))
        {
            return 0;
        }

        return Auxiliary.IntParse(str.Split(',')[0]);
    }

    /// <summary>
    /// 适用等级上限。
    /// </summary>
    /// <param name="str">代解析字符串。</param>
    /// <returns>等级上限。</returns>
    protected int MaxLevelParse(string str)
    {
        if (string.IsNullOrEmpty(str))
        {
            return 0;
        }

        return Auxiliary.IntParse(str.Split(',')[1]);
    }

    /// <summary>
    /// 通过等级获得技能描述。
    /// </summary>
    /// <param name="offset">等级增量。</param>
    /// <returns>技能描述。</returns>
    protected override string GetDescription(int offset)
    {
        // Desc is split on brackets. "Get [&diamond&] gems" becomes "Get ", "&diamond&", " gems"
        // and renders "Get 50 gems". Any segment containing "lv" is dropped.
        string[] strs = Desc.Split('[', ']');
        StringBuilder builder = new StringBuilder();

        for (int i = 0; i < strs.Length; i++)
        {
            if (strs[i].Contains("lv"))
            {
                continue;
            }
            else if (strs[i].Contains("&coin&"))
            {
                if (!string.IsNullOrEmpty(CoinFml))
                {
                    builder.Append(Auxiliary.FmlParse(CoinFml, "l", ManaCenter.Level.ToString(), "c", ManaCenter.CoinPerson.ToString("0.000")).ToString("0"));
                }
            }
            else if (strs[i].Contains("&flower&"))
            {
                if (!string.IsNullOrEmpty(Flower))
                {
                    for (int k = 0; k < Flowers.Length; k++)
                    {
                        builder.Append(Language.GetStr("FlowerName", "Flower" + Flowers[k]));

                        if (k != Flowers.Length - 1)
                        {
                            builder.Append("，");
                        }
                    }
                }
            }
            else if (strs[i].Contains("&replace&"))
            {
                if (!string.IsNullOrEmpty(Flower))
                {
                    for (int k = 0; k < Diamonds.Length; k++)
                    {
                        builder.Append(int.Parse(Diamonds[k]));

                        if (k != Diamonds.Length - 1)
                        {
                            builder.Append("，");
                        }
                    }
                }
            }
            else if (strs[i].Contains("&diamond&"))
            {
                if (!DiamondOnce.Equal(0f, 0.0005f))
                {
                    builder.Append(DiamondOnce.ToString("0"));
                }
            }
            else if (strs[i].Contains("&coin_person&"))
            {
                // Plus wins when non-zero and shows as a percent, so 0.25 shows "25%"; otherwise
                // the flat CoinPerson is shown.
                if (!Plus.Equal(0f, 0.0005f))
                {
                    builder.Append(string.Format("{0:0}%", Plus * 100));
                }
                else if (!CoinPerson.Equal(0f, 0.0005f))
                {
                    builder.Append(CoinPerson.ToString("0"));
                }
            }
            else
            {
                builder.Append(strs[i]);
            }
        }

        return builder.ToString();
    }
}
