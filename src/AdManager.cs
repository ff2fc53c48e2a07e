/*
 * Wraps the Heyzap SDK for one interstitial and one rewarded video, doing real work only on iPhone
 * and Android players. Elsewhere each call either returns at once or reports success, so menus
 * still work in the editor. Init starts the SDK, sets a display listener for each ad kind and
 * fetches one ad of each. After each show, the next ad is fetched. Ad events reach the two
 * listener lambdas: an "available" interstitial may play the starting ad, and a completed rewarded
 * video invokes whichever delegate was last registered.
 */
using UnityEngine;

public static class AdManager {
    /// <summary>
    /// Passed to HeyzapAds.start in Init.
    /// </summary>
    private static string heyzapPublisherId = "YOUR_HEYZAP_PUBLISHER_ID";
    public delegate void AdManagerDelegate();
    /// <summary>
    /// Set by assignment, never by +=, so it holds at most one subscriber.
    /// </summary>
    public static event AdManagerDelegate RewardedVideoSeenComplete;

    public static void Init() {
        if (Application.platform == RuntimePlatform.IPhonePlayer
            || Application.platform == RuntimePlatform.Android) {
            Heyzap.HeyzapAds.start(heyzapPublisherId, Heyzap.HeyzapAds.FLAG_NO_OPTIONS);
            Heyzap.HZIncentivizedAd.setDisplayListener(incentivizedListener);
            Heyzap.HZInterstitialAd.setDisplayListener(interstialListener);
            CacheInterstial();
            CacheRewardedVideo();
        }
    }
    
    /// <summary>
    /// Replaces any earlier subscriber rather than adding to it. The delegate stays registered
    /// across later videos until it is unregistered or replaced.
    /// </summary>
    public static void RegisterRewardVideoCompletion(AdManagerDelegate del) {
        UnRegisterRewardVideoCompletion();
        RewardedVideoSeenComplete = del;
    }

    public static void UnRegisterRewardVideoCompletion() {
        if (RewardedVideoSeenComplete != null) {
            RewardedVideoSeenComplete = null;
        }
    }

    /// <summary>
    /// Off mobile this returns true without asking the SDK. On mobile a miss starts a fetch, so a
    /// later call may find a video ready.
    /// </summary>
    public static bool IsRewardedVideoAvailable() {

        if (Application.platform != RuntimePlatform.IPhonePlayer
            && Application.platform != RuntimePlatform.Android) {
            return true;
        }

        bool val = Heyzap.HZIncentivizedAd.isAvailable();
        if (!val) {
            CacheRewardedVideo();
        }
        return val;
    }

    /// <summary>
    /// Off mobile this returns true without showing anything or raising RewardedVideoSeenComplete.
    /// On mobile it shows a ready video and then starts fetching the next one.
    /// </summary>
    public static bool ShowRewardedVideo() {
        if (Application.platform != RuntimePlatform.IPhonePlayer
            && Application.platform != RuntimePlatform.Android) {
            return true;
        }

        if (IsRewardedVideoAvailable()) {
            Heyzap.HZIncentivizedAd.show();
            CacheRewardedVideo();
            return true;
        }
        return false;
    }

    /// <summary>
    /// Fetches only when no video is ready, so repeated calls while one is ready start no extra
    /// fetch.
    /// </summary>
    public static void CacheRewardedVideo() {
        if (Application.platform != RuntimePlatform.IPhonePlayer
            && Application.platform != RuntimePlatform.Android) {
            return;
        }

        if (!Heyzap.HZIncentivizedAd.isAvailable()) {
            Heyzap.HZIncentivizedAd.fetch();
        }
    }

    /// <summary>
    /// Nothing is fetched while isProVersion is set.
    /// </summary>
    private static void CacheInterstial() {
        if (Application.platform != RuntimePlatform.IPhonePlayer
            && Application.platform != RuntimePlatform.Android) {
            return;
        }

        if (!Controller.isProVersion) {
            Heyzap.HZInterstitialAd.fetch();
        }
    }

    /// <summary>
    /// isForced shows an ad even when isProVersion is set; both MoreGamesClicked handlers pass
    /// true.
    /// </summary>
    public static void ShowInterstial(bool isForced = false) {
        if (Application.platform != RuntimePlatform.IPhonePlayer
            && Application.platform != RuntimePlatform.Android) {
            return;
        }

        if (!Controller.isProVersion || isForced) {
            Debug.Log("Ad Show Interstial");
            Heyzap.HZInterstitialAd.show();
            CacheInterstial();
        }
    }

    private static Heyzap.HZInterstitialAd.AdDisplayListener interstialListener = (string adState, string adTag) =>
    {
        if (adState.Equals("show"))
        {

        }
        if (adState.Equals("hide"))
        {

        }
        if (adState.Equals("click"))
        {
        }
        if (adState.Equals("failed"))
        {
            Debug.Log("ad failed state= " + adState);            
        }
        if (adState.Equals("available"))
        {
            Debug.Log("ad fetched= " + adState);
            // Shows the starting ad on the first "available" event while the flag is set. Clearing
            // the flag keeps later fetches from showing another one.
            if (Controller.canPlayStartingAd) {
                ShowInterstial();
                Controller.canPlayStartingAd = false;
            }
        }
        if (adState.Equals("fetched_failed"))
        {
            Debug.Log("ad fetch failed state= " + adState);
        }
        if (adState.Equals("audio_starting"))
        {
        }
        if (adState.Equals("audio_finished"))
        {
        }
    };

    private static Heyzap.HZIncentivizedAd.AdDisplayListener incentivizedListener = (string adState, string adTag) =>
    {
        if (adState.Equals("show"))
        {

        }
        if (adState.Equals("hide"))
        {

        }
        if (adState.Equals("click"))
        {
        }
        if (adState.Equals("failed"))
        {
            Debug.Log("heyzap failed to load");
        }
        if (adState.Equals("available"))
        {

        }
        if (adState.Equals("fetched_failed"))
        {
            Debug.Log("heyzap fetching failed");
        }
        // Only a complete result pays out; an incomplete result does nothing.
        if (adState.Equals("incentivized_result_complete"))
        {
            if(RewardedVideoSeenComplete != null) {
                RewardedVideoSeenComplete();
            }
        }
        if (adState.Equals("incentivized_result_incomplete"))
        {
        }
    };
}
