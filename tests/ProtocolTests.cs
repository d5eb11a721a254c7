using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Xunit;

[Collection("engine")]
public class ProtocolTests
{
    // What a new process starts with: RevisionManager has read nothing yet.
    private static void restartRevisionManager()
    {
        const BindingFlags statics = BindingFlags.NonPublic | BindingFlags.Static;
        typeof(RevisionManager).GetField("loaded", statics).SetValue(null, false);
        typeof(RevisionManager).GetField("present", statics).SetValue(null, false);
        typeof(RevisionManager).GetField("revision", statics).SetValue(null, 0L);
        ((Dictionary<string, Packet>)typeof(RevisionManager).GetField("saved", statics).GetValue(null)).Clear();
    }

    [Fact]
    public void PacketsGoBothWaysAndTheKeptOnesSurviveARestart()
    {
        restartRevisionManager();
        using var session = new GameSession(null);
        GameSession.until(() => session.received().Any(p => p.StartsWith("HELLO ")), "HELLO");
        string[] first = session.received();
        Assert.Contains(first, p => p.StartsWith("INIT_INFO {") && p.Contains("\"screenWidth\":800"));
        Assert.Contains(first, p => p.StartsWith("REVISION {") && p.Contains("\"revision\":0"));
        Assert.Contains(first, p => p.StartsWith("HELLO {") && p.Contains("\"data\":\"yep\""));

        // The revision diff: three kinds of data to keep, then the revision that ends it.
        session.server.Send("LOCATION_NAME {\"locationId\":7,\"locationName\":\"Mill\",\"imageName\":\"mill.png\",\"sceneId\":3,\"minLevel\":2}");
        session.server.Send("SHOP {\"shopId\":7,\"factorBuy\":1.5,\"factorSell\":0.5,\"factorPlatinaBuy\":1,\"factorPlatinaSell\":1,\"types\":[11,12]}");
        session.server.Send("QUEST {\"questId\":3,\"questName\":\"Rats\",\"caption\":\"Go down\\nto the cellar\",\"locationId\":7}");
        session.server.Send("REVISION {\"revision\":5}");
        GameSession.until(RevisionManager.isRevisionPresent, "the revision");
        assertKept();

        // A new start: the session state is gone, and what was kept is read from the file and played again,
        new PacketRelogin().doJob(null);
        LocationManager.Instance.getLocation(7).Name = "unknown";
        Assert.Null(UserState.Instance.getQuest(3));
        restartRevisionManager();
        RevisionManager.loadDiff(null);
        assertKept();
        // and the next hello asks for what changed since the kept revision.
        RevisionManager.startDiff();
        GameSession.until(() => session.received().Any(p => p.StartsWith("REVISION {") && p.Contains("\"revision\":5")), "REVISION 5");
    }

    private static void assertKept()
    {
        Location mill = LocationManager.Instance.getLocation(7);
        Assert.Equal(("Mill", "mill.png", 3, 2), (mill.Name, mill.ImageName, mill.sceneId, mill.MinLevel));
        Shop shop = ShopManager.Instance.getShop(7);
        Assert.Equal((1.5f, 0.5f), (shop.factorBuy, shop.factorSell));
        Assert.Equal("Go down\nto the cellar", UserState.Instance.getQuest(3).caption);
    }
}
