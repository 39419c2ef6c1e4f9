/*
 * Draws a Unity settings screen with immediate-mode GUI: a volume slider, a toggle for Google
 * Analytics, and a button that saves and returns to the home panel. Start loads the saved volume
 * and analytics choice from PlayerPrefs, OnGUI edits the fields on each GUI pass, and Update
 * pushes the slider value to the global audio volume. Nothing is written to PlayerPrefs until the
 * save button is pressed.
 */
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using OuijaAI.AI;

public class SettingsScene : MonoBehaviour {
	
	/// <summary>
	/// Analytics choice as last loaded or saved, compared at save time so that only a change gets
	/// logged.
	/// </summary>
	public bool firstValue = true;
	bool btnsShow;
	/// <summary>
	/// Static, so it is shared by every instance and a toggle stays in memory even if the save
	/// button is never pressed.
	/// </summary>
	public static bool isAnalyticsEnabled;
	
	public GUISkin GameGUISkin;
	public GUISkin NextPrevBtn;
	public GUISkin GameDialogGUISkin;
	
	public GUISkin ComboBoxSkin;
	public string[] languageArray = new [] {"English", "Russian"};
	public float hSliderValue;
	public int selectedLangIndex;
	public string currentLanguage;
	public string analyticsLbltext;
	public Language languagePack = Language.English;
	
	void Start(){

		btnsShow = true;

		if (PlayerPrefs.HasKey ("SoundVolume"))
			hSliderValue = PlayerPrefs.GetFloat ("SoundVolume");
		else
			hSliderValue = 1f;
		
		// Stored as the text of a bool, such as "True". When the key is missing, analytics
		// defaults to enabled.
		isAnalyticsEnabled = (PlayerPrefs.HasKey ("GoogleAnalyticsEnabled"))
			? Convert.ToBoolean (PlayerPrefs.GetString ("GoogleAnalyticsEnabled").ToLower())
				: true;
		firstValue = isAnalyticsEnabled;

		// Loads the English text, and currentLanguage starts as the first entry; the saved
		// "Language" value is not read here.
		LanguageManager.LoadLanguageFile (Language.English);
		currentLanguage = languageArray[0];
	}
	

	void OnGUI(){

		GUI.skin = GameGUISkin;

		// Font sizes are 4% and 2% of the screen width, truncated to whole points and recomputed
		// on each pass so they follow resolution changes.
		this.GameGUISkin.label.fontSize = (int)(Screen.width * 0.04f);
		GameDialogGUISkin.label.fontSize = (int)(Screen.width * 0.02f);
		this.ComboBoxSkin.button.fontSize = this.GameGUISkin.label.fontSize;

		ComboBoxSkin.label.alignment = TextAnchor.MiddleCenter;

		if (btnsShow == true) {

			// A third of the width (integer division) plus the height over 3.5, so the save button
			// grows with both dimensions.
			float saveQuitWidth = Screen.width / 3 + Screen.height / 3.5f;

			NextPrevBtn.label.fontSize = (int)(Screen.width * 0.04f);

			GUI.Label(new Rect(Screen.width / 5f, Screen.width/8 , Screen.width / 3, Screen.height / 10),
			          LanguageManager.GetText("Sound"), NextPrevBtn.label);

			// The slider spans 0 to 1, the value that Update assigns to AudioListener.volume.
			hSliderValue = GUI.HorizontalSlider(new Rect(Screen.width / 2 - Screen.width / 9, Screen.width/7.7f,
			                                             Screen.width / 4 + Screen.width / 3 - 5,
			                                             Screen.height / 12), hSliderValue, 0.0f, 1.0f, GameGUISkin.horizontalSlider,
			                                    GameGUISkin.horizontalSliderThumb);

			GUI.Label(new Rect(Screen.width / 5f, Screen.width/5f , Screen.width / 2+Screen.width / 4, Screen.height / 4),
			          "This application uses Google Analytics to anonymously track usage data within the application.",
			          GameDialogGUISkin.label);

			GUI.Label(new Rect(Screen.width / 5f, Screen.width/3f , Screen.width / 3, Screen.height / 10),
			          "Allow:", NextPrevBtn.label);


			if(isAnalyticsEnabled)
			{
				analyticsLbltext = LanguageManager.GetText("Yes");
			}
			else
			{
				analyticsLbltext = LanguageManager.GetText("No");
			}
				

			// A press flips the choice at once, and the label shows the localized Yes or No for
			// the new value on the next pass.
			if (GUI.Button(new Rect(Screen.width / 2 - Screen.width / 9.5f, Screen.width/3f , Screen.width / 7, Screen.height / 10),
			               analyticsLbltext, ComboBoxSkin.button)){
				
				isAnalyticsEnabled = !isAnalyticsEnabled;
			}

			if (GUI.Button(new Rect((Screen.width/ 2 - saveQuitWidth/2)+5, Screen.height*3/3.7f, saveQuitWidth, (Screen.height / 7)),
			               LanguageManager.GetText("SaveQuit"), GameGUISkin.label)){
				
				// Logs a screen named, for example, "Analytics - False" only when an analytics
				// instance exists and the choice differs from firstValue. It then updates
				// firstValue, so a repeated save does not log again.
				if(GoogleAnalytics.instance && firstValue != isAnalyticsEnabled){
					GoogleAnalytics.instance.LogScreen(string.Format("Analytics - {0}",isAnalyticsEnabled));
					firstValue = isAnalyticsEnabled;
				}
				PlayerPrefs.SetString("Language", currentLanguage);
				PlayerPrefs.SetFloat("SoundVolume", hSliderValue);
				PlayerPrefs.SetString("GoogleAnalyticsEnabled", Convert.ToString(isAnalyticsEnabled));
				
				// After saving, shows the home panel and its background and hides the other menu
				// panels.
				MenuSound.homePanel.SetActive(true);
				StartGameBtn.opacityBackground.SetActive(true);
				MenuSound.aboutPanel.SetActive(false);
				MenuSound.tutorialPanel.SetActive(false);
				MenuSound.settingsPanel.SetActive(false);
				MenuSound.termsOfUsePanel.SetActive(false);
			} // end
		} // end btnsShow

	}

	/// <summary>
	/// Runs every frame, so the volume follows the slider while it is dragged, whether or not it is
	/// saved.
	/// </summary>
	void Update () {
		AudioListener.volume = hSliderValue;
	}
}
