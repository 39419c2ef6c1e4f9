/*
 * When tapped while no game or level is loading, logs the settings screen if analytics is on, then
 * shows the settings panel and hides the home, about, tutorial and terms panels and the opacity
 * background.
 */
using UnityEngine;

public class SettingsBtn : MonoBehaviour {
	private void OnMouseUp()
	{
		if (!StartGameBtn.isGameLoad && !Application.isLoadingLevel)
		{
			if(GoogleAnalytics.instance && SettingsScene.isAnalyticsEnabled){
				GoogleAnalytics.instance.LogScreen("Settings Screen");
			}
			
			MenuSound.settingsPanel.SetActive(true);
			MenuSound.homePanel.SetActive(false);
			StartGameBtn.opacityBackground.SetActive(false);
			MenuSound.aboutPanel.SetActive(false);
			MenuSound.tutorialPanel.SetActive(false);
			MenuSound.termsOfUsePanel.SetActive(false);
		}
	}
}
