/*
 * Static text helpers for the UI. They cover date and time output through TimeConverter, NGUI
 * colour tags of the form [RRGGBB]text[-], and localization lookups with counts or format
 * arguments. There is also a light markup-to-NGUI conversion and a split of one game-money integer
 * into gold, silver and bronze at 10000 and 100. Several are extension methods on int, string,
 * ColoredLabel and PacketFightListItem.
 */
using System;
using System.Text;

using UnityEngine;

public static class FormatUtils {

	private const int GOLD = 10000;
	private const int SILVER = 100;

	public static void appendDateTime(StringBuilder buf, long timestamp) {
		DateTime date = TimeConverter.fromJavaTimestamp(timestamp);
		buf.Append(date.ToString("dd.MM.yyyy HH:mm"));
	}

	public static void appendTime(StringBuilder buf, long timestamp) {
		appendTime(buf, timestamp, "HH:mm");
	}

	public static void appendTime(StringBuilder buf, long timestamp, string format) {
		DateTime date = TimeConverter.fromJavaTimestamp(timestamp);
		buf.Append(date.ToString(format));
	}

	public static string formatCurrentServerTime() {
		DateTime dt = TimeConverter.currentServerTime();
		return dt.ToString("HH:mm");
	}

	public static string format(this ColoredLabel label) {
		// A colour of 0 means no tag, and the text is returned unchanged.
		if (label.color == 0) {
			return label.text;
		}
		return formatColor(label.text, label.color);
	}

	public static string formatColor(string text, int color) {
		// X6 writes the colour as at least six hex digits, so 0xFF0000 gives "[FF0000]text[-]".
		return "[" + color.ToString("X6") + "]" + text + "[-]";
	}

	public static string localizeCountPostfix(string key, int count) {
		string text = Localization.Get(key);
		// " (n)" is appended only for a positive count; zero or a negative count leaves the
		// localized text bare.
		if (count > 0) {
			text = text + " (" + count + ")";
		}
		return text;
	}

	public static string localizeFormat(string key, params System.Object[] formatArgs) {
		string text = Localization.Get(key);
		return string.Format(text, formatArgs);
	}

	public static string formatName(this PacketFightListItem fight) {
		StringBuilder buf = new StringBuilder();
		buf.Append(fight.heroLeftName).Append(" [BBDD33]VS[-] ").Append(fight.heroRightName);
		return buf.ToString();
	}

	/// <summary>
	/// Only codes 1 and 2 map to a sprite name; any other code returns null.
	/// </summary>
	public static string raceMarker(int raceCode) {
		switch (raceCode) {
		case 1:
			return "a1_attack-marker";
		case 2:
			return "a1_defence-marker";
		}
		return null;
	}

	public static string hyper(this string text) {
		return hyper(text, "142473");
	}

	/// <summary>
	/// &lt;b&gt; becomes an opening NGUI colour tag and &lt;/b&gt; closes it. The three break forms
	/// and the three alignment tags all become newlines.
	/// </summary>
	public static string hyper(this string text, string hexColor) {

		StringBuilder buf = new StringBuilder(text);
		buf.Replace("<b>", "[" + hexColor + "]");
		buf.Replace("</b>", "[-]");
		buf.Replace("<br>", "\n");
		buf.Replace("</br>", "\n");
		buf.Replace("<br/>", "\n");
		buf.Replace("<left>", "\n");
		buf.Replace("<center>", "\n");
		buf.Replace("<right>", "\n");
		return text = buf.ToString();
	}

	/// <summary>
	/// Removes the same tags that hyper handles, without inserting newlines.
	/// </summary>
	public static string hyperRemove(this string text) {
		StringBuilder buf = new StringBuilder(text);
		buf.Replace("<b>", string.Empty);
		buf.Replace("</b>", string.Empty);

		buf.Replace("<br>", string.Empty);
		buf.Replace("</br>", string.Empty);
		buf.Replace("<br/>", string.Empty);

		buf.Replace("<left>", string.Empty);
		buf.Replace("<center>", string.Empty);
		buf.Replace("<right>", string.Empty);
		return text = buf.ToString();
	}


