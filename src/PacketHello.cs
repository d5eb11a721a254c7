/*
 * Carries a data string, which one constructor sets, and doJob does nothing.
 */
using System;
using JsonFx.Json;

public class PacketHello : Packet{
	public String data;
	
	public PacketHello(){}
	
	public PacketHello(String data){this.data = data;}
	
	public override void doJob (PacketContext context) {}
}
