/*
 * Picks a random ad entry each time the dialog is enabled and shows its sprite. A click opens that
 * same entry's URL and logs its bundle id.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
[Serializable]
public class Ads
{
    public Sprite _image;
    public string _url;
	public string BundleId;
}
public class ExitDialog : MonoBehaviour {
    public Image _adsImage;
    public Ads[] adsArray;
    int random;
	void OnEnable() {
        random = UnityEngine.Random.Range(0, adsArray.Length);
        _adsImage.sprite = adsArray[random]._image;
	}
	

    public void OnAdsButtonClick()
    {
        Application.OpenURL(adsArray[random]._url);
		ConsoliAds.Instance.LogScreen(adsArray[random].BundleId);
    }
}
