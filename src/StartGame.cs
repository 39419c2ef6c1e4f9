/*
 * Click handler that, when no load is pending, marks loading started, starts a connection check,
 * and records the check's outcome in StartGameBtn's static flags, which StartGameBtn then acts on.
 */
using UnityEngine;

public class StartGame : MonoBehaviour {
	private object sync = new object ();

	void OnMouseUp()
	{
		if (StartGameBtn.isGameLoad == false && !Application.isLoadingLevel)
        {
			StartGameBtn.isGameLoad = true;
			StartGameBtn.textColor.a = 1;

			CheckinternetCon check = new CheckinternetCon();
			check.InterneCheckEvent += CheckInternetEvent;
			check.CheckInternetCon();
						// Выполняю действия программы
			StartGameBtn.startLabel.text = LanguageManager.GetText("CheckInternetCon");
		}

	}

	void CheckInternetEvent(object sender, InternetConEventArgs e){
		lock (sync) {
			StartGameBtn.isInternetConError = !e.RespAnswer;
			StartGameBtn.isChecking = true;
		}
	}
}
