/*
 * Parses ini text into an ordered list of sections, each keeping its keys in the order they were
 * first set, and save writes them back in that order. load clears whatever was held before. add
 * creates a missing section on demand, and getSection compares names with ==, so a null name
 * reaches the keys that came before any header.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;

using UnityEngine;

// Ini file: "[section]" lines open a section, "key=value" lines set a key in the current one; keys
// before any section belong to the null section. Lines starting with ';' or '#' are comments.
public class IniFile {
	public class Section {
		public readonly string name;
		private readonly Dictionary<string, string> values = new Dictionary<string, string>();
		private readonly List<string> keys = new List<string>();

		public Section(string name) {
			this.name = name;
		}

		public string getValue(string key) {
			string value;
			return values.TryGetValue(key, out value) ? value : null;
		}

		public void setValue(string key, string value) {
			// A key that is set again keeps its first place and takes the new value.
			if (!values.ContainsKey(key)) {
				keys.Add(key);
			}
			values[key] = value;
		}

		internal void write(StringBuilder sb) {
			if (name != null) {
				sb.Append('[').Append(name).Append("]\n");
			}
			foreach (string key in keys) {
				sb.Append(key).Append('=').Append(values[key]).Append('\n');
			}
		}
	}

	private readonly List<Section> sections = new List<Section>();

	public Section getSection(string name) {
		foreach (Section s in sections) {
			if (s.name == name) {
				return s;
			}
		}
		return null;
	}

	public string getValue(string section, string key) {
		Section s = getSection(section);
		return s == null ? null : s.getValue(key);
	}

	public void add(string section, string key, string value) {
		Section s = getSection(section);
		if (s == null) {
			s = new Section(section);
			// the null section is written first, as its keys come before any "[section]" line
			if (section == null) sections.Insert(0, s); else sections.Add(s);
		}
		s.setValue(key, value);
	}

	public void load(string fileName) {
		parse(File.ReadAllText(fileName, Encoding.UTF8));
	}

	public void load(TextAsset asset) {
		parse(asset.text);
	}

	private void parse(string text) {
		sections.Clear();
		string section = null;
		foreach (string raw in text.Split('\n')) {
			string line = raw.Trim().TrimStart('\uFEFF');
			if (line.Length == 0 || line[0] == ';' || line[0] == '#') {
				continue;
			}
			if (line[0] == '[' && line[line.Length - 1] == ']') {
				section = line.Substring(1, line.Length - 2).Trim();
				// A header repeated later reopens the existing section, so its keys merge into it.
				if (getSection(section) == null) {
					sections.Add(new Section(section));
				}
				continue;
			}
			int eq = line.IndexOf('=');
			// eq > 0 skips lines with no '=' or with an empty key, and "a = b = c" gives key "a"
			// and value "b = c".
			if (eq > 0) {
				add(section, line.Substring(0, eq).Trim(), line.Substring(eq + 1).Trim());
			}
		}
	}

	public void save(string fileName) {
		StringBuilder sb = new StringBuilder();
		foreach (Section s in sections) {
			s.write(sb);
		}
		// The file is written as UTF-8 without a BOM.
		File.WriteAllText(fileName, sb.ToString(), new UTF8Encoding(false));
	}
}
