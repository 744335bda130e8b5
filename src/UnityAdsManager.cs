/*
 * Shows either a regular or a rewarded video ad and reports the outcome to PrizeWheel for rewarded
 * ads or to GameOver otherwise; both are found on the object named Scripts. ShowAd reports failure
 * at once when ads are not initialised or there is no connection. Otherwise a coroutine waits for
 * the zone to become ready, pauses the game and shows the ad. AdCallback then restores time,
 * notifies the caller, logs the result and counts regular ads toward a remove-ads prompt.
 */
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using System.Collections;
using UnityEngine;

public class UnityAdsManager : MonoBehaviour
{
    /// <summary>
    /// Each ShowAd call sets rewardVideo, and the coroutine and AdCallback read it later to choose
    /// the zone and the component to notify.
    /// </summary>
    bool rewardVideo = false;
    string normalAdZoneID = "defaultZone";
    string rewardAdZoneID = "rewardedVideoZone";

    void Awake()
    {
        // The object is kept across scene loads, so the manager and its callback outlive the scene
        // that asked for the ad.
        DontDestroyOnLoad(this.gameObject);
    }

    public void ShowAd(bool rewardAd)
    {
        rewardVideo = rewardAd;

        Debug.Log("show ad, reward ad = " + rewardVideo);

        if (Advertisement.isInitialized && InternetStateManager.HaveInternetConnection())
        {
            Debug.Log("adverts initialised and connected");
            StartCoroutine(PrepareAndShowAd());
        }
        else
        {
            Debug.Log("not initialised or not connected or both");

            // Only the rewarded path shows the no-internet popup; both paths report failure
            // through AdFinished(false).
            if (rewardVideo)
            {
                InternetStateManager.ShowNoInternetPopUp();
                GameObject.Find("Scripts").GetComponent<PrizeWheel>().AdFinished(false);
            }
            else
            { GameObject.Find("Scripts").GetComponent<GameOver>().AdFinished(false); }
        }
    }

    IEnumerator PrepareAndShowAd()
    {
        string zoneID = rewardVideo ? rewardAdZoneID : normalAdZoneID;
        float timeout = 1f;
        float timeoutTimer = 0f;

        // Polls once per frame, adding Time.deltaTime each time, and gives up after about one
        // second if the zone is still not ready.
        while (!Advertisement.IsReady(zoneID))
        {
            if (timeoutTimer >= timeout)
            {
                Debug.Log("Timed out waiting for ad to be ready, reward ad = " + rewardVideo);

                // The timeout callback is only sent in the game scene, where the Scripts components
                // are expected.
                if (SceneManager.GetActiveScene().buildIndex == (int)Levels.Game)
                { 
                    if (rewardVideo)
                    { GameObject.Find("Scripts").GetComponent<PrizeWheel>().AdFinished(false); }
                    else
                    { GameObject.Find("Scripts").GetComponent<GameOver>().AdFinished(false); }
                }

                yield break;
            }

            timeoutTimer += Time.deltaTime;
            yield return null;
        }

        Debug.Log("Ad is ready!");

        ShowOptions options = new ShowOptions
        {
            resultCallback = AdCallback
        };

        // Game time is frozen while the ad plays and set back to 1 at the start of AdCallback.
        Time.timeScale = 0f;
        Advertisement.Show(zoneID, options);
    }

    void AdCallback(ShowResult adResult)
    {
        Time.timeScale = 1f;

        string logName = string.Empty;

        switch (adResult)
        {
            case ShowResult.Finished:
                print(rewardVideo ? "reward ad finished" : "game over ad finished");
                logName = rewardVideo ? "Finished_Reward" : "Finished_Gameplay";
                break;
            case ShowResult.Skipped:
                print(rewardVideo ? "reward ad skipped" : "game over ad skipped");
                logName = rewardVideo ? "Skipped_Reward" : "Skipped_Gameplay";
                break;
            case ShowResult.Failed:
                print(rewardVideo ? "reward ad failed" : "game over ad failed");
                logName = rewardVideo ? "Failed_Reward" : "Failed_Gameplay";
                break;
            default:
                break;
        }

        // Only a finished ad counts as a success; a skipped or failed one lets the caller try again.
        if (rewardVideo)
        { GameObject.Find("Scripts").GetComponent<PrizeWheel>().AdFinished(adResult == ShowResult.Finished); }
        else
        { 
            GameObject.Find("Scripts").GetComponent<GameOver>().AdFinished(adResult == ShowResult.Finished);

            // Regular ads are counted in PlayerPrefs. For example, a stored count of 4 becomes 5
            // with this ad, which opens the remove-ads panel under UI Root and stores the count as
            // 0.
            int adsSeen = PlayerPrefs.GetInt("AdsSeenCounter", 0);
            ++adsSeen;
            if (adsSeen >= 5)
            {
                GameObject.Find("UI Root").transform.Find("Panel_RemoveAdsPopUp").gameObject.SetActive(true);
                PlayerPrefs.SetInt("AdsSeenCounter", 0);
            }
            else
            { PlayerPrefs.SetInt("AdsSeenCounter", adsSeen); }
        }

        // logName stays empty for any result not matched above.
        GoogleAnalyticsManager.LogEvent("Video_Ad_Callback", logName, 0);        
    }
}
