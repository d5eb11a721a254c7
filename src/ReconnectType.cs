// What set off a reconnect, and the mode the connection is in (see NetworkManagerAsync.reconnect).
public enum ReconnectType
{
	CONNECT, PING, PACKET, ERROR
}
