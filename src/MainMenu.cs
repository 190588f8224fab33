/*
 * Drives the main menu. Start restores frame rate, time scale and audio left over from a level,
 * shows ads unless RemoveAds is set, and shows car 0. The buttons load the level select scene,
 * open URLs supplied by ConsoliAds, and buy or restore the no-ads item through Soomla. NextCar and
 * PrevCar step through carObjects, turning the current car off and its neighbour on.
 */
using UnityEngine;

public class MainMenu : MonoBehaviour 
{
    public GameObject RateUs,CarSelection,ix,ExitDialog;
    public static int selectedCar;
    public int totalNumberOfCars;
	public GameObject[] carObjects;
	void Start()
    {
		carObjects[0].SetActive(true);
		selectedCar=0;
        Application.targetFrameRate = 60;
        // Levels end with timeScale 0 and may leave audio paused, so both are reset here.
        Time.timeScale = 1.0f;
        AudioListener.pause = false;
        ConsoliAds.Instance.HideBanner();
        if(Preferences.Instance.RemoveAds ==0)
        {
            ConsoliAds.Instance.ShowBanner(0);
            ConsoliAds.Instance.ShowInterstitial(0);
        }
    }
	
	void Update()
    {
        if (Application.platform == RuntimePlatform.Android)
		{
			if (Input.GetKeyDown(KeyCode.Escape))
			{
				ExitDialog.SetActive(true);
			}
		}
	}
	
	public void PlayBtn()
	{
		Application.LoadLevel(2);
	}

	public void Exit()
	{
		Application.Quit();
	}
    public void MoreFunBtn()
    {
        Application.OpenURL(ConsoliAds.Instance.MoreFunURL());
    }
    public void RemoveAdsUp()
    {
        // This buys the first good SoomlaCore built, which comes from inAppItem[0], the entry
        // SoomlaManager treats as the no-ads purchase.
        Soomla.Store.StoreInventory.BuyItem(Soomla.SoomlaCore.goods[0].ItemId);
    }
	public void RestorePurchases()
    {
        Soomla.Store.SoomlaStore.RestoreTransactions();
    }
    public void RateUsButton()
    {
        Application.OpenURL(ConsoliAds.Instance.RateUsURL());
    }
    public void CarSelectionButton()
    {
        CarSelection.SetActive(true);
        ix.SetActive(false);
    }
	
	public void NextCar()
	{
		 Debug.Log("Car Number = "+selectedCar);
        carObjects[selectedCar].SetActive(false);
		selectedCar++;
		// Clamps at the last car: with 4 cars, index 3 steps to 4 and back to 3, so the same car
		// is shown again.
		if(selectedCar > totalNumberOfCars-1)
		{
			selectedCar -= 1;
		}
		carObjects[selectedCar].SetActive(true);
		Debug.Log("Car Number = "+selectedCar);
	}
	
	public void PrevCar()
	{
		Debug.Log("Car Number = "+selectedCar);
        carObjects[selectedCar].SetActive(false);
		selectedCar--;
		if(selectedCar < 0)
		{
			selectedCar +=1;
		}
		carObjects[selectedCar].SetActive(true); 
		Debug.Log("Car Number = "+selectedCar);
	}
	
	public void SelectCar()
	{
        CarSelection.SetActive(false);
        ix.SetActive(true);
		
	}
	
}
