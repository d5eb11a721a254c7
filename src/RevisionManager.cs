using System.Collections.Generic;
using System.Linq;

// Keeps the data packets (those with a packet id) between runs: the ones the server sends between startDiff and the
// PacketRevision that ends them are merged, by their uid, into the saved set, which is saved at that revision and
// played again through doJob at start and after each diff.
public class RevisionManager
{
	private const string fileName = "revision.dat";
	// Stands for a line break inside a record (a quest caption may hold one), as records are split by line.
	private const char LINE_BREAK = (char)3;

	private static bool loaded;
	private static bool present;
	private static long revision;
	private static readonly Dictionary<string, Packet> saved = new Dictionary<string, Packet>();
	private static Dictionary<string, Packet> diff;

	// The file holds the revision on its first line, then one packet a line (its ToString, packet id first). Called on
	// the main thread and, from sendHello, on the socket's thread.
	private static void load()
	{
		lock (saved)
		{
			if (!loaded)
			{
				read();
			}
		}
	}

	private static void read()
	{
		loaded = true;
		string[] lines = SavedData.readFromFile(fileName);
		if (lines == null || lines.Length == 0)
		{
			return;
		}
		revision = long.Parse(lines[0]);
		present = true;
		for (int i = 1; i < lines.Length; i++)
		{
			try
			{
				Packet packet = Packet.createByPacketId(int.Parse(SavedData.stringToArray(lines[i])[0]));
				if (packet != null)
				{
					packet.setFromString(lines[i].Replace(LINE_BREAK, '\n'));
					saved[packet.getPacketUID()] = packet;
				}
			}
			catch (System.Exception e)
			{
				UnityEngine.Debug.LogError("RevisionManager: bad record " + i + ": " + e.Message);
			}
		}
	}

	public static bool isRevisionPresent()
	{
		load();
		return present;
	}

	// Asks the server for what changed since the saved revision.
	public static void startDiff()
	{
		load();
		diff = new Dictionary<string, Packet>();
		NetworkManagerAsync.instance.startRevision(revision);
	}

	// Data to keep has a packet id and a uid (PacketPing carries an id of its own, but no uid).
	public static void handleDiff(Packet packet)
	{
		string uid = packet.PacketId != Packet.UNKNOWN ? packet.getPacketUID() : null;
		if (diff != null && uid != null)
		{
			diff[uid] = packet;
		}
	}

	// The diff has run already; the saved packets that it did not replace are played again, and all is saved.
	public static void stopDiff(long revision, PacketContext context)
	{
		load();
		if (diff != null)
		{
			foreach (Packet packet in ordered(saved.Values.Where(p => !diff.ContainsKey(p.getPacketUID()))))
			{
				packet.doJob(context);
			}
			foreach (KeyValuePair<string, Packet> pair in diff)
			{
				saved[pair.Key] = pair.Value;
			}
			diff = null;
		}
		RevisionManager.revision = revision;
		present = true;
		IEnumerable<string> records = ordered(saved.Values).Select(p => p.ToString().Replace('\n', LINE_BREAK));
		SavedData.saveToFile(revision.ToString() + SavedData.STR_SEP + string.Join(SavedData.STR_SEP, records), fileName);
	}

	public static void loadDiff(PacketContext context)
	{
		load();
		foreach (Packet packet in ordered(saved.Values))
		{
			packet.doJob(context);
		}
	}

	// Locations, thing types, shops, quests: the order of their packet ids.
	private static List<Packet> ordered(IEnumerable<Packet> packets)
	{
		return packets.OrderBy(p => p.PacketId).ToList();
	}
}
