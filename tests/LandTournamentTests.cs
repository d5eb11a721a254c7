/*
 * Checks the ways from the location to the tournaments, the glory wall and the land, and the
 * registrations for tournaments and land, through the same shared session as the other screen
 * tests. The server's packets are injected with send, and request captures the packet a click
 * sends. Each test starts on the location screen; entering the Keep location is what makes the
 * land button appear.
 */
using Xunit;
using static GameSession;

// The ways from the location to the tournaments, their glory wall and the location's land, and the registrations there,
// in one session.
[Collection("engine")]
public class LandTournamentTests : IClassFixture<ScreenTests.AtLocation>
{
    /// <summary>
    /// The class fixture's session, shared by all tests of the class.
    /// </summary>
    readonly GameSession s;

    // The location of the land: it can be captured.
    const string Keep = "LOCATION_NAME {\"locationId\":2,\"locationName\":\"Keep\",\"imageName\":\"keep.png\",\"sceneId\":0,\"minLevel\":0,\"capture\":true}";

    public LandTournamentTests(ScreenTests.AtLocation session)
    {
        s = session;
        session.backToLocation();
    }

    [Fact]
    public void TheTournamentsButtonListsTheTournamentsAndTheLandButtonShowsOnlyWhereLandIsCaptured()
    {
        // The starting location cannot be captured, so it has no land button.
        Assert.DoesNotContain("land", labels());
        Assert.StartsWith("TOURNAMENT_STATE_REQUEST {\"type\":0,", s.request("TOURNAMENT_STATE_REQUEST", () => PlayerCommands.click("tournaments")));
        s.send("TOURNAMENT_STATE {\"items\":[{\"id\":4,\"name\":\"Arena\",\"capacity\":8,\"timeStart\":$NOW,\"levelStart\":1,\"levelStop\":5}]}");
        on(ScreenTournamentRegistration.Instance);
        // Capacity 8 with nobody registered is shown as 0/8, after the name and level range.
        until(() => labels().Exists(l => l.StartsWith("Arena, level 1-5\n") && l.EndsWith(", 0/8")), "the tournament Arena");
        // The glory wall asks for the tournament top.
        Assert.Contains("\"tournament\":true", s.request("TOP_REQUEST", () => PlayerCommands.click("gloryWall")));
        shows("screenGloryWall");

        s.send(Keep, "LOCATION_ENTER {\"locationId\":2}");
        on(ScreenLocation.Instance);
        // Entering the Keep makes the land button appear, and it asks for the land of location 2.
        Assert.StartsWith("LAND_REQUEST {\"locationId\":2,", s.request("LAND_REQUEST", () => PlayerCommands.click("land")));
        s.send("LAND {\"loc\":2,\"day\":3,\"state\":1,\"share\":1}");
        on(ScreenLandWait.Instance);
    }

    [Fact]
    public void ATournamentRegistersThePlayerAndOneAboveHisLevelIsRefusedWithNothingSent()
    {
        PlayerCommands.click("tournaments");
        s.send("TOURNAMENT_STATE {\"items\":[{\"id\":4,\"name\":\"Arena\",\"capacity\":8,\"timeStart\":$NOW,\"levelStart\":1,\"levelStop\":5},"
            + "{\"id\":5,\"name\":\"Pit\",\"capacity\":8,\"timeStart\":$NOW,\"levelStart\":3,\"levelStop\":5}]}");
        // Opening a tournament asks the server whether the player is in it; its register button waits for the answer.
        Assert.Contains("\"getState\":true", s.request("TOURNAMENT_REGISTER", () => until(() => PlayerCommands.click("tournament5") != null, "Pit")));
        s.send("TOURNAMENT_REGISTER {\"state\":false}");
        until(() => PlayerCommands.click("register") != null, "the register button");
        // Pit starts at level 3, above the player's level 1, so the refusal is shown.
        shows("Pit, level 3-5", "tournaments_not_available_msg_format");
        Assert.DoesNotContain(s.received(), p => p.StartsWith("TOURNAMENT_REGISTER {\"id\":5,"));
        PlayerCommands.click("ok");
        PlayerCommands.back();

        s.request("TOURNAMENT_REGISTER", () => until(() => PlayerCommands.click("tournament4") != null, "Arena"));
        s.send("TOURNAMENT_REGISTER {\"state\":false}");
        // Arena's range 1 to 5 includes the player, so the button sends the registration.
        Assert.StartsWith("TOURNAMENT_REGISTER {\"id\":4,\"state\":true,",
            s.request("TOURNAMENT_REGISTER", () => until(() => PlayerCommands.click("register") != null, "the register button")));
        s.send("TOURNAMENT_REGISTER {\"id\":4,\"state\":true,\"item\":{\"id\":4,\"name\":\"Arena\",\"capacity\":8,\"timeStart\":$NOW,\"levelStart\":1,\"levelStop\":5,"
            + "\"isRegistered\":true,\"playersL\":[{\"userId\":1,\"name\":\"Hero\",\"race\":1,\"level\":1}]}}");
        // The answer lists Hero and turns the button into unregister.
        shows("Arena, level 1-5", "Hero", "unregister");
    }

    [Fact]
    public void ALandOpenToRegistrationSendsTheRegistrationAndListsThePlayer()
    {
        s.send(Keep, "LOCATION_ENTER {\"locationId\":2}");
        // The button is clicked once the location screen has made it.
        s.request("LAND_REQUEST", () => until(() => PlayerCommands.click("land") != null, "the land button"));
        s.send("LAND {\"loc\":2,\"day\":3,\"state\":\"QUALIFICATION_REG\",\"share\":\"OPEN\"}");
        on(ScreenLandWait.Instance);
        // Registration on the land is sent as action 1.
        Assert.StartsWith("LAND_ACTION {\"action\":1,", s.request("LAND_ACTION", () => PlayerCommands.click("landRegister")));
        // The screen stays locked until the server answers with the land, now with the player registered.
        s.send("LAND {\"loc\":2,\"day\":3,\"state\":\"QUALIFICATION_REG\",\"share\":\"REGISTERED\",\"qualification\":[{\"id\":1,\"name\":\"Hero\",\"race\":1,\"level\":1}]}");
        until(() => !ScreenParent.isLocked(), "the unlock");
        // The land shows the qualification list with the player and the unregister button.
        shows("land_qualification", "Hero", "unregister");
    }
}
