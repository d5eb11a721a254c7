/*
 * All tests here share one AtLocation session through IClassFixture: it is built once with the
 * Replies script and taken to the location. Before each test the constructor brings it back to
 * location 1, so a test may leave the player on any screen. Tests push server packets with send,
 * drive the UI through clicks and typing, and use request(name, action) to get the packet of that
 * name that an action makes the client send.
 */
using System.Linq;
using Xunit;
using static GameSession;

// The screens as the player drives them from the location: packets of the server stand-in fill them, labels show them,
// clicks and typing send the requests the server receives.
[Collection("engine")]
public class ScreenTests : IClassFixture<ScreenTests.AtLocation>
{
    public class AtLocation : GameSession
    {
        /// <summary>
        /// toLocation runs once for the whole class, not once per test.
        /// </summary>
        public AtLocation() : base(Replies) { toLocation(); }

        // Each test starts on the screen of location 1, where the server's LOCATION_ENTER puts the player.
        public void backToLocation()
        {
            // Already on location 1: returning early sends no extra LOCATION_ENTER, which would
            // add a packet the next test might see.
            if (ScreenManager.Instance.getCurrentScreen() == ScreenLocation.Instance && ScreenParent.getLocationId() == 1) return;
            send("LOCATION_ENTER {\"locationId\":1}");
            on(ScreenLocation.Instance);
        }
    }

    readonly GameSession s;

    /// <summary>
    /// xUnit passes in the shared fixture; calling backToLocation here resets the screen before
    /// every test.
    /// </summary>
    public ScreenTests(AtLocation session)
    {
        s = session;
        session.backToLocation();
    }

    [Fact]
    public void TheBankOffersItsPaymentSystemsAndOpensThoseWithPrices()
    {
        click("bank");
        shows("Bank", "QIWI", "WebMoney", "SMS", "MC", "Google Play", "platExchange");
        // Without prices a payment system's button is disabled.
        Assert.Null(PlayerCommands.click("mc"));

        // The prices arrive while the bank screen is open. The test leaves and reopens it so the
        // mc button is looked up again, now with prices.
        s.send("BANK_A1MC_PRICE_LIST {\"prices\":[{\"id\":2,\"realCurrency\":\"RUR\",\"realPrice\":10000,\"gameMoney\":54}]}");
        until(ScreenBankMC.Instance.isAvailable, "the MC prices");
        PlayerCommands.back();
        on(ScreenLocation.Instance);
        click("bank");
        click("mc");
        on(ScreenBankMC.Instance);
        shows("qiwi_title", "54");
    }

    [Fact]
    public void AWebMoneyPriceListFillsTheChoiceAndAPriceBoughtSendsThePurchase()
    {
        // Unlike the MC case, this price list is sent before the bank is opened.
        s.send("BANK_WM_PRICE_LIST {\"prices\":[{\"id\":3,\"realCurrency\":\"RUR\",\"realPrice\":25000,\"gameMoney\":136}]}");
        until(ScreenBankWebMoneyChoose.Instance.isAvailable, "the WebMoney prices");
        click("bank");
        click("webMoney");
        shows("web_money_title");
        // A purse is a letter and twelve digits.
        PlayerCommands.type("input", "z1234");
        click("webMoneyNext");
        shows("wrong_web_money_format_msg_text");
        on(ScreenBankWebMoney.Instance);
        click("ok");

        PlayerCommands.type("input", "z123456789012");
        click("webMoneyNext");
        // The purse typed in lower case is shown and later sent as Z123456789012.
        shows("WebMoney: Z123456789012", "136");
        click("price3");
        Assert.StartsWith("BANK_WM_PURCHASE {\"purse\":\"Z123456789012\",\"priceId\":3,", s.request("BANK_WM_PURCHASE", () => click("yes")));
    }

