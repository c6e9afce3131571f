// The tutorials A and C, the highlight helpers, the dialogs and notices, Escape and the debug panel.
using System;
using System.Linq;
using System.Xml;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Each test starts from Game.Reset in the constructor.
/// </summary>
public class TutorialTests : IDisposable
{
    public TutorialTests() { Game.Reset(); }
    /// <summary>
    /// Fails the test when Game.Errors is not empty, with the errors joined one per line as the
    /// message.
    /// </summary>
    public void Dispose() { Assert.True(Game.Errors.Count == 0, string.Join("\n", Game.Errors)); }

    /// <summary>
    /// The optional callback can edit the save's XML before the game starts with it; with no
    /// callback, StartGame gets null.
    /// </summary>
    static void Start(Action<XmlNode> save = null) => Game.StartGame(save);

    /// <summary>
    /// Past writes 0 into the TutorialA node's first attribute so a test starts beyond tutorial A;
    /// Set does the same for any node and value.
    /// </summary>
    static void Past(XmlNode save) => save["TutorialA"].Attributes[0].Value = "0";
    static void Set(XmlNode save, string node, string value) => save[node].Attributes[0].Value = value;

    /// <summary>A tap on the scene, handled by the script of the object it lands in (Unity hands it up to the parent that handles it).</summary>
    static void Tap(Component handler, Transform hit) =>
        ((IPointerClickHandler)handler).OnPointerClick(new PointerEventData(null) { rawPointerPress = hit.gameObject, pointerPress = hit.gameObject });

    /// <summary>
    /// Sends the tap through the component of the object named "Tutorial", so the tutorial's own
    /// handler decides what a tap on the named object does.
    /// </summary>
    static void Tap(string name) => Tap(ManaReso.Get<Tutorial>("Tutorial"), ManaReso.Get(name));

    /// <summary>
    /// Clicks by name, then runs 30 frames unless told otherwise, so that delayed steps and fades
    /// finish before the asserts.
    /// </summary>
    static void Click(string name, int frames = 30) { Game.Click(name); Game.Frames(frames); }

    /// <summary>
    /// Steps one frame at a time until the condition holds or the limit runs out, then asserts the
    /// condition, so a timeout fails the test instead of passing.
    /// </summary>
    static void Until(Func<bool> condition, int frames = 3000)
    {
        for (int i = 0; i < frames && !condition(); i++) Engine.Frame();
        Assert.True(condition());
    }

    /// <summary>
    /// Invokes the skill card's button, then waits 20 frames for the card to show.
    /// </summary>
    static void Open(string skill) { ManaCenter.SkillDic[skill].ItemBtn.onClick.Invoke(); Game.Frames(20); }

    /// <summary>
    /// Copies the highlight list into an array so that asserts compare it element by element.
    /// </summary>
    static Transform[] Lit() => Tutorial.HighLightList.ToArray();
    static bool Shown(string name) => ManaReso.Get(name).gameObject.activeSelf;
    static float Alpha(string name) => ManaReso.Get<CanvasGroup>(name).alpha;

