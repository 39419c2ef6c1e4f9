/*
 * When tapped while no game or level is loading, quits the application and logs the exit if
 * analytics is on.
 */
using UnityEngine;

public class QuitDialog : MonoBehaviour
{
	private void OnMouseUp()
	{
		if (!StartGameBtn.isGameLoad && !Application.isLoadingLevel)
		{	
			Application.Quit();
			
			if(GoogleAnalytics.instance && SettingsScene.isAnalyticsEnabled){
				GoogleAnalytics.instance.LogScreen("Exit");
			}
		}
	}
}
