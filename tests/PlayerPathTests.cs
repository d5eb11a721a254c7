/*
 * Each test builds its own GameSession and waits for screens with until and on before reading what
 * the server received, so every packet assertion runs after the step that sends it. The first test
 * uses the shared Replies script from an empty start. The second makes its own data folder and
 * reply file, so the saved account and the refusal reach no other test.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static GameSession;

// The player's way in, in-process: the resource check downloading the bundles, the server's hello, the start screen, the
// location; and a saved account whose login the server refuses.
[Collection("engine")]
public class PlayerPathTests
{
    [Fact]
    public void ANewPlayerDownloadsTheBundlesNamesAHeroAndStandsInTheLocation()
    {
        using var s = new GameSession(Replies);
        until(() => GameObject.Find("heroName") != null, "the start screen");
        // Assert.Equal compares the sequences in order and by count, so a bundle fetched twice,
        // skipped or out of order fails the test; the filter drops fetches other than zips.
        Assert.Equal(new[] { "Audio.Android.unity3d.zip", "Weapons.Android.unity3dwi.zip", "Effects.Android.unity3d.zip", "School.Android.unity3dwi.zip", "Heroes.Android.unity3dwi.zip",
            "HeroesWomen.Android.unity3dwi.zip", "Scarecrow.Android.unity3dwi.zip", "QuestGiverGrandfather.Android.unity3dwi.zip",
            "QuestGiverMerchant.Android.unity3dwi.zip", "QuestGiverWarrior.Android.unity3dwi.zip", "QuestGiverDrunkard.Android.unity3dwi.zip", "QuestGiverWoman.Android.unity3dwi.zip",
            "QuestGiverSkeleton.Android.unity3dwi.zip", "QuestGiverSpy.Android.unity3dwi.zip" }, s.fetched.Where(f => f.EndsWith(".zip")));
        // StartsWith matches only the opening fields, so later fields of the HELLO payload may
        // change without breaking the check.
        Assert.Contains(s.received(), p => p.StartsWith("HELLO {\"data\":\"yep\""));
        shows("hero_name", "start");

        PlayerCommands.type("heroName", "Bob");
        PlayerCommands.click("start");
        on(ScreenLocation.Instance);
        // This is checked after the location screen is up, so the request has been sent by the
        // time received() is read.
        Assert.Contains(s.received(), p => p.StartsWith("START_NEW_REG {\"name\":\"Bob\""));
        shows("Town", "level 1  100/100  0/100", "hunting", "curFights", "duels", "Bank", "chat", "mail", "Clan", "top", "tavern");
    }

    [Fact]
    public void ASavedAccountThatTheServerRefusesGoesBackToTheCharacters()
    {
        // A fresh temp folder for each run keeps earlier saved accounts out of the characters
        // list.
        string data = Directory.CreateTempSubdirectory("player").FullName, replies = Path.Combine(data, "replies.txt");
        // One reply rule: every LOGIN the server gets is answered with an empty LOGIN_ERROR.
        File.WriteAllText(replies, "LOGIN => LOGIN_ERROR {}\n");
        using var s = new GameSession(replies, data);
        // Saved in the session's data folder before the player connects (after the resource check).
        AccountManager.saveAccount(new PacketLogin("Ann", "ann", "ann-pass", 4, false).toAccount());
        on(ScreenPersonageManage.Instance);
        Assert.Contains(s.received(), p => p.StartsWith("LOGIN {\"name\":\"Ann\",\"login\":\"ann\",\"password\":\"ann-pass\""));
        // The refused login must stop the handshake, so no HELLO is expected after it.
        Assert.DoesNotContain(s.received(), p => p.StartsWith("HELLO "));
        shows("characters", "Ann  level 4", "new_character");
    }
}
