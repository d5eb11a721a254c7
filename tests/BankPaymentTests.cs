using System;
using System.IO;
using Xunit;
using static GameSession;

// The bank's ways that pay outside the game server: the store's billing (Google Play) and the phone's SMS.
[Collection("engine")]
public class BankPaymentTests : IClassFixture<ScreenTests.AtLocation>
{
    readonly GameSession s;

    public BankPaymentTests(ScreenTests.AtLocation session)
    {
        s = session;
        session.backToLocation();
    }

    [Fact]
    public void AGooglePlayPurchaseReachesTheServerOnlyWhenPaidAndIsResentUntilTheServerAnswers()
    {
        s.send("BANK_GOOGLE_PLAY_PRICE_LIST {\"prices\":[{\"productId\":\"pp_s\",\"productName\":\"S\",\"realCurrency\":\"USD\",\"realPrice\":199,\"gameMoney\":26}]}");
        until(ScreenBankGooglePlay.Instance.isAvailable, "the Google Play prices");
        click("bank");
        click("googlePlay");
        shows("26");
        // The store answers unpaid, then paid by the test's own call: only the second purchase is sent.
        string sent = s.request("BANK_GOOGLE_PLAY_PURCHASE", () =>
        {
            click("web-money");
            click("yes");
            GoogleIAP.Instance.setPaidForTest("pp_s", "game.package", "token-1", "GPA.1");
            click("web-money");
            click("yes");
        });
        Assert.StartsWith("BANK_GOOGLE_PLAY_PURCHASE {\"userId\":1,\"senderUserId\":1,\"packageName\":\"game.package\",\"productId\":\"pp_s\",\"token\":\"token-1\",\"merchantOrderNumber\":\"GPA.1\",", sent);
        Assert.Single(s.received(), p => p.StartsWith("BANK_GOOGLE_PLAY_PURCHASE "));

        // Kept until the server's answer: an INITOK sends it again; after the answer, the INITOK that brings the location
        // back from the bank sends nothing before the tournament request made there.
        Assert.Equal(sent, s.request("BANK_GOOGLE_PLAY_PURCHASE", () => s.send("INITOK {\"path\":\"Location\"}")));
        on(ScreenLocation.Instance);
        click("bank");
        s.request("TOURNAMENT_STATE_REQUEST", () =>
        {
            s.send("BANK_GOOGLE_PLAY_PURCHASE {\"merchantOrderNumber\":\"GPA.1\"}", "INITOK {\"path\":\"Location\"}");
            on(ScreenLocation.Instance);
            click("tournaments");
        });
        Assert.DoesNotContain(s.received(), p => p.StartsWith("BANK_GOOGLE_PLAY_PURCHASE "));
    }

    [Fact]
    public void TheSmsWayOffersThePricesOfTheChosenCountryAndSendsTheSmsOfOne()
    {
        s.send("BANK_SMS_LIST {\"country\":-1,\"countryName\":{\"7\":\"Russia\",\"380\":\"Ukraine\"},\"prices\":["
            + "{\"countryId\":7,\"smsNumber\":\"1111\",\"smsText\":\"RU 1\",\"realCurrency\":\"RUR\",\"realPrice\":3000,\"gameMoney\":11},"
            + "{\"countryId\":380,\"smsNumber\":\"2222\",\"smsText\":\"UA 2\",\"realCurrency\":\"UAH\",\"realPrice\":1000,\"gameMoney\":22}]}");
        until(ScreenBankSMS.Instance.isAvailable, "the SMS prices");
        click("bank");
        // The server knows no country for the player: the choice comes first.
        click("sms");
        on(ScreenBankSMSChooseCountry.Instance);
        click("Ukraine");
        on(ScreenBankSMS.Instance);
        shows("22");
        Assert.DoesNotContain("11", labels());

        TextWriter console = Console.Out;
        var log = new StringWriter();
        Console.SetOut(TextWriter.Synchronized(log));
        try
        {
            click("sms");
            click("yes");
            shows("sms_sent_msg_text");
        }
        finally { Console.SetOut(console); }
        Assert.Contains("HardwareWrapper.sendSms: sent to 2222: UA 2", log.ToString());
        click("ok");
    }
}
