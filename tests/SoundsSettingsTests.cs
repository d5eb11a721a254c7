using System.IO;
using UnityEngine;
using Xunit;
using static GameSession;

// Sounds through the Audio bundle's prefab, and the settings screen's switch kept across a restart of the player.
[Collection("engine")]
public class SoundsSettingsTests
{
    static AudioSource sounds() => Object.FindObjectOfType<Audio>().secondAudio;

    [Fact]
    public void ANewMailPlaysItsSoundAndSoundsSwitchedOffStayOffAfterARestart()
    {
        string data = Directory.CreateTempSubdirectory("player").FullName;
        using (var s = new GameSession(Replies, data).toLocation())
        {
            s.send("MAIL_NEW_COUNT {\"all\":2,\"friend\":0,\"news\":0}");
            shows("mail (2)");
            Assert.Equal("social_sound", sounds().clip.name);

            PlayerCommands.click("settings");
            on(ScreenSettings.Instance);
            PlayerCommands.click("sounds");
            shows("sounds: off", "music: on");
            Assert.False(Audio.isSoundsEnabled());
        }

        // The next start logs in with the saved account; Settings reads the switch back and applies it to Audio.
        using (new GameSession(Replies, data))
        {
            on(ScreenLocation.Instance);
            until(() => Object.FindObjectOfType<Audio>() != null, "the Audio prefab");
            PlayerCommands.wait(0.1f);
            Assert.False(Settings.isSounds());
            Assert.False(Audio.isSoundsEnabled());
            Assert.True(Settings.isMusic());
        }
    }
}
