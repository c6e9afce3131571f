/*
 * Tests coin income, offline income, payments and the shop items on the shipped data. Each test
 * edits the save XML through Set, Item, Garden, Use and Quit before StartGame loads it. It then
 * reads coins, skill states and labels. Quit makes the start look like a return after an earlier
 * exit. Seconds runs timed skills at one second per frame.
 */
using System;
using System.Xml;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Income, offline income, payments and the shop items, on the shipped data. A player past tutorial A has the 9 first
// flowers (+90% coin income); garden level n (Ability1) gives 0.5+0.25(n-1) visitors a second and n coins each.
public class ShopTests
{
    public ShopTests() { Game.Reset(); }

    static void Start(Action<XmlNode> edit)
    {
        // TutorialA is cleared first, so the test's edit can still change any value.
        Game.StartGame(save => { Set(save, "TutorialA", "0"); edit(save); });
    }

    static void Set(XmlNode save, string name, string value) => save[name].Attributes[0].Value = value;

    /// <summary>
    /// The XPath picks the Skill element whose ID matches, and its attributes are edited in place.
    /// </summary>
    static XmlAttributeCollection Item(XmlNode save, string id) => save.SelectSingleNode("SkillList/Skill[@ID='" + id + "']").Attributes;

    /// <summary>
    /// Level 2 means 0.5 + 0.25 = 0.75 visitors a second at 2 coins each.
    /// </summary>
    static void Garden(XmlNode save, int level)
    {
        Item(save, "Ability1")["ItemStatus"].Value = "Upgrade";
        Item(save, "Ability1")["Level"].Value = level.ToString();
    }

    /// <summary>
    /// The item starts already in use, with that many seconds left.
    /// </summary>
    static void Use(XmlNode save, string id, float seconds)
    {
        Item(save, id)["ItemStatus"].Value = "Use";
        Item(save, id)["UseTimer"].Value = seconds.ToString();
    }

    static void Quit(XmlNode save, int secondsAgo)
    {
        Set(save, "QuitFlag", "1");
        // QuitTime is local time, to the second, secondsAgo before now.
        Set(save, "QuitTime", DateTime.Now.AddSeconds(-secondsAgo).ToString("yyyy-MM-dd HH:mm:ss"));
    }

    static void Click(string item) => Game.Click(ManaCenter.SkillDic[item].ItemBtn.gameObject);

    static string Text(string name) => ManaReso.Get<Text>(name).text;

    static float Alpha(string name) => ManaReso.Get<CanvasGroup>(name).alpha;

    /// <summary>Runs frames of one second each (a fixed step of 1 s), for the skills' minutes.</summary>
    static void Seconds(int count)
    {
        // The finally block restores the step even when a frame throws, so the 1 s step never
        // carries into later frames or tests.
        Time.fixedDeltaTime = 1;
        try { for (int i = 0; i < count; i++) Engine.Frame(1); }
        finally { Time.fixedDeltaTime = 0.02f; }
    }

