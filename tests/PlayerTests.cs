// The player character (ManaPlayer, Player on the DragonBones stand-in) and the UI controls of UIModule
// (TextPlus/ImagePlus, LightwallUI, PointsUI/UIPartical, HudTextPlus, ScrollRectPlus), and Effect back to its pool.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Each test builds either a whole game or a bare scene through the static Game, Scene and ManaReso
/// helpers. It then drives that scene by frames or clicks and reads the state back. All tests share
/// this static state, so the constructor resets it.
/// </summary>
public class PlayerTests : IDisposable
{
    public PlayerTests()
    {
        // xUnit makes a new instance for each test, so this reset runs before every test and keeps
        // one test's pools and objects out of the next.
        Game.Reset();
        // the atlas's sprites, as SpriteAsset reads them from the Atlas bundle: the coin twice as wide as high
        SpriteAsset.SpriteInfoDic = new Dictionary<string, SpriteInfo> { ["金币"] = Sprite(40, 20), ["钻石"] = Sprite(20, 20) };
    }

    /// <summary>
    /// xUnit calls Dispose after each test, so any error logged to Game.Errors fails that test,
    /// with all the messages joined as the failure text.
    /// </summary>
    public void Dispose() { Assert.True(Game.Errors.Count == 0, string.Join("\n", Game.Errors)); }

    /// <summary>
    /// Both sprites use the same UVs: the top-left quarter of the texture, listed clockwise from
    /// its top-left corner. Only Width and Height differ, and their ratio sets a tag quad's width.
    /// </summary>
    static SpriteInfo Sprite(float width, float height) => new SpriteInfo
    { Width = width, Height = height, UvList = new List<Vector2> { new Vector2(0, 1), new Vector2(0.5f, 1), new Vector2(0.5f, 0.5f), new Vector2(0, 0.5f) } };

    static void Start(Action<XmlNode> save, Action scene = null)
    {
        // TutorialA is cleared before the test's own edit runs, so a test can still override it.
        // scene lets tests move spawn points or set prefab sprites.
        Game.StartGame(s => { s["TutorialA"].Attributes[0].Value = "0"; save?.Invoke(s); }, scene);
    }

    /// <summary>
    /// Children are listed in sibling order. Tests read index 6 for the 眼睛 slot, 9 for 上衣, 10 for
    /// 裙子, and 11 and 12 for the two 鞋子.
    /// </summary>
    static string[] Armature(Component player) => player.transform.Find("Armature").Cast<Transform>().Select(t => t.name).ToArray();

    /// <summary>
    /// Positions come in stream order. Tests take vertex 1 minus vertex 0 as the first quad's width
    /// and vertex 3 minus vertex 0 as its height.
    /// </summary>
    static Vector3[] Positions(VertexHelper mesh)
    {
        var stream = new List<UIVertex>();
        mesh.GetUIVertexStream(stream);
        return stream.Select(v => v.position).ToArray();
    }

    [Fact]
    public void ThePlayerStandsAtPlayerPosTraInItsSavedOutfitAndAClickPlaysItsAnimationWithOtherEyes()
    {
        // The scene callback moves PlayerPosTra, and the player is then found at (1, -2, 0), which
        // shows it was placed at that transform.
        Start(save => save["Player"].Attributes[0].Value = "PlayerBrown", () => ManaReso.Get("PlayerPosTra").position = new Vector3(1, -2, 0));
        Player player = ManaPlayer.Player;
        Assert.Same(player.transform, ManaReso.Get("Player"));
        Assert.Equal(ObjType.PlayerBrown, ManaReso.ObjPoolDic[player.gameObject]);
        Assert.Equal(new Vector3(1, -2, 0), player.transform.position);
        // There are thirteen bones. 鞋子2 appears twice, once per foot, and every name from index 5
        // on carries the saved outfit's 2.
        Assert.Equal(new[] { "左腿", "右腿", "脖子", "左手", "右手", "脑壳2", "眼睛2", "嘴巴2", "头饰品2", "上衣2", "裙子2", "鞋子2", "鞋子2" }, Armature(player));

        // A click plays "newAnimation1", sets AnimLock and replaces slot 6 with EyeUac's
        // expression at the same sibling index.
        Game.Click(player.gameObject);
        Assert.Equal("newAnimation1", player.UAC.anim.lastAnimationName);
        Assert.True(player.AnimLock);
        Assert.Equal("眼睛表情1", Armature(player)[6]);
        Assert.Same(player.EyeUac.transform, player.transform.Find("Armature").GetChild(6));
        Transform eyes = player.EyeUac.transform;
        Game.Click(player.gameObject);  // locked while the animation plays
        // The same transform after the second click shows that no new EyeUac was made.
        Assert.Same(eyes, player.EyeUac.transform);

        player.UAC.anim.Play("newAnimation");  // the armature goes back to its idle animation when the click's one ends
        Assert.False(player.AnimLock);
        // Slot 6 holds the outfit's own eyes again, ready for the next click to swap them.
        Assert.Equal("眼睛2", Armature(player)[6]);
    }

