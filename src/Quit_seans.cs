/*
 * Handles the quit control on the board. A tap during an answer pauses the game with
 * Time.timeScale = 0 and asks for confirmation in OnGUI. Otherwise the tap sets
 * PlanchetteMoving.isQuit, spells the localized GoodBye text with PlanchetteMoving.MoveObject and
 * loads the home scene. Both ways out log session minutes and question count when analytics is on.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Quit_seans : MonoBehaviour
{
	public Language languagePack;

	private Color originalColor;

	private bool isAnswerShow;
	private bool isQuitPanelShow;

    public bool isAnalyticsEnabled;

	public GUISkin AnswerLogSkin, ComboBoxSkin;
	public AudioClip planchetteMovingSound;
	private float soundVolume;
	
	/// <summary>
	/// Unity runs an IEnumerator OnMouseUp as a coroutine, so the farewell can wait between
	/// letters. Setting isQuit blocks new questions in PlanchetteMoving.OnMouseUp and repeat taps
	/// here, and it starts the fade to black in PlanchetteMoving.Update.
	/// </summary>
	IEnumerator OnMouseUp()
	{
		if (!PlanchetteMoving.isQuit && !Application.isLoadingLevel)
		{
			if (PlanchetteMoving.isMoving || PlanchetteMoving.isAnswering)
			{
				// With timeScale at 0, WaitForSeconds and MoveObject stall, so the glide freezes
				// until the dialog is answered.
				Time.timeScale = 0;
				isAnswerShow = true;
			}
			else
			{
				isQuitPanelShow = true;
				
				PlanchetteMoving.isQuit = true;
				PlanchetteMoving.isAnswerPanelShow = false;
				
				// Letters are looked up as "c/c" in the text's own case, whereas Moving uppercases
				// them; a character with no object is skipped without any delay.
				List<char> movingArray = new List<char>(LanguageManager.GetText("GoodBye").ToCharArray());

				if (movingArray.Count > 0)
				{
					for (int i = 0; i < movingArray.Count; i++)
					{
						GameObject letter = GameObject.Find(movingArray[i] + "/" + movingArray[i]);

						if (letter != null && PlanchetteMoving.planchette != null)
						{
							audio.PlayOneShot(planchetteMovingSound, soundVolume);

							Vector3 letterPos = new Vector3(letter.transform.position.x, letter.transform.position.y, PlanchetteMoving.planchette.transform.position.z);

							
							// Each letter takes a 0.1 s glide and then a 0.4 s pause.
							yield return StartCoroutine(PlanchetteMoving.MoveObject(PlanchetteMoving.planchette.transform, PlanchetteMoving.planchette.transform.position, letterPos, 0.1f));
							yield return new WaitForSeconds(0.4f);
						}
					}
				}

				yield return new WaitForSeconds(0.5f);
				
				PlanchetteMoving.isMsgShow = true;
				audio.Stop();
				Application.LoadLevel("home");
				isQuitPanelShow = false;

				int gameTime = Convert.ToInt32((DateTime.Now-GameLoadScript.startgame).TotalMinutes);
				
				if (GoogleAnalytics.instance && SettingsScene.isAnalyticsEnabled) {
					GoogleAnalytics.instance.LogScreen("Quit Seans");
					GoogleAnalytics.instance.LogScreen(string.Format("Game Time: {0} m", gameTime.ToString()));
					GoogleAnalytics.instance.LogScreen(string.Format("Question Count: {0}", PlanchetteMoving.questionCount));
				}
			}
		}
	}
	
	private void OnGUI()
	{
		// In the confirm dialog, fonts are set to 4% of screen width for both skins so the labels
		// and buttons match.
		if (isAnswerShow)
		{
			GUI.skin = AnswerLogSkin;

			AnswerLogSkin.label.fontSize = (int)(Screen.width * 0.04f);
			AnswerLogSkin.button.fontSize = AnswerLogSkin.label.fontSize;
			ComboBoxSkin.label.fontSize = AnswerLogSkin.label.fontSize;
			ComboBoxSkin.button.fontSize = AnswerLogSkin.label.fontSize;
			

			ComboBoxSkin.label.alignment = TextAnchor.MiddleCenter;

			GUI.Box(new Rect(Screen.width/9f, Screen.width / 8, Screen.width - Screen.width/4.5f, Screen.height - Screen.height / 2), new GUIContent(string.Empty));
			GUI.Label(new Rect(Screen.width / 8, Screen.width / 8, Screen.width - Screen.width / 4, Screen.height / 4), LanguageManager.GetText("QuitOnAnswer")); 
			
			// Yes leaves for home and clears the shared flags and question. It also restores
			// timeScale, which is global, so the home scene does not start frozen.
			if (GUI.Button(new Rect(Screen.width / 2 - Screen.width / 4 - 10, Screen.width / 4 + Screen.height / 12, Screen.width / 4, Screen.height / 7), LanguageManager.GetText("Yes"), ComboBoxSkin.button))
			{
				audio.Stop();
				
				Application.LoadLevel("home");
				PlanchetteMoving.isMoving = false;
				GameLoadScript.question = string.Empty;
				PlanchetteMoving.isAnswering = false;
				PlanchetteMoving.isAnswerPanelShow = false;
				Time.timeScale = 1;

				int gameTime = Convert.ToInt32((DateTime.Now-GameLoadScript.startgame).TotalMinutes);

				if (GoogleAnalytics.instance && SettingsScene.isAnalyticsEnabled) {
					GoogleAnalytics.instance.LogScreen("Force Quit");
					GoogleAnalytics.instance.LogScreen(string.Format("Game Time: {0} m", gameTime.ToString()));
					GoogleAnalytics.instance.LogScreen(string.Format("Question Count: {0}", PlanchetteMoving.questionCount));
				}
			}
			
			// No only hides the dialog and resumes time, so the paused glide carries on.
			if (GUI.Button(new Rect(Screen.width / 2 + 10, Screen.width / 4 + Screen.height / 12, Screen.width / 4, Screen.height / 7), LanguageManager.GetText("No"), ComboBoxSkin.button))
			{
				isAnswerShow = false;
				Time.timeScale = 1;
			}
		}

		GUI.skin = ComboBoxSkin;
		ComboBoxSkin.label.fontSize = (int)(Screen.width * 0.04f);
		ComboBoxSkin.label.alignment = TextAnchor.MiddleCenter;
		
		// During the farewell, the bottom panel is drawn with the same width rule as
		// PlanchetteMoving's answer panel, holding a fixed "Bye" label.
		if (isQuitPanelShow)
		{
			GameObject panel = GameObject.Find("Panel");
			Vector2 pos = Camera.main.WorldToScreenPoint(panel.transform.position);
			pos.y = Screen.height - pos.y;
			pos.x = Screen.width - pos.x;


			float width = Screen.width - pos.y / 2;
			GUI.Box(new Rect(0, Screen.height - Screen.height / 4, width, Screen.height / 4),
			        new GUIContent(string.Empty), AnswerLogSkin.box);

			GUI.contentColor = Color.white;
			GUI.Label(new Rect(Screen.width/2-Screen.width/5, Screen.height-Screen.height/3.5f, Screen.width/4, Screen.height/4), "Bye", ComboBoxSkin.label);
		}

	}

	void Start()
	{
		LanguageManager.LoadLanguageFile(Language.English);
		
		// Saved volume, or 1, is quartered above 0.5 and halved otherwise, as in PlanchetteMoving.
		soundVolume = PlayerPrefs.HasKey("SoundVolume") ? PlayerPrefs.GetFloat("SoundVolume") : 1f;
		soundVolume = soundVolume > 0.5f ? soundVolume/4 : soundVolume/2;
	}
}