    [Fact]
    public void ChatShowsTheMessagesOfItsRoomAndSendsWhatIsTyped()
    {
        // The request captured is the CHAT_START that the chat button sends.
        Assert.StartsWith("CHAT_START {\"chatId\":5,", s.request("CHAT_START", () => click("chat")));
        // One message is for room 6 and one for room 5; only the room-5 message may show.
        s.send("CHAT_MESSAGE {\"id\":1,\"chatId\":6,\"ownerId\":8,\"owner\":\"Max\",\"level\":2,\"time\":$NOW,\"message\":\"elsewhere\"}",
            "CHAT_MESSAGE {\"id\":2,\"chatId\":5,\"ownerId\":7,\"owner\":\"Ann\",\"level\":3,\"time\":$NOW,\"message\":\"hi all\"}");
        until(() => labels().Any(l => l.Contains("Ann[3]") && l.EndsWith(": hi all")), "Ann's message");
        // This check runs after Ann's message has shown. The room-6 message was sent first, so it
        // has had its chance to appear.
        Assert.DoesNotContain(labels(), l => l.Contains("elsewhere"));

        // Typing alone makes the client send CHAT_MESSAGE; no send button is clicked.
        string sent = s.request("CHAT_MESSAGE", () => PlayerCommands.type("chatInput", "hello"));
        Assert.Contains("\"chatId\":5", sent);
        Assert.Contains("\"message\":\"hello\"", sent);
        // Leaving the chat stops its messages.
        s.request("CHAT_STOP", PlayerCommands.back);
    }

    [Fact]
    public void MailListsTheContactsPageAndARowOpensItsThread()
    {
        Assert.Contains("\"fromIndex\":0,\"count\":20", s.request("CONTACTS_REQUEST", () => click("mail")));
        // The list says total 2 but carries one item, so the screen offers "more".
        s.send("MAIL_LIST {\"fromIndex\":0,\"total\":2,\"isFriends\":false,\"items\":[{\"id\":7,\"name\":\"Ann\",\"mNew\":1,\"mAll\":3,\"date\":$NOW}]}");
        shows("Ann", "more");
        // The row's count label ends with mAll in parentheses: 3 here.
        Assert.Contains(labels(), l => l.EndsWith("  (3)"));

        // One of two shown: "more" asks for the next page.
        Assert.Contains("\"fromIndex\":1,\"count\":20", s.request("CONTACTS_REQUEST", () => click("more")));
        Assert.StartsWith("MAIL_THREAD_OPEN {\"id\":7,", s.request("MAIL_THREAD_OPEN", () => click("mail7")));

        // A full screen of 30 messages, cleared, then two new ones: both show.
        s.send("MAIL_THREAD {\"id\":7,\"name\":\"Ann\",\"receiving\":true,\"mail\":[" + string.Join(",", Enumerable.Range(1, 30).Select(i => "{\"dateMillis\":$NOW,\"inState\":true,\"text\":\"m" + i + "\"}")) + "]}");
        // Thirty messages fill the screen; the last one shows as a colour-tagged line.
        shows("[FFFFFF]m30[-] \n");
        Assert.StartsWith("MAIL_THREAD_CLEAR {\"id\":7,", s.request("MAIL_THREAD_CLEAR", () => click("clearMsg")));
        s.send("MAIL_THREAD_ADD {\"id\":7,\"mail\":{\"dateMillis\":$NOW,\"inState\":true,\"text\":\"new1\"}}",
            "MAIL_THREAD_ADD {\"id\":7,\"mail\":{\"dateMillis\":$NOW,\"inState\":true,\"text\":\"new2\"}}");
        shows("[FFFFFF]new1[-] \n", "[FFFFFF]new2[-] \n");

        // Removing Ann goes back to the list; Max's thread is not there yet: clear and remove take him, not Ann.
        Assert.StartsWith("MAIL_THREAD_REMOVE {\"id\":7,", s.request("MAIL_THREAD_REMOVE", () => click("removeContact")));
        on(ScreenMail.Instance);
        // The second page, from index 1, brings Max's row after Ann's removal.
        s.send("MAIL_LIST {\"fromIndex\":1,\"total\":2,\"isFriends\":false,\"items\":[{\"id\":8,\"name\":\"Max\",\"mNew\":0,\"mAll\":1,\"date\":$NOW}]}");
        shows("Max");
        s.request("MAIL_THREAD_OPEN", () => click("mail8"));
        Assert.StartsWith("MAIL_THREAD_CLEAR {\"id\":8,", s.request("MAIL_THREAD_CLEAR", () => click("clearMsg")));
        Assert.StartsWith("MAIL_THREAD_REMOVE {\"id\":8,", s.request("MAIL_THREAD_REMOVE", () => click("removeContact")));
        on(ScreenMail.Instance);
        // Both removals took effect, so neither contact's label is left.
        Assert.DoesNotContain(labels(), l => l == "Ann" || l == "Max");
    }

