/*
 * Click handler that, unless a game load is pending, optionally logs an analytics screen view and
 * shows only the terms-of-use panel, hiding the home, about, tutorial and settings panels and the
 * background.
 */
using UnityEngine;

public class TermsOfUse : MonoBehaviour {

	void OnMouseUp(){
        if (StartGameBtn.isGameLoad == false && !Application.isLoadingLevel)
        {
            if(GoogleAnalytics.instance && SettingsScene.isAnalyticsEnabled)
		 		GoogleAnalytics.instance.LogScreen("Terms Of Use Screen");

			MenuSound.homePanel.SetActive(false);
            StartGameBtn.opacityBackground.SetActive(false);
            MenuSound.aboutPanel.SetActive(false);
            MenuSound.tutorialPanel.SetActive(false);
            MenuSound.settingsPanel.SetActive(false);
            MenuSound.termsOfUsePanel.SetActive(true);
        }
    }
}
