/*
 * Tests the garden: paging by drag, with the page, the player and three backgrounds each moving at
 * their own ratio; opening slots and making new pages; planting and retrieving flowers; gold
 * bubbles, elves and falling stars. The constructor resets every static and the save folder before
 * each test. Start then launches a player past tutorial A. The helpers call Garden.Instance's drag
 * handlers directly, and Tap delivers a click only to an object that is shown.
 */
using System;
using System.Linq;
using System.Xml;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class GardenTests
{
    /// <summary>
    /// xUnit builds a new instance for every test, so each test starts from the first values of all
    /// statics and an empty save folder.
    /// </summary>
    public GardenTests() { Game.Reset(); }

    // a player past tutorial A; the backgrounds' and the player's places for the last page lie left of those for the first
    static void Start(Action<XmlNode> save = null) => Game.StartGame(s => { s["TutorialA"].Attributes[0].Value = "0"; save?.Invoke(s); }, () =>
    {
        // These are the last page's targets. With the page spaced 19.2 units apart, each layer's x
        // is the page's -19.2 times its drag ratio: 0.25 × 19.2 = 4.8, 0.5 gives 9.6 and 0.75
        // gives 14.4, matching the player's Pos2.
        ManaReso.Get("Pos22").position = new Vector3(-4.8f, 0, 0);
        ManaReso.Get("Pos32").position = new Vector3(-9.6f, 0, 0);
        ManaReso.Get("Pos42").position = new Vector3(-14.4f, 0, 0);
        ((GameObject)ManaReso.ObjDic["Player"]).transform.Find("Pos2").position = new Vector3(-14.4f, 0, 0);
    });

    // a click reaches only what is shown, as the raycaster does
    static void Tap(IPointerClickHandler handler, GameObject go)
    {
        // A hidden object gets nothing. A second tap on a gold bubble that the first tap hid is
        // therefore dropped, as a real press would be.
        if (go.activeInHierarchy) handler.OnPointerClick(new PointerEventData(null) { rawPointerPress = go, pointerPress = go, hovered = { go } });
    }

    // drags the garden by steps of dx pixels (a new drag, or on with the one given)
    static PointerEventData Drag(float dx, int steps, PointerEventData data = null)
    {
        if (data == null)
        {
            // The press starts at one arbitrary screen point, and the position is then moved from
            // it, so position minus pressPosition is the total drag.
            data = new PointerEventData(null) { pressPosition = new Vector2(1000, 500), position = new Vector2(1000, 500) };
            Garden.Instance.OnBeginDrag(data);
        }
        for (int i = 0; i < steps; i++)
        {
            // Each step advances the position by its delta. Five steps of -20 px reach -100 px.
            data.delta = new Vector2(dx, 0);
            data.position += data.delta;
            Garden.Instance.OnDrag(data);
        }
        return data;
    }

    /// <summary>
    /// The 30 frames let the snap-back or the page turn finish before any assertion reads the
    /// layers.
    /// </summary>
    static void Release(PointerEventData data) { Garden.Instance.OnEndDrag(data); Game.Frames(30); }

    // x of the page, the player and the three backgrounds
    static float[] Layers() => new[] { Garden.GardenPage, Garden.Player, Garden.Garden2, Garden.Garden3, Garden.Garden4 }
        .Select(t => (float)Math.Round(t.position.x, 3)).ToArray();

    static Slot[] Slots(int page) => ManaGarden.PageList[page].GetComponentsInChildren<Slot>();

    static Button Item(int id) => ManaGarden.FlowerInfoDic[id].Button;

    [Fact]
    public void DraggingMovesEachLayerByItsRatioAndPast300PxTurnsToTheNextPage()
    {
        Start();
        // Six unlocks from the one open slot leave seven open, which gives the garden a second
        // page to drag to.
        for (int i = 0; i < 6; i++) Game.Click("Ea_Unlock");
        Assert.Equal(2, Garden.Page);

        var drag = Drag(-20, 5);
        // A -100 px drag moves the page 1 unit. The player moves 0.75, and the backgrounds 0.25,
        // 0.5 and 0.75, which are the ratios the Start positions are built on.
        Assert.Equal(new[] { -1f, -.75f, -.25f, -.5f, -.75f }, Layers());
        // Eleven more steps make the same drag -320 px in all, past the 300 px that turns a page.
        Release(Drag(-20, 11, drag));

        Assert.Equal(1, Garden.CurPage);
        Assert.Equal(new[] { -19.2f, -14.4f, -4.8f, -9.6f, -14.4f }, Layers());
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void AShortDragComesBackALongOneTurnsBackAndTheEndsGive()
    {
        Start();
        for (int i = 0; i < 6; i++) Game.Click("Ea_Unlock");

        // Fifteen steps are exactly -300 px, which is not past 300, so the release returns to page
        // 0.
        Release(Drag(-20, 15));
        Assert.Equal(0, Garden.CurPage);
        Assert.Equal(new[] { 0f, 0f, 0f, 0f, 0f }, Layers());

        // Dragging right on the first page pulls only the page, and by less than the 0.6 units
        // that 60 px would move it. The other layers stay at 0.
        var drag = Drag(20, 3);
        Assert.InRange(Garden.GardenPage.position.x, .1f, .6f);
        Assert.Equal(new[] { 0f, 0f, 0f, 0f }, Layers().Skip(1));
        Release(drag);
        Assert.Equal(new[] { 0f, 0f, 0f, 0f, 0f }, Layers());

        Release(Drag(-20, 16));
        // Past the last page, the same give: the page goes beyond -19.2 by less than 0.6, and the
        // release brings it back.
        drag = Drag(-20, 3);
        Assert.InRange(Garden.GardenPage.position.x, -19.8f, -19.3f);
        Release(drag);
        Assert.Equal(new[] { -19.2f, -14.4f, -4.8f, -9.6f, -14.4f }, Layers());

        // A +200 px drag stays on page 1, while +320 px turns back to page 0.
        Release(Drag(20, 10));
        Assert.Equal(1, Garden.CurPage);
        Assert.Equal(new[] { -19.2f, -14.4f, -4.8f, -9.6f, -14.4f }, Layers());

        Release(Drag(20, 16));
        Assert.Equal(0, Garden.CurPage);
        Assert.Equal(new[] { 0f, 0f, 0f, 0f, 0f }, Layers());
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void UnlockingCountsTheSlotsAndClickingOneToastsWhenLockedOrOpensTheFlowers()
    {
        Start();
        Game.Click("Ea_Unlock");
        // One unlock makes two slots open out of the 18 that exist.
        Assert.Equal("2/18", ManaReso.Get<Text>("G_CollectLab2").text);

        // Slot 2 of page 0 is still locked, so the tap toasts instead of opening the flower panel.
        // Slot 1 is open and opens it.
        Tap(Garden.Instance, Slots(0)[2].gameObject);
        Assert.Equal(Language.GetStr("Common", "UnlockSlot"), Toast.Lab.text);
        Game.Frames(20);
        Assert.Equal(0f, ManaReso.Get<CanvasGroup>("G_Flower").alpha);
        Tap(Garden.Instance, Slots(0)[1].gameObject);
        Game.Frames(20);
        Assert.Equal(1f, ManaReso.Get<CanvasGroup>("G_Flower").alpha);
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void ANewPageIsMadeWhenTheSeventhSlotOfTheLastButOnePageOpens()
    {
        Start();
        for (int slot = 2; slot <= 16; slot++)
        {
            Game.Click("Ea_Unlock");
            // The page count stays 2 up to six open slots, is 3 from seven to fifteen, and becomes
            // 4 at sixteen. The label always shows open slots over all slots.
            Assert.Equal(slot < 7 ? 2 : slot < 16 ? 3 : 4, ManaGarden.Page);
            Assert.Equal(slot + "/" + ManaGarden.SlotList.Count, ManaReso.Get<Text>("G_CollectLab2").text);
        }
        Assert.Equal(36, ManaGarden.SlotList.Count);
        // Each page lies 19.2 units left of the one before, so page 3 is at 3 × -19.2 = -57.6.
        Assert.Equal(-19.2f * 3, Garden.PagePos[3].x, 3);
    }

    [Fact]
    public void FlowerItemsPlantRetrieveShowTheirCardAndToastWhenLocked()
    {
        Start();
        // The second slot is opened so that two flowers fit.
        Game.Click("Ea_Unlock");
        Item(3).onClick.Invoke();
        Item(5).onClick.Invoke();
        Assert.Equal(new[] { 3, 5 }, ManaGarden.PlantList.Select(s => s.ID));
        // Flowers take free slots in order, so the second planted, id 5, lands in slot 1 of page
        // 0.
        Assert.Same(Slots(0)[1], ManaGarden.FlowerInfoDic[5].Slot);

        // Clicking the item of a flower that is already planted shows its card instead of planting
        // again.
        Item(5).onClick.Invoke();
        Assert.Equal(ManaGarden.FlowerInfoDic[5].Name, ManaReso.Get<Text>("H_Lab").text);
        Game.Click("H_Retrieve");
        Assert.Equal(new[] { 3 }, ManaGarden.PlantList.Select(s => s.ID));
        Assert.True(Slots(0)[1].Available);

        // Flower 10 is still locked, so its item only toasts its name with the unlock word.
        Item(10).onClick.Invoke();
        Assert.Equal(ManaGarden.FlowerInfoDic[10].Name + " " + Language.GetStr("Common", "Unlock"), Toast.Lab.text);
        ManaGarden.FlowerInfoDic[10].Unlock = true; // as the mini game's award, a sign-in day or a pack unlocks it
        // Setting Unlock on its own, with no click, already updates the skill bonus and the
        // collection count.
        Assert.Equal(1f, ManaCenter.SkillPlus, 3);
        Assert.Equal("10/15", ManaReso.Get<Text>("G_CollectLab1").text);
        Item(10).onClick.Invoke();
        Assert.Equal(new[] { 3, 10 }, ManaGarden.PlantList.Select(s => s.ID));

        // G_Retrieve takes up every planted flower and re-enables each freed slot's collider.
        Game.Click("G_Retrieve");
        Assert.Empty(ManaGarden.PlantList);
        Assert.All(Slots(0).Take(2), s => Assert.True(s.Available && s.Collider.enabled));
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void AReloadTakesBackEveryPlantedFlower()
    {
        Start();
        Game.Click("Ea_Unlock");
        Item(3).onClick.Invoke();
        Item(5).onClick.Invoke();
        // The flowers are copied out before Reload, because afterwards the plant list can no
        // longer be relied on to hold them.
        var flowers = ManaGarden.PlantList.Select(s => s.Flower).ToList();

        ManaGarden.Reload();

        // After Reload each flower object is held by ManaReso again.
        Assert.All(flowers, f => Assert.True(ManaReso.Contains(f)));
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void PlantingWithNoFreeSlotShowsTheNoValidSlotBubble()
    {
        Start();
        // Without an unlock only one slot is open, so the second planting finds no slot and leaves
        // flower 2 unplanted.
        Item(1).onClick.Invoke();
        Item(2).onClick.Invoke();
        Assert.Equal(new[] { 1 }, ManaGarden.PlantList.Select(s => s.ID));
        Assert.False(ManaGarden.FlowerInfoDic[2].Plant);
        Assert.Equal(Language.GetStr("Common", "NoValidSlot"), Bubble.Lab.text);
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void APlantedFlowerShowsGoldAndClickingItPaysCoinFmlAtTheGardenLevel()
    {
        Start();
        Item(1).onClick.Invoke();
        var flower = ManaGarden.PlantList[0].Flower;
        // Running 750 frames lets the planted flower's gold come due.
        Game.Frames(750);
        Assert.True(flower.Award);
        Assert.True(flower.GoldBk.gameObject.activeSelf);

        Tap(flower, flower.GoldBk.gameObject);
        // The tap pays 7 coins once, counts one flower coin, and raises a floating "+7" under
        // A_HudParent.
        Assert.Equal(7, ManaCenter.Coin);
        Assert.Equal(1, ManaCenter.FlowerCoin);
        Assert.Contains(ManaReso.Get("A_HudParent").GetComponentsInChildren<HudText>(), h => h.GetComponent<Text>().text.EndsWith("+7"));
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void OneGoldBubblePaysOnce()
    {
        Start();
        Item(1).onClick.Invoke();
        var flower = ManaGarden.PlantList[0].Flower;
        Game.Frames(750);
        // Gold that is shown is not paid until it is tapped.
        Assert.Equal(0, ManaCenter.Coin);

        Tap(flower, flower.GoldBk.gameObject);
        // The first tap hides the bubble, so this tap never reaches the flower and nothing more is
        // paid.
        Tap(flower, flower.GoldBk.gameObject);
        Assert.Equal(7, ManaCenter.Coin);
        Assert.Equal(1, ManaCenter.FlowerCoin);
        Assert.False(flower.GoldBk.gameObject.activeSelf);
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void ElvesOfTheKindsInElfListComeToAPlantedFlower()
    {
        Start();
        Item(1).onClick.Invoke();
        // The elf kind is added after planting. Within 1500 frames, elves of that kind are
        // parented to the flower.
        ManaGarden.ElfList.Add(ObjType.BeeYellow);
        var flower = ManaGarden.PlantList[0].Flower;
        Game.Frames(1500);
        Assert.NotEmpty(flower.ElfList);
        Assert.All(flower.ElfList, elf =>
        {
            Assert.Equal(ObjType.BeeYellow.ToString(), elf.name);
            Assert.Same(flower.transform, elf.parent);
            Assert.Same(flower, elf.GetChild(0).GetComponent<Elf>().Flower);
        });
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void WhileTheMiniGameCoolsAStarFallsOnTheCurrentPageAndClickingItTakesItsCdOff()
    {
        // A saved MiniTimer of 300 starts the mini game cooling, and stars fall only while it
        // cools.
        Start(save => save["MiniTimer"].Attributes[0].Value = "300");
        for (int i = 0; i < 6; i++) Game.Click("Ea_Unlock");
        Release(Drag(-20, 16));
        // Up to 2000 frames run, stopping at the first star.
        for (int i = 0; i < 2000 && ManaGarden.StarList.Count == 0; i++) Engine.Frame();
        var star = Assert.Single(ManaGarden.StarList);
        // The star sits in a slot of page 1, the page the drag turned to.
        Assert.Contains(star.transform.parent.GetComponent<Slot>(), Slots(1));

        float timer = ManaCenter.MiniTimer;
        Tap(star, star.gameObject);
        // Tapping the star takes 30 s off the cool-down and posts an info line naming the star and
        // the 30.
        Assert.Equal(timer - 30, ManaCenter.MiniTimer);
        Assert.StartsWith(Language.GetStr("Object", "Star") + "30", ManaInfo.TextList.Last().Text.text);
        Game.Frames(20);
        Assert.Empty(ManaGarden.StarList);
        Assert.Empty(Game.Errors);
    }
}
