// Stand-in for the Unity scene and the UI prefabs, which the engine loads before Main runs: the named objects that the
// game's start and jobs look up, with the components that the scripts use on them, in the state the game expects them,
// and the prefabs they instantiate; it also brings up the game server stand-in and creates the object that carries Main.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Scene
{
    // name, then the components of that object (every object also has a CanvasGroup)
    const string Named = @"
        A_HudParent
        B_SignIn CanvasGroup
        Ba_Confirm Image Button
        Ba_ConfirmLab Text
        Ba_IconLab Text
        Ba_Lab Text
        Ba_Notice CanvasGroup
        Bb_Confirm Image Button
        Bb_ConfirmLab Text
        Bb_Get Image Button
        Bb_GetLab Text
        Bb_Grid
        Bb_IconA
        Bb_IconA0 Image
        Bb_IconB Image
        Bb_InfoLabA Text
        Bb_InfoLabB Text
        Bb_Rotate
        Bb_SignIn CanvasGroup
        Bb_Title Text
        Bird0 SpriteRenderer
        C_Achieve Image Button Outline
        C_Coin
        C_CoinLab Text
        C_CostLab Text
        C_Garden
        C_GardenLab Text
        C_Group CanvasGroup
        C_Group0 CanvasGroup
        C_Group1
        C_Group2
        C_IncomeLab Text
        C_Main CanvasGroup
        C_Manage Image Button Outline
        C_ManageArrow0
        C_MiniArrow0
        C_MiniArrow1
        C_MiniGame Image Button CanvasGroup
        C_MiniGameLab Text
        C_Pos
        C_Return Image Button
        C_ReturnArrow0
        C_Setting Image Button
        C_Visit Image Button
        C_VisitArrow0
        C_VisitLab Text
        Cloud1
        Cloud2
        Cloud3
        D_Begin Image Button
        D_BeginArrow0
        D_BeginArrow1
        D_BeginLab Text
        D_Fertilize1
        D_Fertilize2 Image Button
        D_FlowerArrow
        D_FlowerArrow1
        D_FlowerArrow2
        D_FlowerArrow3
        D_FlowerArrow4
        D_FlowerArrow5
        D_FlowerArrow6
        D_FlowerBtn1 Image Button
        D_FlowerBtn2 Image Button
        D_FlowerBtn3 Image Button
        D_FlowerBtn4 Image Button
        D_FlowerBtn5 Image Button
        D_FlowerBtn6 Image Button
        D_FlowerIcon Image
        D_FlowerIcon1 Image
        D_FlowerIcon2 Image
        D_FlowerIcon3 Image
        D_FlowerIcon4 Image
        D_FlowerIcon5 Image
        D_FlowerIcon6 Image
        D_FlowerTick
        D_FlowerTick1
        D_FlowerTick2
        D_FlowerTick3
        D_FlowerTick4
        D_FlowerTick5
        D_FlowerTick6
        D_Grid
        D_HudParent
        D_Mask Image
        D_MiniGame CanvasGroup
        D_Operate1
        D_Operate2
        D_PrepareLab Text
        D_PrepareLayout1
        D_PrepareLayout2
        D_Quit Image Button
        D_Rip1
        D_Rip2 Image Button
        D_ScoreLab Text
        D_Status1
        D_Status2
        D_StatusLab Text
        D_Timer
        D_TimerIcon Image
        D_TimerLab Text
        D_Water1
        D_Water2 Image Button
        D_WaterArrow0
        D_WaterArrow1
        Da_Arrow0
        Da_Arrow1
        Da_Cancel Image Button
        Da_CancelLab Text
        Da_CoinGroup ContentSizeFitter
        Da_CoinLab Text
        Da_Diamond
        Da_DiamondGroup ContentSizeFitter
        Da_DiamondLab Text
        Da_Flower
        Da_FlowerGroup
        Da_FlowerIcon Image
        Da_FlowerLab Text
        Da_GetAward Image Button CanvasGroup
        Da_GetAwardLab Text
        Da_HGroup1
        Da_Info CanvasGroup
        Da_Lab Text
        Da_Quit Image Button
        Da_QuitLab Text
        Da_ScoreLab Text
        Da_ScoreTit Text
        Da_Star1
        Da_Star2
        Da_Star3
        Da_Tit Text
        Da_VGroup VerticalLayoutGroup
        E_CentralBtn Image Button
        E_Group
        E_ScrrLab Text
        E_ShowBtn Image Button
        E_ShowLab Text
        Ea_Central
        Ea_Close Image Button
        Ea_Free Image Button
        Ea_Reset Image Button
        Ea_Send Image Button
        Ea_Unlock Image Button
        F_Arrow0
        F_Close Image Button
        F_CoinLab Text
        F_CoinPersonBtn Image Button
        F_CoinPersonLab Text Outline
        F_DiamondLab Text
        F_Elf Image Button
        F_ElfIcon
        F_ElfLab Text
        F_Flower Image Button
        F_FlowerLab Text
        F_Garden Image Button
        F_GardenIcon
        F_GardenLab Text
        F_Magic Image Button
        F_MagicIcon
        F_MagicLab Text
        F_Manage Image
        F_Manage0
        F_PersonBtn Image Button
        F_PersonLab Text Outline
        F_PosTra
        F_Skill1
        F_SkillBk10 Image
        F_SkillBk11 Image Button
        F_SkillLab1 Text
        F_Store Image Button
        F_StoreIcon
        F_StoreLab Text
        Fa_Garden
        Fa_Grid
        Fb_Grid RectTransform GridLayoutGroup
        Fb_Magic
        Fb_Scrr ScrollRect RectTransform
        Fc_Grid RectTransform GridLayoutGroup
        Fc_Scrr ScrollRect RectTransform
        Fc_Store
        Fd_Elf
        Fd_Grid
        Fe_Arrow0
        Fe_Arrow1
        Fe_Btn Image Button
        Fe_BtnLab Text
        Fe_Close Image Button
        Fe_Icon Image
        Fe_Info CanvasGroup
        Fe_Lab0 Text
        Fe_Lab1 Text
        Fe_Tit Text
        Ff_SkillBar
        Fg_Btn Image Button
        Fg_BtnLab Text
        Fg_Close Image Button
        Fg_Lab Text
        Fg_Reconnect CanvasGroup
        Fg_Tit Text
        G_Arrow0
        G_Close Image Button
        G_CollectLab1 Text
        G_CollectLab2 Text
        G_Flower CanvasGroup
        G_PosTraL
        G_PosTraR
        G_Regular Image Button
        G_RegularGrid
        G_RegularLab Text
        G_RegularScrr
        G_Retrieve Image Button
        G_RetrieveLab Text
        G_Special Image Button
        G_SpecialLab Text
        G_SpecialScrr
        G_Tit Text
        Garden2
        Garden3
        Garden4
        GardenMini
        GardenPage
        H_Close Image Button
        H_FlowerCard CanvasGroup
        H_Icon2 Image
        H_Lab Text
        H_Retrieve Image Button
        H_RetrieveLab Text
        I_BlackMask CanvasGroup
        I_Lab
        J_Info CanvasGroup
        K_Bubble Image
        K_Bubble0
        K_Cancel Image Button
        K_CancelLab Text
        K_Confirm Image Button
        K_ConfirmLab Text
        K_Icon Image
        K_Lab Text
        K_Tit Text
        L_AudioBtn Image Button
        L_AudioLab Text
        L_AudioOff
        L_AudioOn
        L_AudioTit Text
        L_ChangeBtn Image Button
        L_ChangeLab Text
        L_Confirm Image Button
        L_ConfirmLab Text
        L_English Image Button
        L_EnglishLab Text
        L_LanguageTit Text
        L_MusicBtn Image Button
        L_MusicLab Text
        L_MusicOff
        L_MusicOn
        L_ReportBtn Image Button
        L_ReportLab Text
        L_Setting CanvasGroup
        L_ShareBtn Image Button
        L_ShareLab Text
        L_SimChi Image Button
        L_SimChiLab Text
        L_SupportTit Text
        L_Tit Text
        L_TraChi Image Button
        L_TraChiLab Text
        L_UserLab Text
        L_UserTit Text
        La_Cancel Image Button
        La_CancelLab Text
        La_Confirm Image Button
        La_ConfirmLab Text
        La_Info CanvasGroup
        La_InputField InputField
        La_Lab Text
        La_Mask
        La_Placeholder Text
        La_Tit Text
        Lb_Cancel Image Button
        Lb_CancelLab Text
        Lb_Confirm Image Button
        Lb_ConfirmLab Text
        Lb_Info CanvasGroup
        Lb_InputLab Text
        Lb_Placeholder Text
        Lb_Tit Text
        M_Achieve Image
        M_Achieve0
        M_Close Image Button
        M_Grid
        M_PosTra
        M_Tit Text
        MiniLeft
        MiniPos
        MiniRight1
        MiniRight2
        N_Arrow CanvasGroup
        N_Confirm Image Button CanvasGroup
        N_Mask Image
        N_Tutorial CanvasGroup
        O_Toast Text
        PlayerBk1
        PlayerBk2
        PlayerBk3
        PlayerPos1
        PlayerPos2
        PlayerPos3
        PlayerPosTra
        Pos21
        Pos22
        Pos31
        Pos32
        Pos41
        Pos42
        Rainbow SpriteRenderer
        SlotMini1
        SlotMini2
        SlotMini3
        SlotMini4
        SlotMini5
        SlotMini6
        SlotMini7
        SlotMini8
        SlotMini9
        Tree1 SpriteRenderer
        Tree2 SpriteRenderer
        TutorialCollider BoxCollider2D
        TutorialMask SpriteRenderer";

    // what the game only opens or fades in starts hidden: panels at alpha 0, masks transparent, the decorations also inactive
    const string HiddenPanels = "B_SignIn Ba_Notice Bb_SignIn C_Group C_MiniGame D_MiniGame Da_Info Da_GetAward Fe_Info Fg_Reconnect G_Flower H_FlowerCard J_Info L_Setting La_Info Lb_Info N_Arrow O_Toast";
    const string HiddenMasks = "D_Mask K_Bubble N_Mask";
    const string HiddenDecorations = "Rainbow Tree1 Tree2 Bird0";

    public static GameServer Server;

    /// <summary>Builds the scene: the named objects, handed to ManaReso.TraDic, and the prefabs, handed to ManaReso.ObjDic.</summary>
    public static void Build()
    {
        Objects(Named.Split(new[] { ';', '\n' }, StringSplitOptions.RemoveEmptyEntries)
            .Select(row => row.Split(' ', StringSplitOptions.RemoveEmptyEntries)).Where(row => row.Length > 0)
            .SelectMany(row => new object[] { row[0], typeof(CanvasGroup) }.Concat(row.Skip(1).Select(TypeOf))).ToArray());
        foreach (var name in HiddenPanels.Split(' ')) ManaReso.Get<CanvasGroup>(name).alpha = 0;
        foreach (var name in HiddenMasks.Split(' ')) ManaReso.Get<Image>(name).color = new Color(1, 1, 1, 0);
        foreach (var name in HiddenDecorations.Split(' '))
        {
            ManaReso.Get<SpriteRenderer>(name).color = new Color(1, 1, 1, 0);
            ManaReso.SetActive(name, false);
        }
        ManaReso.Get("K_Bubble0").localScale = Vector3.zero;
        ManaReso.Get("F_Manage0").position = ManaReso.Get("M_Achieve0").position = new Vector3(0, -10, 0); // below the screen
        ManaReso.Get<ScrollRect>("Fb_Scrr").content = (RectTransform)ManaReso.Get("Fb_Grid");
        ManaReso.Get<ScrollRect>("Fc_Scrr").content = (RectTransform)ManaReso.Get("Fc_Grid");
        Prefabs();
    }

    /// <summary>Starts the game as the phone does once the scene is loaded: the server stand-in on 127.0.0.1, ManaServer.Url
    /// pointed at it, and the scene object that carries Main.</summary>
    public static void Start()
    {
        Server ??= new GameServer().Start();
        ManaServer.Url = Server.Url;
        new GameObject("Main").AddComponent<Main>();
    }

    /// <summary>Makes scene objects (a name, then the components of that object) under one root and hands them to ManaReso.TraDic.</summary>
    public static Transform Objects(params object[] spec)
    {
        var root = new GameObject("SceneRoot" + Guid.NewGuid().ToString("N")).transform;
        GameObject current = null;
        foreach (var item in spec)
        {
            if (item is string name) { current = new GameObject(name); current.transform.SetParent(root, false); }
            else current.AddComponent((Type)item);
        }
        foreach (Transform child in root) Auxiliary.CompileDic(child, ManaReso.TraDic);
        return root;
    }

    /// <summary>Makes a prefab: the placeholder asset of that name from a bundle, with the children and components given as
    /// in Objects (types before the first name go on the prefab's root; "A/B" is B under A), and hands it to ManaReso.ObjDic, where Load finds it.</summary>
    public static GameObject Prefab(string name, params object[] spec)
    {
        // In Unity, LoadFromFile on a path that is not a bundle, such as this temp folder, returns
        // null, so the LoadAsset call would throw; here it must return a named placeholder.
        var prefab = AssetBundle.LoadFromFile(Path.GetTempPath()).LoadAsset<GameObject>(name);
        GameObject current = prefab;
        foreach (var item in spec)
        {
            if (item is string child)
            {
                int slash = child.LastIndexOf('/');
                current = new GameObject(child.Substring(slash + 1));
                current.transform.SetParent(slash < 0 ? prefab.transform : prefab.transform.Find(child.Substring(0, slash)), false);
            }
            else current.AddComponent((Type)item);
        }
        ManaReso.ObjDic[name] = prefab;
        return prefab;
    }

    static Type TypeOf(string name) =>
        Type.GetType("UnityEngine.UI." + name + ", Stubs") ?? Type.GetType("UnityEngine." + name + ", Stubs") ?? Type.GetType(name + ", Assembly-CSharp");

    static void Prefabs()
    {
        var page = Prefab("Page");
        for (int i = 0; i < 9; i++)
        {
            var slot = new GameObject("Slot" + i, typeof(BoxCollider2D));
            slot.transform.SetParent(page.transform, false);
            new GameObject("Icon").transform.SetParent(slot.transform, false);
            new GameObject("Sign", typeof(TextMesh)).transform.SetParent(slot.transform.GetChild(0), false);
            new GameObject("SlotArrow").transform.SetParent(slot.transform, false);
        }
        Prefab("FlowerItem", typeof(Button), typeof(Image), "Lab", typeof(Text), "Icon", typeof(Image), "Arrow0",
            "UIParticle System", typeof(UIPartical), typeof(Animator), typeof(ParticleSystem));
        Prefab("SkillItem", typeof(RectTransform), "Tit", typeof(Text), "Lab", typeof(Text), "Icon", typeof(Image), "Btn", typeof(Button), typeof(Image), "BtnLab", typeof(Text), "Arrow0", "Arrow1");
        Prefab("AchieveItem", "Tit", typeof(Text), "Lab", typeof(Text), "Icon", typeof(Image), "Slider", typeof(Slider), "Btn", typeof(Button), typeof(Image), "BtnLab", typeof(Text));
        Prefab("SignItem", "Lab1", typeof(Text), "Lab2", typeof(Text), "Icon1", typeof(Image), "Icon2", typeof(Image));
        Prefab("Flower", typeof(BoxCollider2D), "FlowerIcon", typeof(SpriteRenderer), "GoldBk", typeof(SpriteRenderer), "GoldIcon", typeof(SpriteRenderer),
            "GoldPosTra", "ScorePosTra", "FlashLight", typeof(Animator), "Flash", "Particle System", typeof(ParticleSystem), "MiniGame",
            "MiniGame/OperateBk", typeof(SpriteRenderer), "MiniGame/OperateIcon", typeof(SpriteRenderer), "MiniGame/OperateOutline1", typeof(SpriteRenderer));
        Prefab("Player", typeof(BoxCollider2D), "EnterGameTra", "Pos1", "Pos2");
        foreach (var track in Prefab("Music", "Theme", typeof(AudioSource), "Mini", typeof(AudioSource), "Clip", typeof(AudioSource)).GetComponentsInChildren<AudioSource>().Take(2))
        { track.volume = 0; track.clip = new AudioClip { name = track.name, length = 3 }; } // the theme and mini-game tracks fade in from silence
        Prefab("MainCamera", typeof(Camera)).tag = "MainCamera";
        Prefab("Star", typeof(Rigidbody2D), typeof(BoxCollider2D), "Icon", typeof(SpriteRenderer));
        Prefab("HudText", typeof(Text), typeof(CanvasGroup));
        Prefab("InfoItem", typeof(Text));
        Prefab("DropGold", typeof(SpriteRenderer), typeof(BoxCollider2D));
        Prefab("DropDiamond", typeof(SpriteRenderer), typeof(BoxCollider2D));
        Prefab("Tutorial", typeof(SpriteRenderer), typeof(BoxCollider2D));
        Prefab("Firework", typeof(ParticleSystem));
        Prefab("LightwallUI", typeof(ParticleSystem));
        foreach (ObjType elf in Enum.GetValues(typeof(ObjType)))
            if (elf.ToString().StartsWith("Bee") || elf.ToString().StartsWith("Butterfly")) Prefab(elf.ToString(), "Elf", typeof(Animator));
    }
}
