using System;
using UnityEngine;

/// <summary>
/// Game scene state: the typed question waiting for its answer (empty when there is none), and
/// when this séance began.
/// </summary>
public class GameLoadScript : MonoBehaviour {
	public static string question = string.Empty;
	public static DateTime startgame;

	void Awake () {
		question = string.Empty;
		startgame = DateTime.Now;
	}
}
