/*
 * Reads a reward configuration from an XML attribute collection and, at the end of a round, turns
 * a score into a star rating, coins, a possible diamond drop and a possible flower unlock. The
 * constructor also writes static timing and formula values into other classes, and it must run
 * before GetAward because the thresholds, odds and formulas come from it. GetAward credits
 * ManaCenter at once, fills the result panel labels, builds the Info summary and clears the
 * one-round bonuses. After a delay it calls InitializeAnim, which resets the panel and chains
 * one-time tween callbacks so the stars, score, coin and diamond groups, flower group and claim
 * button appear in turn.
 */
using System.Collections.Generic;
using System.Xml;
using System.Text;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;

public class Award
{
    /// <summary>
    /// Extra coins added to the next award only; GetAward resets it to 0 after use.
    /// </summary>
    public static int BonusCoin = 0;
    /// <summary>
    /// Extra diamonds for the next award only; when positive, diamonds are paid even if the random
    /// roll fails, and GetAward resets it to 0.
    /// </summary>
    public static int BonusDiamond = 0;
    /// <summary>
    /// 其他信息
    /// </summary>
    public static string Info;
    /// <summary>
    /// Chance of unlocking a flower for each rating, indexed by Rate (0 to 2).
    /// </summary>
    public List<float> Odds = new List<float>();
    /// <summary>
    /// Score thresholds per rating; GetAward compares only against Standard[1] and Standard[2].
    /// </summary>
    public List<float> Standard = new List<float>();
    /// <summary>
    /// Star rating minus one: 0, 1 or 2.
    /// </summary>
    public int Rate;
    public int Coin;
    public int Score;
    public int Diamond;
    public bool FlowerFlag;
    public bool DiamondFlag;
    /// <summary>
    /// Flower that a successful roll unlocks, outside the tutorial.
    /// </summary>
    public static int FlowerID;
    /// <summary>
    /// When true and not in the tutorial, GetAward skips the flower section and leaves FlowerFlag
    /// false.
    /// </summary>
    public static bool FlowerLock;
    public int DiamondMin;
    public int DiamondMax;
    public string CoinFml;
    public string FlowerFml;
    public string DiamondFml;




    /// <summary>
    /// Attributes are read by position, not by name, so the XML must keep this order; attribute[0]
    /// is not read. A malformed number throws on Parse, and the comma lists need at least two or
    /// three entries.
    /// </summary>
    public Award(XmlAttributeCollection attribute)
    {
        Flower.CoinFml = attribute[8].Value; // 播种金币公式
        DropGold.CoinFml = attribute[7].Value; // 掉落金币公式
        Star.CD = float.Parse(attribute[9].Value); // 星星CD
        Star.Time = float.Parse(attribute[11].Value); // 星星停留时间
        string[] temp = attribute[10].Value.Split(',');
        ManaGarden.MinStarTime = float.Parse(temp[0]); // 富怒值达到最大后，星星刷新时间最小
        ManaGarden.MaxStarTime = float.Parse(temp[1]); // 富怒值达到最大后，星星刷新时间最大
        // Picks a random start between the two bounds, e.g. 10 and 20 with a roll of 0.5 give 15.
        ManaGarden.StarTimer = Mathf.Lerp(ManaGarden.MinStarTime, ManaGarden.MaxStarTime, UnityEngine.Random.Range(0f, 1f));

        CoinFml = attribute[1].Value; // 金币公式
        FlowerFml = attribute[4].Value; // 花朵公式
        DiamondFml = attribute[3].Value; // 钻石公式
        temp = attribute[2].Value.Split(',');
        DiamondMin = int.Parse(temp[0]); // 钻石最小值
        DiamondMax = int.Parse(temp[1]); // 钻石最大值
        temp = attribute[5].Value.Split(',');
        Odds = new List<float>()
        {
            float.Parse(temp[0]), // 低等级获得高级花朵概率
            float.Parse(temp[1]), // 中等级获得高级花朵概率
            float.Parse(temp[2]), // 高等级获得高级花朵概率
        };
        temp = attribute[6].Value.Split(',');
        Standard = new List<float>()
        {
            float.Parse(temp[0]), // 低级分数
            float.Parse(temp[1]), // 中级分数
            float.Parse(temp[2]) // 高级分数
        };

    }

