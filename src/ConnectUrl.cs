/*
 * Holds an immutable server endpoint of address, port and language flag; the static URL gives the
 * default endpoint with the flag set.
 */
using UnityEngine;

public class ConnectUrl
{
    public static ConnectUrl URL = new ConnectUrl("s0.game-server.example", 4504, true);
    public readonly string ip;
    public readonly int port;
    public readonly bool isEnglish; 

    public ConnectUrl(string ip, int port) : this(ip, port, false) {}

    public ConnectUrl(string ip, int port, bool isEnglish)
    {
        this.ip = ip;
        this.port = port;
        this.isEnglish = isEnglish;
    }
}
