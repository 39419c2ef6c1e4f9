/*
 * Draws the terms-of-use text as a scrollable IMGUI list of localized strings. Update turns a
 * one-finger drag into changes of the same scrollPosition that OnGUI passes to the scroll view.
 */
using UnityEngine;

public class TermsOfUsePanel  : MonoBehaviour {
	private Touch touch;
	public GUISkin ComboBoxSkin;
	public Vector2 scrollPosition = Vector2.zero;
	
	void Start(){
		LanguageManager.LoadLanguageFile(Language.English);
	}
	
	void OnGUI() {                    
		
		// The label font is 3% of screen width, for example 32 on a 1080 px wide screen.
		ComboBoxSkin.label.fontSize =  (int)(Screen.width * 0.03f);
		ComboBoxSkin.label.alignment = TextAnchor.MiddleLeft;


		GUI.skin = ComboBoxSkin;
		// The group is inset 20 px on each side and one eighth of the height from the top, and it
		// spans three quarters of the height.
		GUI.BeginGroup (new Rect (20 , Screen.height/8,Screen.width-40, Screen.height - Screen.height/4));

		scrollPosition = GUILayout.BeginScrollView (scrollPosition, GUI.skin.scrollView, GUILayout.Width(Screen.width-40), GUILayout.Height(Screen.height-Screen.height/4));

			GUILayout.Label (LanguageManager.GetText ("Terms"), ComboBoxSkin.label);
			// Empty labels work as blank spacer lines between sections.
			GUILayout.Label("");
			GUILayout.Label (LanguageManager.GetText ("BasicTerms"), ComboBoxSkin.label);
			GUILayout.Label (LanguageManager.GetText ("BasicTermsFirst"), ComboBoxSkin.label);
			GUILayout.Label (LanguageManager.GetText ("BasicTermsSecond"), ComboBoxSkin.label);
			GUILayout.Label (LanguageManager.GetText ("BasicTermsThird"), ComboBoxSkin.label);
			GUILayout.Label ("");
			GUILayout.Label (LanguageManager.GetText ("GeneralCond"), ComboBoxSkin.label);
			GUILayout.Label (LanguageManager.GetText ("GeneralCondFirst"), ComboBoxSkin.label);
			GUILayout.Label (LanguageManager.GetText ("GeneralCondSecond"), ComboBoxSkin.label);
			GUILayout.Label (LanguageManager.GetText ("GeneralCondThird"), ComboBoxSkin.label);

		GUILayout.EndScrollView();
		
		GUI.EndGroup ();
	}
	
	void Update(){
		if (Input.touchCount > 0) {
			touch = Input.touches [0];
			if (touch.phase == TouchPhase.Moved) {
				// Touch y grows upward, so dragging a finger up raises the scroll offset and the
				// text moves with the finger.
				scrollPosition.y += touch.deltaPosition.y;
			}
		}
		
	}
	
	
}
