using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Xml;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class VisitTests
{
    /// <summary>
    /// xUnit builds a new instance for each test, so every test starts from a reset game.
    /// </summary>
    public VisitTests() { Game.Reset(); }

    // A save past tutorials A and C, with its coins, plants, avatar and abilities ("Ability2=1": level 1; the garden, Ability1, at 8 unless given).
    static void Edit(XmlNode save, int coin, string plants, string player, params string[] abilities)
    {
        save["TutorialA"].Attributes[0].Value = "0";
        save["TutorialC"].Attributes[0].Value = "0";
        save["Coin"].Attributes[0].Value = coin.ToString();
        save["PlantList"].Attributes[0].Value = plants;
        save["Player"].Attributes[0].Value = player;
        // Ability1=8 goes first, so an Ability1 given in abilities is applied later and overrides
        // it.
        foreach (var ability in abilities.Prepend("Ability1=8"))
        {
            // The ID is the text before '='. An ID with no matching Skill node leaves skill null,
            // and the test fails on the next line.
            var skill = save.SelectSingleNode("SkillList/Skill[@ID='" + ability.Split('=')[0] + "']");
            skill.Attributes["ItemStatus"].Value = "Upgrade";
            skill.Attributes["Level"].Value = ability.Split('=')[1];
        }
    }

    // Starts the game and waits, as a player does, for the login and for the black mask to lift.
    static void Start(int coin, string plants = "1,0", params string[] abilities)
    {
        Game.StartGame(save => Edit(save, coin, plants, "PlayerPink", abilities));
        Game.Until(() => !ManaReso.Get("I_BlackMask").gameObject.activeSelf);
    }

    static Button Visit => ManaReso.Get<Button>("C_Visit");
    static ObjType Avatar => ManaReso.ObjPoolDic[ManaPlayer.Player.gameObject];
    static string Plants => string.Join(" ", ManaGarden.PlantList.Select(slot => slot.ID + "," + slot.Index));
    static bool Shown(string name) => ManaReso.Get(name).gameObject.activeSelf;

    [Fact]
    public void VisitCostFollowsTheGardenLevel()
    {
        Start(100000);
        Assert.Equal(160, ManaVisit.Cost);   // CostFml l*20 at level 8
        Assert.Equal("<(金币)>160", ManaReso.Get<Text>("C_CostLab").text);
        Assert.True(Shown("C_Visit"));

        ((Ability)ManaCenter.SkillDic["Ability1"]).ItemBtn.onClick.Invoke();   // the garden's card, then its upgrade
        ManaReso.Get<Button>("Fe_Btn").onClick.Invoke();

        Assert.Equal(9, ManaCenter.Level);
        // At level 9 the cost is 9*20 = 180.
        Assert.Equal(180, ManaVisit.Cost);
        Assert.Equal("<(金币)>180", ManaReso.Get<Text>("C_CostLab").text);
    }

    [Fact]
    public void VisitPaysAndEntersAnotherPlayersGardenWithOneGoldFlower()
    {
        // a server whose only save is another player's: level 20, the rainbow, two elves, two slots, two plants, pink
        Scene.Server?.Dispose();
        Scene.Server = new GameServer().Start();
        var other = new XmlDocument();
        other.Load(Path.Combine(Application.streamingAssetsPath, "config", "PlayerConfig.xml"));
        Edit(other["PlayerConfig"], 0, "3,0 4,1", "PlayerBrown", "Ability1=20", "Ability2=1", "Ability5=1", "Ability6=1");
        // The send is synchronous, and a non-success status throws, so the game never starts
        // against a server that lacks this save.
        new HttpClient().Send(new HttpRequestMessage(HttpMethod.Post, Scene.Server.Url + "save") { Content = new FormUrlEncodedContent(
            new Dictionary<string, string> { ["u"] = "200000", ["l"] = other.OuterXml }) }).EnsureSuccessStatusCode();
        Start(1000);
        double coin = ManaCenter.Coin;

        ManaVisit.CreateRate = 0;   // the draws go the server's way (rand) and to a gold flower, however the frames fall
        ManaVisit.AwardRate = 1;
        Visit.onClick.Invoke();
        // The cost comes from the player's own level 8 (8*20 = 160), not from the visited garden's
        // 20.
        Assert.Equal(coin - 160, ManaCenter.Coin);
        Assert.False(Visit.interactable);
        var counts = new List<string>();
        Game.Until(() =>
        {
            string text = ManaReso.Get<Text>("C_VisitLab").text;
            // Each label text is recorded once, on the frame it changes.
            if (counts.LastOrDefault() != text) counts.Add(text);
            return Visit.interactable && ManaVisit.InVisit;
        });
        // Anything shown before the countdown reaches "3" is dropped.
        Assert.Equal(new[] { "3", "2", "1" }, counts.SkipWhile(text => text != "3"));

        Assert.Equal(20, ManaVisit.Level);
        Assert.Equal("Garden Lv.20", ManaReso.Get<Text>("C_GardenLab").text);
        Assert.Equal("3,0 4,1", Plants);
        Assert.Equal(2, ManaGarden.SlotList.Count(slot => slot.Lock));
        Assert.Equal(new[] { ObjType.BeeYellow, ObjType.BeePurple }, ManaGarden.ElfList);
        Assert.True(Shown("Rainbow"));
        Assert.False(Shown("Tree1") || Shown("Bird0"));
        Assert.Equal(ObjType.PlayerBrown, Avatar);
        Assert.True(Shown("C_Return") && Shown("C_Garden"));
        Assert.False(Shown("C_Coin") || Shown("C_Group1"));

        // Single throws unless exactly one flower carries the award.
        var gold = ManaGarden.PlantList.Select(slot => slot.Flower).Single(flower => flower.Award);
        Assert.True(gold.GoldBk.gameObject.activeSelf);
        coin = ManaCenter.Coin;
        // Setting rawPointerPress to the gold background makes the click land on the gold.
        gold.OnPointerClick(new PointerEventData(null) { rawPointerPress = gold.GoldBk.gameObject });
        Assert.InRange(ManaCenter.Coin - coin, 50, 100);   // AwardMinFml l*5+10 .. AwardMaxFml l*10+20 at the player's level 8
        Assert.False(gold.Award);
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void VisitWithTooFewCoinsStaysHome()
    {
        Start(0);
        // 100 coins is below the 160 cost at level 8.
        ManaCenter.Coin = 100;   // the first round of visitors has paid: a player left with 100 coins
        double coin = ManaCenter.Coin;

        Visit.onClick.Invoke();
        // These frames give a visit time to start if one were going to. The checks below then
        // confirm none did.
        Game.Frames(30);

        Assert.Equal(coin, ManaCenter.Coin);
        Assert.Equal("Not enough coins", ManaReso.Get<Text>("K_Tit").text);
        Assert.False(ManaVisit.InVisit);
        Assert.True(Visit.interactable);
        Assert.False(Shown("I_BlackMask"));
        Assert.Equal("1,0", Plants);
    }

    // what the player sees of a garden: plants, open slots, elves, decorations, avatar
    static string Garden => string.Join("|", Plants, ManaGarden.SlotList.Count(slot => slot.Lock), string.Join(",", ManaGarden.ElfList),
        string.Concat(new[] { "Rainbow", "Tree1", "Tree2", "Bird0" }.Select(name => Shown(name) ? name[0] : '-')), Avatar);

    [Fact]
    public void ReturnBringsBackTheOwnGardenAlsoAfterASaveDuringTheVisit()
    {
        Start(1000, "1,0 2,1", "Ability2=1", "Ability5=1", "Ability6=1");
        string own = Garden;

        ManaVisit.CreateRate = 1;   // the draw goes to a garden made by WriteArchive
        Visit.onClick.Invoke();
        Game.Until(() => ManaVisit.InVisit);
        string visited = Plants;
        // The shown plants must match the visited node's list in the same order.
        Assert.Equal(string.Join(" ", ManaData.GetPlantList(ManaVisit.Node).Select(kv => kv.Key + "," + kv.Value)), visited);
        Assert.NotEqual(own, Garden);

        Engine.Pause(true);    // the phone saves as the game goes to the background, and comes back
        // During the visit, the save still holds the player's own plants.
        Assert.Equal("1,0 2,1", ManaData.PlayerNode.SelectSingleNode("PlantList").Attributes[0].Value);
        Engine.Pause(false);
        // Resuming triggers a login, so the check waits until it has finished.
        Game.Until(() => !ManaCenter.LoginLock);
        Assert.Equal(visited, Plants);

        ManaReso.Get<Button>("C_Return").onClick.Invoke();
        Game.Until(() => !ManaVisit.InVisit);

        Assert.Equal(own, Garden);
        Assert.StartsWith("1,0 2,1|2|BeeYellow,BeePurple|R", own);
        Assert.EndsWith("|PlayerPink", own);
        Assert.True(Shown("C_Visit") && Shown("C_Coin") && Shown("C_Group1"));
        Assert.False(Shown("C_Return") || Shown("C_Garden"));
        Assert.Empty(Game.Errors);
    }
}
