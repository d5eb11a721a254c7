using System.Collections.Generic;

/// <summary>
/// Compass pointers of each quest, and the quest the compass follows.
/// </summary>
public class Compass {
	private static Compass _instance = new Compass();
	public static Compass Instance {
		get { return _instance; }
	}

	public static void recreate() {
		_instance = new Compass();
	}

	private Dictionary<int, List<PacketCompassPointer>> pointers = new Dictionary<int, List<PacketCompassPointer>>();

	public Quest CurrentQuest { get; set; }

	/// <summary>
	/// Replaces the quest's pointers in one location.
	/// </summary>
	public void putPointers(int questId, int locationId, List<PacketCompassPointer> items) {
		List<PacketCompassPointer> list;
		if (!pointers.TryGetValue(questId, out list)) {
			list = new List<PacketCompassPointer>();
			pointers[questId] = list;
		}
		list.RemoveAll(p => p.loc == locationId);
		if (items != null) {
			foreach (PacketCompassPointer p in items) {
				p.loc = locationId;
				list.Add(p);
			}
		}
	}

	/// <summary>
	/// Replaces all the quest's pointers, in every location.
	/// </summary>
	public void putPointers(int questId, List<PacketCompassPointer> items) {
		pointers[questId] = items != null ? new List<PacketCompassPointer>(items) : new List<PacketCompassPointer>();
	}

	/// <summary>
	/// Ids the current quest points at in the location, for one pointer type; empty without a
	/// current quest.
	/// </summary>
	public List<int> getPointerIdsByType(int locationId, PacketCompassPointer.Type type) {
		List<int> result = new List<int>();
		List<PacketCompassPointer> list;
		if (CurrentQuest != null && pointers.TryGetValue(CurrentQuest.questId, out list)) {
			foreach (PacketCompassPointer p in list) {
				if (p.loc == locationId && p.type == type && !result.Contains(p.id)) {
					result.Add(p.id);
				}
			}
		}
		return result;
	}
}
