using System;
using UnityEngine;

public class InternetConEventArgs : EventArgs {
	public InternetConEventArgs (bool respAnswer) {
		RespAnswer = respAnswer;
	}

	public bool RespAnswer { get; set; }
}

/// <summary>
/// Checks whether the device has a connection and raises InterneCheckEvent with the result.
/// </summary>
public class CheckinternetCon {
	public event EventHandler<InternetConEventArgs> InterneCheckEvent;

	public void CheckInternetCon () {
		EventHandler<InternetConEventArgs> handler = InterneCheckEvent;
		if (handler != null)
			handler (this, new InternetConEventArgs (Application.internetReachability != NetworkReachability.NotReachable));
	}
}
