/*
 * Checks that the save survives a restart. A quit writes PlayerConfig.xml in encrypted form and
 * stores the player id and a "config" value in PlayerPrefs. Restart starts again with keepSave, so
 * the file and those prefs are still there. A missing file, or one that fails the "config" check,
 * is restored from the server copy that Ea_Send or the sixty-second timer uploaded. A file with no
 * Version, or a failed check with no id, gives the default save. Other tests cover the debug
 * panel, account change, the request query string and a bug report mailed to a local netDumbster
 * server.
 */
using System.IO;
using System.Net;
using System.Xml;
using netDumbster.smtp;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SaveTests
{
    /// <summary>
    /// Reset is called without keepSave, so no save from another test carries over.
    /// </summary>
    public SaveTests() { Game.Reset(); }

    static string SavePath => Application.persistentDataPath + "/PlayerConfig.xml";

    static void Start()
    {
        // Clearing TutorialA keeps the tutorial off for the test.
        Game.StartGame(save => save["TutorialA"].Attributes[0].Value = "0");
    }

    /// <summary>The next start after a quit, on the save that the quit left.</summary>
    static void Restart()
    {
        // keepSave keeps the file and the PlayerPrefs that Application.Quit wrote, and StartGame
        // then loads them unchanged.
        Game.Reset(keepSave: true);
        Game.StartGame();
    }

    /// <summary>
    /// Calls the listeners directly, without pointer events and whatever the button's interactable
    /// state.
    /// </summary>
    static void Press(string button) => ManaReso.Get<Button>(button).onClick.Invoke();

    static string Bubble => ManaReso.Get<Text>("K_Lab").text;

    static bool ServerHolds(string id, double coin) =>
        Scene.Server.Saves.TryGetValue(id, out string save) && save.Contains("<Coin value=\"" + coin + "\"");

    [Fact]
    public void QuitSavesEncryptedWithItsHashAndTheNextStartReadsItBack()
    {
        Start();
        ManaCenter.Coin = 1234;
        ManaCenter.Diamond = 56;
        string id = ManaServer.ID;

        Application.Quit();

        string file = File.ReadAllText(SavePath);
        Assert.Contains("EncryptedData", file);
        // Not even the Coin element's name appears in the file, so the whole content was
        // encrypted.
        Assert.DoesNotContain("Coin", file);
        Assert.Equal(id, PlayerPrefs.GetString("id"));
        Assert.NotEmpty(PlayerPrefs.GetString("config"));
        Restart();
        // TutorialA stays off, so the flag was read from the file.
        Assert.False(ManaTutorial.TutorialA);
        Assert.Equal(1234, ManaCenter.Coin);
        Assert.Equal(56, ManaCenter.Diamond);
        Assert.Equal(id, ManaServer.ID);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void ASaveWhoseHashDoesNotMatchOrThatIsMissingComesBackFromTheServer(bool missing)
    {
        Start();
        ManaCenter.Coin = 700;
        Press("Ea_Send");
        // The upload runs in the background, so the test waits until the server holds 700 before
        // writing 900 locally.
        Game.Until(() => ServerHolds(ManaServer.ID, 700));
        ManaCenter.Coin = 900;
        Application.Quit();

        // In both cases the local file is rejected, so the start takes the server's 700 rather
        // than the 900 from the quit.
        if (missing) File.Delete(SavePath);
        else PlayerPrefs.SetString("config", "0");
        Restart();

        Assert.Equal(700, ManaCenter.Coin);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void ASaveWithNoVersionOrDamagedWithNoIdGivesTheDefaultSave(bool noVersion)
    {
        Start();
        ManaCenter.Coin = 800;
        Application.Quit();

        if (noVersion)
        {
            var doc = new XmlDocument();
            doc.Load(SavePath);
            // The file is decrypted to remove Version and then encrypted again, so only that
            // element differs.
            Auxiliary.DecryptXml(doc);
            doc.DocumentElement.RemoveChild(doc.DocumentElement["Version"]);
            Auxiliary.EncryptXml(doc);
            doc.Save(SavePath);
        }
        else
        {
            PlayerPrefs.SetString("config", "0");
            PlayerPrefs.SetString("id", "");
        }
        Restart();

        Assert.True(ManaTutorial.TutorialA);
        Assert.Equal(0, ManaCenter.Coin);
        // The default save is written back with Version 1.
        if (noVersion) Assert.Contains("<Version value=\"1\"", File.ReadAllText(SavePath));
    }

    [Fact]
    public void ARequestsQueryKeepsEachValueWhole()
    {
        var data = new URLRequestData();
        // Spaces, &, = and a non-ASCII character each have to be escaped for the value to come
        // back whole.
        data.Add("u", "a b&c=d 花");
        data.Add("l", 1);
        var encrypted = new URLRequestData(true);
        encrypted.Add("u", "x1");   // its cipher text holds a +

        var query = System.Web.HttpUtility.ParseQueryString(data.GetDataString());
        Assert.Equal(("a b&c=d 花", "1"), (query["u"], query["l"]));
        // The encrypted request sends a single v parameter holding the cipher of its fields as
        // JSON; the + must not come back as a space.
        Assert.Equal(DecryptionUtil.Encryption("{\"u\":\"x1\"}"), System.Web.HttpUtility.ParseQueryString(encrypted.GetDataString())["v"]);
    }

    [Fact]
    public void ResetOnTheDebugPanelBringsBackTheDefaultSave()
    {
        Start();
        ManaCenter.Coin = 5000;

        Press("Ea_Reset");

        Assert.True(Application.isQuitting);
        Restart();
        Assert.True(ManaTutorial.TutorialA);
        Assert.Equal(0, ManaCenter.Coin);
    }

    [Fact]
    public void TheSaveGoesUpEverySixtySecondsAndFromTheDebugPanel()
    {
        Start();
        ManaCenter.Coin = 321;

        // The 3000 frames are taken as the sixty seconds, and the upload still needs a wait
        // afterwards.
        Game.Frames(3000);
        Game.Until(() => ServerHolds(ManaServer.ID, 321));

        ManaCenter.Coin = 322;
        Press("Ea_Send");
        Game.Until(() => ServerHolds(ManaServer.ID, 322));
    }

    [Fact]
    public void ChangeAccountRefusesTheSameIdAndLoadsAnotherPlayersSave()
    {
        Start();
        ManaCenter.Coin = 4242;
        Press("Ea_Send");
        string other = ManaServer.ID;
        Game.Until(() => ServerHolds(other, 4242));
        string device = SystemInfo.deviceUniqueIdentifier;
        // A full reset and a changed device identifier make the next start a new player with a
        // different id. The finally block restores the identifier.
        Game.Reset();
        try
        {
            SystemInfo.deviceUniqueIdentifier = device + "-other";
            Start();
            Assert.NotEqual(other, ManaServer.ID);
            Press("L_ChangeBtn");
            var input = ManaReso.Get<InputField>("La_InputField");

            input.text = ManaServer.ID;
            Press("La_Confirm");
            Assert.Equal(Language.GetStr("Common", "IdenticalID"), Bubble);

            input.text = other;
            Press("La_Confirm");
            // Loading the other account finishes later. SaveLock then holds while the prompt waits
            // for confirmation.
            Game.Until(() => ManaServer.ID == other);
            Assert.Equal(Language.GetStr("UI", "La_Lab0"), Bubble);
            Assert.True(ManaCenter.SaveLock);
            Engine.Pause(true);    // to the background and back before the prompt is confirmed: the loaded save stays
            Engine.Pause(false);
            Press("K_Confirm");
            // Confirming quits, and the restart runs on the loaded account's save.
            Assert.True(Application.isQuitting);

            Restart();
            Assert.Equal(other, ManaServer.ID);
            Assert.Equal(4242, ManaCenter.Coin);
        }
        finally { SystemInfo.deviceUniqueIdentifier = device; }
    }

    [Fact]
    public void ABugReportMailsANewTextWithTheSystemInfo()
    {
        // netDumbster listens on the loopback address at a random port and is disposed at the end
        // of the test.
        using var smtp = Configuration.Configure().WithAddress(IPAddress.Loopback).WithRandomPort().Build();
        Start();
        ManaServer.SmtpHost = "127.0.0.1";
        ManaServer.SmtpPort = smtp.Configuration.Port;
        Press("L_ReportBtn");
        Game.Frames(20);
        Assert.Equal(1, ManaReso.Get<CanvasGroup>("Lb_Info").alpha);

        // An empty text only shows Lb_Send2; with text typed, the report is mailed and Lb_Send0 is
        // shown.
        Press("Lb_Confirm");
        Assert.Equal(Language.GetStr("UI", "Lb_Send2"), Bubble);

        ManaReso.Get<Text>("Lb_InputLab").text = "The bees are gone";
        Press("Lb_Confirm");
        Assert.Equal(Language.GetStr("UI", "Lb_Send0"), Bubble);
        Game.Until(() => smtp.ReceivedEmailCount == 1);

        // A third confirm shows Lb_Send1, and the count checked 50 frames later shows that no
        // second mail was sent.
        Press("Lb_Confirm");
        Assert.Equal(Language.GetStr("UI", "Lb_Send1"), Bubble);
        var mail = smtp.ReceivedEmail[0];
        Assert.Equal(ManaServer.ID + " MyLovelyGargen Issue", mail.Subject);
        Assert.Equal("bug@mail.example", mail.ToAddresses[0].Address);
        Assert.Equal("The bees are gone\n" + ManaServer.GetSystemInfo(), mail.MessageParts[0].BodyData);
        Game.Frames(50);
        Assert.Equal(1, smtp.ReceivedEmailCount);
    }
}
