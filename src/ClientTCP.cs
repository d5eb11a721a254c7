/*
 * Blocking TCP client: the host is resolved once when constructed, the connection opens on the
 * first send, and data goes out as raw bytes or UTF-8 text. read polls for incoming data, sleeping
 * between checks for up to readTimeoutSec, then returns everything already received as one array,
 * or null on timeout or error. Every call blocks the calling thread.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

using UnityEngine;

class ClientTCP
{

    string remoteIP;
    int remotePort;

    TcpClient client;
    NetworkStream networkStream;

    int readTimeoutSec = 120;

    readonly int sleepDelayMs = 200;	// Пауза для ожидания запроса.

    public ClientTCP(string remoteHost, int remotePort, int readTimeOutSec)
    {
        IPHostEntry hostEntry = Dns.GetHostEntry(remoteHost);
        // Only the first resolved address is used; a failed lookup throws from the constructor.
        remoteIP = hostEntry.AddressList[0].ToString();
        this.remotePort = remotePort;
        this.readTimeoutSec = readTimeOutSec;
    }

    /// <summary>
    /// Leaves readTimeoutSec at its default of 120 seconds.
    /// </summary>
    public ClientTCP(string remoteHost, int remotePort)
    {
        IPHostEntry hostEntry = Dns.GetHostEntry(remoteHost);
        remoteIP = hostEntry.AddressList[0].ToString();
        this.remotePort = remotePort;
    }

    public bool send(byte[] bytes, bool flush)
    {
        return send(bytes, bytes.Length, flush);
    }

    public bool send(byte[] bytes, int count, bool flush)
    {
        bool res = false;

        // The lazy connect sits outside the try, so a failed connection throws instead of
        // returning false.
        if (networkStream == null)
            connect();

        try
        {
            //Write data to the stream.
            networkStream.Write(bytes, 0, count);

            if (flush)
                networkStream.Flush();

            res = true;
        }
        catch (Exception)
        {
            res = false;
        }
        finally
        {
        }

        return res;
    }

    public bool send(string val, bool flush)
    {
        return send(stringToBytes(val), flush);
    }

    public bool isAvailable()
    {
        return networkStream != null && networkStream.DataAvailable;
    }

    public byte[] read()
    {
        int count = 0;
        // The poll limit is readTimeoutSec*1000/sleepDelayMs: with 120 s and 200 ms that is 600
        // checks, about two minutes. Needs an open stream from connect or send.
        while (!networkStream.DataAvailable && count++ < readTimeoutSec * 1000 / sleepDelayMs)
        {
            Thread.Sleep(sleepDelayMs);
        }

        if (!networkStream.DataAvailable)
        {
            return null;
        }

        //reading the data into a stream
        byte[] bytes = null;
        MemoryStream ms = new MemoryStream();

        byte[] buffer = new byte[1024];

        try
        {
            // Reads only bytes that have already arrived; data landing after the loop ends stays
            // for the next read.
            while (client.Available > 0)
            {
                //Read data from the stream.
                int cRead = networkStream.Read(buffer, 0, buffer.Length);

                //Write  data into the memory stream.
                ms.Write(buffer, 0, cRead);
            }

            bytes = ms.ToArray();
        }
        catch (Exception e)
        {
            bytes = null;
            Debug.LogError(e.Message);
        }
        finally
        {
        }

        return bytes;
    }

    public void connect()
    {
        client = new TcpClient(remoteIP, remotePort);
        networkStream = client.GetStream();
    }

    public void disconnect()
    {
        close();
    }

    void close()
    {

        // Fields are nulled so isConnected turns false and the next send reconnects.
        if (networkStream != null)
        {
            networkStream.Close();
            networkStream = null;
        }

        if (client != null)
        {
            client.Close();
            client = null;
        }

    }

    public bool isConnected()
    {
        return client != null && client.Connected;
    }

    static byte[] stringToBytes(string str)
    {
        return System.Text.Encoding.UTF8.GetBytes(str);
    }

    static string bytesToString(byte[] bytes)
    {
        return System.Text.Encoding.UTF8.GetString(bytes);
    }
}
