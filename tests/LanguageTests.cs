/*
 * Tests the language switch on every kind of label, the language kept across a restart, number
 * shrinking and units in each language, and the theme and mini-game music with the sound and music
 * settings. Each test resets the game first. StartPastTutorial starts a player who is past
 * tutorial A and has a chosen coin count.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LanguageTests
{
    public LanguageTests() { Game.Reset(); }

    static string Text(string name) => ManaReso.Get<Text>(name).text;
    static Button Btn(string name) => ManaReso.Get<Button>(name);

    static void StartPastTutorial(string coin = "0")
    {
        // The coin count is written into the save as text, before the start reads it.
        Game.StartGame(save => { save["TutorialA"].Attributes[0].Value = "0"; save["Coin"].Attributes[0].Value = coin; });
    }

    [Fact]
    public void SwitchingLanguageWritesEveryLabelAgainAndColoursTheButtons()
    {
        // In English, 12345 coins shrink to "12.3K".
        StartPastTutorial("12345");
        Assert.Equal(("Settings", "12.3K", "Garden"), (Text("L_Tit"), Text("F_CoinLab"), ManaCenter.SkillDic["Ability1"].ItemTit.text));

        Btn("L_TraChi").onClick.Invoke();

        Assert.Equal((Lan.ChineseTraditional, Lan.ChineseTraditional), (ManaLan.CurrentLan, Language.Lan));
        Assert.Equal("設定", Text("L_Tit"));                                              // a label ManaLan keeps
        // The Chinese languages shrink by ten thousands, so 12345 becomes 1.2 of that unit.
        Assert.Equal(("1.2萬", "1.2萬"), (Text("F_CoinLab"), Text("C_CoinLab")));          // ManaCenter's labels
        Assert.Equal("擁有1000金幣。", ManaAchieve.AchieveDic[3].Lab.text);                  // an achievement's
        Assert.Equal("花園", ManaCenter.SkillDic["Ability1"].ItemTit.text);                 // a SkillRoot's title (kept) and description
        Assert.Equal("每分鐘遊客30人，每人1金幣。", ManaCenter.SkillDic["Ability1"].ItemLab.text);
        Assert.Contains(ManaLan.TextMeshDic.Keys, mesh => mesh.text == "未開放");            // a slot's sign
        // The current language's button is orange and cannot be pressed. The other two are light
        // gray and pressable.
        Assert.Equal((Shortcut.Orange, Shortcut.LightGray, Shortcut.LightGray), (Btn("L_TraChi").image.color, Btn("L_SimChi").image.color, Btn("L_English").image.color));
        Assert.Equal((false, true, true), (Btn("L_TraChi").interactable, Btn("L_SimChi").interactable, Btn("L_English").interactable));
        // The switch plays exactly one clip, the button click.
        Assert.Equal(ManaAudio.BtnClip, Assert.Single(ManaAudio.MusicClip.oneShots));

        Btn("L_English").onClick.Invoke();

        Assert.Equal(("Settings", "12.3K", "Have 1000 coins."), (Text("L_Tit"), Text("F_CoinLab"), ManaAchieve.AchieveDic[3].Lab.text));
        Assert.Equal((Shortcut.LightGray, Shortcut.LightGray, Shortcut.Orange), (Btn("L_TraChi").image.color, Btn("L_SimChi").image.color, Btn("L_English").image.color));
        Assert.Equal((true, true, false), (Btn("L_TraChi").interactable, Btn("L_SimChi").interactable, Btn("L_English").interactable));
    }

    [Fact]
    public void TheNextStartComesBackInTheSavedLanguage()
    {
        StartPastTutorial();
        Btn("L_SimChi").onClick.Invoke();
        // Saving writes the chosen language into the persistent save folder.
        ManaData.SavePlayerConfig();
        ManaData.SaveXml();

        // keepSave keeps that folder, so the fresh start below reads the saved language from disk
        // instead of the default save.
        Game.Reset(keepSave: true);
        Game.StartGame();

        Assert.Equal((Lan.ChineseSimplified, Lan.ChineseSimplified), (ManaLan.CurrentLan, Language.Lan));
        Assert.Equal(("设置", "开始", "得分："), (Text("L_Tit"), Text("D_BeginLab"), Text("D_ScoreLab")));   // ManaLan.Add, SetText with GetStr, SetText
        Assert.Equal("每分钟游客30人，每人1金币。", ManaCenter.SkillDic["Ability1"].ItemLab.text);
    }

    [Fact]
    public void NumbersShrinkAtEachBoundaryInEachLanguage()
    {
        // Each row holds a language, an input, the shrunk value and the string expected for it.
        // English steps by thousands up to T, and the Chinese languages by ten thousands. One
        // decimal is kept and truncated, not rounded: 999999 gives 999900 and "999.9K".
        var table = new (Lan lan, double value, long shrunk, string str)[]
        {
            (Lan.English, 999, 999, "999"), (Lan.English, 1000, 1000, "1K"), (Lan.English, 1234, 1200, "1.2K"),
            (Lan.English, 999999, 999900, "999.9K"), (Lan.English, 1e6, 1000000, "1M"), (Lan.English, 999999999, 999900000, "999.9M"),
            (Lan.English, 1e9, 1000000000, "1B"), (Lan.English, 999999999999, 999900000000, "999.9B"),
            (Lan.English, 1e12, 1000000000000, "1T"), (Lan.English, 999999999999999, 999900000000000, "999.9T"),
            (Lan.ChineseSimplified, 9999, 9999, "9999"), (Lan.ChineseSimplified, 10000, 10000, "1万"), (Lan.ChineseSimplified, 12345, 12000, "1.2万"),
            (Lan.ChineseSimplified, 99999999, 99999000, "9999.9万"), (Lan.ChineseSimplified, 1e8, 100000000, "1亿"),
            (Lan.ChineseSimplified, 999999999999, 999990000000, "9999.9亿"), (Lan.ChineseSimplified, 1e12, 1000000000000, "1万亿"),
            (Lan.ChineseSimplified, 9999999999999998, 9999900000000000, "9999.9万亿"),
            (Lan.ChineseTraditional, 9999, 9999, "9999"), (Lan.ChineseTraditional, 10000, 10000, "1萬"),
            (Lan.ChineseTraditional, 1e8, 100000000, "1億"), (Lan.ChineseTraditional, 1e12, 1000000000000, "1萬億"),
        };
        foreach (var (lan, value, shrunk, str) in table)
        {
            ManaLan.CurrentLan = lan;
            // The language and the input are part of the compared tuple, so a failing row names
            // itself in the message.
            Assert.Equal((lan, value, shrunk, str), (lan, value, Auxiliary.ShrinkNumber(value), Auxiliary.ShrinkNumberStr(value)));
        }
        ManaLan.CurrentLan = Lan.English;
        // With two places, 1234 gives "1.23K", but 1200 gives "1.2K" because the trailing zero is
        // dropped.
        Assert.Equal(("1.23K", "1.2K"), (Auxiliary.ShrinkNumberStr(1234, 2), Auxiliary.ShrinkNumberStr(1200, 2)));   // two places, or those there are
        // The first value past each language's largest unit throws. Assert.Throws requires the
        // exact Exception type, not a subclass.
        foreach (var (lan, top) in new[] { (Lan.English, 1e15), (Lan.ChineseSimplified, 1e16), (Lan.ChineseTraditional, 1e16) })
        {
            ManaLan.CurrentLan = lan;
            Assert.Throws<Exception>(() => Auxiliary.ShrinkNumber(top));
            Assert.Throws<Exception>(() => Auxiliary.ShrinkNumberStr(top));
        }
        ManaLan.CurrentLan = Lan.English;
        // English puts a space before the unit, with the singular for 0 and 1 and the plural from
        // 2. The Chinese unit has no space and no plural.
        Assert.Equal((" Second", " Second", " Seconds"), (Auxiliary.GetUnit(0, Unit.Second), Auxiliary.GetUnit(1, Unit.Second), Auxiliary.GetUnit(2, Unit.Second)));
        ManaLan.CurrentLan = Lan.ChineseSimplified;
        Assert.Equal("秒", Auxiliary.GetUnit(2, Unit.Second));
        ManaLan.CurrentLan = Lan.ChineseTraditional;
        Assert.Equal("秒", Auxiliary.GetUnit(1, Unit.Second));
    }

    static AudioSource Theme => ManaAudio.MusicTheme;
    static AudioSource Mini => ManaAudio.MusicMini;

    static void EnterMiniGame()
    {
        Btn("C_MiniGame").onClick.Invoke();
    }

    [Fact]
    public void ThemeAndMiniGameMusicCrossFadeAndLoop()
    {
        StartPastTutorial();
        // This waits up to 60 s of real time for the theme to start.
        Game.Until(() => Theme.isPlaying, 60);
        Game.Until(() => !Theme.isPlaying, 60);                         // the 3 s track ended, faded in...
        // The track has faded in to full volume by the time it ends.
        Assert.Equal(1f, Theme.volume);
        // After 60 more frames the theme is still silent, and after 80 it plays again.
        Game.Frames(60);
        Assert.False(Theme.isPlaying);
        Game.Frames(20);
        Assert.True(Theme.isPlaying);                               // ...and comes again 1.5 s later

        EnterMiniGame();
        // Entering the mini game plays the bubble clip as the latest one-shot.
        Assert.Equal(ManaAudio.BubbleClip, ManaAudio.MusicClip.oneShots[^1]);
        Game.Frames(140);
        // After 140 frames the cross-fade is done: the theme is at 0 and the mini-game track plays
        // at full volume.
        Assert.Equal((0f, true, 1f), (Theme.volume, Mini.isPlaying, Mini.volume));
        Game.Frames(50);
        Assert.False(Mini.isPlaying);
        Game.Frames(75);
        Assert.True(Mini.isPlaying);                                // the mini-game track loops too

        Btn("Da_Quit").onClick.Invoke();
        Game.Frames(140);
        // Quitting from the mini game's panel fades the theme back in and the mini-game track out.
        Assert.Equal((true, 1f, 0f), (Theme.isPlaying, Theme.volume, Mini.volume));
    }

    [Fact]
    public void SoundOffPlaysNoClipAndMusicOffPlaysNoTrack()
    {
        StartPastTutorial();
        Btn("L_AudioBtn").onClick.Invoke();
        // The audio button turns sound off only once it is confirmed. The language click after it
        // then plays no clip.
        Btn("L_Confirm").onClick.Invoke();
        Btn("L_SimChi").onClick.Invoke();
        Assert.Empty(ManaAudio.MusicClip.oneShots);
        Assert.Equal((false, true), (Active("L_AudioOn"), Active("L_AudioOff")));
        // Turning sound back on plays the click of that same button.
        Btn("L_AudioBtn").onClick.Invoke();
        Assert.Equal(ManaAudio.BtnClip, Assert.Single(ManaAudio.MusicClip.oneShots));
        Assert.Equal((true, false), (Active("L_AudioOn"), Active("L_AudioOff")));

        Game.Until(() => !Theme.isPlaying, 60);
        Game.Frames(10);                                            // the theme ended; its loop waits 1.5 s to play it again
        Btn("L_MusicBtn").onClick.Invoke();
        Assert.Equal((false, true), (Active("L_MusicOn"), Active("L_MusicOff")));
        // With music off during the loop's wait, the theme does not come back over 100 frames.
        for (int i = 0; i < 5; i++) { Game.Frames(20); Assert.False(Theme.isPlaying); }
        Btn("L_MusicBtn").onClick.Invoke();
        // Turning music on again restarts the theme within 80 frames.
        Game.Frames(80);
        Assert.True(Theme.isPlaying);
        Assert.Equal((true, false), (Active("L_MusicOn"), Active("L_MusicOff")));

        // Music off also stops a theme that is playing, and the mini game then starts neither
        // track.
        Btn("L_MusicBtn").onClick.Invoke();
        Assert.False(Theme.isPlaying);
        EnterMiniGame();
        for (int i = 0; i < 5; i++) { Game.Frames(30); Assert.False(Theme.isPlaying || Mini.isPlaying); }
    }

    static bool Active(string name) => ManaReso.Get(name).gameObject.activeSelf;
}
