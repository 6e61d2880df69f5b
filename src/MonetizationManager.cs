/*
 * Wraps Unity Ads. Awake initializes the SDK with a per-platform game ID, and ShowRewardedVideoAd
 * waits briefly for readiness before showing a rewarded video, passing the result to the caller's
 * callback. The carrot purchase handlers credit the player and refresh the shop's carrot count.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;

public class MonetizationManager : MonoBehaviour
{
    public static MonetizationManager Instance;

    private void Awake()
    {
        Instance = this;
        InitializeUnityAds();
    }

    public bool IsUnityAdsInitialized
    {
        get
        {
            return Advertisement.isInitialized;
        }
    }

    public bool IsRewardedVideoAdReady
    {
        get
        {
            return Advertisement.IsReady("rewardedVideo");
        }
    }

    public void InitializeUnityAds(bool force = false)
    {
        // Skips repeated initialization unless force is true.
        if (!force && IsUnityAdsInitialized)
        {
            return;
        }
        
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            Advertisement.Initialize("YOUR_IOS_GAME_ID");
        }
        else
        {
            Advertisement.Initialize("YOUR_ANDROID_GAME_ID");
        }
    }

			
	IEnumerator ShowRewardedAd_Coroutine(System.Action<ShowResult> callback)
	{
  
        // Polls up to 6 times at 0.5 s intervals, about 3 s in all, then shows the ad whether or
        // not it became ready.
        int tries = 6;
        while(tries > 0 && (!IsUnityAdsInitialized || !IsRewardedVideoAdReady))
        {
          tries--;
          yield return new WaitForSeconds(0.5f);
        }
  
  
		Advertisement.Show("rewardedVideo", new ShowOptions() {
		     resultCallback = callback
		});
	}

    public void ShowRewardedVideoAd(System.Action<ShowResult> callback)
    {
        // Started and stopped by name, so a second request cancels any pending wait and leaves a
        // single one running.
        StopCoroutine("ShowRewardedAd_Coroutine");
        StartCoroutine("ShowRewardedAd_Coroutine", callback);
    }

    void SampleVideoAdCallback(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                {
                    break;
                }
            case ShowResult.Failed:
                {
                    break;
                }
            case ShowResult.Skipped:
                {
                    break;
                }
        }

        UpdateShopCarrotsText();
    }

    public void OnPurchasedCarrots() 
    {
        // Credits 1000 carrots and reports the purchase before closing the shop popup.
        PlayerDataManager.Instance.Carrots += 1000;
        AnalyticsManager.Instance.CarrotsEarned(1000, "iap");
        AnalyticsManager.Instance.InAppPurchase("carrots_pack1");
        UIManager.Instance.shopUI.HidePopup();
        UpdateShopCarrotsText();
    }

    public void OnFailedPurchase()
    {
        UpdateShopCarrotsText();
    }

    public void UpdateShopCarrotsText()
    {
        UIManager.Instance.shopUI.UpdateCarrotsText(true);
    }
    
}