    [Fact]
    public void TutorialA_LeadsANewPlayerFromTheChoiceOfCharacterToTheSkillBar()
    {
        Start();
        // Tapping the third background picks the pink avatar; confirming swaps the player to it
        // and removes the choice screen.
        Tap("PlayerBk3");
        Assert.Equal("PlayerPink", ManaPlayer.SelePlayer);
        Click("N_Confirm", 80);
        Assert.Same(ManaPlayer.PlayerPink, ManaPlayer.Player.transform);
        Assert.True(ManaReso.Get("PlayerBk1") == null);
        Assert.Equal(2, ManaTutorial.TutorialIndexA);
        Assert.Equal(new[] { ManaReso.Get("C_MiniGame") }, Lit());

        Click("C_MiniGame");
        Assert.Equal(new[] { ManaReso.Get("D_Begin") }, Lit());
        Click("D_Begin");
        // Waits until the mini game pauses on its single water operation.
        Until(() => ManaMiniGame.Pause);
        Assert.Equal(OpType.Water, ManaMiniGame.OpList.Single().OpType);
        Assert.Equal(new[] { ManaReso.Get("D_Water1") }, Lit());
        Click("D_Water2");
        Until(() => Lit().Contains(ManaReso.Get("Da_GetAward")));
        Click("Da_GetAward", 50);
        Assert.Equal(4, ManaTutorial.TutorialIndexA);
        // After the award, step 4 opens the scene mask with a 3.6 by 1.5 collider.
        Assert.Equal(new Vector2(3.6f, 1.5f), SceneMask.BoxCollider.size);

        Tap("TutorialCollider");
        Game.Frames(30);
        FlowerInfo first = ManaGarden.FlowerInfoDic[1];
        Assert.Equal(new[] { first.FlowerItem }, Lit());
        first.Button.onClick.Invoke();
        // Choosing the first flower plants it into slot 0.
        Assert.Same(first, ManaGarden.SlotList[0].FlowerInfo);
        Click("G_Close");
        Assert.Equal(6, ManaTutorial.TutorialIndexA);
        Assert.Equal(new[] { ManaReso.Get("C_Manage") }, Lit());

        // Kept so the test can show that the tutorial purchases cost nothing: each card click
        // grants one payment exemption, and paying with Fe_Btn uses it up.
        double coin = ManaCenter.Coin;
        Click("C_Manage");
        foreach (var id in new[] { "Ability1", "Skill1" })
        {
            SkillRoot skill = ManaCenter.SkillDic[id];
            Assert.Equal(new[] { skill.ItemBtn.transform }, Lit());
            skill.ItemBtn.onClick.Invoke();
            Assert.Equal(1, ManaTutorial.PayExemptAmt);
            Game.Frames(30);
            Assert.Equal(new[] { ManaReso.Get("Fe_Btn") }, Lit());
            Click("Fe_Btn");
            Assert.Equal(0, ManaTutorial.PayExemptAmt);
        }
        Assert.Equal(1, ManaCenter.Level);
        Assert.Equal(SkillStatus.Use, ManaCenter.SkillDic["Skill1"].ItemStatus);
        Assert.True(coin <= ManaCenter.Coin);
        // After the skill is bought, one connection exemption remains and the first skill-bar slot
        // is lit; clicking it ends tutorial A and clears both exemptions.
        Assert.Equal(1, ManaTutorial.ConnectExemptAmt);
        Assert.Equal(new[] { ManaReso.Get("F_Skill1") }, Lit());

        Click("F_SkillBk11");
        Assert.False(ManaTutorial.TutorialA);
        Assert.Empty(Lit());
        Assert.False(Shown("N_Tutorial") || Shown("Tutorial"));
        Assert.Equal((0, 0), (ManaTutorial.PayExemptAmt, ManaTutorial.ConnectExemptAmt));
    }

    /// <summary>
    /// Each saved step resumes with its own highlight. The saved brown avatar is pooled as
    /// PlayerBrown, and no pink one is created.
    /// </summary>
    [Theory]
    [InlineData(2, "C_MiniGame")]
    [InlineData(6, "C_Manage")]
    public void AResumedTutorialStartsAtItsSavedStep(int step, string lit)
    {
        Start(save => { Set(save, "TutorialIndexA", step.ToString()); Set(save, "Player", "PlayerBrown"); });
        Game.Frames(30);
        Assert.Equal(step, ManaTutorial.TutorialIndexA);
        Assert.Equal(new[] { ManaReso.Get(lit) }, Lit());
        Assert.Equal(ObjType.PlayerBrown, ManaReso.ObjPoolDic[ManaPlayer.Player.gameObject]);
        Assert.Null(ManaPlayer.PlayerPink);
    }

