/*
 * Drives the achievement and daily sign-in panels through whole game sessions and checks the
 * rewards, progress bars and saved state they leave. Each test begins on a reset game, starts play
 * through Start on a save edited past tutorial A, then clicks buttons or changes coins and reads
 * ManaCenter, ManaAchieve and ManaSign. Restart quits and feeds the player XML written at the quit
 * into a fresh start, so the last checks of some tests cover what survives a save and load.
 */
using System;
using System.Xml;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class AchieveTests
{
    /// <summary>
    /// xUnit builds a new instance for each test, so every test begins on a reset game.
    /// </summary>
    public AchieveTests() { Game.Reset(); }

    /// <summary>Starts a player past tutorial A; the save can be edited further.</summary>
    static void Start(Action<XmlNode> save = null)
    {
        Game.StartGame(s =>
        {
            // Runs before the caller's edits, so a caller can still override this attribute.
            s["TutorialA"].Attributes[0].Value = "0";
            save?.Invoke(s);
        });
        Game.Frames(30);
    }

    /// <summary>The player quits; the next start is on the save the game wrote at the quit.</summary>
    static void Restart()
    {
        Application.Quit();
        // Read after Quit and before Reset, so the copy holds what the quit wrote and outlives the
        // reset.
        string saved = ManaData.PlayerNode.InnerXml;
        Game.Reset();
        Start(s => s.InnerXml = saved);
    }

    static void Claim(int id) => Game.Click(ManaAchieve.AchieveDic[id].Button.gameObject);
    /// <summary>
    /// A panel counts as open only when its CanvasGroup is fully opaque and its object active, so a
    /// panel still fading reads as closed.
    /// </summary>
    static bool Open(string panel) => ManaReso.Get<CanvasGroup>(panel).alpha == 1 && ManaReso.Get(panel).gameObject.activeSelf;

    [Fact]
    public void ACounterFillsItsItemAndAClaimPaysThenBringsTheNextOfTheChainOrMarksItDone()
    {
        Start();
        var outline = ManaReso.Get<Outline>("C_Achieve");
        Assert.Equal(12, ManaReso.Get("M_Grid").childCount);
        Assert.Equal(0.9f, ManaAchieve.AchieveDic[9].Slider.value, 3);   // 9 flowers of 10
        Assert.False(outline.enabled);

        // 5000 coins reach the targets of items 3 and 5; item 3's is 1000, as the next test shows.
        ManaCenter.Coin += 5000;   // CurrentCoin and TotalCoin move
        Assert.True(ManaAchieve.AchieveDic[3].Button.interactable);
        Assert.True(ManaAchieve.AchieveDic[5].Button.interactable);
        float alpha = outline.effectColor.a;
        Game.Frames(10);
        Assert.True(outline.enabled);
        Assert.NotEqual(alpha, outline.effectColor.a);   // pulses while something can be claimed

        // Each claim here pays 5 diamonds, 10 in all; item 6 follows 5 at 5000 of 50000, 0.1, and
        // item 4 follows 3 at 5000 of 10000, 0.5.
        Claim(3);
        Claim(5);
        Assert.Equal(10, ManaCenter.Diamond);
        Assert.Null(ManaAchieve.AchieveDic[3].AchieveItem);
        Achieve next = ManaAchieve.AchieveDic[6];
        Assert.Same(ManaReso.Get("M_Grid"), next.AchieveItem.parent);
        Assert.Equal(2, next.AchieveItem.GetSiblingIndex());
        Assert.Equal(0.1f, next.Slider.value, 3);
        Assert.Equal(0.5f, ManaAchieve.AchieveDic[4].Slider.value, 3);
        Assert.False(outline.enabled);

        ManaCenter.Coin += 45000;
        Assert.True(outline.enabled);
        // Item 6 ends its chain: it adds 1 to SkillCoinPerson instead of diamonds, and its item
        // stays, full and no longer clickable, so the grid keeps 12 children.
        Claim(6);
        Assert.Equal(1, ManaCenter.SkillCoinPerson);
        Assert.Equal(10, ManaCenter.Diamond);
        Assert.True(next.AchieveItem.gameObject.activeSelf);
        Assert.False(next.Button.interactable);
        Assert.Equal(1, next.Slider.value);
        Assert.Equal(12, ManaReso.Get("M_Grid").childCount);
    }

    [Fact]
    public void AClaimBeforeTheTargetIsRefusedAndTheChainGoesOnFromTheSave()
    {
        Start();
        ManaCenter.Coin += 999;
        // 999 coins fall one short of item 3's target of 1000, so the click pays nothing and item
        // 4 is not shown yet.
        Claim(3);
        Assert.Equal(0, ManaCenter.Diamond);
        Assert.True(ManaAchieve.AchieveDic[3].Lock);
        Assert.Null(ManaAchieve.AchieveDic[4].AchieveItem);

        ManaCenter.Coin += 1;
        Claim(3);
        Assert.Equal(5, ManaCenter.Diamond);
        // After the save and load, item 3 stays gone and item 4 shows 1000 of its 10000.
        Restart();
        Assert.Null(ManaAchieve.AchieveDic[3].AchieveItem);
        Assert.Equal(0.1f, ManaAchieve.AchieveDic[4].Slider.value, 3);
        Assert.Equal(12, ManaReso.Get("M_Grid").childCount);
    }

    [Fact]
    public void SignInOpensOnANewDayAndGetGivesTheDaysReward()
    {
        Start(s => { s["QuitFlag"].Attributes[0].Value = "1"; s["QuitTime"].Attributes[0].Value = DateTime.Now.ToString(); });
        Assert.True(Open("B_SignIn"));
        Assert.True(Open("Bb_SignIn"));
        Assert.Equal(21, ManaReso.Get("Bb_Grid").childCount);

        Game.Click("Bb_Get");
        // Day 1 pays 100 coins and moves SignIndex to day 2; one sign-in fills a third of item
        // 17's bar, so its target is 3.
        Assert.Equal(100, ManaCenter.Coin);
        Assert.Equal(2, ManaSign.SignIndex);
        Assert.Equal(ManaServer.Time, ManaSign.SignTime);
        Assert.Equal(1, ManaCenter.SignAmt);
        Assert.Equal(1 / 3f, ManaAchieve.AchieveDic[17].Slider.value, 3);
        Assert.True(ManaSign.SignDic[1].Mark.gameObject.activeSelf);

        Game.Click("Bb_Confirm");
        Game.Frames(30);
        Assert.False(Open("B_SignIn"));
        Assert.False(Open("Bb_SignIn"));
    }

    [Fact]
    public void AfterDay21TheSignInWrapsToDay1OfTheNextRound()
    {
        Start(s => { s["QuitFlag"].Attributes[0].Value = "1"; s["QuitTime"].Attributes[0].Value = DateTime.Now.ToString(); s["SignIndex"].Attributes[0].Value = "21"; });
        Game.Click("Bb_Get");
        Assert.True(ManaGarden.FlowerInfoDic[11].Unlock);   // the first locked flower of day 21
        Assert.False(ManaGarden.FlowerInfoDic[12].Unlock);
        Assert.Equal(0, ManaCenter.Diamond);
        Assert.Equal(1, ManaSign.SignIndex);
        Assert.Equal(2, ManaSign.SignRound);

        Game.Click("Bb_Confirm");
        Game.Frames(30);
        Assert.False(ManaSign.SignDic[21].Mark.gameObject.activeSelf);
        Assert.Equal("200", ManaSign.SignDic[1].Lab1.text);   // 100 coins x RoundBuff 1 x SignRound 2
    }

    [Fact]
    public void TheSameDayDoesNotOpenTheSignInAgain()
    {
        Start(s => { s["QuitFlag"].Attributes[0].Value = "1"; s["QuitTime"].Attributes[0].Value = DateTime.Now.ToString(); });
        Game.Click("Bb_Get");
        Game.Click("Bb_Confirm");
        Restart();
        Assert.Equal(2, ManaSign.SignIndex);
        Assert.False(Open("B_SignIn"));
        Assert.False(Open("Bb_SignIn"));
    }
}
