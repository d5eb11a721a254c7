using System;
using System.Collections.Generic;

using UnityEngine;

using Object = UnityEngine.Object;

// Cache of assets loaded from asset bundles, by key (see generateKey). Each entry lives lifeTime
// seconds from when it was put; a negative lifeTime keeps it until it is removed.
public class AssetBundleCache {
	private const string KEY_SEPARATOR = "____";

	private class Entry {
		public Object asset;
		public DateTime expires;
	}

	private static readonly AssetBundleCache instance = new AssetBundleCache();
	private readonly Dictionary<string, Entry> entries = new Dictionary<string, Entry>();

	public static AssetBundleCache Instance {
		get { return instance; }
	}

	public static string generateKey(string assetBundleName, string assetName, Type type) {
		return assetBundleName + KEY_SEPARATOR + assetName + KEY_SEPARATOR + type.Name;
	}

	// Puts the asset under key, replacing what was there.
	public void add(string key, Object asset, int lifeTime) {
		entries[key] = new Entry { asset = asset, expires = lifeTime < 0 ? DateTime.MaxValue : DateTime.UtcNow.AddSeconds(lifeTime) };
	}

	// Puts a prefab under its generated key and returns the key.
	public string add(string assetBundleName, string assetName, GameObject asset, int lifeTime) {
		string key = generateKey(assetBundleName, assetName, typeof(GameObject));
		add(key, asset, lifeTime);
		return key;
	}

	// False when a live entry already holds the key; it is then kept.
	public bool addIfAbsent(string key, Object asset, int lifeTime) {
		if (getValue(key) != null) {
			return false;
		}
		add(key, asset, lifeTime);
		return true;
	}

	// Null for an unknown key, an expired entry or a destroyed asset.
	public Object getValue(string key) {
		Entry e;
		if (key == null || !entries.TryGetValue(key, out e)) {
			return null;
		}
		if (e.expires <= DateTime.UtcNow || e.asset == null) {
			entries.Remove(key);
			return null;
		}
		return e.asset;
	}

	public void remove(IEnumerable<string> keys) {
		foreach (string key in keys) {
			entries.Remove(key);
		}
	}
}
