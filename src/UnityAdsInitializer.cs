/*
 * Initializes Unity Ads at start and shows a rewarded placement on request, reporting the outcome
 * to MenuControl.AdsCompleted. When the ad is not ready, ShowAd starts a coroutine that keeps
 * checking for a few seconds. If the ad is still not ready after that, the reward is granted
 * anyway; after a shown ad, only a finished one grants it.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Advertisements;
#pragma warning disable 618

public class UnityAdsInitializer : MonoBehaviour {

    public MenuControl menuControl;

    [SerializeField]
    private bool testMode;

    private string androidGameId = "YOUR_UNITY_ADS_GAME_ID";
    [SerializeField]
    private string placementId = "rewardedVideo";

    private void Start()
    {
        if (Advertisement.isSupported && !Advertisement.isInitialized)
        {
            Advertisement.Initialize(androidGameId, testMode);
        } 
    }

    /// <summary>
    /// True means the ad is showing and its result comes through HandleShowResult. False means a
    /// wait has started that will itself show the ad or call AdsCompleted, so false is not a final
    /// answer.
    /// </summary>
    public bool ShowAd()
    {
        if (Advertisement.isInitialized && Advertisement.IsReady(placementId))
        {
            var options = new ShowOptions { resultCallback = HandleShowResult };
            Advertisement.Show(placementId, options);
            return true;
        }
        else
        {
            StartCoroutine(WaitingAds());
        }

        return false;
    }

    IEnumerator WaitingAds()
    {
        // The half-second delay plus the three-second loop, which counts frame time, allow about
        // 3.5 seconds in all.
        yield return new WaitForSeconds (0.5f);
        float timer = 0f;

        while (timer < 3f)
        {
            if (Advertisement.isInitialized && Advertisement.IsReady(placementId))
            {
                var options = new ShowOptions { resultCallback = HandleShowResult };
                Advertisement.Show(placementId, options);
                yield break;
            }

            timer += Time.deltaTime;
            yield return null;
        }

        // A timeout counts as a completed ad, so the reward is still given.
        menuControl.AdsCompleted(true);
    }

    void HandleShowResult (ShowResult result)
    {
        // Skipped and failed ads both report false, so only a finished ad gives the reward.
        switch (result)
        {
            case ShowResult.Finished:
                menuControl.AdsCompleted(true);

                break;
            case ShowResult.Skipped:
                menuControl.AdsCompleted(false);
                break;
            case ShowResult.Failed:
                menuControl.AdsCompleted(false);
                break;
        }
    }
}