    [Fact]
    public void TheClosetButtonsPutTheNextTopAndShoesInTheirSlotsAtTheirDepthsAndPrevTopTakesTheTopBack()
    {
        Start(save => save["Player"].Attributes[0].Value = "PlayerBrown");
        Player player = ManaPlayer.Player;
        // NextTop and NextShoe step from outfit 2 to outfit 3; both 鞋子 slots change together.
        player.NextTop();
        player.NextShoe();
        Assert.Equal(new[] { "上衣3", "裙子2", "鞋子3", "鞋子3" }, Armature(player).Skip(9));
        // Each new piece keeps its slot's sibling index and depth: z -0.003 for the top and -0.001
        // for both shoes.
        Assert.Equal(new[] { ("上衣3", 9, -0.003f), ("鞋子3", 11, -0.001f), ("鞋子3", 12, -0.001f) },
            new[] { player.TopUac, player.LeftShoeUac, player.RightShoeUac }.Select(uac => (uac.name, uac.transform.GetSiblingIndex(), uac.transform.localPosition.z)));

        player.PrevTop();
        // PrevTop steps back to 上衣2, in the same slot and at the same depth.
        Assert.Equal(("上衣2", 9, -0.003f), (player.TopUac.name, player.TopUac.transform.GetSiblingIndex(), player.TopUac.transform.localPosition.z));
        Game.Click(player.gameObject);
        Assert.Equal(("newAnimation1", "眼睛表情1"), (player.UAC.anim.lastAnimationName, Armature(player)[6]));
    }

    [Fact]
    public void TutorialA_PutsTheThreeCharactersSideBySideEachInItsOwnOutfit()
    {
        // With no save edit, TutorialA stays on. x = 3i - 6 puts PlayerPos1, 2 and 3 at -3, 0 and
        // 3.
        Game.StartGame(scene: () => { for (int i = 1; i <= 3; i++) ManaReso.Get("PlayerPos" + i).position = new Vector3(3 * i - 6, 1, 0); });
        var characters = new[] { (ManaPlayer.PlayerBrown, -3, "2"), (ManaPlayer.PlayerBlond, 0, "1"), (ManaPlayer.PlayerPink, 3, "3") };
        foreach (var (tra, x, outfit) in characters)
        {
            Assert.Equal(new Vector3(x, 1, 0), tra.position);
            // Slots 6 and 10 carry each character's outfit number: brown 2, blond 1, pink 3.
            Assert.Equal(("眼睛" + outfit, "裙子" + outfit), (Armature(tra)[6], Armature(tra)[10]));
        }
        Assert.Same(ManaPlayer.PlayerBlond, ManaPlayer.SeleTra);
    }

