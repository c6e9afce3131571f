// The mini game: enter and countdown, mode A's operations, the gold and diamond drops, the award and the quit.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MiniGameTests
{
    public MiniGameTests() { Game.Reset(); }

    static Button Btn(string name) => ManaReso.Get<Button>(name);

    /// <summary>A player past tutorial A (with the saved MiniGameIndex) taps C_MiniGame; the seed fixes the draws from there.</summary>
    static void Enter(int seed, int miniGameIndex = 0)
    {
        // The save is changed before the start reads it: tutorial A is done, and MiniGameIndex is
        // set to the value given.
        Game.StartGame(save =>
        {
            save["TutorialA"].Attributes[0].Value = "0";
            save["MiniGameIndex"].Attributes[0].Value = miniGameIndex.ToString();
        });
        // Seeding after the start makes every draw from the entry on repeat the same way in each
        // run, whatever the start itself drew.
        UnityEngine.Random.InitState(seed);
        Btn("C_MiniGame").onClick.Invoke();
    }

    static void Begin(int seed, int miniGameIndex = 0)
    {
        Enter(seed, miniGameIndex);
        Btn("D_Begin").onClick.Invoke();
        // 151 frames cover the "3, 2, 1, Go!" countdown, so the game is running when Begin
        // returns.
        Game.Frames(151);
        Assert.True(ManaMiniGame.Game);
    }

    [Fact]
    public void EnterPutsNineFlowersWithThePrizeOnTheMiniSlotsAndBeginCountsDown()
    {
        Enter(1);

        Assert.True(ManaMiniGame.GameA);
        Assert.False(Award.FlowerLock);
        Assert.Equal(10, Award.FlowerID);
        // Placement is random, so the slot names are sorted before they are compared. Together
        // they fill SlotMini1 to SlotMini9.
        Assert.Equal(Enumerable.Range(1, 9).Select(i => "SlotMini" + i), ManaMiniGame.IdleList.Select(f => f.transform.parent.name).OrderBy(n => n));
        Assert.Single(ManaMiniGame.IdleList, f => f.ID == 10);
        // Exactly one of the nine flowers is prize flower 10, and each of the others is an
        // unlocked flower.
        Assert.All(ManaMiniGame.IdleList.Where(f => f.ID != 10), f => Assert.True(f.FlowerInfo.Unlock));

        Btn("D_Begin").onClick.Invoke();
        Assert.False(ManaReso.Get("D_Begin").gameObject.activeSelf);
        Assert.True(ManaReso.Get("D_Rip1").gameObject.activeSelf);
        var shown = new List<string>();
        // Each label change is recorded once. SkipWhile below drops any text shown before the "3".
        for (int i = 0; i < 200; i++)
        {
            Game.Frames(1);
            string text = ManaReso.Get<Text>("D_PrepareLab").text;
            if (shown.LastOrDefault() != text) shown.Add(text);
        }
        Assert.Equal(new[] { "3", "2", "1", "Go!" }, shown.SkipWhile(t => t != "3"));
        Assert.True(ManaMiniGame.Game);
        Assert.False(ManaMiniGame.Prepare);
        // Beginning a game moves the saved index from 0 to 1.
        Assert.Equal(1, ManaMiniGame.MiniGameIndex);
        Assert.Equal("Playing", ManaReso.Get<Text>("D_StatusLab").text);
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void ARightAnswerScoresFifteenAndAWrongOneShakesTheFlowerAndCostsASecond()
    {
        Begin(2);
        // Eighty frames give the first flower an operation to ask for.
        Game.Frames(80);
        Flower flower = ManaMiniGame.OpList[0];
        OpType right = flower.OpType;
        var buttons = new Dictionary<OpType, string> { { OpType.Rip, "D_Rip2" }, { OpType.Water, "D_Water2" }, { OpType.Fertilize, "D_Fertilize2" } };
        // The wrong button is the first one whose operation differs from the one asked.
        string wrong = buttons.First(b => b.Key != right).Value;

        Vector3 origin = flower.OperateIcon.transform.localPosition;
        Btn(wrong).onClick.Invoke();
        Assert.True(ManaMiniGame.Panalty);
        Assert.Equal("Oops! Wrong move", ManaReso.Get<Text>("D_StatusLab").text);
        bool shaken = false;
        // The shake may come and go within the frames, so any moved frame counts.
        for (int i = 0; i < 10; i++) { Game.Frames(1); shaken |= flower.OperateIcon.transform.localPosition != origin; }
        Assert.True(shaken);
        // During the penalty even the right button does nothing: the score stays 0 and the flower
        // keeps its place.
        Btn(buttons[right]).onClick.Invoke();
        Assert.Equal(0, ManaMiniGame.Score);
        Assert.Same(flower, ManaMiniGame.OpList[0]);

        // Fifty-one frames after the wrong press the penalty is over.
        Game.Frames(41);
        Assert.False(ManaMiniGame.Panalty);
        Btn(buttons[right]).onClick.Invoke();
        Assert.Equal(15, ManaMiniGame.Score);
        Assert.Equal("Score: 15", ManaReso.Get<Text>("D_ScoreLab").text);
        // A right answer clears the flower's operation and moves it from OpList back to IdleList.
        Assert.Equal(OpType.Null, flower.OpType);
        Assert.DoesNotContain(flower, ManaMiniGame.OpList);
        Assert.Contains(flower, ManaMiniGame.IdleList);
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void ClickedDropsPayIntoTheAwardGivenAfterFortyFiveSeconds()
    {
        // With a saved index of 7, this game drops a diamond and the index goes back to 0.
        Begin(3, miniGameIndex: 7);
        Assert.True(ManaMiniGame.DropDiamond);
        Assert.Equal(0, ManaMiniGame.MiniGameIndex);
        double coin = ManaCenter.Coin, diamond = ManaCenter.Diamond;
        float plus = ManaCenter.SkillPlus;     // the award's flower, if it comes, adds to it after the coins are counted
        int golds = 0, diamonds = 0, bonusCoin = 0, bonusDiamond = 0;
        double games = ManaCenter.MiniGameAmt;
        while (ManaMiniGame.Game)
        {
            // The drops are copied first, because a click can take a drop out of DropList while
            // the loop still runs.
            foreach (Drop drop in ManaMiniGame.DropList.ToList())
            {
                if (drop is DropGold) golds++; else diamonds++;
                Game.Click(drop.gameObject);
            }
            // The bonuses are read every frame, because the award resets them to 0 when the game
            // ends.
            bonusCoin = Award.BonusCoin;
            bonusDiamond = Award.BonusDiamond;
            Game.Frames(1);
        }
        Assert.Equal(45f, ManaMiniGame.GameTimer, 1);
        Assert.InRange(golds, 7, 14);
        int level = Mathf.Max(ManaCenter.Level, 1);
        // Each gold pays level × 3 + 10, taking the level as at least 1. At level 1 that is 13, so
        // 10 golds give 130.
        Assert.Equal(golds * (level * 3 + 10), bonusCoin);
        Assert.Equal(1, diamonds);
        Assert.InRange(bonusDiamond, 1, 5);

        Award award = ManaMiniGame.Award;
        // No operation was answered, so the score of 0 earns rate 0.
        Assert.Equal(0, award.Rate);
        // At level 1 the base is (int)(0.5 + 20) = 20. With plus 0 and 130 bonus coins that gives
        // (int)(20 × 1 + 130) = 150.
        Assert.Equal((int)((int)(0.5f + level * 20) * (1f + plus) + bonusCoin), award.Coin);
        Assert.InRange(award.Diamond, bonusDiamond, bonusDiamond + 3);
        Assert.Equal(coin + award.Coin, ManaCenter.Coin);
        Assert.Equal(diamond + award.Diamond, ManaCenter.Diamond);
        Assert.Equal(games + 1, ManaCenter.MiniGameAmt);
        // Ending the game sets a cool-down of 180 to 300 s.
        Assert.InRange(ManaCenter.MiniTimer, 180, 300);
        Assert.Equal(0, Award.BonusCoin);

        // Once the award panel is fully shown, the first star is at full size and the coin label
        // shows the award.
        Game.Until(() => ManaReso.Get<CanvasGroup>("Da_GetAward").alpha == 1);
        Assert.Equal(Vector3.one, ManaReso.Get("Da_Star1").localScale);
        Assert.Equal(award.Coin.ToString(), ManaReso.Get<Text>("Da_CoinLab").text);
        Btn("Da_GetAward").onClick.Invoke();
        Game.Frames(50);
        Assert.Equal(0, ManaReso.Get<CanvasGroup>("D_MiniGame").alpha);
        // Collecting the award posts Award.Info as the latest info line, and that text holds the
        // coins.
        Assert.Equal(Award.Info, ManaInfo.TextList.Last().Text.text);
        Assert.Contains("<(金币)>" + award.Coin, Award.Info);
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void TheCoolDownEndsAfterItsSeconds()
    {
        Game.StartGame(save =>
        {
            save["TutorialA"].Attributes[0].Value = "0";
            save["MiniTimer"].Attributes[0].Value = "60";
        });
        float left = ManaCenter.MiniTimer;

        // Engine.Run is first given one less than the seconds left, then two more. MiniLock should
        // turn true only across the end.
        Engine.Run(left - 1, 0.5f);
        Assert.False(ManaCenter.MiniLock);
        Engine.Run(2, 0.5f);
        Assert.True(ManaCenter.MiniLock);  // the cool-down is over: the stars stop, the mini game waits
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void TheStarsFollowTheStandardScores()
    {
        Enter(4);
        Award award = ManaMiniGame.Award;
        Assert.Equal(new List<float> { 0, 300, 600 }, award.Standard);
        // The rate counts the standards reached beyond the first: 299 gives 0, 300 gives 1, and
        // anything from 600, 2000 included, gives 2.
        foreach (var (score, rate) in new[] { (0, 0), (299, 0), (300, 1), (599, 1), (600, 2), (2000, 2) })
        {
            award.GetAward(score);
            Assert.Equal(rate, award.Rate);
        }
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void TheDiamondDropIsSureOnlyOnceTheIndexReachesItsDraw()
    {
        Begin(5, miniGameIndex: 3);
        // From a saved index of 3, beginning moves it to 4.
        Assert.Equal(4, ManaMiniGame.MiniGameIndex);
    }

    [Fact]
    public void QuitAsksFirstThenCancelGoesOnAndQuitEndsWithoutAward()
    {
        Begin(6);
        double coin = ManaCenter.Coin;
        Btn("D_Quit").onClick.Invoke();
        Assert.True(ManaMiniGame.Pause);
        // After 20 frames the pause shows the info panel with its quit button. The game timer then
        // stays frozen through 50 more frames.
        Game.Frames(20);
        Assert.Equal(1, ManaReso.Get<CanvasGroup>("Da_Info").alpha);
        Assert.True(ManaReso.Get("Da_Quit").gameObject.activeSelf);
        float timer = ManaMiniGame.GameTimer;
        Game.Frames(50);
        Assert.Equal(timer, ManaMiniGame.GameTimer);

        Btn("Da_Cancel").onClick.Invoke();
        Game.Frames(50);
        Assert.False(ManaMiniGame.Pause);
        // Fifty frames after Cancel, the timer has moved on by one.
        Assert.Equal(timer + 1, ManaMiniGame.GameTimer, 2);
        Assert.Equal(0, ManaReso.Get<CanvasGroup>("Da_Info").alpha);

        Btn("D_Quit").onClick.Invoke();
        // Confirming the quit ends the game at once without an award: the coins are unchanged, a
        // cool-down of 180 to 300 s starts, and both flower lists are emptied once the panel has
        // faded.
        Btn("Da_Quit").onClick.Invoke();
        Assert.False(ManaMiniGame.Game);
        Assert.False(ManaCenter.MiniLock);
        Assert.InRange(ManaCenter.MiniTimer, 180, 300);
        Game.Frames(50);
        Assert.Equal(0, ManaReso.Get<CanvasGroup>("D_MiniGame").alpha);
        Assert.Empty(ManaMiniGame.IdleList);
        Assert.Empty(ManaMiniGame.OpList);
        Assert.Equal(coin, ManaCenter.Coin);
        Assert.Empty(Game.Errors);
    }
}
