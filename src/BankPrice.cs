/*
 * Base price record pairing a real price and currency code with a game money amount.
 */
using System;

public class BankPrice
{
	public const string CURRENCY_USD = "USD";
	public const string CURRENCY_RUR = "RUR";
	public const string CURRENCY_UAH = "UAH";

	public int realPrice;
	public String realCurrency;
	public int gameMoney;
}
