using System.Linq;
using UnityEngine;
using Xunit;
using static GameSession;

// The location's shop as the player drives it: the server's SHOP and THING_TYPEs fill its rows, the buy and sell buttons
// send THING_BUY and THING_SELL, and a thing dearer than the player's money is refused with nothing sent.
[Collection("engine")]
public class ShopTests
{
    [Fact]
    public void TheShopSellsItsThingsBuysBackAnUnwornOneAndRefusesWhatThePlayerCannotPay()
    {
        using var s = new GameSession(Replies);
        s.toLocation();
        // A sword at 30 and a mail at 500 (the player has 100); the player wears one sword (thing 1) and carries another.
        s.send("THING_TYPE {\"typeId\":11,\"name\":\"Sword\",\"style\":\"plain\",\"level\":1,\"durabilityMax\":20,\"cost\":[30,0],\"usesType\":1}",
            "THING_TYPE {\"typeId\":12,\"name\":\"Mail\",\"style\":\"plain\",\"level\":1,\"durabilityMax\":30,\"cost\":[500,0],\"usesType\":16}",
            "SHOP {\"shopId\":1,\"factorBuy\":1,\"factorSell\":0.5,\"factorPlatinaBuy\":1,\"factorPlatinaSell\":1,\"types\":[11,12]}",
            "CHARACTER_INFO {\"level\":1,\"capacity\":20}",
            "CHARACTER_STATE {\"weapon\":[{\"typeId\":11,\"thingId\":1,\"durabilityCurrent\":10},{\"typeId\":11,\"thingId\":2,\"durabilityCurrent\":20}],\"weared\":[1]}",
            "LOCATION_ENTER {\"locationId\":1}");
        shows("Shop");
        click("shop");
        on(ScreenShop.Instance);
        shows("Sword", "Buy");

        click("Buy");
        shows("buy_msg_text");
        Assert.StartsWith("THING_BUY {\"locationId\":1,\"typeId\":11,\"countId\":1,\"wear\":false,", s.request("THING_BUY", () => click("yes")));
        shows("bought_msg_text");
        click("ok");

        click("button-Armour");
        shows("Mail");
        click("Buy");
        shows("not_enough_money_msg_text");
        click("no");

        // The sell tab lists the unworn sword only; selling it takes it from the list.
        click("button-Sell");
        shows("Sword", "20/20");
        Assert.DoesNotContain("10/20", labels());
        click("outfitSellButton");
        click("yes");
        until(() => !labels().Contains("Sword"), "the sold sword gone from the list");
        until(() => s.received().Any(p => p.StartsWith("THING_SELL ")), "THING_SELL");
        Assert.StartsWith("THING_SELL {\"locationId\":1,\"thingId\":2,", s.received().Single(p => p.StartsWith("THING_SELL ")));
        // The mail's buy was never sent: the sword's is the only one.
        Assert.Single(s.received(), p => p.StartsWith("THING_BUY "));
    }

    // The chest pieces the hero model of the shop shows.
    static string[] chest() => ScreenShop.Instance.object3d.GetComponent<Transformation>().Main.transform.Cast<Transform>()
        .Where(t => t.gameObject.activeSelf && t.name.EndsWith("Chest")).Select(t => t.name).ToArray();

    [Fact]
    public void AnArmourPickedIsTriedOnTheModelInPlaceOfTheWornOneUntilPickedAgain()
    {
        using var s = new GameSession(Replies);
        s.toLocation();
        // The player wears a coat of the normal style (1); the shop's mail is of the epic style (4).
        s.send("THING_TYPE {\"typeId\":12,\"name\":\"Mail\",\"style\":\"plain\",\"level\":1,\"durabilityMax\":30,\"cost\":[50,0],\"usesType\":16,\"geometry\":4}",
            "THING_TYPE {\"typeId\":16,\"name\":\"Coat\",\"style\":\"plain\",\"level\":1,\"durabilityMax\":30,\"cost\":[50,0],\"usesType\":16,\"geometry\":1}",
            "SHOP {\"shopId\":1,\"factorBuy\":1,\"factorSell\":0.5,\"factorPlatinaBuy\":1,\"factorPlatinaSell\":1,\"types\":[12]}",
            "CHARACTER_INFO {\"level\":1,\"capacity\":20}",
            "CHARACTER_STATE {\"armour\":[{\"typeId\":16,\"thingId\":3,\"durabilityCurrent\":30}],\"weared\":[3]}",
            "LOCATION_ENTER {\"locationId\":1}");
        shows("Shop");
        click("shop");
        on(ScreenShop.Instance);
        until(() => ScreenShop.Instance.object3d != null && !ScreenParent.isLocked(), "the hero model");
        click("button-Armour");
        shows("Mail");
        until(() => chest().SequenceEqual(new[] { "NormalChest" }), "the coat on the model");

        click("outfitItemButton");
        until(() => chest().SequenceEqual(new[] { "EpicChest" }), "the mail in place of the coat");
        click("outfitItemButton");
        until(() => chest().SequenceEqual(new[] { "NormalChest" }), "the coat back in place of the mail");
    }
}