    [Fact]
    public void TheLocationListsItsWaysAndAWayClickedEntersThatLocation()
    {
        // The name of location 2 comes before the transitions, so its way is labelled Mill.
        s.send("LOCATION_NAME {\"locationId\":2,\"locationName\":\"Mill\",\"imageName\":\"mill.png\",\"sceneId\":1,\"minLevel\":0}",
            "LOCATION_TRANSITIONS {\"locationId\":1,\"transitions\":[2]}");
        shows("Town", "Mill", "hunting", "chat", "mail", "Bank");

        Assert.StartsWith("LOCATION_ENTER {\"locationId\":2,", s.request("LOCATION_ENTER", () => click("go-2")));
        // Only the server's own LOCATION_ENTER moves the player; the click just sends the request.
        s.send("LOCATION_ENTER {\"locationId\":2}");
        // The title is taken as the first label that reads Mill or Town, so this passes only once
        // the title itself reads Mill.
        until(() => labels().First(l => l == "Mill" || l == "Town") == "Mill", "the title Mill");
    }

    [Fact]
    public void ANewQuestOpensItsInfoAndAcceptingSendsTheQuestAction()
    {
        // The JUST_NOW state opens the quest's info screen without a click.
        s.send("QUEST {\"questId\":9,\"questName\":\"Rats\",\"caption\":\"Go down to the cellar\",\"locationId\":1}",
            "QUEST_STATE {\"questId\":9,\"state\":\"JUST_NOW\",\"lastAccess\":$NOW}");
        on(ScreenQuestInfo.Instance);
        shows("Rats", "Go down to the cellar", "quest_accept");

        // Accept is button number 0, and the current location 1 goes with it.
        Assert.StartsWith("QUEST_BUTTON_PRESS {\"questId\":9,\"buttonNumber\":0,\"locationId\":1,", s.request("QUEST_BUTTON_PRESS", () => click("questAccept")));
        on(ScreenLocation.Instance);
        // The location offers it among its quests.
        click("quests");
        on(ScreenQuestSelect.Instance);
        click("quest9");
        on(ScreenQuestInfo.Instance);
    }

    [Fact]
    public void ThePinStateMovesTheEmailBindingToThePinCheckAndBack()
    {
        // LOGIN_ERROR takes the shared session to the characters screen; the next test's
        // constructor returns it to the location.
        s.send("LOGIN_ERROR {}");
        on(ScreenPersonageManage.Instance);
        // A pin state outside the binding screens is only kept.
        s.send("EMAIL_PIN_STATE {\"state\":\"PIN\",\"email\":\"a@b.cd\"}");
        until(() => AccountManager.Instance.PinState == PacketEmailPinState.State.PIN, "the pin state");
        on(ScreenPersonageManage.Instance);

        click("bindEmail");
        PlayerCommands.type("email", "a@b.cd");
        // The repeat differs, so no EMAIL request is sent; only the dialog comes up.
        PlayerCommands.type("email_repeat", "x@b.cd");
        click("emailBind");
        shows("emails_nequals_dialog");
        click("ok");
        PlayerCommands.type("email_repeat", "a@b.cd");
        Assert.StartsWith("EMAIL {\"email\":\"a@b.cd\",", s.request("EMAIL", () => click("emailBind")));
        Assert.False(AccountManager.Instance.AccountButtonEnabled);

        // The same PIN state now moves the player to the verify screen, because the player is
        // inside the binding screens.
        s.send("EMAIL_PIN_STATE {\"state\":\"PIN\",\"email\":\"a@b.cd\"}");
        on(ScreenEmailBindVerify.Instance);
        PlayerCommands.type("email_pin", "1234");
        Assert.StartsWith("EMAIL_PIN {\"pin\":\"1234\",", s.request("EMAIL_PIN", () => click("emailPinSend")));
        // TO_MANY_ATTEMPTS, spelled as the protocol has it, sends the player back to the
        // characters screen.
        s.send("EMAIL_PIN_STATE {\"state\":\"TO_MANY_ATTEMPTS\",\"email\":\"a@b.cd\"}");
        on(ScreenPersonageManage.Instance);
    }
}