    [Fact]
    public void HighlightsLightASlotUnderTheSceneMaskThenScreenButtonsWithTheArrowAndDisableThem()
    {
        // Places the first page child, the arrow anchor and the close button at known positions so
        // that the highlight numbers can be checked.
        Start(save =>
        {
            Set(save, "TutorialIndexA", "4");
            ((GameObject)ManaReso.ObjDic["Page"]).transform.GetChild(0).position = new Vector3(2, 1, 0);
            ManaReso.Get("G_Arrow0").position = new Vector3(3, 4, 0);
            ManaReso.Get("G_Close").position = new Vector3(5, 4, 0);
        });
        Game.Frames(30);
        Transform collider = ManaReso.Get("TutorialCollider");
        Assert.Equal((new Vector3(2, 1, 0), new Vector2(3.6f, 1.5f)), (collider.position, SceneMask.BoxCollider.size));
        Assert.Equal((0.1f, 0.075f), (SceneMask.Material.GetFloat("_RadiusX"), SceneMask.Material.GetFloat("_RadiusY")));
        // The shader center is the slot position divided by the screen size, here (2/width,
        // 1/height).
        Assert.Equal(new Vector4(2f / Screen.width, 1f / Screen.height, 0, 0), SceneMask.Material.GetVector("_Center"));
        // The scene mask's alpha is 180 out of 255.
        Assert.Equal(180f / 255f, ManaReso.Get<SpriteRenderer>("TutorialMask").color.a, 3);

        Tap("TutorialCollider");
        Game.Frames(30);
        // The tap closes the scene mask, with a zero size and radius. The flower item then gets an
        // override-sorting canvas with order 1 and a raycaster.
        Assert.Equal((Vector2.zero, 0f), (SceneMask.BoxCollider.size, SceneMask.Material.GetFloat("_RadiusX")));
        Transform item = ManaGarden.FlowerInfoDic[1].FlowerItem;
        Assert.Equal((true, 1), (item.GetComponent<Canvas>().overrideSorting, item.GetComponent<Canvas>().sortingOrder));
        Assert.NotNull(item.GetComponent<GraphicRaycaster>());

        ManaGarden.FlowerInfoDic[1].Button.onClick.Invoke();
        Game.Frames(30);
        // Clicking the item removes its added canvas. The close button is then lit, with the arrow
        // at G_Arrow0's position pointing right and the screen mask at 180/255 (0.7058824).
        Assert.Null(item.GetComponent<Canvas>());
        Assert.Equal(new[] { ManaReso.Get("G_Close") }, Lit());
        Assert.Equal(new Vector3(3, 4, 0), Tutorial.Arrow.position);
        Assert.Equal(Vector3.right, Tutorial.Arrow.right);
        Assert.Equal((1f, 0.7058824f), (Alpha("N_Arrow"), ManaReso.Get<Image>("N_Mask").color.a));

        // 13 frames are enough for the arrow and the mask to fade to zero; after that nothing is
        // lit and MaskLock is released.
        Click("G_Close", 13);
        Assert.Empty(Lit());
        Assert.Null(ManaReso.Get("G_Close").GetComponent<Canvas>());
        Assert.Equal((0f, 0f), (Alpha("N_Arrow"), ManaReso.Get<Image>("N_Mask").color.a));
        Assert.False(Tutorial.MaskLock);
    }

    [Fact]
    public void TutorialC_AtGardenLevelEightClosesTheShopAndLightsAFreeVisitThatEndsIt()
    {
        // The garden ability is at level 7 and there are enough coins, so one upgrade reaches
        // level 8.
        Start(save =>
        {
            Past(save);
            Set(save, "Coin", "100000");
            var garden = save.SelectSingleNode("SkillList/Skill[@ID='Ability1']");
            garden.Attributes["ItemStatus"].Value = "Upgrade";
            garden.Attributes["Level"].Value = "7";
        });
        // TutorialC_ is set from the start; TutorialC is set only once the level reaches 8.
        Assert.True(ManaTutorial.TutorialC_);
        Click("C_Manage");
        Open("Ability1");
        Click("Fe_Btn", 150);
        Assert.Equal(8, ManaCenter.Level);
        Assert.True(ManaTutorial.TutorialC);
        Assert.Equal(0, Alpha("Fe_Info"));
        // Tutorial C hides the card info and moves the manage panel to (0,-10,0).
        Assert.Equal(new Vector3(0, -10, 0), ManaReso.Get("F_Manage0").position);
        Assert.Equal(new[] { ManaReso.Get("C_Visit") }, Lit());
        Assert.Equal(1, ManaTutorial.PayExemptAmt);

        // With the exemption the visit costs nothing; reaching the visit clears both tutorial C
        // flags and the exemption.
        double coin = ManaCenter.Coin;
        Game.Click("C_Visit");
        Assert.Equal(coin, ManaCenter.Coin);
        Assert.Empty(Lit());
        Game.Until(() => ManaVisit.InVisit);
        Assert.False(ManaTutorial.TutorialC || ManaTutorial.TutorialC_);
        Assert.Equal(0, ManaTutorial.PayExemptAmt);
    }