    [Fact]
    public void AFlowersGoldRisesWithTheCoinOfItsTagDrawnByTheImagePlusOfItsTextPlus()
    {
        Start(save => save["PlantList"].Attributes[0].Value = "1,0", () =>
        {
            GameObject prefab = Scene.Prefab("HudText", typeof(TextPlus), typeof(CanvasGroup), "Image", typeof(ImagePlus));
            // The TextPlus is linked to its child ImagePlus so that the gold text can draw its
            // tag.
            prefab.GetComponent<TextPlus>().ImagePlus = prefab.GetComponentInChildren<ImagePlus>();
        });
        Flower flower = ManaGarden.SlotList[0].Flower;
        // The award grows over time, so the loop waits for it but stops after 800 frames. The
        // click counts only when it lands on GoldBk.
        for (int i = 0; i < 800 && !flower.Award; i++) Engine.Frame();
        flower.OnPointerClick(new PointerEventData(null) { rawPointerPress = flower.GoldBk.gameObject });

        TextPlus text = ManaReso.Get("A_HudParent").GetComponentInChildren<TextPlus>();
        Assert.StartsWith("<(金币)>+", text.text);
        ImagePlus image = text.ImagePlus;
        Assert.True(image.Draw);
        UIVertex[] quad = image.VerticesList.Single();  // the coin at the tag's place, as high as the font (90) and twice as wide
        // Scaling 40 by 20 to a height of 90 gives a width of 90 * 40 / 20 = 180; y runs from 0
        // down to -90.
        Assert.Equal(new[] { new Vector3(0, 0), new Vector3(180, 0), new Vector3(180, -90), new Vector3(0, -90) }, quad.Select(v => v.position));
        Assert.Equal(SpriteAsset.SpriteInfoDic["金币"].UvList, quad.Select(v => v.uv0));
        Game.Frames(2);
        // After two frames the mesh holds the same positions as VerticesList.
        Assert.Equal(quad.Select(v => v.position), Positions(image.mesh));
    }

    [Theory]
    [InlineData("<(钻石)>10  <(金币)>5", 0f, 100f)]
    [InlineData("<(花朵)>Rose <(钻石)>", 110f)]  // a name the atlas does not know stays text
    [InlineData("Rose")]
    public void ATextPlusGivesItsImageAQuadAtEachTagTheAtlasKnows(string str, params float[] xs)
    {
        Game.Bundles();
        Scene.Objects("Lab", typeof(TextPlus), "Icon", typeof(ImagePlus));
        TextPlus text = ManaReso.Get<TextPlus>("Lab");
        text.ImagePlus = ManaReso.Get<ImagePlus>("Icon");
        text.fontSize = 20;
        text.text = str;
        // Each expected x is the left edge of one quad, with its top at y 0. For "Rose" no x is
        // passed, so no quad may be made.
        Assert.Equal(xs.Select(x => new Vector3(x, 0)), text.ImagePlus.VerticesList.Select(quad => quad[0].position));
        // Draw is on only when at least one quad was made.
        Assert.Equal(xs.Length > 0, text.ImagePlus.Draw);
    }

    [Fact]
    public void PlantingStartsTheItemsParticlesThatPointsUIDrawsAsQuadsAndClosingTheFlowersStopsThem()
    {
        Start(null, () => ((GameObject)ManaReso.ObjDic["FlowerItem"]).GetComponentInChildren<UIPartical>().sprite = new UnityEngine.Sprite { rect = new Rect(0, 0, 30, 15) });
        GameObject slot = ManaGarden.SlotList[0].gameObject;   // a tap on an open slot opens the flowers
        Garden.Instance.OnPointerClick(new PointerEventData(null) { rawPointerPress = slot, hovered = { slot } });
        FlowerInfo info = ManaGarden.FlowerInfoDic[2];
        // Planting flower 2 sets Plant and fires "Play" on the item's animator.
        info.Button.onClick.Invoke();
        Assert.True(info.Plant);
        Assert.Equal(new[] { "Play" }, info.UIPartical.Animator.triggers);
        // Two particles are emitted by hand, giving two quads and 8 vertices, each quad 4 by 2.
        info.UIPartical.ParticleSystem.Emit(2);
        Game.Frames(1);
        Vector3[] vertices = Positions(info.UIPartical.mesh);
        Assert.Equal(8, vertices.Length);
        Assert.Equal(new Vector3(4, 0), vertices[1] - vertices[0]);
        Assert.Equal(new Vector3(0, -2), vertices[3] - vertices[0]);

        Game.Click("G_Close");
        Game.Frames(20);
        // Closing the flowers adds "Stop" after "Play" within 20 frames.
        Assert.Equal(new[] { "Play", "Stop" }, info.UIPartical.Animator.triggers);
    }

