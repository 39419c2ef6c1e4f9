/*
 * Opens the Facebook feed dialog in the browser when this object is clicked, prefilled with the
 * game link, picture and localized texts. Start reads those texts after loading the English
 * language file. OnMouseUp escapes each value into the URL, and does nothing while the game or a
 * level is loading.
 */
using System;

using UnityEngine;

public class Sharing : MonoBehaviour {

	private const string AppId = "YOUR_FACEBOOK_APP_ID";
	private const string ShareUrl = "http://www.facebook.com/dialog/feed";
	private const string link = "http://game.example";
	private const string picture = "http://game.example/share/ouija_game_sharing_icon.png";
	private const string redirect_uri = "https://www.facebook.com/";

	private string name;
	private string caption;
	private string description;

	public static Language languagePack;
		
	void Start(){

		LanguageManager.LoadLanguageFile (Language.English);

		name = LanguageManager.GetText ("FacebookSharingName");
		caption = LanguageManager.GetText ("FacebookSharingCaption");
		description = LanguageManager.GetText ("FacebookSharingDesc");
	}

	/// <summary>
	/// Unity calls this when a mouse press that began on this object's collider is released over
	/// it.
	/// </summary>
	void OnMouseUp(){
		if (StartGameBtn.isGameLoad == false && Application.isLoadingLevel == false) {
			string url =  String.Format("{0}?app_id={1}&link={2}&picture={3}&name={4}&caption={5}&description={6}&redirect_uri={7}",
				ShareUrl,
				Sharing.AppId,
				WWW.EscapeURL(link),
				WWW.EscapeURL(picture),				
				WWW.EscapeURL(name), WWW.EscapeURL(caption), WWW.EscapeURL(description),
				WWW.EscapeURL(redirect_uri));
			Application.OpenURL (url);
		}
	}
}