	/// <summary>
	/// Example: 123456 gives 12 gold, a remainder of 3456, then 34 silver and 56 bronze.
	/// </summary>
	public static void convertMoney(int moneyGame, out int moneyGold, out int moneySilver, out int moneyBronze) {
		moneyGold = moneyGame / GOLD;
		moneyGame = moneyGame % GOLD;
		moneySilver = moneyGame / SILVER;
		moneyBronze = moneyGame % SILVER;
	}

	public static int gold(int moneyGame) {
		return moneyGame / GOLD;
	}

	public static int fromGold(int gold) {
		return gold * GOLD;
	}

	public static string formatGold(int moneyGame) {
		return gold(moneyGame) + " " + Localization.Get("gold");
	}

	/// <summary>
	/// A positive real amount is shown alone, and game money is ignored. Otherwise only nonzero
	/// units are listed: 10005 gives "1 gold 5 bronze", and zero gives an empty string.
	/// </summary>
	public static string formatMoney(int moneyReal, int moneyGame) {
		StringBuilder buf = new StringBuilder();
		if (moneyReal > 0) {
			buf.Append(moneyReal).Append(" ").Append(Localization.Get("plat"));
		} else {
			int goldPart, silverPart, copperPart;
			convertMoney(moneyGame, out goldPart, out silverPart, out copperPart);
			// The empty flag puts a separating space only between parts, never before the first.
			bool empty = true;
			if (goldPart > 0) {
				buf.Append(goldPart).Append(" ").Append(Localization.Get("gold"));
				empty = false;
			}
			if (silverPart > 0) {
				if (empty) {
					empty = false;
				} else {
					buf.Append(" ");
				}
				buf.Append(silverPart).Append(" ").Append(Localization.Get("silver"));
			}
			if (copperPart > 0) {
				if (empty) {
					empty = false;
				} else {
					buf.Append(" ");
				}
				buf.Append(copperPart).Append(" ").Append(Localization.Get("bronze"));
			}
		}
		return buf.ToString();
	}

	public static string formatPrice(BankPrice price) {
		// realPrice is in hundredths, so 499 becomes 4.99. The third format argument is that
		// amount divided by gameMoney.
		float priceCents = (float) price.realPrice/100;
		return localizeFormat("buy_game_currency_text", priceCents, price.realCurrency, priceCents / price.gameMoney);
	}

	/// <summary>
	/// The empty flag turns true once a unit is written, which forces later units out even at zero.
	/// So 1 day 0 h 5 min prints all three parts, while 2 h 5 min prints hours and minutes only.
	/// Minutes are always printed.
	/// </summary>
	public static void appendInterval(StringBuilder buf, TimeSpan interval) {
		bool empty = false;

		int days = interval.Days;
		if (days > 0 || empty) {
			string daysText = Localization.Get("days");
			buf.Append(days).Append(" ").Append(daysText).Append(" ");
			empty = true;
			interval = interval.Subtract(TimeSpan.FromDays(days));
		}

		int hours = interval.Hours;
		if (hours > 0 || empty) {
			string hoursText = Localization.Get("hours");
			buf.Append(hours).Append(" ").Append(hoursText).Append(" ");
			empty = true;
			interval = interval.Subtract(TimeSpan.FromHours(hours));
		}

		int mins = interval.Minutes;
		string minsText = Localization.Get("mins");
		buf.Append(mins).Append(" ").Append(minsText);
	}

	/// <summary>
	/// Day 0 and day 1 get their own words; any other number goes through the "capture_day" format.
	/// </summary>
	public static string formatCaptureDay(int day) {
		if (day == 0) {
			return Localization.Get("today");
		}
		if (day == 1) {
			return Localization.Get("tomorrow");
		}
		return FormatUtils.localizeFormat("capture_day", day);
	}

	public static string formatStyle(string styleName, int styleColor) {
		return Localization.Get("style") + ": [" + styleColor.ToString("X6") + "]" + styleName + "[-]";
	}

	/// <summary>
	/// Reads 0xRRGGBB and ignores the top byte. For example, 0xFF8000 gives about (1, 0.502, 0)
	/// with alpha 1.
	/// </summary>
	public static Color toColor(this int color) {
		return new Color((0xFF & (color >> 16))/255f, (0xFF & (color >> 8))/255f, (0xFF & color)/255f);
	}
}
