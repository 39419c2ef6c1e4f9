/*
 * Click handler that, unless a game load is pending, optionally logs an analytics screen view,
 * shows only the tutorial panel, and scales its tutorial sprite to roughly fill the camera view.
 */
using UnityEngine;

public class TutorialBtn : MonoBehaviour {
	public Language languagePack = Language.English;

void Start(){
		
		LanguageManager.LoadLanguageFile (Language.English);
	}
	
void OnMouseUp()
    {
        if (StartGameBtn.isGameLoad == false && !Application.isLoadingLevel)
        {
            if (GoogleAnalytics.instance && SettingsScene.isAnalyticsEnabled)
                GoogleAnalytics.instance.LogScreen("Tutorial Screen");

            MenuSound.homePanel.SetActive(false);
            StartGameBtn.opacityBackground.SetActive(false);
            MenuSound.aboutPanel.SetActive(false);
            MenuSound.tutorialPanel.SetActive(true);
            MenuSound.settingsPanel.SetActive(false);
            MenuSound.termsOfUsePanel.SetActive(false);

            GameObject tutorialImage = GameObject.Find("/TutorialPanel/tutorial");
            SpriteRenderer tutorialImageRenderer = tutorialImage.GetComponent<SpriteRenderer>();

            // Twice the orthographic size is the visible world height; for example, size 5 gives
            // 10 units.
            float screenOrthographicSize = Camera.main.orthographicSize * 2;
            // For a 1920×1080 screen: toYScale = 10 / 10.8 ≈ 0.926, and toXScale ≈ 0.926 × 19.2 ≈
            // 17.8, which is the visible world width.
            float toYScale = screenOrthographicSize / (Screen.height * 0.01f);
            float toXScale = toYScale * (Screen.width * 0.01f);
            // Each axis is the view size divided by the sprite's size, then reduced by view/80 in
            // x and view/30 in y; z is kept.
            tutorialImage.transform.localScale = new Vector3(toXScale / tutorialImageRenderer.sprite.bounds.size.x - toXScale / 80,
                 screenOrthographicSize / tutorialImageRenderer.sprite.bounds.size.y - screenOrthographicSize / 30, tutorialImage.transform.localScale.z);
        }
    }

}
