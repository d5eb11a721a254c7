/*
 * A bank price entry that adds an integer id to the inherited BankPrice fields.
 */
using JsonFx.Json;

public class PacketBankWebMoneyPrice : BankPrice {
    public int id;
}
