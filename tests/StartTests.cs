/*
 * Starts the game once from a reset and checks the result: the registration order of the first
 * fifteen managers, a server connection whose ID is 1 followed by five digits and equals the "o"
 * field of its JSON reply, a server time within a minute of now, the loaded tables and the save
 * defaults.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class StartTests
{
    public StartTests() { Game.Reset(); }

    [Fact]
    public void MainStartsTheGameThroughTheServerWithItsDataAndItsSave()
    {
        Game.StartGame();

        // Only the first fifteen registrations are compared, in order.
        Assert.Equal(new[] { "Auxiliary", "ManaReso", "ManaTutorial", "ManaLan", "ManaAnim", "ManaAudio", "ManaAchieve", "ManaUI", "ManaSign",
            "ManaGarden", "ManaCenter", "ManaPlayer", "ManaServer", "ManaMiniGame", "ManaInfo" }, Initializer.RegistList.Take(15).Select(r => r.GetType().Name));
        Assert.True(ManaServer.Connect_);
        Assert.Matches("^1[0-9]{5}$", ManaServer.ID);
        Assert.Equal(ManaServer.JsonData["o"].ToString(), ManaServer.ID);
        Assert.InRange(ManaServer.Time, DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
        Assert.Equal(15, ManaGarden.FlowerInfoDic.Count);
        Assert.Contains("Ability1", ManaCenter.SkillDic.Keys);
        Assert.Equal(24, ManaAchieve.AchieveDic.Count);
        Assert.True(ManaTutorial.TutorialA);
        Assert.Equal("Default", ManaData.GetPlayerString("ID"));
    }
}
