using System.Collections.Generic;

/// <summary>
/// Every location known from the location packets: names and settings, exits and monsters.
/// </summary>
public class LocationManager {
	private static readonly LocationManager _instance = new LocationManager();
	public static LocationManager Instance {
		get { return _instance; }
	}

	private Dictionary<int, Location> locations = new Dictionary<int, Location>();

	/// <summary>
	/// A location not heard of yet is made with its defaults and kept.
	/// </summary>
	public Location getLocation(int locationId) {
		Location location;
		if (!locations.TryGetValue(locationId, out location)) {
			location = new Location(locationId);
			locations[locationId] = location;
		}
		return location;
	}

	public int getSceneId(int locationId) {
		return getLocation(locationId).sceneId;
	}

	public void setLocation(PacketLocationName packet) {
		Location location = getLocation(packet.locationId);
		location.Name = packet.locationName;
		location.ImageName = packet.imageName;
		location.sceneId = packet.sceneId;
		location.MinLevel = packet.minLevel;
		location.RobberyEnabled = packet.robbery;
		location.CaptureEnabled = packet.capture;
		location.CaptureAward = packet.awardHero;
		location.CaptureAwardClan = packet.awardClan;
	}

	public void setLocationTransitions(int locationId, List<int> transitions) {
		getLocation(locationId).Transitions = transitions;
	}

	public void setLocationMonsters(int locationId, List<PacketHunterBotItem> monsters) {
		getLocation(locationId).Monsters = monsters != null ? monsters : new List<PacketHunterBotItem>();
	}

	/// <summary>
	/// A monster already listed under the same id is replaced.
	/// </summary>
	public void addLocationMonster(int locationId, PacketHunterBotItem monster) {
		Location location = getLocation(locationId);
		if (location.Monsters == null) {
			location.Monsters = new List<PacketHunterBotItem>();
		}
		location.Monsters.RemoveAll(m => m.monsterId == monster.monsterId);
		location.Monsters.Add(monster);
	}

	public void removeLocationMonster(int locationId, long monsterId) {
		Location location = getLocation(locationId);
		if (location.Monsters != null) {
			location.Monsters.RemoveAll(m => m.monsterId == monsterId);
		}
	}

	/// <summary>
	/// Drops exits and monsters of every location; names and settings stay.
	/// </summary>
	public void clear() {
		foreach (Location location in locations.Values) {
			location.clear();
		}
	}
}
