/*
 * Runs a daily sign-in grid in which each Sign is one cell built from a UI item and a config row,
 * and ManaSign holds every cell under keys starting at 1. ManaSign also keeps the current index,
 * the round and the last sign time, all read from player data. Claiming a cell unlocks its first
 * locked flower, or else grants diamonds, or else coins. Amounts scale with the round when the
 * config gives a round multiplier. After the 21st claim the index wraps to 1 and the round
 * advances.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Xml;
using UnityEngine.Events;

public class Sign
{
    /// <summary>
    /// Flower ids from the config, checked in order; the first one still locked is the reward.
    /// </summary>
    public List<int> FlowerList = new List<int>();

    public int Coin_;

    public int Diamond_;

    /// <summary>
    /// Round multiplier; -1, the default when the attribute does not parse, turns scaling off.
    /// </summary>
    public float RoundBuff;

    public Text Lab1, Lab2;

    public Image Icon, Mark;

    public Vector2 OriginSize;

    /// <summary>
    /// With a multiplier, the amount is base × multiplier × round, truncated: Coin_ 100, RoundBuff
    /// 0.5, SignRound 3 gives 150, and round 0 gives 0.
    /// </summary>
    public int Coin { get => ExtensionEqua.Equal(RoundBuff, -1) ? Coin_ : (int)(Coin_ * RoundBuff * ManaSign.SignRound); set => Coin_ = value; }
    public int Diamond { get => ExtensionEqua.Equal(RoundBuff, -1) ? Diamond_ : (int)(Diamond_ * RoundBuff * ManaSign.SignRound); set => Diamond_ = value; }

    /// <summary>
    /// Config attributes are read by position: [1] comma-separated flower ids, [2] diamonds, [3]
    /// coins, [4] multiplier; [0] is not used here.
    /// </summary>
    public Sign(int index, Transform tra, XmlAttributeCollection attribute)
    {
        Dictionary<string, Transform> dic = new Dictionary<string, Transform>();

        Auxiliary.CompileDic(tra, dic);

        Lab1 = dic["Lab1"].GetComponent<Text>();

        Lab2 = dic["Lab2"].GetComponent<Text>();

        Icon = dic["Icon1"].GetComponent<Image>();

        Mark = dic["Icon2"].GetComponent<Image>();

        // The icon size is stored before SetUI, which may shrink it for a flower, so currency
        // rewards can restore it.
        OriginSize = Icon.rectTransform.sizeDelta;

        Lab2.text = index.ToString();

        Coin = Auxiliary.IntParse(attribute[3].Value);

        Diamond = Auxiliary.IntParse(attribute[2].Value);

        FlowerList = Auxiliary.IntListParse(',', attribute[1].Value, new List<int>());

        RoundBuff = Auxiliary.FloatParse(attribute[4].Value, -1);

        SetUI();
    }

    /// <summary>
    /// On the 21st cell the round increments before the reward is computed, so that reward already
    /// uses the new round. The grid is reset only after the sign-in panel finishes closing.
    /// </summary>
    public void Get()
    {
        Mark.SetActive(true);

        ManaSign.SignTime = ManaServer.Time;

        ManaSign.SignIndex++;

        if (ManaSign.SignIndex == 22)
        {
            ManaSign.SignIndex = 1;

            ManaSign.SignRound++;

            ManaReso.Get("B_SignIn", true).GetTweenCG().AddEventOnetime(EventType.BackwardFinish,
          () =>
          {
              foreach (KeyValuePair<int, Sign> item in ManaSign.SignDic)
              {
                  item.Value.SetUI();

                  item.Value.Mark.SetActive(false);
              }
          }
        );
        }

        // Unlocking a flower returns early, so no currency is granted that day; currency is given
        // only once every listed flower is unlocked.
        if (FlowerList.Valid())
        {
            for (int i = 0; i < FlowerList.Count; i++)
            {
                FlowerInfo info = ManaGarden.FlowerInfoDic[FlowerList[i]];

                if (!info.Unlock)
                {
                    ManaReso.SetText("Bb_InfoLabA", info.Name);

                    ManaReso.SetActive("Bb_IconA", true);

                    ManaReso.SetSprite("Bb_IconA0", info.Icon);

                    ManaReso.Get<Image>("Bb_IconA0", true).Resize(true, 0.65f, 0.65f);

                    info.Unlock = true;

                    return;
                }
            }
        }

        // Diamonds take priority over coins; a cell that yields neither throws.
        if (Diamond > 0)
        {
            ManaReso.SetText("Bb_InfoLabB", Diamond.ToString());

            ManaReso.SetSprite("Bb_IconB", ManaReso.LoadSprite("钻石", Folder.UI));

            ManaReso.SetActive("Bb_IconB", true);

            ManaCenter.Diamond += Diamond;
        }
        else if (Coin > 0)
        {
            ManaReso.SetText("Bb_InfoLabB", Coin.ToString());

            ManaReso.SetSprite("Bb_IconB", ManaReso.LoadSprite("金币", Folder.UI));

            ManaReso.SetActive("Bb_IconB", true);

            ManaCenter.Coin += Coin;
        }
        else
        {
            throw new Exception();
        }
        
    }

    /// <summary>
    /// Follows the same priority as Get so the cell previews the reward Get would grant; a flower
    /// preview leaves Lab1 unchanged.
    /// </summary>
    public void SetUI()
    {
        if (FlowerList.Valid())
        {
            for (int i = 0; i < FlowerList.Count; i++)
            {
                FlowerInfo info = ManaGarden.FlowerInfoDic[FlowerList[i]];

                if (!info.Unlock)
                {
                    Icon.sprite = info.Icon;

                    Icon.Resize(true, 0.2f, 0.2f);

                    return;
                }
            }
        }

        if (Diamond > 0)
        {
            Icon.sprite = ManaReso.LoadSprite("钻石", Folder.UI);

            Icon.Resize(false, OriginSize);

            Lab1.text = Diamond.ToString();

        }
        else if (Coin > 0)
        {
            Icon.sprite = ManaReso.LoadSprite("金币", Folder.UI);

            Icon.Resize(false, OriginSize);

            Lab1.text = Coin.ToString();

        }
    }
}

public class ManaSign : Regist
{
    public static Dictionary<int, Sign> SignDic = new Dictionary<int, Sign>();

    public static int SignIndex;

    public static int SignRound;

    public static DateTime SignTime;

    /// <summary>
    /// SignIndex is read before Sign.Get increments it, so the cell claimed is the current one;
    /// ManaCenter.SignAmt counts all claims.
    /// </summary>
    public static void Get()
    {
        SignDic[SignIndex].Get();

        ManaCenter.SignAmt++;
    }

    /// <summary>
    /// Refreshes cells from reloaded player data: every mark is cleared, then cells below the index
    /// are marked, so SignIndex 4 marks cells 1 to 3.
    /// </summary>
    public static void Reload()
    {
        SignTime = DateTime.Parse(ManaData.GetPlayerString("SignTime"));

        SignIndex = ManaData.GetPlayerInt("SignIndex");

        SignRound = ManaData.GetPlayerInt("SignRound");

        foreach (KeyValuePair<int, Sign> item in SignDic)
        {
            item.Value.SetUI();

            item.Value.Mark.SetActive(false);
        }

        for (int i = 1; i < SignIndex; i++)
        {
            SignDic[i].Mark.SetActive(true);
        }
    }

    /// <summary>
    /// Must run only once, since SignDic.Add throws on a key already present; DateTime.Parse throws
    /// if the stored SignTime does not parse.
    /// </summary>
    public override void RegistValueB()
    {
        SignTime = DateTime.Parse(ManaData.GetPlayerString("SignTime"));

        SignIndex = ManaData.GetPlayerInt("SignIndex");

        SignRound = ManaData.GetPlayerInt("SignRound");

        Transform grid = ManaReso.Get("Bb_Grid", true);

        List<XmlAttributeCollection> configs = ManaData.GetSignConfig();

        for (int i = 0; i < configs.Count; i++)
        {
            Transform tra = ManaReso.Get("SignItem", Folder.UI, false, grid, false, ObjType.SignItem);

            // Keys are i + 1 so they line up with SignIndex, which starts at 1.
            SignDic.Add(i + 1, new Sign(i + 1, tra, configs[i]));
        }

        for (int i = 1; i < SignIndex; i++)
        {
            SignDic[i].Mark.SetActive(true);
        }
    }
}
