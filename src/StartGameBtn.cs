/*
 * Controls the start screen. It places the corner buttons and labels relative to the camera, then
 * runs a small state machine kept in static flags that other menu scripts also read. A click sets
 * isGameLoad and starts a connection check, and the check's callback sets isChecking and
 * isInternetConError under a lock. Update loads the "game" level when the check succeeds. OnGUI
 * draws an error box whose OK button clears all three flags so the button works again. While
 * isGameLoad is true, the other menu buttons ignore clicks.
 */
using UnityEngine;

public class StartGameBtn : MonoBehaviour {
		
		private GameObject light;
		public static Color textColor;
		public static GameObject startBtn;
		public static GameObject playBtn;
		public Language languagePack = Language.English;
		public static GameObject opacityBackground;
		public string currentLanguage;
		public GUISkin AnswerLogSkin;
		private float soundVolume;
		public static UILabel startLabel;
		public static bool isInternetConError = false;
		public static bool isGameLoad = false;
		public static bool isChecking = false;
		private object sync = new object ();
		
		/// <summary>
		/// Static fields keep their values across scene loads, so they are reset here; otherwise a
		/// return to this scene would leave isGameLoad true and every menu button blocked.
		/// </summary>
		void Awake () {
		opacityBackground = GameObject.Find ("OpacityBackground");
		opacityBackground.SetActive(true);
		isInternetConError = false;
		isGameLoad = false;
		isChecking = false;
		}
		
		
		// Use this for initialization
		void Start () {	
		playBtn = GameObject.Find ("HomePanel/StartScreenLogo");
		isGameLoad = false;
		LanguageManager.LoadLanguageFile (Language.English);
		GameObject settingsBtn = GameObject.Find ("SettingsBtn");	
		// Screen point (width, height) at depth 5 is the top-right corner in world space; the
		// button is then shifted 1 unit left and 0.7 down with z forced to 0.
		Vector3 pos = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 5));
		settingsBtn.transform.position = pos;
		settingsBtn.transform.position = new Vector3(settingsBtn.transform.position.x-1, settingsBtn.transform.position.y-0.7f, 0);
		GameObject infoBtn = GameObject.Find ("InfoBtn");
		Vector3 pos2 = Camera.main.ScreenToWorldPoint(new Vector3(0, Screen.height, 5));
		infoBtn.transform.position = pos2;
		infoBtn.transform.position = new Vector3(infoBtn.transform.position.x+1, infoBtn.transform.position.y-0.7f, 0);

			// Exit label
			GameObject	exitBtnLabel = GameObject.Find ("HomePanel/ExitBtnLabel");
			Vector3 exitBtnPos2 = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, 0, 5));
			exitBtnLabel.transform.position = exitBtnPos2;
			exitBtnLabel.transform.position = new Vector3(exitBtnLabel.transform.position.x - 1.5f, exitBtnLabel.transform.position.y + 1, 0);
			UILabel exitBtnLabelText = exitBtnLabel.GetComponent<UILabel>();
			exitBtnLabelText.text = LanguageManager.GetText("Exit");
			
			// About label
			GameObject	aboutBtnLabel = GameObject.Find ("HomePanel/AboutBtnLabel");
			Vector3 aboutBtnPos = Camera.main.ScreenToWorldPoint(new Vector3(0, 0, 5));
			aboutBtnLabel.transform.position = aboutBtnPos;
			aboutBtnLabel.transform.position = new Vector3(aboutBtnLabel.transform.position.x + 1.8f, aboutBtnLabel.transform.position.y + 1, 0);
			UILabel aboutBtnLabelText = aboutBtnLabel.GetComponent<UILabel>();
			aboutBtnLabelText.text = LanguageManager.GetText("AboutTitle");
		
				
		// Play label
		startBtn = GameObject.Find ("HomePanel/StartTextLabel");
		startLabel = startBtn.GetComponent<UILabel>();
		startLabel.text = LanguageManager.GetText("PressText");

		// Game name label
		GameObject gameNameLabel = GameObject.Find ("HomePanel/GameNameTextLabel");
		// The game name sits 3.2 world units below the logo found in Start, so it follows wherever
		// the logo is placed in the scene.
		gameNameLabel.transform.position = new Vector3(playBtn.transform.position.x, playBtn.transform.position.y-3.2f, 0);
		gameNameLabel.GetComponent<UILabel>().text = "OUIJA";
		
	}
	
	void OnMouseUp()
    {
		// Ignores clicks while a check or load is pending, or while Unity is already loading a
		// level.
		if (isGameLoad == false && !Application.isLoadingLevel)
        {
			CheckinternetCon check = new CheckinternetCon();
			check.InterneCheckEvent += CheckInternetEvent;
			isGameLoad = true;
			// Alpha 1 stops the pulsing, because Update only writes the wave alpha while
			// isGameLoad is false.
			textColor.a = 1;
			
				// Выполняю действия программы
			check.CheckInternetCon();

			startLabel.text = LanguageManager.GetText("CheckInternetCon");
		}
	}

	void OnGUI () {

		lock (sync) {
			if (isInternetConError == true && isChecking == true) {
				GUI.skin = AnswerLogSkin;
				// The font scales with screen width: for example, 1080 px wide gives (int)(1080 ×
				// 0.04) = 43.
				AnswerLogSkin.label.fontSize = (int)(Screen.width * 0.04f);
				AnswerLogSkin.button.fontSize = AnswerLogSkin.label.fontSize;
				GUI.Box (new Rect (Screen.width / 9f, Screen.width / 10, Screen.width - Screen.width / 4.5f, Screen.height * 13 / 21), new GUIContent (string.Empty));
				GUI.Label (new Rect (Screen.width / 8, Screen.width / 8, Screen.width - Screen.width / 4, Screen.height / 3), LanguageManager.GetText ("InternetConError"));
				// OK returns to the idle state: the prompt text comes back and both flags clear,
				// so another click can start a new check.
				if (GUI.Button (new Rect (Screen.width * 3 / 8, Screen.width / 4 + Screen.height / 6.5f, Screen.width / 4, Screen.height / 7), LanguageManager.GetText ("OK"))) {
					isInternetConError = false;
					startLabel.text = LanguageManager.GetText ("PressText");
					isGameLoad = false;
					isChecking = false;
				}

			}
		}
	}
	
	void CheckInternetEvent(object sender, InternetConEventArgs e){
		lock (sync) {
			isInternetConError = !e.RespAnswer;
			isChecking = true;
		}
	}
	
	void Update() {
        // textColor is static and shared, so StartGame's alpha write is seen here as well.
        textColor.r = 1f;
        textColor.g = 1f;
        textColor.b = 1f;

		if (isGameLoad == false) {
			textColor.a = KeyboardInput.EvalWave ("sin");
		}

		lock (sync) {
			// This is the success case: the check reported back (isChecking) with no error.
			if (isInternetConError == false && isChecking == true) {
				startLabel.text  = LanguageManager.GetText("Loading");
				Application.LoadLevel("game");
			}
		}
		startLabel.color = textColor;
		Color opacityBackgroundColor = new Color();
		opacityBackgroundColor.r = 1f;
		opacityBackgroundColor.g = 1f;
		opacityBackgroundColor.b = 1f;
		// The background pulses on the same wave as the prompt, but it keeps pulsing even during a
		// load.
		opacityBackgroundColor.a = KeyboardInput.EvalWave ("sin");
		SpriteRenderer opacityBackgroundRenderer = opacityBackground.GetComponent<SpriteRenderer>();
		opacityBackgroundRenderer.color = opacityBackgroundColor;

	}
}
