/*
 * Drives ads on a timer and on demand. Awake starts two looping coroutines: one shows or hides the
 * free-gold button every 3 seconds, depending on whether a rewarded video is ready. The other
 * shows an interstitial every 300 seconds once the saved PlayerLevel is above 1. A finished
 * rewarded video grants 2500 bonus gold through PlayerManager.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Advertisements;

public class AdsManager : MonoBehaviour
{
    public GameObject freeGoldButton;

    private PlayerManager playerManager;

    void Awake()
    {
        playerManager = GetComponent<PlayerManager>();
        // Both coroutines are started by name, so the later StopCoroutine("Show") calls can find
        // and stop this loop.
        StartCoroutine("CheckFreeGold");
        StartCoroutine("Show");

    }

    IEnumerator CheckFreeGold()
    {
        while (true)
        {
            freeGoldButton.SetActive(Advertisement.IsReady("rewardedVideo"));
            yield return new WaitForSeconds(3);
        }
    }

    public void ShowRewardedAd()
    {
        if (Advertisement.IsReady("rewardedVideo"))
        {
            // Restarting Show resets its 300-second wait, so no interstitial follows closely after
            // a rewarded video.
            StopCoroutine("Show");
            StartCoroutine("Show");

            ShowOptions options = new ShowOptions { resultCallback = HandleShowResult };
            Advertisement.Show("rewardedVideo", options);
            freeGoldButton.SetActive(false);
        }
    }

    void HandleShowResult(ShowResult result) // 2500 Gold
    {
        if (result == ShowResult.Finished)
        {
            playerManager.AddBonusGold(2500);
        }
    }

    IEnumerator Show()
    {
        while (true)
        {
            // The wait comes before the check, so the first interstitial can appear 300 seconds
            // after Awake at the earliest.
            yield return new WaitForSeconds(300);
            if (PlayerPrefs.GetInt("PlayerLevel") > 1)
            {
                ShowInterstitial();
            }
        }
    }

    private void ShowInterstitial()
    {
        if (Advertisement.IsReady())
        {
            Advertisement.Show();
        }
    }

    // Called from DeathManager
    public void ShowDeadAds()
    {
        // Stopping the timed loop here means no further interstitials run in this object's
        // lifetime after the death ad.
        if (PlayerPrefs.GetInt("PlayerLevel") > 1)
        {
            StopCoroutine("Show");
            ShowInterstitial();
        }
    }
}
