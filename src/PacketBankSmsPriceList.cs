/*
 * Passes an SMS price list to the bank screens: the country names go to the country chooser and
 * IAPEnabled is turned on. The country id and the whole packet then go to ScreenBankSMS.
 */
using System.Collections.Generic;
using JsonFx.Json;

public class PacketBankSmsPriceList : Packet {
	public int country;
	public Dictionary<string, string> countryName;
	public List<PacketBankSmsPrice> prices;
	
	public override void doJob (PacketContext context) {
		ScreenBankSMSChooseCountry.Instance.setCountries(countryName);
		UserState.Instance.IAPEnabled = true;
		ScreenBankSMS screen = ScreenBankSMS.Instance;
		screen.ServerCountryId = country;
		screen.setSmsPrices(this);
	}

	/// <summary>
	/// The prices list is empty, country stays 0 and countryName stays null.
	/// </summary>
	public static PacketBankSmsPriceList createTestPrices() {
		PacketBankSmsPriceList packet = new PacketBankSmsPriceList();
		packet.prices = new List<PacketBankSmsPrice>();
		
		return packet;	
	}
}
