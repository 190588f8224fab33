// Stand-in for the ad service, which is not in this repository: each call the game's scripts make is
// logged and no ad is shown.
using UnityEngine;

public class ConsoliAds
{
    public static readonly ConsoliAds Instance = new ConsoliAds();
    public bool hideAds;

    public void HideBanner() => Debug.Log("Ads: HideBanner");
    public void ShowBanner(int scene) => Debug.Log("Ads: ShowBanner " + scene);
    public void ShowInterstitial(int scene) => Debug.Log("Ads: ShowInterstitial " + scene);
    public void hideAllAds() => Debug.Log("Ads: hideAllAds");
    public void LogScreen(string screen) => Debug.Log("Ads: LogScreen " + screen);
    public string MoreFunURL() => "https://example.com/more-fun";
    public string RateUsURL() => "https://example.com/rate-us";
}
