/*
 * Drives the board scene's question-and-answer cycle. Update picks up a typed question from
 * GameLoadScript.question and either answers a farewell itself or asks SpiritAI, whose AnswerEvent
 * sets botAnswer and isAnswerReady under a lock. Update then starts the Moving coroutine, which
 * glides the planchette over letter objects with MoveObject while printString grows for OnGUI to
 * draw. The static flags isMoving, isAnswering, isQuit and isAnswerPanelShow are the shared state,
 * and Quit_seans reads and sets them too. A second tap on the answer panel during a glide stops
 * the coroutines and shows the whole answer, and after a farewell LeaveIfQuit returns to the home
 * scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using OuijaAI.AI;
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class PlanchetteMoving : MonoBehaviour
{
	private GameObject letter;
	public static GameObject planchette;
	private static GameObject planchetteShadow;
	private GameObject opacityBackground;
	private GameObject panel;
	/// <summary>
	/// Set by Ai_AnswerEvent or by the farewell check in Update, and cleared by Update once it
	/// starts Moving; it is only read and written under sync.
	/// </summary>
	public bool isAnswerReady;
	public bool isAnswerGetting;
	public bool isDoubleClick;
	public GUISkin ComboBoxSkin, QuitDialogGUISkin;
	private SpriteRenderer fadeSr, opacityBackgrSr;
	public Language languagePack;

	/// <summary>
	/// Static so Quit_seans can read and reset them. isMoving is true from the start of Moving
	/// until the planchette heads back to rest, and isAnswering from picking up a question until
	/// its answer is taken.
	/// </summary>
	public static bool isMoving = false, isAnswerPanelShow = false, isAnswering = false, isQuit = false, isMsgShow = false;
    /// <summary>
    /// printString is the answer as revealed so far; botAnswer holds the reply until Update hands
    /// it to Moving.
    /// </summary>
    public static string currentQuestion = string.Empty, printString = string.Empty, botAnswer = String.Empty;
    public string answer = string.Empty;

    public SpiritAI ai = new SpiritAI();

	public Vector2 scrollPosition = Vector2.zero;
	/// <summary>
	/// Counts taps on the answer panel during one glide: the first tap only arms it, the second
	/// skips the animation.
	/// </summary>
	public int clickCount = 0;
	public static int questionCount = 0;
	Touch touch;
	public AudioClip planchetteMovingSound250, planchetteMovingSound500, planchetteMovingSound1000;
	private float soundVolume;

	/// <summary>
	/// Picks a clip by the signed x distance from planchette to target: below 6 the shortest clip,
	/// below 35 the medium one, anything else (including exactly 35) the longest. Any negative
	/// distance, with the target to the right of the planchette, falls in the first case; for
	/// example 2 - 10 = -8 plays planchetteMovingSound250.
	/// </summary>
	private void SetPlanchetteMovingSound(float distance)
	{
		if (distance < 6)
		{
			audio.PlayOneShot(planchetteMovingSound250, soundVolume);
		}
		else if (distance < 35)
		{
			audio.PlayOneShot(planchetteMovingSound500, soundVolume);
		}
		else if (distance < 65 && distance > 35)
		{
			audio.PlayOneShot(planchetteMovingSound1000, soundVolume);
		}
		else
		{
			audio.PlayOneShot(planchetteMovingSound1000, soundVolume);
		}
	}

	/// <summary>
	/// Only letters and digits are kept to test for the localized Yes or No. If the localized Yes
	/// text is "Yes", then "yes!" becomes "YES" and the planchette glides to the single object
	/// "YES/YES". Any other answer is uppercased and each character is looked up as "C/C", while
	/// printString takes the character from the original string so the panel keeps its case.
	/// </summary>
	private IEnumerator Moving(string question, string answerToTranslate)
	{
		// Each answer builds up in the panel on its own.
		printString = string.Empty;

		string answerWithoutSpecSymb = Regex.Replace(answerToTranslate, @"[^0-9a-zA-Z]+", String.Empty);

		if (answerWithoutSpecSymb.ToUpper() == LanguageManager.GetText("Yes").ToUpper() || answerWithoutSpecSymb.ToUpper() == LanguageManager.GetText("No").ToUpper())
		{
			GameLoadScript.question = string.Empty;
			// answer holds the full text so a skip in OnGUI can show all of it at once.
			answer = answerToTranslate;

			letter = GameObject.Find(string.Format("{0}/{1}", answerWithoutSpecSymb.ToUpper(), answerWithoutSpecSymb.ToUpper()));
			printString = string.Format("{0}{1}", printString, answerToTranslate);

			// When the word's object is missing, the text still shows but the planchette stays
			// put.
			if (letter != null && planchette != null)
			{
				SetPlanchetteMovingSound(planchette.transform.position.x - letter.transform.position.x);

				Vector3 letterPos = new Vector3(letter.transform.position.x, letter.transform.position.y, planchette.transform.position.z);

				yield return StartCoroutine(MoveObject(planchette.transform, planchette.transform.position, letterPos, 0.5f));
				yield return new WaitForSeconds(0.5f);
			}
		}
		else
		{
			List<char> movingArray = new List<char>(answerToTranslate.ToUpper().ToCharArray());

			GameLoadScript.question = string.Empty;
			answer = answerToTranslate;

			for (int i = 0; i < movingArray.Count; i++)
			{
				if (movingArray[i] != ' ')
				{
					// A character with no matching object is still printed but leaves the
					// planchette where it is.
					letter = GameObject.Find(string.Format("{0}/{1}", movingArray[i], movingArray[i]));
					printString = string.Format("{0}{1}", printString, answerToTranslate[i].ToString());

					if (letter != null && planchette != null)
					{
						// Sound plays on the first letter and whenever the letter changes, so a
						// doubled letter does not replay it: in "HELLO" the second L is silent.
						if (i != 0 && movingArray[i] != movingArray[i - 1])
						{
							SetPlanchetteMovingSound(planchette.transform.position.x - letter.transform.position.x);
						}

						if (i == 0)
						{
							SetPlanchetteMovingSound(planchette.transform.position.x - letter.transform.position.x);
						}

						Vector3 letterPos = new Vector3(letter.transform.position.x, letter.transform.position.y, planchette.transform.position.z);

						yield return StartCoroutine(MoveObject(planchette.transform, planchette.transform.position, letterPos, 0.3f));
						yield return new WaitForSeconds(0.1f);
					}
				}
				else
				{
					// A space sends the planchette to a fixed spot at (-1, 19) as a pause mark;
					// the distance passed is measured against x = -1.
					SetPlanchetteMovingSound(planchette.transform.position.x + 1);
					yield return StartCoroutine(MoveObject(planchette.transform, planchette.transform.position, new Vector3(-1, 19, planchette.transform.position.z), 0.3f));
					printString = string.Format("{0}{1}", printString, answerToTranslate[i].ToString());
				}
			}
		}

		// The return to rest is not awaited, so isMoving drops while the planchette is still
		// gliding back and Update's idle branch resumes at once.
		SetPlanchetteMovingSound(planchette.transform.position.x + 0.8f);
		StartCoroutine(MoveObject(planchette.transform, planchette.transform.position, new Vector3(-0.8f, -5.8f, planchette.transform.position.z), 0.5f));

		isMoving = false;

		// Leaves the scene only when isQuit is set, as it is after the farewell reply.
		yield return StartCoroutine(LeaveIfQuit());
	}

	/// <summary>
	/// The 2 s pause keeps the farewell on screen before the scene changes. A skip starts it again,
	/// since it stops Moving.
	/// </summary>
	private IEnumerator LeaveIfQuit()
	{
		yield return new WaitForSeconds(2);

		if (isQuit) {
			GameLoadScript.question = string.Empty;
			isAnswerPanelShow = false;
			isAnswerGetting = false;
			isQuit = false;
			isMsgShow = true;

			// Whole minutes since the session start, rounded by Convert.ToInt32 to the nearest
			// integer with ties to even: 2.5 minutes logs 2, 3.5 logs 4.
			int gameTime = Convert.ToInt32((DateTime.Now-GameLoadScript.startgame).TotalMinutes);

			if (GoogleAnalytics.instance && SettingsScene.isAnalyticsEnabled) {
				GoogleAnalytics.instance.LogScreen("Quit Seans");
				GoogleAnalytics.instance.LogScreen(string.Format("Game Time: {0} m", gameTime.ToString()));
				GoogleAnalytics.instance.LogScreen(string.Format("Question Count: {0}", questionCount));
			}

			Application.LoadLevel("home");
		}
	}

	/// <summary>
	/// Moves thisTransform in a straight line from startPos to endPos over time seconds of scaled
	/// time. i advances by deltaTime / time each frame; for example, time 0.5 at 60 fps gives about
	/// 0.033 per frame and ends after about 30 frames. Vector3.Lerp clamps i at 1, so the last
	/// frame lands on endPos. While Time.timeScale is 0, deltaTime is 0 and the move halts. It is
	/// static so Quit_seans can reuse it, and it needs planchetteShadow, which Start finds.
	/// </summary>
	public static IEnumerator MoveObject(Transform thisTransform, Vector3 startPos, Vector3 endPos, float time)
	{
		float i = 0.0f;
		float rate = 1.0f / time;
		while (i < 1.0f)
		{
			i += Time.deltaTime * rate;
			thisTransform.position = Vector3.Lerp(startPos, endPos, i);
			yield return null;
		}

		// Once it arrives, the planchette and its shadow tilt +5 degrees about z on the right half
		// (x > 0) and -5 degrees on the left.
		if (thisTransform.position == endPos)
		{
			if (thisTransform.position.x > 0)
			{
				thisTransform.rotation = Quaternion.AngleAxis(5f, Vector3.forward);
				planchetteShadow.transform.rotation = Quaternion.AngleAxis(5f, Vector3.forward);
			}
			else
			{
				thisTransform.rotation = Quaternion.AngleAxis(-5f, Vector3.forward);
				planchetteShadow.transform.rotation = Quaternion.AngleAxis(-5f, Vector3.forward);
			}
		}
	}

	/// <summary>
	/// Font size follows screen width: a screen 1080 px wide gives (int)43.2 = 43.
	/// </summary>
	private void OnGUI()
	{
		GUI.skin = ComboBoxSkin;
		ComboBoxSkin.label.fontSize = (int)(Screen.width * 0.04f);
		ComboBoxSkin.label.alignment = TextAnchor.MiddleCenter;

		if (isAnswerPanelShow)
		{
			// pos.y becomes the panel's distance from the top in GUI coordinates. Panels are
			// Screen.width - pos.y / 2 wide, for example 1080 - 400 / 2 = 880 for a panel 400 px
			// from the top.
			Vector2 pos = Camera.main.WorldToScreenPoint(panel.transform.position);
			pos.y = Screen.height - pos.y;
			pos.x = Screen.width - pos.x;

			// An empty button over the bottom quarter serves as the skip area, and its taps count
			// only while isMoving.
			if (GUI.Button(new Rect(0, Screen.height - Screen.height / 4, Screen.width - pos.y / 2, Screen.height / 4),
				new GUIContent(string.Empty), ComboBoxSkin.box) && isMoving)
			{
				// The == 1 test comes before the increment, so one tap never both arms and skips:
				// tap one moves clickCount from 0 to 1, then tap two skips and the isDoubleClick
				// block resets it to 0.
				if (clickCount == 1)
				{
					// StopAllCoroutines halts Moving and every MoveObject started on this
					// component, so the planchette is sent back to rest here and the panel jumps
					// to the full answer.
					StopAllCoroutines();
					StartCoroutine(MoveObject(planchette.transform, planchette.transform.position, new Vector3(-0.8f, -5.8f, planchette.transform.position.z), 0.5f));
					printString = answer;
					isMoving = false;
					audio.Stop();
					isDoubleClick = true;

					if (isQuit)
					{
						StartCoroutine(LeaveIfQuit());
					}

					if(GoogleAnalytics.instance && SettingsScene.isAnalyticsEnabled){
						GoogleAnalytics.instance.LogScreen("Skip Animation");
					}
				}

				if (clickCount == 0)
				{
					clickCount++;
				}

				if (isDoubleClick)
				{
					clickCount = 0;
					isDoubleClick = false;
				}
			}
			// The group is offset 10 px, and the scroll view is narrowed by 10 to match.
			GUI.BeginGroup(new Rect(10, Screen.height - Screen.height / 4, Screen.width - pos.y / 2, Screen.height / 4));

			scrollPosition = GUILayout.BeginScrollView(scrollPosition, GUI.skin.scrollView, GUILayout.Width(Screen.width - pos.y / 2 - 10), GUILayout.Height(Screen.height / 4));

			// The question is shown in green above the answer text.
			GUI.contentColor = Color.green;
			GUILayout.Label(currentQuestion, ComboBoxSkin.label);
			GUI.contentColor = Color.white;
			GUILayout.Label(printString, ComboBoxSkin.label);

			GUILayout.EndScrollView();
			
			GUI.EndGroup();
		}

		// While the reply is pending, the panel shows the question and the localized waiting text
		// instead of the answer.
		if (isAnswerGetting)
		{
			Vector2 pos = Camera.main.WorldToScreenPoint(panel.transform.position);
			pos.y = Screen.height - pos.y;
			pos.x = Screen.width - pos.x;
			
			
			GUI.BeginGroup(new Rect(0, Screen.height - Screen.height / 4, Screen.width - pos.y / 2, Screen.height / 4), ComboBoxSkin.box);

			scrollPosition = GUILayout.BeginScrollView(scrollPosition, GUI.skin.scrollView, GUILayout.Width(Screen.width - pos.y / 2), GUILayout.Height(Screen.height / 4));
			
			GUI.contentColor = Color.green;
			GUILayout.Label(currentQuestion, ComboBoxSkin.label);
			GUI.contentColor = Color.white;
			GUILayout.Label(LanguageManager.GetText("AnswerWaiting"), ComboBoxSkin.label);
			
			GUILayout.EndScrollView();
			
			GUI.EndGroup();
		}

		// The quit message covers the middle of the screen with a font a tenth of the screen
		// width.
		if (isMsgShow)
		{
			GUI.skin = QuitDialogGUISkin;

			QuitDialogGUISkin.label.fontSize = (int) (Screen.width * 0.1f);

			GUI.Box(new Rect(Screen.width / 8, Screen.width / 8, Screen.width - Screen.width / 4, Screen.height - Screen.height / 2), new GUIContent(string.Empty), QuitDialogGUISkin.box);
			GUI.Label(new Rect(0, Screen.width / 7, Screen.width, Screen.height / 2), LanguageManager.GetText("QuitMsg"));
		}
	}

	private void Start()
	{
		LanguageManager.LoadLanguageFile(Language.English);

		opacityBackground = GameObject.Find("PanelWithLight");

		// Every object found here is used every frame by Update and OnGUI.
		planchette = GameObject.Find("/planchette/planchette_sprit");
		planchetteShadow = GameObject.Find("/planchette/planchette_sprit/planchetteShadow");
		panel = GameObject.Find("Panel");

		// The shadow follows the planchette as a child with no rotation of its own, and a zero z
		// scale flattens it.
		planchetteShadow.transform.parent = planchette.transform;
		planchetteShadow.transform.localRotation = Quaternion.identity;
		planchetteShadow.transform.localScale = new Vector3(1f, 1f, 0f);

		ai.AnswerEvent += Ai_AnswerEvent;

		// Takes the saved volume, or 1, and then reduces it: above 0.5 it is quartered, otherwise
		// halved. So 1 gives 0.25, 0.6 gives 0.15 and 0.4 gives 0.2.
		soundVolume = PlayerPrefs.HasKey("SoundVolume") ? PlayerPrefs.GetFloat("SoundVolume") : 1f;
		soundVolume = soundVolume > 0.5f ? soundVolume/4 : soundVolume/2;

		// Static fields outlive the scene, so quit state left from a previous session is cleared
		// here.
		isQuit = false;
		isMsgShow = false;

		GameObject fadeObject = GameObject.Find("FadeScreen");
		fadeSr = fadeObject.GetComponent<SpriteRenderer>();
		opacityBackgrSr = opacityBackground.GetComponent<SpriteRenderer>();
	}

	private object sync = new object();

	/// <summary>
	/// botAnswer and isAnswerReady are set together under sync, which Update takes before reading
	/// them, so Update never sees the flag without the text. Each event counts one more question.
	/// </summary>
	private void Ai_AnswerEvent(object sender, AnswerEventArgs e)
	{
		lock (sync)
		{
			botAnswer = e.Answer;
			isAnswerReady = true;
			questionCount++;
		}
	}

	/// <summary>
	/// Opens the touch keyboard only when no answer is in progress, no quit has begun and no level
	/// is loading.
	/// </summary>
	private void OnMouseUp()
	{
		if (!isMoving && !isAnswering && !isQuit && !Application.isLoadingLevel)
		{
			KeyboardInput.keyboard = TouchScreenKeyboard.Open(string.Empty, TouchScreenKeyboardType.Default, false, false, false, true);
			
			if(GoogleAnalytics.instance && SettingsScene.isAnalyticsEnabled){
				GoogleAnalytics.instance.LogScreen("Planchette Click");
			}
		}
	}

	private void Update()
	{
		// Dragging the first touch scrolls the answer panel by the finger's vertical movement.
		if (Input.touchCount > 0)
		{
			touch = Input.touches[0];

			if (touch.phase == TouchPhase.Moved)
			{
				scrollPosition.y += touch.deltaPosition.y;
			}
		}

		{
			// The shadow sits 0.4 further from x = 0 than the planchette, on whichever side the
			// planchette is, and keeps its own z.
			Vector3 pos = new Vector3();
			if (planchette.transform.position.x > 0)
			{
				pos.x = planchette.transform.position.x + 0.4f;
			}
			else
			{
				pos.x = planchette.transform.position.x - 0.4f;
			}
			
			pos.y = planchette.transform.position.y;
			pos.z = planchetteShadow.transform.position.z;
			
			planchetteShadow.transform.position = pos;
		}

		// In the idle branch the background pulses, the planchette spins while a reply is pending,
		// and new questions and answers are taken.
		if (!isMoving)
		{
			Color c = new Color();
			c.r = 1f;
			c.g = 1f;
			c.b = 1f;
			c.a = KeyboardInput.EvalWave("sin");
			opacityBackgrSr.color = c;

			if (isAnswering)
			{
				// While a reply is pending, the planchette spins at 100 degrees per second.
				planchette.transform.RotateAround(planchette.transform.position, Vector3.forward, 100 * Time.deltaTime);
			}

			lock (sync)
			{
				if (!isAnswering && GameLoadScript.question != string.Empty)
				{
					isAnswering = true;

					// The question, stripped to letters and digits, must equal a farewell as a
					// whole, ignoring case: "Good bye!" becomes "Goodbye" and matches, while "bye
					// now" becomes "byenow" and does not. A match answers "BYE" at once and sets
					// isQuit, so LeaveIfQuit returns home after the glide.
					string dontWantAnswerRegex = "^(bye|goodbye|byebye|aurevoir|adios|adieu|solong|seeyou|seeyoulater|seeyousoon|seeyousometime|goodnight)$";
					string replace = Regex.Replace(GameLoadScript.question, @"[^0-9a-zA-Z]+", String.Empty);

					if (Regex.Match(replace, string.Format(@"\b{0}\b", dontWantAnswerRegex), RegexOptions.Singleline | RegexOptions.IgnoreCase).Success)
					{
						botAnswer = "BYE";
						isAnswerReady = true;
						isQuit = true;
					}
					else
					{
						ai.GetAnswer(GameLoadScript.question);
					}

					// The question moves to currentQuestion and the shared slot is cleared, so the
					// same text is not taken twice.
					currentQuestion = GameLoadScript.question;
					GameLoadScript.question = string.Empty;
					
					isAnswerGetting = true;

					isAnswerPanelShow = false;
				}

				// The farewell branch may have set isAnswerReady in this same frame, so a farewell
				// starts its glide at once.
				if (isAnswerReady)
				{
					isMoving = true;
					isAnswerGetting = false;
					isAnswering = false;
					isAnswerReady = false;
					// A tap on an earlier answer arms no skip of this one.
					clickCount = 0;

					StartCoroutine(Moving(currentQuestion, botAnswer));

					isAnswerPanelShow = true;
				}
			}
		}
		else
		{
			// During a glide, the pulsing background is made fully transparent.
			Color c1 = new Color();
			c1.r = 0f;
			c1.g = 0f;
			c1.b = 0f;
			c1.a = 0f;
			opacityBackgrSr.color = c1;
		}

		if (!isMoving && !isAnswering)
		{
			// When idle, the planchette rocks at an angle of sin(5t) degrees, between -1 and 1
			// degree.
			float rotateAmount = 5f;
			planchette.transform.rotation = Quaternion.AngleAxis(Mathf.Sin(Time.time * rotateAmount), Vector3.forward);
		}

		if (isQuit)
		{
			Color c = new Color();
			c.r = 1f;
			c.g = 1f;
			c.b = 1f;
			c.a = KeyboardInput.EvalWave("tri");

			// Each frame moves the fade sprite 0.35 * deltaTime of the way to black, about 0.6%
			// per frame at 60 fps, so the screen darkens gradually until the scene changes.
			fadeSr.color = Color.Lerp(fadeSr.color, Color.black, 0.35f * Time.deltaTime);
		}
	}
}