    public void GetAward(int score)
    {
        // Raises the score to at least 1, so 0 or a negative value becomes 1.
        Score = (int)Mathf.Clamp(score, 1, Mathf.Infinity);

        // The comparisons are strict: with thresholds 10,20,30 a score of 15 gives Rate 1, and 20
        // already gives Rate 2.
        if (Score < Standard[1]) // 一星
        {
            Rate = 0;
        }
        else if (Score < Standard[2]) // 二星
        {
            Rate = 1;
        }
        else // 三星
        {
            Rate = 2;
        }

        FlowerFlag = false;
        DiamondFlag = false;

        StringBuilder stringBuilder = new StringBuilder();

        // Evaluates the coin formula with s as the score and l as the level, clamped to 1..9999.
        Coin = (int)Auxiliary.FmlParse(CoinFml, "s", Score.ToString(), "l", Mathf.Clamp(ManaCenter.Level, 1, 9999).ToString());
        // E.g. 100 coins with SkillPlus 0.2 and BonusCoin 5 give 125; the cast truncates.
        Coin = (int)(Coin * (1f + ManaCenter.SkillPlus) + BonusCoin);
        Coin = (int)Mathf.Clamp(Coin, 1, Mathf.Infinity);


        ManaReso.Get<Text>("Da_CoinLab").text = Coin.ToString();
        ManaReso.Get<Text>("Da_CoinLab").Resize();
        // The fitter resizes the group to the new text and is turned off again in the delayed
        // callback below.
        ManaReso.Get<ContentSizeFitter>("Da_CoinGroup").enabled = true;
        ManaReso.SetActive("Da_CoinLab");
        // Coins are credited here, before any animation plays.
        ManaCenter.Coin += Coin;

        stringBuilder.AppendFormat("{0}{1}{2}    ", Language.GetStr("UI", "J_Info0"), "<(金币)>", Coin);


        // Diamond chance from the level (clamped to 1..1000), compared with a 0..1 roll, so a
        // value of 1 or more always succeeds.
        float odds_diamond = (float)Auxiliary.FmlParse(DiamondFml, "l", Mathf.Clamp(ManaCenter.Level, 1, 1000).ToString());
        if (UnityEngine.Random.Range(0f, 1f) <= odds_diamond)
        {
            DiamondFlag = true;
            // E.g. a range of 1 to 5 with a roll of 0.5 gives 3, plus BonusDiamond; the cast
            // truncates.
            Diamond = (int)(Mathf.Lerp(DiamondMin, DiamondMax, UnityEngine.Random.Range(0f, 1f)) + BonusDiamond);
            ManaReso.Get<Text>("Da_DiamondLab").text = Diamond.ToString();
            ManaReso.Get<Text>("Da_DiamondLab").Resize();
            ManaReso.Get<ContentSizeFitter>("Da_DiamondGroup").enabled = true;
            ManaReso.SetActive("Da_DiamondLab");
            ManaCenter.Diamond += Diamond;
            ManaReso.SetActive("Da_Diamond");
            stringBuilder.AppendFormat("{0}{1}{2}    ", Language.GetStr("UI", "J_Info0"), "<(钻石)>", Diamond);
        }
        else if (BonusDiamond > 0)
        {
            // The roll failed, so a positive bonus is paid on its own, with no random amount.
            DiamondFlag = true;
            Diamond = BonusDiamond;
            ManaReso.Get<Text>("Da_DiamondLab").text = Diamond.ToString();
            ManaReso.Get<Text>("Da_DiamondLab").Resize();
            ManaReso.Get<ContentSizeFitter>("Da_DiamondGroup").enabled = true;
            ManaReso.SetActive("Da_DiamondLab");
            ManaCenter.Diamond += Diamond;
            ManaReso.SetActive("Da_Diamond");
            stringBuilder.AppendFormat("{0}{1}{2}    ", Language.GetStr("UI", "J_Info0"), "<(钻石)>", Diamond);
        }

        // In the tutorial, flower 1 is shown whatever FlowerLock is, and its Unlock flag is not
        // set.
        if (ManaTutorial.TutorialA)
        {
            FlowerFlag = true;
            FlowerInfo flowerInfo = ManaGarden.FlowerInfoDic[1];
            ManaReso.SetActive("Da_FlowerIcon");
            ManaReso.Get<Image>("Da_FlowerIcon").sprite = flowerInfo.Icon;
            ManaReso.Get<Image>("Da_FlowerIcon").Resize(true, 0.2f, 0.2f);
            ManaReso.SetText("Da_FlowerLab", flowerInfo.Name);

            stringBuilder.AppendFormat("{0}{1}{2}", Language.GetStr("UI", "J_Info0"), "<(花朵)>", flowerInfo.Name);
        }
        else
        {
            if (!FlowerLock)
            {
                FlowerFlag = true;

                // The rating picks the odds, so a higher rating can use a different chance.
                if (UnityEngine.Random.Range(0f, 1f) <= Odds[Rate]) // 解锁花朵
                {
                    FlowerInfo flowerInfo = ManaGarden.FlowerInfoDic[FlowerID];
                    // Sets Unlock on the entry fetched for FlowerID.
                    flowerInfo.Unlock = true;

                    ManaReso.SetActive("Da_Flower");
                    ManaReso.Get<Image>("Da_FlowerIcon").sprite = flowerInfo.Icon;
                    ManaReso.Get<Image>("Da_FlowerIcon").Resize(true, 0.2f, 0.2f);
                    ManaReso.SetText("Da_FlowerLab", flowerInfo.Name);

                    stringBuilder.AppendFormat("{0}{1}{2}", Language.GetStr("UI", "J_Info0"), "<(花朵)>", flowerInfo.Name);
                }
                else // 未解锁花朵
                {
                    // On a failed roll FlowerFlag stays true, so the flower group still appears,
                    // with a prompt to score higher instead of a flower name.
                    ManaReso.SetActive("Da_Flower", false);
                    ManaReso.SetText("Da_FlowerLab", Language.GetStr("UI", "Da_HigherScore"));
                }
            }
        }
        // Bonuses are cleared here so each one applies to a single award.
        Info = stringBuilder.ToString();
        BonusCoin = 0;
        BonusDiamond = 0;
        ManaReso.SetActive("Da_Info");

        // After the delay, marks both labels for re-layout and turns off the fitters so the later
        // scale and number tweens do not resize the groups, then starts the animation.
        Auxiliary.Instance.DelayCall(() =>
        {
            ManaReso.Get<Text>("Da_CoinLab").SetLayoutDirty();
            ManaReso.Get<Text>("Da_DiamondLab").SetLayoutDirty();
            ManaReso.Get<ContentSizeFitter>("Da_CoinGroup").enabled = false;
            ManaReso.Get<ContentSizeFitter>("Da_DiamondGroup").enabled = false;
            InitializeAnim();
        }, 2);
    }

