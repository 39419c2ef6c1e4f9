using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Texts of the interface, loaded from the resource "Languages/NAME": one "Key=Text" a line.
/// </summary>
public static class LanguageManager {
	private static Dictionary<string, string> texts = new Dictionary<string, string> ();

	public static void LoadLanguageFile (Language language) {
		TextAsset file = Resources.Load<TextAsset> ("Languages/" + language);
		Dictionary<string, string> loaded = new Dictionary<string, string> ();
		foreach (string line in file.text.Split ('\n')) {
			int separator = line.IndexOf ('=');
			if (separator > 0)
				loaded[line.Substring (0, separator).Trim ()] = line.Substring (separator + 1).Trim ();
		}
		texts = loaded;
	}

	public static string GetText (string key) {
		return texts[key];
	}
}