    [Fact]
    public void BubbleShowsWhatItIsGivenAndWithNoActionOnlyAConfirmThatCloses()
    {
        Start(Past);
        Click("C_Manage");
        Open("Ability1");
        Click("Fe_Btn");
        // This payment opens the bubble with the ShortCoin title, the NavigateCoin label, the icon
        // and both buttons.
        Assert.Equal((Language.GetStr("Common", "ShortCoin"), Language.GetStr("Common", "NavigateCoin")), (ManaReso.Get<Text>("K_Tit").text, ManaReso.Get<Text>("K_Lab").text));
        Assert.Equal("金币", ManaReso.Get<Image>("K_Icon").sprite.name);
        Assert.True(Shown("K_Icon") && Shown("K_Cancel") && Shown("K_Confirm"));
        Assert.Equal((Vector3.one, 0.7058824f), (ManaReso.Get("K_Bubble0").localScale, ManaReso.Get<Image>("K_Bubble").color.a));
        Click("K_Cancel");
        // Cancel closes the bubble by setting its scale to zero and its alpha to zero.
        Assert.Equal((Vector3.zero, 0f), (ManaReso.Get("K_Bubble0").localScale, ManaReso.Get<Image>("K_Bubble").color.a));

        // The person button's bubble shows Confirm without Cancel, and Confirm closes it in the
        // same way.
        Click("F_PersonBtn");
        Assert.True(Shown("K_Tit") && Shown("K_Lab") && Shown("K_Icon") && Shown("K_Confirm"));
        Assert.False(Shown("K_Cancel"));
        Click("K_Confirm");
        Assert.Equal((Vector3.zero, 0f), (ManaReso.Get("K_Bubble0").localScale, ManaReso.Get<Image>("K_Bubble").color.a));
    }

    [Fact]
    public void EscapePausesTheMiniGameAndAsksToQuitCancelGoesOnConfirmQuits()
    {
        Start(Past);
        Click("C_MiniGame");
        Click("D_Begin", 200);
        Input.PressKey(KeyCode.Escape);
        // The key press is read on the next frame, so the timer is sampled only then; it must not
        // move while the quit dialog is up.
        Game.Frames(1);
        float timer = ManaMiniGame.GameTimer;
        Game.Frames(30);
        Assert.Equal(timer, ManaMiniGame.GameTimer);
        Assert.Equal(Language.GetStr("Common", "QuitGame"), ManaReso.Get<Text>("K_Tit").text);
        Assert.False(Shown("K_Lab"));
        Click("K_Cancel");
        // Cancel resumes the timer without quitting; a second Escape followed by Confirm sets
        // Application.isQuitting.
        Assert.True(ManaMiniGame.GameTimer > timer);
        Assert.False(Application.isQuitting);

        Input.PressKey(KeyCode.Escape);
        Game.Frames(1);
        Click("K_Confirm");
        Assert.True(Application.isQuitting);
    }

    [Fact]
    public void ToastShowsItsTextForItsSeconds()
    {
        Start(Past);
        ManaGarden.FlowerInfoDic[15].Button.onClick.Invoke();
        Game.Frames(20);
        // The toast shows the flower's name plus the Unlock text. It is fully visible at 20 and 70
        // frames and has faded to zero by 90.
        Assert.Equal(ManaGarden.FlowerInfoDic[15].Name + " " + Language.GetStr("Common", "Unlock"), ManaReso.Get<Text>("O_Toast").text);
        Assert.Equal(1, Alpha("O_Toast"));
        Game.Frames(50);
        Assert.Equal(1, Alpha("O_Toast"));
        Game.Frames(20);
        Assert.Equal(0, Alpha("O_Toast"));
    }

    [Fact]
    public void HudTargetKeepsTheMiniGameButtonOverThePlayer()
    {
        Start(Past);
        ManaPlayer.Player.transform.position = new Vector3(1, 2, 3);
        // One frame is enough for the mini game button to follow the player's EnterGameTra child.
        Game.Frames(1);
        Assert.Equal(ManaPlayer.Player.ChildDic["EnterGameTra"].position, ManaReso.Get("C_MiniGame").position);
    }