    /// <summary>
    /// Hides the panel parts and resets the counters to 0, then wires the chain: info fade, then
    /// stars one by one, score title, score count, coin and diamond groups, their counts, then the
    /// flower group and claim button.
    /// </summary>
    public void InitializeAnim()
    {
        ManaReso.Get("Da_Info").TweenForCG();
        ManaReso.SetText("Da_Tit", Language.GetStr("UI", "Da_Tit1"));
        ManaReso.SetText("Da_CoinLab", "0");
        ManaReso.SetText("Da_DiamondLab", "0");
        ManaReso.SetActive("Da_Lab", false);
        ManaReso.SetActive("Da_Quit", false);
        ManaReso.SetActive("Da_Cancel", false);
        ManaReso.SetActive("Da_CoinLab", false);
        ManaReso.SetActive("Da_ScoreTit", false);
        ManaReso.SetActive("Da_ScoreLab", false);
        ManaReso.SetActive("Da_GetAward", false);
        ManaReso.SetActive("Da_DiamondLab", false);
        ManaReso.SetActive("Da_VGroup", true);
        ManaReso.SetActive("Da_HGroup1", false);
        ManaReso.SetActive("Da_FlowerGroup", false);
        ManaReso.SetActive("Da_DiamondGroup", false);

        if (FlowerFlag)
        {
            ManaReso.SetActive("Da_FlowerGroup");
        }

        if (DiamondFlag)
        {
            ManaReso.SetActive("Da_DiamondGroup");
        }

        // After one delay step, turns off the vertical layout and hides the groups so they can
        // scale in from their laid-out spots; the claim button turns the layout back on.
        Auxiliary.Instance.DelayCall(() =>
        {
            ManaReso.Get<VerticalLayoutGroup>("Da_VGroup").enabled = false;
            ManaReso.SetActive("Da_CoinGroup", false);
            ManaReso.SetActive("Da_FlowerGroup", false);
            ManaReso.SetActive("Da_DiamondGroup", false);
        }, 1);

        // Count durations grow with the amount and cap at 1.5: 6 coins give 0.4 of the range, i.e.
        // 0.6; a score of 25 gives 0.75; 15 or more coins take 1.5.
        float delay = Mathf.Lerp(0, 1.5f, Mathf.Clamp01(Coin / 15f));
        float delay1 = Mathf.Lerp(0, 1.5f, Mathf.Clamp01(Score / 50f));
        float delay2 = Mathf.Lerp(0, 1.5f, Mathf.Clamp01(Diamond / 15f));
        // Coin and diamond counts share the longer time so they finish together.
        float time = Mathf.Max(delay, delay2);
        ManaReso.Get("Da_CoinLab").CreateTweenNumber(0, Coin, time);
        ManaReso.Get("Da_ScoreLab").CreateTweenNumber(0, Score, delay1);
        ManaReso.Get("Da_DiamondLab").CreateTweenNumber(0, Diamond, time);


        TweenRoot tr;
        // The flower group scales in once the coin count finishes.
        if (FlowerFlag)
        {
            tr = ManaReso.Get("Da_CoinLab").GetTweenNumber();
            tr.AddEventOnetime(EventType.ForwardFinish, () => { ManaReso.Get("Da_FlowerGroup").TweenReForScale(); });
        }

        // The claim button fades in after the flower group or, with no flower, after the coin
        // count.
        if (FlowerFlag)
        {
            tr = ManaReso.Get("Da_FlowerGroup").GetTweenScale();
            tr.AddEventOnetime(EventType.ForwardFinish, () =>
            {
                ManaReso.Get("Da_GetAward").TweenReForCG();
            });
        }
        else
        {
            tr = ManaReso.Get("Da_CoinLab").GetTweenNumber();
            tr.AddEventOnetime(EventType.ForwardFinish, () =>
            {
                ManaReso.Get("Da_GetAward").TweenReForCG();
            }
            );
        }
        // In the tutorial, the claim button is highlighted with the two arrows once it has faded
        // in.
        if (ManaTutorial.TutorialA)
        {
            tr = ManaReso.Get("Da_GetAward").GetTweenCG();
            tr.AddEventOnetime(EventType.ForwardFinish, () =>
            {
                Tutorial.HightScreen(ManaReso.Get("Da_Arrow0"), ManaReso.Get("Da_Arrow1"), ManaReso.Get("Da_GetAward"));
            });
        }

        ManaReso.AddButtonEventOnetime("Da_GetAward", () =>
        {
            ManaReso.Get("Da_VGroup").GetComponent<VerticalLayoutGroup>().enabled = true;
        });

        // The star matching the rating is the last one to scale in, so its finish starts the score
        // title.
        if (Rate == 0) { tr = ManaReso.Get("Da_Star1").GetTweenScale(); }
        else if (Rate == 1) { tr = ManaReso.Get("Da_Star2").GetTweenScale(); }
        else if (Rate == 2) { tr = ManaReso.Get("Da_Star3").GetTweenScale(); }

        tr.AddEventOnetime(EventType.ForwardFinish, () =>
        {
            ManaReso.Get("Da_ScoreTit").TweenReForFont();
        });

        tr = ManaReso.Get("Da_ScoreTit").GetTweenFont();
        tr.InOrigin = true;
        tr.AddEventOnetime(EventType.ForwardFinish, () =>
        {
            ManaReso.Get("Da_ScoreLab").TweenReForNumber();
        });

        tr = ManaReso.Get("Da_Star3").GetTweenScale();
        tr.InOrigin = true;
        tr = ManaReso.Get("Da_Star2").GetTweenScale();
        tr.InOrigin = true;
        tr = ManaReso.Get("Da_Star1").GetTweenScale();
        tr.InOrigin = true;

        // The info panel's fade is the start of the whole chain: it scales in the first star and
        // shows HGroup1.
        tr = ManaReso.Get("Da_Info").GetTweenCG();
        tr.AddEventOnetime(EventType.ForwardFinish, () =>
        {
            ManaReso.Get("Da_Star1").TweenReForScale();
            ManaReso.SetActive("Da_HGroup1");
        });

        // 星星表现
        if (Rate == 0) // 1星
        {
            ManaReso.SetActive("Da_Star2", false);
            ManaReso.SetActive("Da_Star3", false);
        }
        else if (Rate == 1) // 2星
        {
            ManaReso.SetActive("Da_Star2", true);
            ManaReso.SetActive("Da_Star3", false);

            // Star 1 finishing scales in star 2.
            tr = ManaReso.Get("Da_Star1").GetTweenScale();
            tr.AddEventOnetime(EventType.ForwardFinish, () =>
            {
                ManaReso.Get("Da_Star2").TweenReForScale();
            });
        }
        else if (Rate == 2) // 3星
        {
            ManaReso.SetActive("Da_Star2", true);
            ManaReso.SetActive("Da_Star3", true);

            // Stars scale in one after another: 1, then 2, then 3.
            tr = ManaReso.Get("Da_Star1").GetTweenScale();
            tr.AddEventOnetime(EventType.ForwardFinish, () =>
            {
                ManaReso.Get("Da_Star2").TweenReForScale();
            });
            tr = ManaReso.Get("Da_Star2").GetTweenScale();
            tr.AddEventOnetime(EventType.ForwardFinish, () =>
            {
                ManaReso.Get("Da_Star3").TweenReForScale();
            });
        }

        // Once the score has counted up, the coin group scales in, and so does the diamond group
        // if diamonds were won.
        tr = ManaReso.Get("Da_ScoreLab").GetTweenNumber();
        tr.AddEventOnetime(EventType.ForwardFinish, () =>
        {
            ManaReso.Get("Da_CoinGroup").TweenReForScale();
            if (DiamondFlag)
            {
                ManaReso.Get("Da_DiamondGroup").TweenReForScale();
            }
        });

        // Each group's count starts only after the group has finished scaling in.
        tr = ManaReso.Get("Da_CoinGroup").GetTweenScale();
        tr.AddEventOnetime(EventType.ForwardFinish, () =>
        {
            ManaReso.Get("Da_CoinLab").TweenReForNumber();
        });

        if (DiamondFlag)
        {
            tr = ManaReso.Get("Da_DiamondGroup").GetTweenScale();
            tr.AddEventOnetime(EventType.ForwardFinish, () =>
            {
                ManaReso.Get("Da_DiamondLab").TweenReForNumber();
            });
        }
    }
}
