using System.Collections.Generic;
using System.Globalization;

using UnityEngine;

// The asset bundle table (AssetBundlesTable.tbl): plain text, one bundle a line, fields split by
// AssetBundleManager.ASSETS_SEPARATOR as level;name;crc;size, e.g. "1;Heroes;204372343;11941953"
// (crc: unsigned decimal, as kept in ab.info; size: bytes of the zip). Blank lines and '#' lines are skipped.
public static class AssetTable {
	public class AssetRecord {
		public int Level { get; private set; }
		public string Name { get; private set; }
		public uint CRC { get; private set; }
		public long Size { get; private set; }

		public AssetRecord(int level, string name, uint crc, long size) {
			Level = level;
			Name = name;
			CRC = crc;
			Size = size;
		}
	}

	public static List<AssetRecord> createList(string text) {
		List<AssetRecord> list = new List<AssetRecord>();
		if (string.IsNullOrEmpty(text)) {
			return list;
		}
		foreach (string raw in text.Split('\n')) {
			string line = raw.Trim().TrimStart('\uFEFF');
			if (line.Length == 0 || line[0] == '#') {
				continue;
			}
			string[] f = line.Split(AssetBundleManager.ASSETS_SEPARATOR);
			int level;
			uint crc;
			long size;
			if (f.Length != 4 || f[1].Trim().Length == 0
				|| !int.TryParse(f[0].Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out level)
				|| !uint.TryParse(f[2].Trim(), NumberStyles.None, CultureInfo.InvariantCulture, out crc)
				|| !long.TryParse(f[3].Trim(), NumberStyles.None, CultureInfo.InvariantCulture, out size)) {
				Debug.LogError("AssetTable: bad line \"" + line + "\"");
				continue;
			}
			list.Add(new AssetRecord(level, f[1].Trim(), crc, size));
		}
		return list;
	}
}
