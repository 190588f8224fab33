/*
 * Runs one level of play. Start reads GameManager.CurrentLevel, activates that entry of Levels,
 * copies its objective count and time, shows the paused instruction panel and then ticks GameTimer
 * once a second. GameTimer counts down, updates the clock and marks the level lost when time runs
 * out. Both the GameStatusCheck triggers and GameTimer call OnLevelCheck, which silences other
 * audio, plays the result clip and starts OnLevelStatus. After a delay, OnLevelStatus stops the
 * timer, shows the failed, complete or final panel, may show an interstitial and freezes time. The
 * retry and next-level buttons reload this same scene.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using Soomla;
using Soomla.Store;

[System.Serializable]
public class Level_Data
{
	public GameObject LevelObject;
	public bool isTimeBased;
	public int Objective;
	public float LevelTime;
	public string Instruction;
}

[System.Serializable]
public class Game_Dialogues
{
	public GameObject Timer, GameExit, Instruction_Panel, LevelFailed, LevelComplete, FinalComplete, LoadingScreen;
	public Text InstructionText, Timer_txt;
}

[System.Serializable]
public class SFX_Objects
{
	public GameObject CoundDownSFX, Background_SFX;
	public AudioSource FXAudioSource;
	public AudioClip LevelCompleteSFX, LevelFailedSFX;
}

public class LevelManager : MonoBehaviour 
{   
    [Header ("Game Dialogues")]
	public Game_Dialogues Game_Elements;
    [Header ("SFX Objects")]
    public SFX_Objects SFX_Elements;
	[Header ("Game Levels")]
	public Level_Data[] Levels;
	[Header("Debug Values")]
	[Range(1,6)]
	public int StartLevel = 1;
	int Current;
	bool isTimerEnabled;
	public float LevelTime;
	public int Objectives;
	bool check;
    AudioSource[] allAudioSource;

	void Start () 
	{
		check = true;
        PlayerPrefs.SetInt("LevelsOpen", 1);
        Debug.Log("LevelsOpen = " + PlayerPrefs.GetInt("LevelsOpen"));
		GameManager.Instance.GameStatus = null;
		// CurrentLevel is 1-based, so every Levels lookup subtracts one; a value of 0 or above
		// Levels.Length throws.
		Current = GameManager.Instance.CurrentLevel;
		if(Levels[Current-1].isTimeBased)
		{
			isTimerEnabled = true;
			Game_Elements.Timer.SetActive(true);
		}
		else
		{
			isTimerEnabled = false;
		}
		ActivateLevel();
        ShowInstruction();
		// GameTimer also polls the shared status string, so it runs on untimed levels too; it
		// keeps repeating until OnLevelStatus calls CancelInvoke.
		InvokeRepeating("GameTimer",0,1.0f);
        ConsoliAds.Instance.HideBanner();
        ConsoliAds.Instance.LogScreen("Current Level"+Current);
	}
	
	void Update () 
	{
		if(Application.platform == RuntimePlatform.Android)
		{
			// GetKey is true on every frame the back key is held, so the dialog is re-activated
			// each of those frames.
			if(Input.GetKey(KeyCode.Escape))
				Game_Elements.GameExit.SetActive(true);
		}
	}
	
	void ActivateLevel()
	{
		Levels[Current-1].LevelObject.SetActive(true);
		Objectives = Levels[Current-1].Objective;
		LevelTime = Levels[Current-1].LevelTime;
	}
	
	public void ShowInstruction()
	{
        AudioListener.pause = true;
		Game_Elements.InstructionText.text = Levels[Current-1].Instruction;
        Game_Elements.Instruction_Panel.SetActive(true);
		// Play and audio stay frozen until HideInstruction restores timeScale 1 and unpauses the
		// listener.
		Time.timeScale = 0.0f;
	}
	
	public void HideInstruction()
	{
        AudioListener.pause = false;
		Time.timeScale = 1;
        Game_Elements.Instruction_Panel.SetActive(false);
	}
	
	void GameTimer()
	{
		// Counting stops once the level is won or lost or every objective is met.
		if((LevelTime >= 0) &&(GameManager.Instance.GameStatus == null) &&(Objectives >0))
			LevelTime -=1;
		// The cast applies before the division, so LevelTime 75 shows 01:15 and 14.6 shows 00:14.
		int Minutes = (int)LevelTime/60;
		int Seconds = (int)LevelTime%60;
		if(isTimerEnabled)
			Game_Elements.Timer_txt.text = Minutes.ToString("00") + ":" + Seconds.ToString("00");
		// The countdown warning covers 1 to 15 remaining seconds; at exactly 0 this test fails, so
		// the loss branch below gets its turn.
		if((LevelTime <=15) && (LevelTime >0) && (GameManager.Instance.GameStatus == null))
		{
			Game_Elements.Timer_txt.color = Color.red;
			SFX_Elements.CoundDownSFX.SetActive(true);
		}
		else if((LevelTime == 0) &&(GameManager.Instance.GameStatus != "Loose") &&(Objectives >0))
		{
		    Debug.Log("I m here pick me");
		    GameManager.Instance.GameStatus = "Loose";
		    SFX_Elements.CoundDownSFX.SetActive(false);
		    OnLevelCheck();
		}
		else if(GameManager.Instance.GameStatus == "Loose" && check)
		{
			// check, which OnLevelCheck also clears, limits these branches to one OnLevelCheck call per
			// scene load.
			check=false;
			OnLevelCheck();
		}
		else if(GameManager.Instance.GameStatus == "Success" && check)
		{
			check=false;
			OnLevelCheck();
		}
	}

	/// <summary>
	/// Objectives at 0 or below count as success even while the status string is still null. If
	/// neither condition holds, as when a Player trigger leaves objectives above zero, nothing
	/// happens.
	/// </summary>
	public void OnLevelCheck()
	{
		if((Objectives <= 0) || (GameManager.Instance.GameStatus == "Success"))
		{
			check = false;
            SFX_Elements.Background_SFX.SetActive(false);
            // StopAllSounds disables every active AudioSource and then re-enables FXAudioSource,
            // so the result clip that follows is the only sound left playing.
            StopAllSounds();
			SFX_Elements.FXAudioSource.PlayOneShot(SFX_Elements.LevelCompleteSFX);
			StartCoroutine(OnLevelStatus());
		}
		else if(GameManager.Instance.GameStatus == "Loose")
		{
			check = false;
            SFX_Elements.Background_SFX.SetActive(false);
            StopAllSounds();
			SFX_Elements.FXAudioSource.PlayOneShot(SFX_Elements.LevelFailedSFX);
			StartCoroutine(OnLevelStatus());
		}
	}
	
	IEnumerator OnLevelStatus()
	{
		// WaitForSeconds uses scaled time, so at the 0.3 timeScale set by GameStatusCheck the two
		// seconds last about 6.7 real seconds.
		yield return new WaitForSeconds(2.0f);
		// Stops the repeating GameTimer, so the clock and status polling end before any panel
		// appears.
		CancelInvoke();
		SFX_Elements.CoundDownSFX.SetActive(false);
		Debug.Log("GameManager.Instance.GameStatus = "+GameManager.Instance.GameStatus);
		if(GameManager.Instance.GameStatus == "Loose")
		{
			Game_Elements.LevelFailed.SetActive(true);
			if(Preferences.Instance.RemoveAds ==0)
            {
                ConsoliAds.Instance.ShowInterstitial(4);
            }
		}
		else if(GameManager.Instance.GameStatus != "Loose")
		{
			UpdateLevel();
			// When Current equals Levels.Length, the last level has been cleared, so the final
			// panel replaces the normal completion panel.
			if(Current == Levels.Length)
			{
				Game_Elements.FinalComplete.SetActive(true);
				if(Preferences.Instance.RemoveAds ==0)
                {
                    ConsoliAds.Instance.ShowInterstitial(3);
                }
                
			}
			else
			{
                Game_Elements.LevelComplete.SetActive(true);
				PlayerPrefs.SetInt("LevelsOpen", (PlayerPrefs.GetInt("LevelsOpen")) + 1);
				if(Preferences.Instance.RemoveAds ==0)
                {
                    ConsoliAds.Instance.ShowInterstitial(3);
                }
                
			}
		}
		// The scene stays frozen behind the result panel; RetryLevel, NextLevel and MainMenu leave
		// it by loading a scene.
		Time.timeScale = 0.0f;
	}

	/// <summary>
	/// The next level is unlocked only when the played level is the highest unlocked one and is not
	/// the last. For example, Current 3 with Level 3 and six levels raises Level to 4, while
	/// replaying level 2 changes nothing.
	/// </summary>
	void UpdateLevel()
	{
		if((Current == Preferences.Instance.Level) &&(Current < Levels.Length))
            Preferences.Instance.Level += 1;
	}

    public void PauseGame()
    {
        ConsoliAds.Instance.HideBanner();
        ConsoliAds.Instance.hideAds = false;
        // RemoveAds 0 means the no-ads item has not been bought; SoomlaManager sets it to 1 on
        // that purchase.
        if(Preferences.Instance.RemoveAds == 0)
        {
            ConsoliAds.Instance.ShowBanner(2);
            ConsoliAds.Instance.ShowInterstitial(2);
        }
        Time.timeScale = 0.0f;
        AudioListener.pause = true;
    }

    public void ResumeGame()
	{
		Time.timeScale = 1.0f;
		AudioListener.pause = false;
	}
	
	public void RetryLevel()
	{
		Game_Elements.LoadingScreen.SetActive(true);
		// GameManager keeps CurrentLevel across the reload, so the same level starts again.
		Application.LoadLevel(Application.loadedLevel);
	}

	public void NextLevel()
	{
        // On the last level the button does nothing; otherwise Start picks up the incremented
        // CurrentLevel after the reload.
        if(Current != Levels.Length)
		{
			GameManager.Instance.CurrentLevel++;
			Game_Elements.LoadingScreen.SetActive(true);
			Application.LoadLevel(Application.loadedLevel);
		}
	}

	public void MainMenu()
	{
        Game_Elements.LoadingScreen.SetActive(true);
		Application.LoadLevel(1);
	}
	
	void StopAllSounds()
    {
        allAudioSource = FindObjectsOfType<AudioSource>();
        for(int i=0;i<allAudioSource.Length;i++)
        {
            allAudioSource[i].enabled = false;   
        }
        SFX_Elements.FXAudioSource.enabled = true;
    }
}