    [Fact]
    public void ManaInfoShowsALineOnTheInfoPanelHidesThePanelAfterItsTimeAndTheLineAfter45Seconds()
    {
        // With Skill1 set to Buy and enough coins, paying adds one info line made of the J_Info1
        // text and the skill name.
        Start(save => { Past(save); Set(save, "Coin", "100000"); save.SelectSingleNode("SkillList/Skill[@ID='Skill1']").Attributes["ItemStatus"].Value = "Buy"; });
        Click("C_Manage");
        Open("Skill1");
        Game.Click("Fe_Btn");
        Game.Frames(20);
        Text line = ManaInfo.TextList.Single().Text;
        Assert.Equal(ManaReso.Get("J_Info"), line.transform.parent);
        Assert.Equal(Language.GetStr("UI", "J_Info1") + Language.GetStr("SkillName", "Skill1"), line.text);
        Assert.Equal(0.9f, Alpha("J_Info"));
        // Counted from the payment: at 520 frames the panel has faded but the line remains, at
        // 2240 it is still there, and by 2270 it is gone and inactive.
        Game.Frames(500);
        Assert.Equal(0, Alpha("J_Info"));
        Assert.Single(ManaInfo.TextList);
        Game.Frames(2240 - 520);
        Assert.Single(ManaInfo.TextList);
        Game.Frames(30);
        Assert.Empty(ManaInfo.TextList);
        Assert.False(line.gameObject.activeSelf);
    }

    [Fact]
    public void ASixthInfoLinePushesOutTheFirst()
    {
        Start(Past);
        // The list holds at most five lines, so the sixth drops the first, and five children of
        // J_Info stay active.
        for (int i = 1; i <= 6; i++) ManaInfo.Show("line" + i);
        Assert.Equal(new[] { "line2", "line3", "line4", "line5", "line6" }, ManaInfo.TextList.Select(t => t.Text.text));
        Assert.Equal(5, ManaReso.Get("J_Info").Cast<Transform>().Count(t => t.gameObject.activeSelf));
    }

    [Fact]
    public void AFlowersGoldRisesAsHudTextFadesAndGoesBackToItsPool()
    {
        // PlantList "1,0" puts flower 1 in slot 0; the test waits up to 800 frames for it to carry
        // an award.
        Start(save => { Past(save); Set(save, "PlantList", "1,0"); });
        Flower flower = ManaGarden.SlotList[0].Flower;
        Until(() => flower.Award, 800);
        // Tapping the gold background collects the award and spawns a HudText under A_HudParent.
        Tap(flower, flower.GoldBk);
        HudText hud = ManaReso.Get("A_HudParent").GetComponentInChildren<HudText>();
        Assert.StartsWith("<(金币)>+", hud.Text.text);
        float y = hud.transform.position.y;
        Game.Frames(20);
        // The text holds still for 20 frames, is rising and partly faded by 35, and by 65 is
        // inactive and back in the HudText pool.
        Assert.Equal(y, hud.transform.position.y);
        Game.Frames(15);
        Assert.True(hud.transform.position.y > y);
        Assert.InRange(hud.GetComponent<CanvasGroup>().alpha, 0.01f, 0.99f);
        Game.Frames(30);
        Assert.False(hud.gameObject.activeSelf);
        Assert.Contains(hud.transform, ManaReso.ObjectPool[ObjType.HudText]);
    }

    [Fact]
    public void TheDebugPanelShowsAndHidesFreesPaymentsUploadsUnlocksASlotAndResetsTheSave()
    {
        Start(Past);
        Click("E_ShowBtn");
        Assert.False(Shown("E_Group"));
        // The first click hides the debug group and the second shows it again.
        Click("E_ShowBtn");
        Assert.True(Shown("E_Group"));

        // With Ea_Free on, the garden upgrade goes through and Coin reads 0 afterwards.
        Click("Ea_Free");
        Click("C_Manage");
        Open("Ability1");
        Click("Fe_Btn");
        Assert.Equal((SkillStatus.Upgrade, 0d), (ManaCenter.SkillDic["Ability1"].ItemStatus, ManaCenter.Coin));

        int slots = ManaGarden.Slot;
        Click("Ea_Unlock");
        Assert.Equal(slots + 1, ManaGarden.Slot);

        // Counts the marker text in the log label by splitting on it; the test waits until the
        // count grows.
        Func<int> sent = () => ManaReso.Get<Text>("E_ScrrLab").text.Split("发送存档成功").Length;
        int before = sent();
        Game.Click("Ea_Send");
        Game.Until(() => sent() > before);

        // Reset asks the application to quit. Restarting with the kept save shows tutorial A on
        // again and the garden back to UnLock.
        Click("Ea_Reset");
        Assert.True(Application.isQuitting);
        Game.Reset(keepSave: true);
        Game.StartGame();
        Assert.True(ManaTutorial.TutorialA);
        Assert.Equal(SkillStatus.UnLock, ManaCenter.SkillDic["Ability1"].ItemStatus);
    }
}
