/*
 * Bundles a socket, a new buffer of the given size, a MemoryStream for collected bytes, and a
 * callback that receives the bundle itself. The four-argument constructor keeps the caller's
 * stream and the others create a new one; the two-argument constructor leaves action null.
 */
using System;
using System.IO;
using System.Net.Sockets;

public class StateObject
{
    public Socket socket;
    public byte[] bytes;
    public MemoryStream ms;

    public Action action;

    public StateObject(int bufferSize, Socket socket, Action a, MemoryStream ms)
    {
        this.bytes = new byte[bufferSize];
        this.socket = socket;
        this.ms = ms;
        this.action = a;
    }

    public StateObject(int bufferSize, Socket socket, Action a)
    {
        this.bytes = new byte[bufferSize];
        this.socket = socket;
        this.ms = new MemoryStream();
        this.action = a;
    }

    public StateObject(int bufferSize, Socket socket)
    {
        this.bytes = new byte[bufferSize];
        this.socket = socket;
        this.ms = new MemoryStream();
    }

    public delegate void Action(StateObject so);
}
