/*
 * Drives the game's screens through one shared session, as a player would, for hunting, fights and
 * duels, the character and his things, repairs, other players' cards, clans and totems, the tops,
 * the tavern, bans, news, the daily bonus, server message boxes and the status bar. Each test
 * first returns the session to the location screen; the server's packets are injected with send,
 * and request captures the packet a click sends, which the assertions check by its start. Helpers
 * build the chat message rows and the player's character that several tests open. Tests that join
 * a clan leave it at the end, since the session carries the clan into the next test.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static GameSession;

// The jobs beyond the location's first screens, as the player does them in one session: hunting, fights and duels, his
// character and things, another player's card, the clan, top and tavern, bans, news, the daily bonus, the server's
// message boxes and the status bar. The server's packets fill the screens; clicks send what the server receives.
[Collection("engine")]
public class JobTests : IClassFixture<ScreenTests.AtLocation>
{
    /// <summary>
    /// The session is shared by every test of the class through the class fixture, so whatever a
    /// test leaves behind (money, clan, open boxes) the next one starts with.
    /// </summary>
    readonly GameSession s;

    // The character's stats; endurance lets him join a fight.
    const string CharacterInfo = "CHARACTER_INFO {\"level\":1,\"racename\":\"Elf\",\"ratio\":\"7\",\"reputation\":\"3\",\"experience\":\"0\","
        + "\"endurance\":5,\"enduranceMax\":10,\"winbot\":\"2\",\"winplayer\":\"1\",\"age\":\"4\"}";

    // The status bar of a level 1 player with this money.
    static string statusBar(int moneyGame) => "STATUSBAR {\"level\":1,\"health\":100,\"healthMax\":100,\"experience\":0,\"experienceMax\":100,"
        + "\"experienceStart\":0,\"moneyReal\":0,\"moneyGame\":" + moneyGame + "}";

    /// <summary>
    /// backToLocation brings each test back to the location screen, whichever screen the previous
    /// test ended on.
    /// </summary>
    public JobTests(ScreenTests.AtLocation session)
    {
        s = session;
        session.backToLocation();
    }

    // A message of this user in the chat; its row opens his card (the player's own: his character).
    void chatMessage(int id, long ownerId, string owner)
    {
        // Opens the chat first, so the message row is made on the chat screen and can be clicked.
        click("chat");
        on(ScreenChat.Instance);
        // Every message goes to chat 5, the same room the tavern later asks for.
        s.send("CHAT_MESSAGE {\"id\":" + id + ",\"chatId\":5,\"ownerId\":" + ownerId + ",\"owner\":\"" + owner + "\",\"level\":4,\"time\":$NOW,\"message\":\"hi\"}");
        until(() => GameObject.Find("message" + id) != null, "the message " + id);
    }

    // The player's character, a level 1 player with this money and two weapons: the axe worn, the sword worn down to 20 of
    // 50 (its repair: 30 bronze).
    void toCharacter(int messageId, int moneyGame)
    {
        // Item 102, the axe, is worn; item 101, the sword, is carried at durability 20 of 50.
        s.send(statusBar(moneyGame), CharacterInfo, "GIFTS {\"gifts\":[\"Rose\",\"Cake\"]}",
            "THING_TYPE {\"typeId\":21,\"name\":\"Sword\",\"level\":1,\"durabilityMax\":50,\"cost\":[100,0],\"usesType\":1,\"shopItem\":\"sword\",\"effects\":[]}",
            "THING_TYPE {\"typeId\":22,\"name\":\"Axe\",\"level\":1,\"durabilityMax\":40,\"cost\":[80,0],\"usesType\":1,\"shopItem\":\"axe\",\"effects\":[]}",
            "CHARACTER_STATE {\"weapon\":[{\"typeId\":21,\"thingId\":101,\"durabilityCurrent\":20},{\"typeId\":22,\"thingId\":102,\"durabilityCurrent\":40}],\"weared\":[102]}");
        // Owner id 1 named Hero is the player himself, so his row opens his own character rather
        // than a card.
        chatMessage(messageId, 1, "Hero");
        click("message" + messageId);
        on(ScreenCharacter.Instance);
    }

    // His things, once the hero model that locks the screen while it is made stands.
    static void toThings()
    {
        click("things");
        modelStands(ScreenCharacter2.Instance);
    }

    static void modelStands(ScreenParent screen)
    {
        on(screen);
        // Waits for the model object to exist and for the screen lock to lift; clicks before that
        // would be lost.
        until(() => screen.object3d != null && !ScreenParent.isLocked(), "the hero model");
    }

    [Fact]
    public void HuntingListsTheMonstersOfTheLocationAndARowPicksOne()
    {
        s.send("HUNTER_MONSTER_LIST {\"locationId\":1,\"items\":[{\"monsterId\":3,\"level\":2,\"name\":\"Wolf\",\"imageId\":1,\"locationId\":1},"
            + "{\"monsterId\":4,\"level\":5,\"name\":\"Bear\",\"imageId\":2,\"locationId\":1}]}");
        // Waits until the location holds both monsters before the hunting screen is opened.
        until(() => LocationManager.Instance.getLocation(1).Monsters?.Count == 2, "the monsters");
        click("hunt");
        on(ScreenHunterBot.Instance);
        shows("hunting", "Wolf  level 2", "Bear  level 5");
        // The monster picked is shown beside the list.
        click("monster-4");
        // The Bear label shows twice: once as its list row, once beside the list as the monster
        // picked.
        Assert.Equal(2, labels().Count(l => l == "Bear  level 5"));
    }

    [Fact]
    public void TheCurrentFightsOpenAFightWithBothSidesAndJoinItsRequest()
    {
        // The character info gives the endurance that joining a fight needs.
        s.send(CharacterInfo);
        Assert.StartsWith("FIGHT_LIST_REQUEST {\"duel\":false,", s.request("FIGHT_LIST_REQUEST", () => click("fights")));
        s.send("FIGHT_LIST {\"items\":[{\"fightId\":11,\"raceLeft\":1,\"heroLeftName\":\"Ann\",\"raceRight\":2,\"heroRightName\":\"Rat\"}],\"duel\":false,\"show\":true}");
        on(ScreenCurrentFights.Instance);
        // The row joins both heroes' names around a coloured VS.
        shows("curFights", "Ann [BBDD33]VS[-] Rat");

        Assert.StartsWith("FIGHT_DETAILING_REQUEST {\"id\":11,", s.request("FIGHT_DETAILING_REQUEST", () => click("fight-11")));
        s.send("FIGHT_DETAILING {\"race1\":1,\"items1\":[{\"name\":\"Ann\",\"race\":1,\"hits\":3}],\"race2\":2,\"items2\":[{\"name\":\"Rat\",\"race\":2,\"hits\":0}]}");
        // Rat's 0 hits are shown in red markup, Ann's 3 plainly.
        shows("Ann", "3", "Rat", "[FF0000]0[-]");
        Assert.StartsWith("FIGHT_JOIN {\"fightId\":11,", s.request("FIGHT_JOIN", () => click("joinFight")));
        // The screen stays locked until the server answers.
        s.send("FIGHT_JOIN_ERROR {}");
        // The error answer alone has to lift the lock.
        until(() => !ScreenParent.isLocked(), "the unlock");
    }

    [Fact]
    public void AnOpenDuelWaitsForAnOpponentAndCancellingAsksTheServer()
    {
        s.send(CharacterInfo);
        Assert.StartsWith("FIGHT_LIST_REQUEST {\"duel\":true,", s.request("FIGHT_LIST_REQUEST", () => click("duels")));
        s.send("FIGHT_LIST {\"items\":[],\"duel\":true,\"show\":true}");
        on(ScreenCurrentFights.Instance);
        // With an empty list the screen shows the no_duels text.
        shows("duels", "no_duels");

        s.request("DUELS_START_PUBLIC", () => click("duelOpen"));
        on(ScreenWait.Instance);
        shows("wait_opponent");
        // The cancel only sends a request; the fights screen returns when the server's answer
        // arrives.
        s.request("DUELS_CANCEL_REQUEST", () => click("cancel"));
        s.send("DUELS_CANCEL_RESPONSE {}");
        on(ScreenCurrentFights.Instance);
    }

    [Fact]
    public void TheOwnNameOpensTheCharacterAndAThingWornIsSentOnLeavingTheThings()
    {
        toCharacter(31, 100);
        // The header shows the name with the level, and the gifts as lines.
        shows("character", "Hero [1]", "gifts", "Rose\nCake");
        Assert.Contains(labels(), l => l.StartsWith("race: Elf\nrating: 7\n") && l.Contains("endurance: 5/10\n"));

        toThings();
        // The axe is worn, so it is shown in the weapon slot.
        shows("Axe", "helmet");
        click("slot-weapon");
        // The slot lists both weapons, the sword's wear as 20 / 50, and Unwear for the worn axe.
        shows("Sword", "Axe", "20 / 50", "Unwear");
        click("Wear");
        // Going back to the things keeps the change local; nothing is sent yet.
        PlayerCommands.back();
        modelStands(ScreenCharacter2.Instance);
        shows("Sword");
        // Leaving the things sends the worn list, now only the sword, 101, in place of the axe.
        Assert.StartsWith("THINGS_WEARED {\"weared\":[101],", s.request("THINGS_WEARED", PlayerCommands.back));
        on(ScreenCharacter.Instance);
    }

    [Fact]
    public void ARepairTakesItsPriceAndTooLittleMoneyIsToldAndNothingSent()
    {
        // 10 bronze is less than the sword's 30 bronze repair.
        toCharacter(32, 10);
        toThings();
        click("slot-weapon");
        click("repair");
        shows("repair_msg_text");
        click("yes");
        shows("not_enough_money_msg_text");
        click("no");
        // Refusing the money message leaves nothing sent.
        Assert.DoesNotContain(s.received(), p => p.StartsWith("THING_REPAIR "));

        // 100 bronze is shown as 1 silver and now covers the 30.
        s.send(statusBar(100));
        shows("  1 silver");
        click("repair");
        Assert.StartsWith("THING_REPAIR {\"thingId\":101,\"cost\":30,\"depreciation\":20,", s.request("THING_REPAIR", () => click("yes")));
        // 100 less 30 leaves 70 bronze, and the sword is back to its full 50.
        shows("  70 bronze", "50 / 50");
    }

    [Fact]
    public void AnotherPlayersRowOpensHisCardWithWhatHeWears()
    {
        chatMessage(33, 7, "Ann");
        // A row of another user (id 7) asks the server for his card instead of opening the
        // character.
        Assert.StartsWith("CHARACTER_OTHER_REQUEST {\"id\":7,", s.request("CHARACTER_OTHER_REQUEST", () => click("message33")));
        on(ScreenUserCharacter.Instance);
        s.send("CHARACTER_OTHER {\"userId\":7,\"name\":\"Ann\",\"race\":2,\"level\":4,\"ration\":\"12\",\"reputation\":\"5\",\"voitesP\":3,\"voitesM\":1,"
            + "\"clanId\":3,\"clanName\":\"Wolves\",\"clanStatus\":\"member\",\"weared\":{\"weapon\":{\"color\":255,\"text\":\"Axe\"},\"helmet\":{\"color\":0,\"text\":\"Cap\"}}}");
        // Colour 255 is written as the six-digit hex 0000FF; colour 0 leaves Cap without markup.
        shows("profile", "Ann [4]", "weapon: [0000FF]Axe[-]\nhelmet: Cap\n", "addFriend", "clanInfo");
        // The card's text comes from ration, reputation and the two vote counts, so 3 and 1 give
        // "+3 / -1".
        Assert.Contains(labels(), l => l.StartsWith("Clan: Wolves (member)\nrating: 12\nreputation: 5\nvotes: +3 / -1\n"));
    }

    [Fact]
    public void WithoutAClanATooShortNameIsRefusedAndAGoodOneCreatesTheClan()
    {
        s.send("CLAN_DATA {\"createLevel\":1,\"joinLevel\":1,\"createCost\":500,\"canCreate\":true,\"canJoin\":true}");
        // The create button is offered only once the clan data allows it.
        until(() => ClanManager.Instance.CanCreate, "the clan data");
        click("clan");
        on(ScreenClanNotExist.Instance);
        PlayerCommands.type("clan_name", "ab");
        click("createClan");
        // "ab" is refused on the client, before any packet is sent.
        shows("wrong_clan_name_msg_text");
        click("ok");

        PlayerCommands.type("clan_name", "Wolf Pack");
        click("createClan");
        // The name goes in the request only after the confirming yes.
        Assert.StartsWith("CLAN_CREATE {\"name\":\"Wolf Pack\",", s.request("CLAN_CREATE", () => click("yes")));
        s.send("CLAN {\"id\":9,\"name\":\"Wolf Pack\",\"ratio\":10,\"status\":1}", "CLAN_USER_LIST {\"list\":[{\"id\":1,\"name\":\"Hero\",\"level\":1,\"status\":1,\"ratio\":10}]}",
            "CLAN_CREATE_RESULT {\"clanId\":9}");
        on(ScreenClan.Instance);
        // Hero's row has no place, so his rank shows as 0.
        shows("Wolf Pack", "0. Hero[1]");
    }

    [Fact]
    public void TheClanListsItsMembersAndTakesWhatIsPaidIntoItsPurseUpToThePlayersMoney()
    {
        s.send(statusBar(50000),
            "CLAN_USER_LIST {\"list\":[{\"id\":7,\"name\":\"Ann\",\"level\":4,\"status\":1,\"place\":1,\"ratio\":12},{\"id\":1,\"name\":\"Hero\",\"level\":1,\"status\":3,\"place\":2,\"ratio\":10}]}",
            "CLAN {\"id\":8,\"name\":\"Bears\",\"ratio\":10,\"status\":3}");
        until(() => ClanManager.Instance.Id == 8, "the clan");
        click("clan");
        on(ScreenClan.Instance);
        // 50000 bronze is shown as 5 gold: 12345 gives 1 gold 23 silver 45 bronze below, so each
        // unit is 100 of the one under it.
        shows("Bears", "1. Ann[4]", "2. Hero[1]", "  5 gold");

        click("treasury");
        click("add_to_treasury");
        PlayerCommands.type("enter_money", "6");
        click("yes");
        // 6 gold is more than the 5 the player has, so the sum is refused.
        shows("not_valid_purse_sum_msg_format");
        click("ok");
        click("add_to_treasury");
        PlayerCommands.type("enter_money", "2");
        Assert.StartsWith("CLAN_PURSE_PAY {\"gold\":2,", s.request("CLAN_PURSE_PAY", () => click("yes")));
        // 5 less the 2 paid leaves 3 gold.
        shows("  3 gold");
        // Leaving the clan leaves the player without one.
        click("leave_clan");
        // The next tests would otherwise start in this clan.
        s.request("CLAN_LEAVE", () => click("yes"));
    }

    [Fact]
    public void TheClanHeadBuysTheNextTotemAndAtTheLastLevelNoneIsOffered()
    {
        s.send("THING_TYPE {\"typeId\":31,\"name\":\"Owl\",\"level\":1,\"cost\":[0,0],\"usesType\":0,\"effects\":[]}",
            "THING_TYPE {\"typeId\":32,\"name\":\"Eagle\",\"level\":1,\"cost\":[0,0],\"usesType\":0,\"effects\":[]}",
            "TOTEM {\"types\":[31,32],\"ratio\":[0,100],\"totemCostGold\":[1,2],\"totemFeeGold\":[0,1]}",
            "CLAN {\"id\":6,\"name\":\"Owls\",\"ratio\":10,\"status\":1,\"totem\":1,\"purse\":50000}");
        // Waits for both the clan and its two-level totem table before the clan screen is opened.
        until(() => ClanManager.Instance.Id == 6 && ClanManager.Instance.TotemsTable.Count == 2, "the clan and its totems");
        click("clan");
        on(ScreenClan.Instance);
        click("totem");
        click("totem_format");
        shows("buy_totem_msg_format");
        // A single yes sends the purchase.
        s.request("CLAN_TOTEM_BUY", () => click("yes"));
        // The last level is the clan's now: no button offers one past it.
        Assert.DoesNotContain("totem_format", labels());
        click("leave_clan");
        s.request("CLAN_LEAVE", () => click("yes"));
    }

    [Fact]
    public void TheTopListsThePlayersAndATabAsksForItsOwn()
    {
        // The top opens on the tab chosen last.
        Assert.StartsWith("TOP_REQUEST {\"level\":0,\"online\":false,\"first\":0,", s.request("TOP_REQUEST", () => { click("top"); click("All"); }));
        s.send("TOP {\"list\":[{\"userId\":7,\"name\":\"Ann\",\"race\":1,\"value\":90},{\"userId\":1,\"name\":\"Hero\",\"race\":1,\"value\":5}],\"first\":0,\"size\":2}");
        shows("screenTop", "1. Ann   90", "2. Hero   5");
        // The level tab asks with the player's own level in place of 0.
        Assert.StartsWith("TOP_REQUEST {\"level\":" + UserState.Instance.Level + ",", s.request("TOP_REQUEST", () => click("MyLevel")));
    }

    [Fact]
    public void TheTopsClansTabOpensAnotherClansPage()
    {
        click("top");
        // The clans tab asks for all clans, not the player's own.
        Assert.StartsWith("CLAN_LIST_REQUEST {\"own\":false,\"first\":0,", s.request("CLAN_LIST_REQUEST", () => click("Clans")));
        // Clans come back in a TOP packet, whose userId field carries the clan id.
        s.send("TOP {\"list\":[{\"userId\":3,\"name\":\"Wolves\",\"race\":2,\"value\":400}],\"first\":0,\"size\":1}");
        shows("1. Wolves   400");
        // Clicking the row asks for clan 3, the id from that field.
        Assert.StartsWith("CLAN_INFO_REQUEST {\"clanId\":3,", s.request("CLAN_INFO_REQUEST", () => click("1. Wolves   400")));
        on(ScreenClanAnother.Instance);
        s.send("CLAN_INFO {\"id\":3,\"place\":2,\"race\":2,\"name\":\"Wolves\",\"ratio\":400,\"list\":[{\"id\":7,\"name\":\"Ann\",\"level\":4,\"status\":1,\"ratio\":12}]}");
        // The other clan's page lists its members with level and rating.
        shows("Wolves", "Ann [4]", "12");
    }

    [Fact]
    public void TheClansOwnTopOpensOnThePageOfItsFirstRowAndTheArrowsMoveAPageEach()
    {
        // Opens the All tab first, so the top, which opens on the tab last chosen, does not start
        // on the clans tab.
        s.request("TOP_REQUEST", () => { click("top"); click("All"); });
        s.send("TOP {\"list\":[{\"userId\":7,\"name\":\"Ann\",\"race\":1,\"value\":90}],\"first\":0,\"size\":1}");
        shows("1. Ann   90");
        PlayerCommands.back();
        s.send("CLAN_USER_LIST {\"list\":[{\"id\":1,\"name\":\"Hero\",\"level\":1,\"status\":3,\"place\":2,\"ratio\":10}]}",
            "CLAN {\"id\":8,\"name\":\"Bears\",\"ratio\":10,\"status\":3}");
        until(() => ClanManager.Instance.Id == 8, "the clan");
        click("clan");
        on(ScreenClan.Instance);
        // The clan's own page of 9 rows: ranks 10 to 27 of 40.
        Assert.StartsWith("CLAN_LIST_REQUEST {\"own\":true,", s.request("CLAN_LIST_REQUEST", () => click("rating_format")));
        // Rows are ranks 10 to 27 (value 100 minus rank, so C10 has 90); first 9 and 9 rows a page
        // put the first row on page 2.
        s.send("TOP {\"list\":[" + string.Join(",", Enumerable.Range(10, 18).Select(r => "{\"userId\":" + r + ",\"name\":\"C" + r + "\",\"race\":2,\"value\":" + (100 - r) + "}"))
            + "],\"first\":9,\"size\":40}");
        shows("10. C10   90");
        string page() => GameObject.Find("paging").GetComponent<UILabel>().text;
        Assert.Equal("2", page());

        // The right arrow (the last made) asks for the page after the rows loaded; the left one centres page 2's first row.
        Assert.StartsWith("CLAN_LIST_REQUEST {\"own\":false,\"first\":27,", s.request("CLAN_LIST_REQUEST", () => click("a1_bg/item")));
        Assert.Equal("3", page());
        // Sent straight to the object, with no request awaited; the label goes back to 2.
        GameObject.Find("a1_bg/item").SendMessage("OnClick");
        Assert.Equal("2", page());
        Transform grid = GameObject.Find("grid").transform;
        // The grid is centred on the row of rank 10, page 2's first.
        Assert.Equal("10. C10   90", grid.GetChild(grid.GetComponent<UICenterOnChild>().childIndex).GetComponentInChildren<UILabel>().text);

        PlayerCommands.back();
        // The clan screen is back, so the clan can be left as in the other clan tests.
        on(ScreenClan.Instance);
        click("leave_clan");
        s.request("CLAN_LEAVE", () => click("yes"));
    }

    [Fact]
    public void TheTavernListsTheUsersOfItsRoom()
    {
        // The tavern asks for the users of chat 5, the chat of the messages.
        Assert.StartsWith("CHAT_USERLIST_REQUEST {\"chatId\":5,", s.request("CHAT_USERLIST_REQUEST", () => click("tavern")));
        on(ScreenTavern.Instance);
        s.send("CHAT_USERLIST {\"chatId\":5,\"items\":[{\"userId\":7,\"name\":\"Ann\",\"race\":2},{\"userId\":1,\"name\":\"Hero\",\"race\":1}]}");
        shows("tavern, tavernChat", "Ann", "Hero");
    }

    [Fact]
    public void AModeratorBansAChatMessageWithTheBanChosenAndConfirmed()
    {
        s.send("BAN_LIST {\"bans\":[{\"id\":2,\"name\":\"Mute 1h\"},{\"id\":3,\"name\":\"Mute 1d\"}]}");
        until(() => UserState.Instance.BansConfig != null, "the bans");
        chatMessage(34, 8, "Max");
        click("ban34");
        on(ScreenBanSelect.Instance);
        // The ban screen shows the message's author with his level, the text and each ban of the
        // list.
        shows("Max[4]", "hi", "Mute 1h", "Mute 1d", "Cancel");
        click("Mute 1d");
        shows("ban_confirm_msg_format");
        // The request carries the chat, the message 34 and ban 3, the one chosen.
        Assert.StartsWith("BAN_GIVE {\"chatId\":5,\"msgId\":34,\"banId\":3,", s.request("BAN_GIVE", () => click("Accept")));
        on(ScreenChat.Instance);
    }

    [Fact]
    public void TheNewsShowTheListAndTellTheServerTheyWereRead()
    {
        click("mail");
        click("news");
        on(ScreenNews.Instance);
        // The read report is sent once the list arrives, not when the news screen opens, so it is
        // captured around the send.
        s.request("NEWS_READ", () => s.send("NEWS_LIST {\"haveNews\":true,\"items\":[{\"id\":1,\"date\":$NOW,\"title\":\"Patch\",\"text\":\"New swords\"},"
            + "{\"id\":2,\"date\":$NOW,\"title\":\"Event\",\"text\":\"Dragon hunt\"}]}"));
        shows("New swords", "Dragon hunt");
        // Each title is shown after its date, which ends with two spaces.
        Assert.Contains(labels(), l => l.EndsWith("  Patch"));
    }

    [Fact]
    public void TheDailyBonusShowsItsDaysWithTodaySelected()
    {
        s.send("BONUS_DAILY {\"day\":2,\"items\":[{\"dayNumber\":1,\"money\":100},{\"dayNumber\":2,\"money\":200,\"experience\":5},{\"dayNumber\":3,\"moneyReal\":1}]}");
        on(ScreenBonus.Instance);
        // 100 and 200 bronze are shown as 1 and 2 silver, and moneyReal 1 as 1 plat.
        shows("day 2", "1 silver", "2 silver  experience 5", "1 plat");
        // Only day 2, the current day, gets the selected sprite.
        Assert.Equal(new[] { "a1_line", "a1_line-selected", "a1_line" }, new[] { 1, 2, 3 }.Select(d => GameObject.Find("bonusDay" + d).GetComponent<UISprite>().spriteName));
        click("ok");
        on(ScreenLocation.Instance);
    }

    [Fact]
    public void TheServersMessageBoxesShowInTurnAndSendTheButtonPressed()
    {
        s.send("MSGBOX {\"id\":40,\"text\":\"First box\",\"buttonsIds\":[7,8],\"buttonsLabels\":[\"Take\",\"Leave\"]}",
            "MSGBOX {\"id\":41,\"text\":\"Second box\",\"buttonsIds\":[9],\"buttonsLabels\":[\"Fine\"]}");
        shows("First box", "Take", "Leave");
        // The second box waits until the first is answered.
        Assert.DoesNotContain("Second box", labels());
        // The button id sent is the one at the label's position: Leave is 8.
        Assert.StartsWith("MSGBOX_ACTION {\"msgBoxId\":40,\"buttonId\":8,", s.request("MSGBOX_ACTION", () => click("Leave")));
        shows("Second box", "Fine");
        Assert.StartsWith("MSGBOX_ACTION {\"msgBoxId\":41,\"buttonId\":9,", s.request("MSGBOX_ACTION", () => click("Fine")));
        // After the last answer no box is left.
        until(() => !labels().Contains("Second box"), "the boxes closed");
    }

    [Fact]
    public void TheBackKeyLeavesAScreenOpenedOverAMessageBoxWhichThenShowsAgain()
    {
        s.send("MSGBOX {\"id\":42,\"text\":\"Third box\",\"buttonsIds\":[7,8],\"buttonsLabels\":[\"Take\",\"Leave\"]}",
            "BONUS_DAILY {\"day\":1,\"items\":[{\"dayNumber\":1,\"money\":100}]}");
        // The bonus screen hides the box; the back key leaves the screen, not the box, which shows again.
        on(ScreenBonus.Instance);
        PlayerCommands.back();
        on(ScreenLocation.Instance);
        shows("Third box");
        // Leaving the bonus screen answered no box.
        Assert.DoesNotContain(s.received(), p => p.StartsWith("MSGBOX_ACTION {\"msgBoxId\":42,"));
        Assert.StartsWith("MSGBOX_ACTION {\"msgBoxId\":42,\"buttonId\":8,", s.request("MSGBOX_ACTION", () => click("Leave")));
    }

    [Fact]
    public void TheStatusBarChangesTheHeader()
    {
        s.send("STATUSBAR {\"level\":3,\"health\":40,\"healthMax\":120,\"experience\":250,\"experienceMax\":400,\"experienceStart\":200,\"moneyReal\":0,\"moneyGame\":12345}");
        // Experience 250 from a start of 200 toward 400 is shown as 50/200; the money is 12345
        // bronze.
        shows("level 3  40/120  50/200", "  1 gold 23 silver 45 bronze");
    }
}
