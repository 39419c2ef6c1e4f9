using UnityEngine;

/// <summary>
/// Hands the text typed on the on-screen keyboard on as the question, and gives the waves that
/// pulse texts and backgrounds.
/// </summary>
public class KeyboardInput : MonoBehaviour {
	public static TouchScreenKeyboard keyboard;

	void Update () {
		if (keyboard != null && keyboard.done) {
			GameLoadScript.question = keyboard.text;
			keyboard = null;
		}
	}

	/// <summary>
	/// The value now, between 0 and 1, of a wave with a period of 2 s: "sin" or "tri".
	/// </summary>
	public static float EvalWave (string name) {
		if (name == "tri") {
			float phase = Time.time % 2f;
			return phase < 1f ? phase : 2f - phase;
		}
		return (Mathf.Sin (Time.time * Mathf.PI) + 1f) / 2f;
	}
}
