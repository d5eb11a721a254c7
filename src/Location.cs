/*
 * Holds the data for one map location: its id, a display name and image that default to "unknown"
 * and "hutor1.png", its scene, and its level and capture settings. It also holds lists of
 * transitions and monsters.
 */
using System.Collections.Generic;

public class Location
{
	private int id;
	private string name = "unknown";
	private string imageName = "hutor1.png";	

	public Location(int id)
	{
		this.id = id;
	}

	public int Id {
		set {
			id = value;
		}
		get {
			return id;
		}
	}
	
	public string Name {
		set {
			name = value;
		}
		get {
			return name;
		}
	}
	
	public string ImageName {
		set {
			imageName = value;
		}
		get {
			return imageName;
		}
	}
	
	public int sceneId {
		get;
		set;
	}
	
	public int MinLevel {
		set;
		get;
	}

	public bool RobberyEnabled {
		set;
		get;
	}

	public bool CaptureEnabled {
		set;
		get;
	}

	public int CaptureAward {
		get;
		set;
	}

	public int CaptureAwardClan {
		get;
		set;
	}

	public List<int> Transitions { 
		get;
		set;
	}

	public List<PacketHunterBotItem> Monsters { 
		get;
		set;
	}

	/// <summary>
	/// Drops only the two lists and keeps every scalar setting.
	/// </summary>
	public void clear() {
		Transitions = null;
		Monsters = null;
	}
}
