using UnityEngine;

/// <summary>
/// Holds the home scene's menu panels. Each panel is active in the scene, so that it is found here
/// and its scripts start (SettingsScene reads the stored choices in its Start); this script comes
/// last in the scene, and its Start then leaves only the home panel shown.
/// </summary>
public class MenuSound : MonoBehaviour {
	public static GameObject homePanel, aboutPanel, tutorialPanel, settingsPanel, termsOfUsePanel;

	void Awake () {
		homePanel = GameObject.Find ("HomePanel");
		aboutPanel = GameObject.Find ("AboutPanel");
		tutorialPanel = GameObject.Find ("TutorialPanel");
		settingsPanel = GameObject.Find ("SettingsPanel");
		termsOfUsePanel = GameObject.Find ("TermsOfUsePanel");
	}

	void Start () {
		aboutPanel.SetActive (false);
		tutorialPanel.SetActive (false);
		settingsPanel.SetActive (false);
		termsOfUsePanel.SetActive (false);
	}
}
