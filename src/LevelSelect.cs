/*
 * Drives the level selection screen. Start disables buttons past the highest unlocked level when
 * Locked is set, preselects level 1 and may show an interstitial. Level buttons call
 * SelectedLevel, and PlayLevel writes the choice into GameManager and loads scene 3 asynchronously
 * while Update mirrors the progress on FillBar. nextBtn and backBtn page through the levelSelBtns
 * groups, swapping which one is active.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class LevelSelect : MonoBehaviour 
{
    public GameObject Load_Screen;
	public GameObject playButton, scrollView;
    public GameObject[] levelSelectedImages;
    public List<GameObject> levelSelBtns;
    [Header ("Level Buttons")]
    public List<Button> LevelButtons = new List<Button>();
    
	public bool Locked;
    AsyncOperation async = null;
	public Slider FillBar;
	int level, page;
	
	void Start () 
	{
		scrollView.SetActive(true);
		playButton.SetActive(false);
		foreach(var lvlImages in levelSelectedImages)
		{
			lvlImages.SetActive(false);
		}
		FillBar.value =0.00f;
		LevelStatus();
		SelectedLevel(1);
		if(Preferences.Instance.RemoveAds ==0)
        {
            ConsoliAds.Instance.ShowInterstitial(1);
			ConsoliAds.Instance.LogScreen("LevelSelection");
        }
		
	}
	
	void Update()
	{
        if (Application.platform == RuntimePlatform.Android)
		{
			if (Input.GetKeyDown(KeyCode.Escape))
			{
				Application.LoadLevel(1);
			}
		}
		
		// async stays null until PlayLevel starts a load, so the bar only moves during loading.
		if(async !=null)
        {
            FillBar.value = async.progress;
            // Values from 0.9 upward are shown as a full bar.
            if (async.progress >= 0.9f)
			{
				FillBar.value = 1.0f;
			}
        }
	}
	
	void LevelStatus()
	{
		for(int i=0; i<LevelButtons.Count; i++)
		{
			// Preferences.Level is 1-based while i is 0-based. With Level 3, buttons 0 to 2 stay
			// usable and index 3 onward are disabled. This loop only ever disables buttons.
			if((i >= Preferences.Instance.Level) && Locked)
			{
				LevelButtons[i].interactable = false;
			}
		}
	}
	
	public void SelectedLevel(int selectedLevel)
	{
		level = selectedLevel;
	}
	
	public void PlayLevel()
	{
        // level holds 1 from Start's SelectedLevel(1), so pressing Play without choosing a level
        // starts level 1.
        GameManager.Instance.CurrentLevel = level;
		GameManager.Instance.SessionStatus=1;
		Load_Screen.SetActive(true);
		StartCoroutine(LevelStart());
	}
	
	IEnumerator LevelStart()
	{
		async = Application.LoadLevelAsync(3);
		Load_Screen.SetActive(true);
		// Kept through the load, as the scene change would end this coroutine; removed once done.
		DontDestroyOnLoad(gameObject);
        yield return async;
        // This runs after the new scene has finished loading, so the banner and interstitial
        // appear there.
        ConsoliAds.Instance.HideBanner();
        ConsoliAds.Instance.hideAds = false;
		if(Preferences.Instance.RemoveAds ==0)
        {
            ConsoliAds.Instance.hideAds = true;
            ConsoliAds.Instance.ShowBanner(1);
            ConsoliAds.Instance.ShowInterstitial(1);
            ConsoliAds.Instance.LogScreen("SelectionScreen");
        }
		Destroy(gameObject);
	}

	public void BackBtn()
	{
        Application.LoadLevel(1);
	}
	
    public void GameQuit()
	{
		Application.Quit();
	}
    
	void CheckForLevelUnlock()
	{
	   
    }

    public void nextBtn()
    {
        Debug.Log(page);
		// The page index runs 0..7 and reads page+1, so levelSelBtns needs at least 8 entries.
		if (page < 7)
		{
			levelSelBtns[page].SetActive(false);
			levelSelBtns[page + 1].SetActive(true);
			page++;
		}
		else if (page > 7)
		{
			page = 7;
		}
	}

	public void backBtn()
	{
		Debug.Log(page);
		// Mirrors nextBtn, keeping page at 0 or above.
		if (page > 0)
		{
			levelSelBtns[page].SetActive(false);
			levelSelBtns[page - 1].SetActive(true);
			page--;
		}
		else if (page < 0)
		{
			page = 0;
		}

    }
}