    [Fact]
    public void BuyingTheBigSkillSpawnsTheLightwallThatDrawsItsParticlesThenGoesBackToItsPoolWhenTheyStop()
    {
        Start(save =>
        {
            XmlAttributeCollection garden = save.SelectSingleNode("SkillList/Skill[@ID='Ability1']").Attributes;
            garden["ItemStatus"].Value = "Upgrade";
            garden["Level"].Value = "1";
        }, () => Scene.Prefab("LightwallUI", typeof(ParticleSystem), typeof(LightwallUI)).GetComponent<LightwallUI>().sprite = new UnityEngine.Sprite { rect = new Rect(0, 0, 50, 25) });
        Game.Click("F_SkillBk11");
        LightwallUI lightwall = ManaReso.Get("Canvas").GetComponentInChildren<LightwallUI>();
        Assert.True(lightwall.ParticleSystem.isPlaying);
        lightwall.ParticleSystem.Emit(3);
        Game.Frames(1);
        Vector3[] vertices = Positions(lightwall.mesh);
        // Three emitted particles give three quads of 160 by 16, so 12 vertices.
        Assert.Equal(12, vertices.Length);
        Assert.Equal(new Vector3(160, 0), vertices[1] - vertices[0]);
        Assert.Equal(new Vector3(0, -16), vertices[3] - vertices[0]);

        Game.Frames(50);
        // Once its particles stop, the lightwall is deactivated and put back in the LightwallUI
        // pool. GetLightwall then returns that same object and reactivates it.
        Assert.False(lightwall.gameObject.activeSelf);
        Assert.Contains(lightwall.transform, ManaReso.ObjectPool[ObjType.LightwallUI]);
        Assert.Same(lightwall.GetComponent<ParticleSystem>(), ManaReso.GetLightwall());
        Assert.True(lightwall.gameObject.activeSelf);
    }

    [Fact]
    public void HudTextPlusRisesInItsDirectionOrGlidesToItsPosition()
    {
        // Only the ManaAnim manager is set up, not the whole game.
        Game.Manager<ManaAnim>();
        Scene.Objects("Hud", typeof(Text), typeof(Outline), typeof(CanvasGroup), typeof(HudTextPlus));
        HudTextPlus hud = ManaReso.Get<HudTextPlus>("Hud");
        hud.Show("+5", 30, 100);
        Game.Frames(10);
        // After 10 frames the text has risen from the origin to y 20, at font size 30 with the
        // outline off.
        Assert.Equal(new Vector3(0, 20, 0), hud.transform.position);
        Assert.Equal((30, false), (hud.Text.fontSize, hud.Outline.enabled));

        // When given a position, the text glides there instead, arriving within 30 frames.
        hud.Show("+6", 30, 0.5f, new Vector3(50, 60, 0));
        Game.Frames(30);
        Assert.Equal(new Vector3(50, 60, 0), hud.transform.position);
    }

    [Fact]
    public void ScrollRectPlusMovesItsContentAndCallsItsDragEvents()
    {
        Scene.Objects("Scrr", typeof(ScrollRectPlus), "Content", typeof(RectTransform));
        ScrollRectPlus scroll = ManaReso.Get<ScrollRectPlus>("Scrr");
        scroll.content = ManaReso.Get<RectTransform>("Content");
        var events = new List<string>();
        scroll.DragEvent = data => events.Add("drag " + data.delta.x);
        scroll.EndDragEvent = data => events.Add("end");
        var drag = new PointerEventData(null) { delta = new Vector2(-30, 0) };
        // Each event is called once, in order, and the delta of -30 moves the content 30 to the
        // left.
        scroll.OnDrag(drag);
        scroll.OnEndDrag(drag);
        Assert.Equal(new[] { "drag -30", "end" }, events);
        Assert.Equal(new Vector3(-30, 0, 0), scroll.content.localPosition);
    }
}
