using System;

/// <summary>
/// A quest the player knows of, built from its PacketQuest; PacketQuestState moves its state.
/// </summary>
public class Quest {
	/// <summary>
	/// Same names and numbers as PacketQuest.State.
	/// </summary>
	public enum State {
		AVAILABLE = 1,
		STARTED,
		OLD,
		ENDED,
		REMOVED,
		JUST_NOW,
		KILL
	}

	public PacketQuest packet;
	public int questId;
	public string name;
	public string caption;
	public int locationId;
	public State state = State.AVAILABLE;
	public DateTime accessTime = DateTime.MinValue;

	public Quest(PacketQuest packet) {
		this.packet = packet;
		this.questId = packet.questId;
		this.name = packet.questName;
		this.caption = packet.caption;
		this.locationId = packet.locationId;
	}

	public void setCaption(string caption) {
		this.caption = caption;
	}
}
