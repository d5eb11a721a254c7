/*
 * Merges several key-value text assets into one table and writes it as a CSV with a KEY column and
 * one column per asset, run from the component's context menu.
 */
using UnityEngine;
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;

public class CreateCSV : MonoBehaviour
{
	public TextAsset[] assets;

	Dictionary<string, string> ReadDictionary (TextAsset asset)
	{
		var reader = new ByteReader (asset);
		return reader.ReadDictionary ();
	}

	/// <summary>
	/// Creates the row on a key's first appearance, sized to the asset count, so slots for assets
	/// lacking that key stay null.
	/// </summary>
	void Assign (Dictionary<string,string[]> full, string key, string value, int index, int max)
	{
		if (!full.ContainsKey (key))
			full [key] = new string[max];
		full [key] [index] = value;
	}

	[ContextMenu("Execute")]
	public void Execute ()
	{
		var full = new Dictionary<string,string[]> ();
		for (int i = 0; i < assets.Length; ++i) {
			var dict = ReadDictionary (assets [i]);
			foreach (var pair in dict) {
				Assign (full, pair.Key, pair.Value, i, assets.Length);
			}
		}

		var sw = new StringWriter ();
		sw.Write ("KEY");
		for (int i = 0; i < assets.Length; ++i)
			sw.Write ("," + assets[i].name);
		sw.Write ("\n");

		foreach (var pair in full) {
			var key = pair.Key;

			sw.Write ("\""+key.Replace ("\"", "\"\"")+"\"");
			for (int i = 0; i < assets.Length; ++i) {
				var value = pair.Value [i];
				// A missing or empty value falls back to the key: with key Hi only in the second
				// of two assets, as Hola, the row is "Hi","Hi","Hola".
				if (string.IsNullOrEmpty (value))
					value = key;
				// Newlines are escaped so each key stays on one CSV row, and quotes are doubled.
				sw.Write (",\"" + value.Replace ("\"", "\"\"").Replace ("\n", "\\n") + "\"");
			}
			sw.Write ("\n");
		}

		// Passing false overwrites any existing file at this path rather than appending.
		var writer = new StreamWriter ("Assets/Resources/Localization.txt", false, Encoding.UTF8);
		writer.Write (sw.ToString ());
		writer.Flush ();
		writer.Close ();
	}
}
