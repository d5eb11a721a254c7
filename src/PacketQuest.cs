[System.Serializable]
public class PacketQuest : Packet
{
	/// <summary>
	/// Values start at 1, so the zero default is not a named state.
	/// </summary>
	public enum State 
	{
		AVAILABLE = 1,
		STARTED,
		OLD,
		ENDED,
		REMOVED,
		JUST_NOW,
		KILL
	}
	public int questId;
	public string questName;
	public string caption;
	public string captionStarted;
	public string captionEnded;
	public string msgClose;
	public bool startDeny;
	public bool repeatDeny;
	public int locationId;
	public bool block;
	public bool blockFinish;
	public bool endMsg;
	public int questQiver;
	public bool invisible;
	public PacketQuest()
	{
		// packetId is fixed to 4, and ToString sets it back to 4 if it has been zeroed.
		this.packetId = 4;
	}
	public override void doJob(PacketContext context)
	{
		Quest quest = new Quest(this);
		UserState.Instance.addQuest(quest);
	}
	public override string getPacketUID()
	{
		return PacketType.QUEST + "_" + this.questId;
	}
	public override string ToString()
	{
		if (this.packetId == 0)
		{
			this.packetId = 4;
		}
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder(777);
		stringBuilder.Append(base.ToString());
		stringBuilder.Append('\u0001').Append(this.questId);
		stringBuilder.Append('\u0001').Append(this.questName);
		stringBuilder.Append('\u0001').Append(this.caption);
		stringBuilder.Append('\u0001').Append(this.captionStarted);
		stringBuilder.Append('\u0001').Append(this.captionEnded);
		stringBuilder.Append('\u0001').Append(this.msgClose);
		stringBuilder.Append('\u0001').Append(this.startDeny);
		stringBuilder.Append('\u0001').Append(this.repeatDeny);
		stringBuilder.Append('\u0001').Append(this.locationId);
		stringBuilder.Append('\u0001').Append(this.block);
		stringBuilder.Append('\u0001').Append(this.blockFinish);
		stringBuilder.Append('\u0001').Append(this.endMsg);
		stringBuilder.Append('\u0001').Append(this.questQiver);
		stringBuilder.Append('\u0001').Append(this.invisible);
		return stringBuilder.ToString();
	}
	public override void setFromString(string str)
	{
		string[] array = SavedData.stringToArray(str);
		// Pre-increment leaves element 0 unread, so questId comes from element 1 and invisible
		// from element 14. Fewer than 15 elements throws IndexOutOfRangeException.
		int num = 0;
		this.questId = int.Parse(array[++num]);
		this.questName = array[++num];
		this.caption = array[++num];
		this.captionStarted = array[++num];
		this.captionEnded = array[++num];
		this.msgClose = array[++num];
		// bool.Parse reads back the True/False text that Append writes for a bool.
		this.startDeny = bool.Parse(array[++num]);
		this.repeatDeny = bool.Parse(array[++num]);
		this.locationId = int.Parse(array[++num]);
		this.block = bool.Parse(array[++num]);
		this.blockFinish = bool.Parse(array[++num]);
		this.endMsg = bool.Parse(array[++num]);
		this.questQiver = int.Parse(array[++num]);
		this.invisible = bool.Parse(array[++num]);
	}
}
