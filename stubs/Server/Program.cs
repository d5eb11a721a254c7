// Stands in for the game server: listens on 127.0.0.1, takes the client's hello bytes, answers 0, then reads and writes
// packets framed as NetworkManagerAsync does (with the client's own PacketType, Crypto and Zip). It answers PING with
// PING, prints each packet it receives as "recv TYPE JSON", sends the packets that its replies file lists for each
// received type ("RECEIVED_TYPE => SENT_TYPE JSON"; $NOW in the JSON is its clock in ms), and sends each line "TYPE JSON"
// typed on its standard input.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

public class GameServerStandIn
{
	// The client's cipher, with the same two strings as NetworkManagerAsync.
	private static readonly Crypto crypto = new Crypto("CRYPTO_IV_PLACEHOLDER", "CRYPTO_SECRET_PLACEHOLDER");

	private TcpListener listener;
	private readonly List<NetworkStream> clients = new List<NetworkStream>();
	private readonly List<(PacketType received, PacketType type, string json)> replies = new List<(PacketType, PacketType, string)>();

	// Every packet received, as "TYPE JSON"; lock it to read.
	public readonly List<string> Received = new List<string>();
	public Action<string> Log = Console.WriteLine;

	// Starts listening on 127.0.0.1:port (0 takes a free port) and returns the bound port.
	public int Start(int port, string repliesPath)
	{
		if (repliesPath != null)
		{
			foreach (string raw in File.ReadAllLines(repliesPath))
			{
				string line = raw.Trim();
				int arrow = line.IndexOf("=>");
				if (line.Length == 0 || line.StartsWith("#") || arrow < 0)
				{
					continue;
				}
				var packet = parse(line.Substring(arrow + 2));
				replies.Add((Enum.Parse<PacketType>(line.Substring(0, arrow).Trim()), packet.type, packet.json));
			}
		}
		listener = new TcpListener(IPAddress.Loopback, port);
		listener.Start();
		new Thread(acceptLoop) { IsBackground = true }.Start();
		return ((IPEndPoint)listener.LocalEndpoint).Port;
	}

	public void Stop()
	{
		listener.Stop();
		lock (clients)
		{
			clients.ForEach(c => c.Close());
			clients.Clear();
		}
	}

	// Sends "TYPE JSON" to every connected client.
	public void Send(string line)
	{
		var packet = parse(line);
		lock (clients)
		{
			foreach (NetworkStream c in clients)
			{
				send(c, packet.type, packet.json);
			}
		}
	}

	private static (PacketType type, string json) parse(string line)
	{
		line = line.Trim();
		int space = line.IndexOf(' ');
		return (Enum.Parse<PacketType>(space < 0 ? line : line.Substring(0, space)), space < 0 ? "{}" : line.Substring(space + 1).Trim());
	}

	private void acceptLoop()
	{
		try
		{
			while (true)
			{
				TcpClient tcp = listener.AcceptTcpClient();
				new Thread(() => serve(tcp)) { IsBackground = true }.Start();
			}
		}
		catch (Exception)
		{
			// the listener was stopped
		}
	}

	// Client to server: hello {117, 4, 0, BUILDID}, then per packet BUILDID, a two-byte length (high byte first) and
	// crypto.encrypt(Zip.copmress(type byte + UTF-8 JSON)).
	private void serve(TcpClient tcp)
	{
		NetworkStream s = tcp.GetStream();
		try
		{
			byte[] hello = read(s, 4);
			Log("hello " + BitConverter.ToString(hello));
			lock (s)
			{
				s.WriteByte(0);
			}
			lock (clients)
			{
				clients.Add(s);
			}
			while (s.ReadByte() >= 0)
			{
				byte[] size = read(s, 2);
				byte[] data = Zip.decompress(crypto.decrypt(read(s, (size[0] << 8) | size[1])));
				PacketType type = (PacketType)data[0];
				string json = Encoding.UTF8.GetString(data, 1, data.Length - 1);
				Log("recv " + type + " " + json);
				lock (Received)
				{
					Received.Add(type + " " + json);
				}
				if (type == PacketType.PING)
				{
					send(s, PacketType.PING, json);
				}
				foreach (var reply in replies)
				{
					if (reply.received == type)
					{
						send(s, reply.type, reply.json);
					}
				}
			}
		}
		catch (Exception e)
		{
			Log("connection: " + e.Message);
		}
		lock (clients)
		{
			clients.Remove(s);
		}
		tcp.Close();
		Log("closed");
	}

	// Server to client: per packet a two-byte length (high byte first) and crypto.encrypt(Zip.copmress(two-byte type
	// code + UTF-8 JSON)).
	private void send(NetworkStream s, PacketType type, string json)
	{
		json = json.Replace("$NOW", DateTimeOffset.UtcNow.ToUnixTimeMilliseconds().ToString());
		byte[] body = Encoding.UTF8.GetBytes(json);
		byte[] data = new byte[body.Length + 2];
		data[0] = (byte)((int)type >> 8);
		data[1] = (byte)type;
		body.CopyTo(data, 2);
		byte[] ar = crypto.encrypt(Zip.copmress(data));
		byte[] frame = new byte[ar.Length + 2];
		frame[0] = (byte)(ar.Length >> 8);
		frame[1] = (byte)ar.Length;
		ar.CopyTo(frame, 2);
		lock (s)
		{
			s.Write(frame, 0, frame.Length);
		}
		Log("sent " + type + " " + json);
	}

	private static byte[] read(Stream s, int n)
	{
		byte[] buf = new byte[n];
		for (int pos = 0; pos < n; )
		{
			int r = s.Read(buf, pos, n - pos);
			if (r <= 0)
			{
				throw new EndOfStreamException("connection closed");
			}
			pos += r;
		}
		return buf;
	}

	public static void Main(string[] args)
	{
		int port = 4504;
		string repliesPath = Path.Combine(AppContext.BaseDirectory, "replies.txt");
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			if (args[i] == "--port")
			{
				port = int.Parse(args[i + 1]);
			}
			else if (args[i] == "--replies")
			{
				repliesPath = args[i + 1];
			}
		}
		GameServerStandIn server = new GameServerStandIn();
		Console.WriteLine("listening on 127.0.0.1:" + server.Start(port, repliesPath));
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			if (line.Trim().Length == 0)
			{
				continue;
			}
			try
			{
				server.Send(line);
			}
			catch (Exception e)
			{
				Console.WriteLine("bad line: " + e.Message);
			}
		}
		Thread.Sleep(Timeout.Infinite);
	}
}
