using Xunit;
using static GameSession;

// The ways from the location to the tournaments, their glory wall and the location's land.
[Collection("engine")]
public class LandTournamentTests
{
    [Fact]
    public void TheTournamentsButtonListsTheTournamentsAndTheLandButtonShowsOnlyWhereLandIsCaptured()
    {
        using GameSession s = new GameSession(Replies).toLocation();
        Assert.DoesNotContain("land", labels());
        Assert.StartsWith("TOURNAMENT_STATE_REQUEST {\"type\":0,", s.request("TOURNAMENT_STATE_REQUEST", () => PlayerCommands.click("tournaments")));
        s.send("TOURNAMENT_STATE {\"items\":[{\"id\":4,\"name\":\"Arena\",\"capacity\":8,\"timeStart\":$NOW,\"levelStart\":1,\"levelStop\":5}]}");
        on(ScreenTournamentRegistration.Instance);
        until(() => labels().Exists(l => l.StartsWith("Arena, level 1-5\n") && l.EndsWith(", 0/8")), "the tournament Arena");
        Assert.Contains("\"tournament\":true", s.request("TOP_REQUEST", () => PlayerCommands.click("gloryWall")));
        shows("screenGloryWall");

        s.send("LOCATION_NAME {\"locationId\":2,\"locationName\":\"Keep\",\"imageName\":\"keep.png\",\"sceneId\":0,\"minLevel\":0,\"capture\":true}",
            "LOCATION_ENTER {\"locationId\":2}");
        on(ScreenLocation.Instance);
        Assert.StartsWith("LAND_REQUEST {\"locationId\":2,", s.request("LAND_REQUEST", () => PlayerCommands.click("land")));
        s.send("LAND {\"loc\":2,\"day\":3,\"state\":1,\"share\":1}");
        on(ScreenLandWait.Instance);
    }
}