    [Fact]
    public void IncomeAddsTheVisitorsCoinsWithTheSkillBuffsEveryTenSeconds()
    {
        Start(save => { Set(save, "Coin", "12345"); Set(save, "Diamond", "1500000"); Garden(save, 2); Use(save, "Skill1", 30); });

        Game.Frames(1);
        Assert.Equal(12345, ManaCenter.Coin, 3);  // the login keeps the time to the next cycle
        Game.Until(() => ManaCenter.Coin > 12345);
        // 0.75 visitors a second, +50% by Sunshine, 2 coins each, for 10 s, +90%; 60 * 0.75 * 1.5 visitors a minute
        Assert.Equal(12345 + 42.75, ManaCenter.Coin, 3);
        // The labels cut 42.75 down to +42 and 12345 to 12.3K; 67.5 visitors a minute shows as 68.
        Assert.Equal("+42", Text("C_IncomeLab"));
        Assert.Equal("12.3K", Text("C_CoinLab"));
        Assert.Equal("12.3K", Text("F_CoinLab"));
        Assert.Equal("1.5M", Text("F_DiamondLab"));
        Assert.Equal("68", Text("F_PersonLab"));
        Assert.Equal("2", Text("F_CoinPersonLab"));

        // 9.8 s more does not reach the next cycle, but 0.4 s more crosses it, so cycles are 10 s
        // apart.
        Engine.Run(9.8f, 0.2f);
        Assert.Equal(12345 + 42.75, ManaCenter.Coin, 3);
        Engine.Run(0.4f, 0.2f);
        Assert.Equal(12345 + 2 * 42.75, ManaCenter.Coin, 3);

        // 121 s away, the clock held while the login answers: the offline cycles keep the rhythm, the next comes 8 to 9 s after the return
        Engine.Pause(true);
        // Editing the live save between pause and resume makes the return look 121 s after the
        // quit.
        Quit(ManaData.PlayerNode, 121);
        Engine.Pause(false);
        // A deltaTime of 0 lets the login finish with no game time passing, so no cycle adds coins
        // during the wait.
        Game.Until(() => !ManaCenter.LoginLock, deltaTime: 0);
        double coin = ManaCenter.Coin;
        Engine.Run(5, 0.2f);
        Assert.Equal(coin, ManaCenter.Coin, 3);
        Engine.Run(4, 0.2f);
        // Sunshine's 30 s ran out while away, so the cycle pays 0.75 * 10 * 2 * 1.9 = 28.5.
        Assert.Equal(coin + 28.5, ManaCenter.Coin, 3);
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void OfflineIncomeRunsTheSkillCyclesOfTheElapsedServerTime()
    {
        // The 25 s of Sunshine left covers only the cycles at 10 s and 20 s.
        Start(save => { Quit(save, 1005); Garden(save, 2); Use(save, "Skill1", 25); });

        // 100 cycles: 2 with Sunshine (22.5 * 1.9 coins), 98 after it (15 * 1.9 coins); offline_config gives c*0.5
        Assert.Equal("1439", Text("Ba_IconLab"));
        // 2 * 42.75 + 98 * 28.5 = 2878.5, halved to 1439.25; both the label and the coins show
        // 1439.
        Assert.Equal(1439, ManaCenter.Coin);
        Game.Frames(30);
        Assert.Equal(1, Alpha("B_SignIn"));
        Assert.Equal(1, Alpha("Ba_Notice"));
        // Sunshine ended and cooled down while away: it can be bought again, and stays so with its buff gone
        var sunshine = ManaCenter.SkillDic["Skill1"];
        Assert.Equal(SkillStatus.Buy, sunshine.ItemStatus);
        Assert.Equal("Buy\n<(金币)>50", sunshine.ItemBtnLab.text);
        Engine.Run(26, 0.5f);
        Assert.Equal(SkillStatus.Buy, sunshine.ItemStatus);
        Assert.Equal(0, ManaCenter.SkillPersonBuff);
        // 45 is 60 * 0.75, the visitors a minute with no Sunshine buff.
        Assert.Equal("45", Text("F_PersonLab"));
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void SkillsEndedAfterTheLastOfflineCycleCountForEachCycleAndComeBackCooling()
    {
        Start(save =>
        {
            Quit(save, 121);
            Garden(save, 2);
            // The 120.5 s left covers all 12 cycles up to the one at 120 s, but ends before 121 s,
            // as does the bar's use of Spring Breeze.
            Use(save, "Skill1", 120.5f);
            var breeze = Item(save, "Skill3");
            breeze["ItemStatus"].Value = "Upgrade";
            breeze["Level"].Value = "20";
            breeze["BarStatus"].Value = "Use";
            breeze["UseTimer"].Value = "120.5";
        });

        // 12 cycles (10 s to 120 s), each with Sunshine and Spring Breeze 20: 22.5 * (1.9 + 2.9) coins, halved
        Assert.Equal(648, ManaCenter.Coin);
        Game.Frames(1);
        // Both skills come back cooling, not in use, and SkillPlus drops to the flowers' 0.9.
        Assert.Equal(SkillStatus.Cool, ManaCenter.SkillDic["Skill1"].ItemStatus);
        Assert.Equal(SkillStatus.Cool, ((BigSkill)ManaCenter.SkillDic["Skill3"]).BarStatus);
        Assert.Equal(0.9f, ManaCenter.SkillPlus, 4);
    }

    [Fact]
    public void AReturnWithTheServerOutOfReachPaysNoOfflineIncomeAgain()
    {
        Start(save => { Quit(save, 1000); Garden(save, 2); });
        Assert.Equal(1425, ManaCenter.Coin);  // 100 cycles of 28.5 coins, halved

        Engine.Pause(true);
        // The server is made unreachable while paused, so the login that the return starts fails.
        ManaServer.Url = "http://127.0.0.1:9/index.php/home/user/";
        Engine.Pause(false);
        // No game time passes during the wait, and the coins show that the offline income was not
        // paid a second time.
        Game.Until(() => !ManaCenter.LoginLock, deltaTime: 0);
        Assert.Equal(1425, ManaCenter.Coin);
        Assert.Empty(Game.Errors);
    }

    /// <summary>
    /// Level 60 gives 0.5 + 0.25 * 59 = 15.25 visitors a second at 60 coins each, so 17385 a cycle
    /// with the 1.9. 2880 cycles halved come to over 25 million, so MaxCoin applies.
    /// </summary>
    [Theory]
    [InlineData(100, 2, "0")]           // two minutes or less away is no time away
    [InlineData(40000, 2, "41040")]     // MaxTime 28800 s: 2880 cycles of 28.5 coins, halved
    [InlineData(40000, 60, "1000000")]  // MaxCoin
    public void OfflineIncomeIsCappedByMaxTimeAndMaxCoin(int secondsAgo, int level, string income)
    {
        Start(save => { Set(save, "TutorialC", "0"); Quit(save, secondsAgo); Garden(save, level); });

        Assert.Equal(income, Text("Ba_IconLab"));
        Assert.Equal(double.Parse(income), ManaCenter.Coin);
    }

    [Fact]
    public void PaymentsTakeDiamondsOrPlayAnAdBeforeTheReward()
    {
        Start(save => { Set(save, "Diamond", "10"); Garden(save, 2); });
        double coin = ManaCenter.Coin;

        Click("Skill2");
        Assert.Equal("Buy(<(钻石)>5)", Text("Fe_BtnLab"));
        Game.Click("Fe_Btn");
        Assert.Equal(5, ManaCenter.Diamond);
        // Skill2 takes 5 of the 10 diamonds and adds 500 coins at once, then cools; SkillAmt
        // counts the purchase.
        Assert.Equal(coin + 500, ManaCenter.Coin);
        Assert.Equal(SkillStatus.Cool, ManaCenter.SkillDic["Skill2"].ItemStatus);
        Assert.Equal(1, ManaCenter.SkillAmt);

        // no shop item of the shipped data pays by ad: a payment by ad plays one, which rewards when it finishes
        bool rewarded = false;
        ManaCenter.Pay("Skill2", 0, Current.AD, () => rewarded = true);
        // The reward runs before Pay returns, and AdAmt counts the ad.
        Assert.True(rewarded);
        Assert.Equal(1, ManaCenter.AdAmt);
        Engine.Pause(true);     // the ad took the game to the background and back; the next return logs in again
        Engine.Pause(false);
        // LoginLock set on resume shows that the return's login started.
        Assert.True(ManaCenter.LoginLock);
    }

    [Fact]
    public void PaymentShortOfCoinsOrDiamondsShowsTheBubbleThatLeadsToTheShop()
    {
        // The default save has no diamonds and too few coins for Sunshine's 50.
        Start(save => Garden(save, 2));

        foreach (var (item, shortOf, shop) in new[] { ("Skill1", "ShortCoin", "Fb_Magic"), ("Skill2", "ShortDiamond", "Fc_Store") })
        {
            Click(item);
            Game.Frames(10);
            double coin = ManaCenter.Coin;
            Game.Click("Fe_Btn");
            Assert.Equal(Language.GetStr("Common", shortOf), Bubble.Tit.text);
            // Nothing is taken and the item stays Buy. The item panel closes, and the bubble's
            // confirm opens the shop for the missing currency.
            Assert.Equal(coin, ManaCenter.Coin);
            Assert.Equal(0, ManaCenter.Diamond);
            Assert.Equal(SkillStatus.Buy, ManaCenter.SkillDic[item].ItemStatus);
            Game.Frames(20);
            Assert.Equal(0, Alpha("Fe_Info"));
            Game.Click("K_Confirm");
            Game.Frames(80);
            Assert.True(ManaReso.Get(shop).gameObject.activeSelf);
        }
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void TutorialPaysTheGardenForThePlayer()
    {
        // TutorialIndexA 6, with TutorialA left on, starts at the tutorial step that buys the
        // garden; it reaches level 1 while the coins stay 0.
        Game.StartGame(save => Set(save, "TutorialIndexA", "6"));

        Game.Click("C_Manage");
        Game.Frames(30);
        Click("Ability1");
        Game.Frames(10);
        Game.Click("Fe_Btn");
        Assert.Equal(1, ManaCenter.Level);
        Assert.Equal(0, ManaCenter.Coin);
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void PackIsShownAndItsCashPurchaseAnswersUnavailable()
    {
        Start(save => { });
        var pack = ManaCenter.SkillDic["Pack1"];

        Click("Pack1");
        Assert.Equal("Diamond Bag", Text("Fe_Tit"));
        Assert.Equal("Get 60 diamonds.", Text("Fe_Lab1"));
        Assert.Equal("Buy($6)", Text("Fe_BtnLab"));
        // The cash purchase only shows TemporarilyUnavailible: no diamonds are added and the pack
        // stays at level 0.
        Game.Click("Fe_Btn");
        Assert.Equal(Language.GetStr("IAP", "TemporarilyUnavailible"), Bubble.Lab.text);
        Assert.Equal(0, ManaCenter.Diamond);
        Assert.Equal(0, pack.Level);
    }

    [Fact]
    public void SkillIsBoughtUsedCooledDownAndBuyableAgain()
    {
        Start(save => { Set(save, "Coin", "100"); Garden(save, 2); });
        var sunshine = ManaCenter.SkillDic["Skill1"];
        Game.Frames(1);

        Click("Skill1");
        Assert.Equal("Buy(<(金币)>50)", Text("Fe_BtnLab"));
        double coin = ManaCenter.Coin;
        Game.Click("Fe_Btn");
        Assert.Equal(coin - 50, ManaCenter.Coin);
        Assert.Equal(SkillStatus.Use, sunshine.ItemStatus);
        Game.Frames(1);
        // The use lasts a minute, and the label counts down from 00:59.
        Assert.Equal("In use\nLeft 00:59", sunshine.ItemBtnLab.text);
        Seconds(10);
        Assert.Equal("+42", Text("C_IncomeLab"));  // 50% more visitors
        Seconds(50);
        // After 60 s the skill cools and its visitor buff is gone, so the next cycle shows +28,
        // from 28.5.
        Assert.Equal(SkillStatus.Cool, sunshine.ItemStatus);
        Assert.Equal("Cooling down\nLeft 04:57", sunshine.ItemBtnLab.text);
        Assert.Equal(0, ManaCenter.SkillPersonBuff);
        Seconds(10);
        Assert.Equal("+28", Text("C_IncomeLab"));
        // These 290 s bring the cooling past its five minutes, so the item can be bought again and
        // its button takes clicks.
        Seconds(290);
        Assert.Equal(SkillStatus.Buy, sunshine.ItemStatus);
        Assert.True(sunshine.ItemBtn.interactable);
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void BigSkillNeedsTheServerAndItsUpgradeKeepsTheUseRunning()
    {
        Start(save => { Set(save, "Coin", "1000"); Garden(save, 1); });
        var breeze = (BigSkill)ManaCenter.SkillDic["Skill3"];
        Assert.Equal(SkillStatus.Buy, breeze.BarStatus);

        // the connection drops: the login of every 10 s fails, and the bar's button asks to reconnect
        ManaServer.Url = "http://127.0.0.1:9/index.php/home/user/";
        Game.Until(() => !ManaServer.Connect_, deltaTime: 0.5f);
        Game.Click("F_SkillBk11");
        Game.Frames(10);
        // With no connection, the bar click opens Fg_Reconnect instead of using the skill.
        Assert.Equal(1, Alpha("Fg_Reconnect"));
        Assert.Equal(SkillStatus.Buy, breeze.BarStatus);
        ManaServer.Url = Scene.Server.Url;
        Game.Click("Fg_Btn");
        Game.Until(() => Text("Fg_Lab") == Language.GetStr("UI", "Fg_Lab2"));   // the reconnect's own login answered
        Game.Frames(10);
        Assert.Equal(0, Alpha("Fg_Reconnect"));

        Game.Click("F_SkillBk11");
        Assert.Equal(SkillStatus.Use, breeze.BarStatus);
        // Using the level 1 big skill adds 1 to SkillPlus on top of the flowers' 0.9.
        Assert.Equal(0.9f + 1, ManaCenter.SkillPlus, 4);

        Click("Skill3");
        Assert.Equal("Spring Breeze1", Text("Fe_Tit"));
        Assert.Equal("Coin income +100% for 30 seconds.", Text("Fe_Lab0"));
        Assert.Equal("Coin income +110% for 35 seconds.", Text("Fe_Lab1"));
        double coin = ManaCenter.Coin;
        Game.Click("Fe_Btn");
        // The upgrade costs 100, and the running use takes level 2's +110% at once: 0.9 + 1.1.
        Assert.Equal(coin - 100, ManaCenter.Coin);
        Assert.Equal("Spring Breeze2", Text("Fe_Tit"));
        Assert.Equal(0.9f + 1.1f, ManaCenter.SkillPlus, 4);

        Seconds(20);
        Assert.Equal(SkillStatus.Use, breeze.BarStatus);
        Seconds(10);
        // The use ends within 30 s, level 1's length rather than level 2's 35 s, and SkillPlus
        // falls back to 0.9.
        Assert.Equal(SkillStatus.Cool, breeze.BarStatus);
        Assert.Equal(0.9f, ManaCenter.SkillPlus, 4);
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void AbilityUpgradesTheGardenLevelAndUnlocksASceneItem()
    {
        Start(save =>
        {
            Set(save, "Coin", "10000");
            Garden(save, 3);
        });
        Game.Click("C_Manage");
        // The 30 frames let the manage panel open before F_Garden chooses the garden tab over the
        // elf tab.
        Game.Frames(30);
        Game.Click("F_Garden");
        Assert.True(ManaReso.Get("Fa_Garden").gameObject.activeSelf);
        Assert.False(ManaReso.Get("Fd_Elf").gameObject.activeSelf);

        Click("Ability1");
        Assert.Equal("Garden3", Text("Fe_Tit"));
        // Level 3 gives 0.5 + 0.25 * 2 = 1 visitor a second, 60 a minute; level 4 gives 1.25, 75 a
        // minute. The coins per visitor equal the level.
        Assert.Equal("Visitors 60 per minute, 3 coins each.", Text("Fe_Lab0"));
        Assert.Equal("Visitors 75 per minute, 4 coins each.", Text("Fe_Lab1"));
        double coin = ManaCenter.Coin;
        Game.Click("Fe_Btn");
        Assert.Equal(coin - 45, ManaCenter.Coin);  // 20 * 1.5 * 1.5
        Assert.Equal(4, ManaCenter.Level);
        Assert.Equal(1.25f, ManaCenter.Person);
        Assert.Equal(SkillStatus.UnLock, ManaCenter.SkillDic["Ability6"].ItemStatus);

        Click("Ability2");
        Game.Click("Fe_Btn");
        // Ability2 brings a firework from the pool and shows the rainbow fully, and the camera's
        // orthographic size then goes below 3.6.
        Game.Until(() => ManaReso.ObjPoolDic.ContainsValue(ObjType.Firework));
        Assert.Equal(1, ManaReso.Get<SpriteRenderer>("Rainbow").color.a);
        Game.Until(() => Camera.main.orthographicSize < 3.6f);
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void GardenLevelOpensAnElfWhoseSlotStaysThroughItsUpgrade()
    {
        // At garden level 4, Ability6 can be bought, and one flower is planted.
        Start(save => { Set(save, "Coin", "10000"); Garden(save, 4); Set(save, "PlantList", "1,0"); });
        int slots = ManaGarden.Slot;
        Game.Click("F_Elf");
        Assert.True(ManaReso.Get("Fd_Elf").gameObject.activeSelf);
        Assert.False(ManaReso.Get("Fa_Garden").gameObject.activeSelf);

        Click("Ability6");
        Game.Click("Fe_Btn");
        // Buying it adds one slot and a BeePurple elf that joins the planted flower.
        Assert.Equal(slots + 1, ManaGarden.Slot);
        Assert.Contains(ObjType.BeePurple, ManaGarden.ElfList);
        Assert.Single(ManaGarden.PlantList[0].Flower.ElfList);

        Click("Ability6");
        Game.Click("Fe_Btn");
        Assert.Equal(2, ManaCenter.SkillDic["Ability6"].Level);
        // The upgrade to level 2 adds no further slot.
        Assert.Equal(slots + 1, ManaGarden.Slot);
        Assert.True(ManaGarden.SlotList[0].Lock);  // the bed of the planted flower stays open
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void ShareCountsAndShowsTheBubble()
    {
        Start(save => { });
        Game.Click("L_ShareBtn");
        // Sharing counts in ShareAmt and shows ShareSuccess.
        Assert.Equal(1, ManaCenter.ShareAmt);
        Assert.Equal(Language.GetStr("Common", "ShareSuccess"), Bubble.Lab.text);
    }

    [Theory]
    [InlineData("(a+2)*3-8/4", 13)]
    [InlineData("2+3*4-6/2", 11)]
    [InlineData("8/4/2", 1)]
    [InlineData("10-3-2", 5)]
    [InlineData("(a-1)*(a+1)/4+a", 5)]
    public void FormulaHasBracketsAndMultipliesAndDividesBeforeAddingAndSubtracting(string formula, double value)
    {
        // With a = 3: (3+2)*3-8/4 = 15-2 = 13. 8/4/2 and 10-3-2 go left to right, giving 1 and 5
        // rather than 4 and 9. (3-1)*(3+1)/4+3 = 2*4/4+3 = 5.
        Assert.Equal(value, Auxiliary.FmlParse(formula, "a", "3"), 6);
    }
}
