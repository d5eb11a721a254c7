using System.IO;
using UnityEngine;
using Xunit;
using static GameSession;

// A hunting fight as the player fights it, with the fight lines of the server stand-in's replies file.
[Collection("engine")]
public class FightTests
{
    /// <summary>
    /// Yields null when Find finds no object at the path, so the until conditions below keep
    /// polling instead of throwing.
    /// </summary>
    static string text(string path) => GameObject.Find(path)?.GetComponent<UILabel>().text;

    /// <summary>
    /// Each action in a fight waits on this first.
    /// </summary>
    static void turn() => until(() => Object.FindObjectOfType<FightStateManager>().isActive, "the player's turn");

    [Fact]
    public void AMonsterAttackedIsFoughtBySwipesShieldAndPotToItsResultAndBackToTheLocation()
    {
        using GameSession s = new GameSession(Replies).toLocation();
        PlayerCommands.click("hunting");
        until(() => GameObject.Find("bot") != null, "the monster's model");
        // request clears the received list before clicking, so only this click's packet is
        // checked; the prefix pins locationId 1 and monsterId 5 and leaves the rest of the object
        // open.
        Assert.StartsWith("ATTACK_MONSTER {\"locationId\":1,\"monsterId\":5,", s.request("ATTACK_MONSTER", () => PlayerCommands.click("attack")));

        // Both heroes stand; a swipe up and to the right (at least a third of the screen height) is blow 1.
        until(() => GameObject.Find("heroLeft") != null && GameObject.Find("heroRight") != null, "both heroes");
        shows("Hero", "Rat", "100 / 100", "50 / 50", "30");
        turn();
        // From (100,100) to (500,300) the swipe goes 400 right and 200 up.
        Assert.StartsWith("FIGHT_ACTION {\"blowId\":1,", s.request("FIGHT_ACTION", () => PlayerCommands.swipe(100, 100, 500, 300)));
        // The replies file's answer takes the monster from 50 to 30.
        until(() => text("healthRight/label") == "30 / 50", "the monster's health after the blow");

        turn();
        Assert.StartsWith("FIGHT_ACTION_SHIELD {\"shield\":true,", s.request("FIGHT_ACTION_SHIELD", () => PlayerCommands.click("shield")));
        until(() => GameObject.Find("shield").GetComponent<UISprite>().spriteName == "a2_Block-on", "the shield up");
        // Two shields and two pots before either is used; the pot click below takes the pot label
        // from 2 to 1.
        Assert.Equal("2", text("shield/count"));
        Assert.Equal("2", text("pot0/label"));
        Assert.StartsWith("FIGHT_ACTION_POT {\"thingId\":77,", s.request("FIGHT_ACTION_POT", () => PlayerCommands.click("pot0")));
        until(() => text("pot0/label") == "1", "one pot left");

        // Sent in this order: the finish, then the result whose money [0,7,0,0] and experience 12
        // are the "7" and "12" checked next.
        s.send("FIGHT_FINISH {\"winner\":true}", "FIGHT_RESULT {\"isFirstWinner\":true,\"left\":[{\"userId\":1,\"name\":\"Hero\",\"race\":1,\"profitHits\":50,\"experience\":12}],"
            + "\"right\":[{\"userId\":0,\"name\":\"Rat\",\"race\":0,\"profitHits\":0,\"experience\":0}],\"money\":[0,7,0,0],\"endurance\":9,\"enduranceMax\":10}");
        on(ScreenFightResult.Instance);
        shows("Hero", "Rat", "12", "7");
        s.request("FIGHT_RESULT_OK", () => PlayerCommands.click("forward"));
        on(ScreenLocation.Instance);
        s.send("STATUSBAR {\"level\":1,\"health\":80,\"healthMax\":100,\"experience\":12,\"experienceMax\":100,\"experienceStart\":0,\"moneyReal\":0,\"moneyGame\":107,\"reputation\":\"0\",\"rank\":\"\",\"glory\":\"0\",\"ratio\":\"0\"}");
        // The status line is built from level 1, health 80/100 and experience 12/100 of the
        // STATUSBAR above.
        shows("Town", "level 1  80/100  12/100");
    }

    // Without the stub bot's bundle the monster has no model, and without the default scene's bundle the fight no scene;
    // each is looked for once and the fight goes on.
    [Fact]
    public void WithoutTheStubBotAndTheDefaultSceneTheMonsterAndTheFightComeWithoutThem()
    {
        using GameSession s = new GameSession(Replies).toLocation();
        string[] gone = { AssetBundleManager.getFullAssetBundleName("Scarecrow", true), AssetBundleManager.getFullAssetBundleName("School", true) };
        foreach (string f in gone) File.Move(f, f + ".gone");
        // Drops the model a previous session may have cached, so the missing bundle is really
        // looked for.
        AssetBundleCache.Instance.remove(new[] { AssetBundleCache.generateKey("Scarecrow", "Scarecrow", typeof(GameObject)) });
        try
        {
            PlayerCommands.click("hunting");
            on(ScreenHunterBot.Instance);
            shows("Rat  level 1");
            s.request("ATTACK_MONSTER", () => PlayerCommands.click("attack"));
            until(() => GameObject.Find("heroLeft") != null, "the player's hero");
            Assert.Null(GameObject.Find("bot"));
            Assert.Null(GameObject.Find("School(Clone)"));
        }
        finally
        {
            // Restored even when an assertion fails, for the tests that follow.
            foreach (string f in gone) File.Move(f + ".gone", f);
        }
    }

    [Fact]
    public void ABlowThatKillsTheMonsterAfterItsModelWasHiddenStillTakesItsHealthToZero()
    {
        using GameSession s = new GameSession(Replies).toLocation();
        PlayerCommands.click("hunting");
        until(() => GameObject.Find("bot") != null, "the monster's model");
        s.request("ATTACK_MONSTER", () => PlayerCommands.click("attack"));
        until(() => GameObject.Find("heroRight") != null, "the monster");
        turn();
        // The server hides the monster, then sends the blow that kills it.
        s.send("FIGHT_HERO_R {}");
        until(() => GameObject.Find("heroRight") == null, "the monster hidden");
        s.send("FIGHT_BLOW {\"directionLeft\":false,\"id\":2,\"historyId\":1,\"shield\":false,\"health\":100,\"healthMax\":100,\"aimAction\":0,\"aimShield\":false,"
            + "\"aimHealth\":0,\"aimHealthMax\":50,\"stunning\":false}");
        // aimHealth 0 of aimHealthMax 50 still reaches the label, with the monster's model already
        // gone.
        until(() => text("healthRight/label") == "0 / 50", "the monster's health after the killing blow");
    }
}
