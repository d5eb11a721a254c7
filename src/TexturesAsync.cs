/*
 * Loads textures from local file paths, with at most three requests running at once, and collects
 * them by file name. load is a coroutine that polls the active requests and keeps the finished
 * textures. It starts the next name whenever a slot is free. isDone turns true once both the name
 * queue and the request list are empty.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

// class: TexturesAsync
public class TexturesAsync {
	private const int max = 3;

	// region: fields
	private List<string> names;
	private List<WWW> wwws;
	private bool done;
	private Dictionary<string, Texture2D> textures;
	
	public TexturesAsync(string[] names) {
		this.names = new List<string>(names);
		this.textures = new Dictionary<string, Texture2D>(names.Length);
		done = false;
	}
	// endregion: fields

	// region: properties
	private static readonly string fileProtocol = AssetBundleManager.getFileProtocol();

	public bool isDone {
		get {return done;}
	}
	public Dictionary<string,Texture2D> Textures {
		get {return textures;}
	}
	// endregion: properties

	// region: main
	public IEnumerator load() {
		// n is the concurrency cap; with two names, n is 2.
		int n = Mathf.Min(max, names.Count);
		wwws = new List<WWW>(n);
		int i = 0;
		while (names.Count > 0 || wwws.Count > 0) {
			WWW www;
			if (wwws.Count > 0) {
				for (i = wwws.Count - 1; i >= 0; i--) {
					www = wwws[i];

					if (www.isDone) {
						// Failed loads are logged and skipped, so Textures can hold fewer entries
						// than there were names. A repeated file name makes Add throw.
						if (!string.IsNullOrEmpty(www.error)) {
							Debug.LogError(string.Format("Texture load error: {0}\nURL:{1}", www.error, www.url));
						} else {
							Texture2D tex = www.textureNonReadable;
							tex.name = Path.GetFileName(www.url);
							textures.Add(tex.name, tex);
						}

						www.Dispose();
						wwws.RemoveAt(i);
					}
					yield return null;
				}
			}
			if (names.Count > 0 && wwws.Count < n) {
				string fileName = names[0];
				names.RemoveAt(0);

				www = new WWW(fileProtocol + fileName);
				yield return www;

				wwws.Add(www);
			}
		}
		
		done = true;
	}

	public void clear () {
		if (names != null) {
			names.Clear();
		}

		if (wwws != null && wwws.Count > 0) {
			foreach (WWW www in wwws) {
				www.Dispose();
			}
			wwws.Clear();
		}

		if (textures != null) {
			textures.Clear();
		}
	}

	~TexturesAsync() {
		clear();
	}
	// endregion: main
}
