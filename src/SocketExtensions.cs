/*
 * Tests whether a socket is still usable by sending zero bytes; success, or native error 10035,
 * counts as connected.
 */
using System.Net.Sockets;
using System;

public static class SocketExtensions
{
    public static bool IsConnected(this Socket s)
    {
        try
        {
            s.Send(new byte[0], 0, SocketFlags.None);
            return true;
        }
        catch (SocketException e)
        {
            return e.NativeErrorCode.Equals(10035);
        }
    }
}
