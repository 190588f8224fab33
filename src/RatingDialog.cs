/*
 * Counts app starts in PlayerPrefs and shows a rate-us dialog on a schedule that depends on the
 * last stored answer. eventHandler records the answer from the dialog buttons, and a "no" answer
 * also opens a feedback email.
 */
using UnityEngine;

public class RatingDialog : MonoBehaviour
{
	public const string PREF_RATING_RESPONSE = "RATING_RESPONSE";
	public const string PREF_NO_OF_TIMES_PLAYED = "NO_OF_TIMES_PLAYED";
	
	public const int RATING_RESPONSE_RATEUS = 1;
	public const int RATING_RESPONSE_LATER = 2;
	public const int RATING_RESPONSE_NO = 3;

	
	public GameObject RateUsDilog;
	
	// Use this for initialization
	void Start ()
	{	
		HideDialog();
		// The count is saved before the checks and reset to 0 whenever the dialog shows, so it
		// counts starts since the last prompt.
		int timesPlayed = PlayerPrefs.GetInt(PREF_NO_OF_TIMES_PLAYED, 0) + 1;
		
		PlayerPrefs.SetInt(PREF_NO_OF_TIMES_PLAYED, timesPlayed);
		
		// With no stored answer the default is "later", so the first prompt comes on the third
		// start. After that, a "yes" answer prompts every 10th start, "no" every 6th and "later"
		// every 3rd. Only exact equality triggers a prompt.
		if(PlayerPrefs.GetInt(PREF_RATING_RESPONSE, RATING_RESPONSE_LATER)==RATING_RESPONSE_RATEUS && timesPlayed==10)
		{
			ShowDialog();
			PlayerPrefs.SetInt(PREF_NO_OF_TIMES_PLAYED, 0);
		}
		else if(PlayerPrefs.GetInt(PREF_RATING_RESPONSE, RATING_RESPONSE_LATER)==RATING_RESPONSE_LATER && timesPlayed==3)
		{
			ShowDialog();
			PlayerPrefs.SetInt(PREF_NO_OF_TIMES_PLAYED, 0);
		}
		else if(PlayerPrefs.GetInt(PREF_RATING_RESPONSE, RATING_RESPONSE_LATER)==RATING_RESPONSE_NO && timesPlayed==6)
		{
			ShowDialog();
			PlayerPrefs.SetInt(PREF_NO_OF_TIMES_PLAYED, 0);
		}
	}
	
	
	void ShowDialog()
	{
		RateUsDilog.SetActive(true);
	}
	
	void HideDialog()
	{		
		RateUsDilog.SetActive(false);
	}
	
	public void eventHandler(string btnTag)
	{
		switch(btnTag)
		{
		case "no":
			PlayerPrefs.SetInt(PREF_RATING_RESPONSE, RATING_RESPONSE_NO);
			HideDialog();
			SendMail();
			break;
			
		case "yes":
			PlayerPrefs.SetInt(PREF_RATING_RESPONSE, RATING_RESPONSE_RATEUS);
			Application.OpenURL ("https://play.google.com/store/apps/details?id=com.example.game");
			HideDialog();
			break;
			
		case "later":
			PlayerPrefs.SetInt(PREF_RATING_RESPONSE, RATING_RESPONSE_LATER);
			HideDialog();
			break;
		}
	}
	
	public void SendMail()
	{
		string email = "support@example.com";
		string subject = MyEscapeURL("Game feedback");
		string body = MyEscapeURL("Please tell us how we can make the game better.");
		Application.OpenURL("mailto:" + email + "?subject=" + subject + "&body=" + body);
	}
	
	private string MyEscapeURL (string url)
	{
		// EscapeURL encodes spaces as "+", which mailto links do not read as spaces, so they are
		// replaced with %20.
		return WWW.EscapeURL(url).Replace("+","%20");
	}
}
