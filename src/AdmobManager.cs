/*
 * Loads and shows full-screen interstitial ads and rewarded videos through Google Mobile Ads, and
 * keeps one of each ready by requesting a new ad whenever the last one closes, fails or sends the
 * user out of the app. Load callbacks set the InterstitialLoaded and RewardVideoLoaded flags, and
 * the Show methods clear them before showing, so each loaded ad is shown at most once. Reloads are
 * scheduled by name with Invoke after the configured delays. Initialize must run before any Show
 * call. ShowRewardedVideo stores a listener, and the reward callback later notifies it.
 */
using UnityEngine;
using System;
using GoogleMobileAds;
using GoogleMobileAds.Api;
using UnityEngine.UI;

public class AdmobManager: SingletonPersistent<AdmobManager>
{
    /// <summary>
    /// When true, RequestInterstitial and ShowInterstitial return early. DisableInterstitial only
    /// sets this flag: it does not destroy an ad that is already loaded, and InterstitialLoaded can
    /// remain true.
    /// </summary>
    public bool InterstitialDisabled;

    /// <summary>
    /// Delays in seconds passed to Invoke. The short one follows a close or leaving the app; the
    /// error one follows a failed load.
    /// </summary>
    public float InterstitialTimeout = 1f;
    public float InterstitialErrorTimeout = 10f;

    /// <summary>
    /// Same pair of delays for the rewarded video reloads.
    /// </summary>
    public float RewardVideoTimeout = 1f;
    public float RewardVideoErrorTimeout = 10f;



    /// <summary>
    /// Listener from the most recent ShowRewardedVideo that actually showed a video; the reward
    /// handler calls it.
    /// </summary>
    private IRewardedVideoListner RewardedVideoListner;


    /// <summary>
    /// Replaced by every RequestInterstitial, and each new instance gets its own handler
    /// subscriptions. The handlers destroy the previous instance before scheduling that call.
    /// </summary>
    private InterstitialAd Interstitial;
    /// <summary>
    /// The SDK's shared rewarded video object. Initialize subscribes its handlers once, and every
    /// later load reuses it.
    /// </summary>
    private RewardBasedVideoAd RewardBasedVideo;
    public Text DebugText;
    /// <summary>
    /// Ready flags: load handlers set them to true, and the Show methods set them to false before
    /// showing. BuildCard polls the reward flag through IsRewardVideoLoaded.
    /// </summary>
    public bool InterstitialLoaded;
    public bool RewardVideoLoaded;

    public void DisableInterstitial()
    {
        InterstitialDisabled = true;
    }

    public bool IsRewardVideoLoaded()
    {
        return RewardVideoLoaded;
    }

    // Use this for initialization
    public override void Initialize()
    {
        // Handlers are attached before the first load so that its result reaches them.
        Debug.Log("AdmobManager Initialize");

        // Get singleton reward based video ad reference.
        RewardBasedVideo = RewardBasedVideoAd.Instance;

        // RewardBasedVideo callback.
        RewardBasedVideo.OnAdLoaded += HandleRewardBasedVideoLoaded;
        RewardBasedVideo.OnAdFailedToLoad += HandleRewardBasedVideoFailedToLoad;
        RewardBasedVideo.OnAdOpening += HandleRewardBasedVideoOpened;
        RewardBasedVideo.OnAdStarted += HandleRewardBasedVideoStarted;
        RewardBasedVideo.OnAdRewarded += HandleRewardBasedVideoRewarded;
        RewardBasedVideo.OnAdClosed += HandleRewardBasedVideoClosed;
        RewardBasedVideo.OnAdLeavingApplication += HandleRewardBasedVideoLeftApplication;

        // If InterstitialDisabled is already set, only the rewarded video is requested.
        RequestInterstitial();
        RequestRewardBasedVideo();

    }


    /// <summary>
    /// Builds a fresh request for every load. The test device IDs, keyword and targeting values are
    /// the same on each call.
    /// </summary>
    AdRequest CreateAdRequest()
    {
        return new AdRequest.Builder()
            .AddTestDevice("SIMULATOR")
            .AddTestDevice("0123456789ABCDEF0123456789ABCDEF")
            .AddKeyword("game")
            .SetGender(Gender.Male)
            .SetBirthday(new DateTime(1985, 1, 1))
            .TagForChildDirectedTreatment(false)
            .AddExtra("color_bg", "9B30FF")
            .Build();
    }


    private void RequestInterstitial()
    {
        // A retry scheduled by Invoke also stops here once interstitials are disabled, which ends
        // the reload cycle.
        if (InterstitialDisabled)
        {
            return;
        }

        string adUnitId = "YOUR_ADMOB_INTERSTITIAL_AD_UNIT_ID";
        Interstitial = new InterstitialAd(adUnitId);


        // Called when an ad request has successfully loaded.
        Interstitial.OnAdLoaded += HandleInterstitialLoaded;
        // Called when an ad request failed to load.
        Interstitial.OnAdFailedToLoad += HandleInterstitialFailedToLoad;
        // Called when an ad is shown.
        Interstitial.OnAdOpening += HandleInterstitialOpened;
        // Called when the user returns from the app after an ad click.
        Interstitial.OnAdClosed += HandleInterstitialClosed;
        // Called when the ad click caused the user to leave the application.
        Interstitial.OnAdLeavingApplication += HandleInterstitialLeftApplication;

        // Load the interstitial with the request.
        Interstitial.LoadAd(CreateAdRequest());
    }

    private void RequestRewardBasedVideo()
    {
        // The rewarded ad unit is passed on each LoadAd call, not when the object is created.
        // DebugText must be assigned, or the next line throws.
        string adUnitId = "YOUR_ADMOB_REWARD_VIDEO_AD_UNIT_ID";

        DebugText.text = "Request RewardVideo";
        RewardBasedVideo.LoadAd(CreateAdRequest(), adUnitId);
    }

    public void ShowInterstitial()
    {
        Debug.Log("ShowInterstitial");

        if (InterstitialDisabled)
        {
            return;
        }

        // If no ad has loaded yet, the call does nothing; the show is not queued for later.
        if (InterstitialLoaded)
        {
            InterstitialLoaded = false;
            Interstitial.Show();
        }
    }

    public void ShowRewardedVideo(IRewardedVideoListner rewardedVideoListner)
    {
        Debug.Log("ShowRewardedAd");
        // The listener is replaced only when a video is actually shown, so a caller whose request
        // is ignored is never notified.
        if (RewardVideoLoaded)
        {
            RewardVideoLoaded = false;
            RewardedVideoListner = rewardedVideoListner;
            RewardBasedVideo.Show();
        }
    }

    public void HandleInterstitialLoaded(object sender, EventArgs args)
    {
        MonoBehaviour.print("HandleInterstitialLoaded event received");
        InterstitialLoaded = true;
    }

    public void HandleInterstitialFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        MonoBehaviour.print("HandleInterstitialFailedToLoad event received with message: " + args.Message);
        // The failed ad is destroyed, and a new one is requested after the longer error delay.
        // Until then the field still refers to the destroyed object.
        if (Interstitial != null)
        {
            Interstitial.Destroy();
        }

        Invoke("RequestInterstitial", InterstitialErrorTimeout);
    }

    public void HandleInterstitialOpened(object sender, EventArgs args)
    {
        MonoBehaviour.print("HandleInterstitialOpened event received");
    }

    public void HandleInterstitialClosed(object sender, EventArgs args)
    {
        MonoBehaviour.print("HandleInterstitialClosed event received");
        // After a click that left the app, that handler has already destroyed this ad and asked
        // for the next one.
        if (sender != Interstitial)
        {
            return;
        }

        if (Interstitial != null)
        {
            Interstitial.Destroy();
        }

        // Reloads after the short delay, because the ad was shown successfully.
        Invoke("RequestInterstitial", InterstitialTimeout);
    }

    public void HandleInterstitialLeftApplication(object sender, EventArgs args)
    {
        MonoBehaviour.print("HandleInterstitialLeftApplication event received");
        // Setting the field to null makes a later Closed event from this same ad fail the sender
        // check, so it is not destroyed twice and no second reload is scheduled.
        if (Interstitial != null)
        {
            Interstitial.Destroy();
            Interstitial = null;
        }

        Invoke("RequestInterstitial", InterstitialTimeout);
    }

    public void HandleRewardBasedVideoLoaded(object sender, EventArgs args)
    {
        MonoBehaviour.print("HandleRewardBasedVideoLoaded event received");
        DebugText.text = "HandleRewardBasedVideoLoaded event received";
        // ShowRewardedVideo and BuildCard.Update read this flag.
        RewardVideoLoaded = true;
    }

    public void HandleRewardBasedVideoFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {	
        MonoBehaviour.print(
            "HandleRewardBasedVideoFailedToLoad event received with message: " + args.Message);
        DebugText.text = "HandleRewardBasedVideoFailedToLoad event received with message: " + args.Message;

        // Retries after the error delay; RewardVideoLoaded stays false in the meantime.
        Invoke("RequestRewardBasedVideo", RewardVideoErrorTimeout);
    }

    void RewardBasedVideoOpened()
    {
        HandleRewardBasedVideoLoaded(null, null);
    }

    public void HandleRewardBasedVideoOpened(object sender, EventArgs args)
    {
        MonoBehaviour.print("HandleRewardBasedVideoOpened event received");
        DebugText.text = "HandleRewardBasedVideoOpened event received";
    }

    public void HandleRewardBasedVideoStarted(object sender, EventArgs args)
    {
        MonoBehaviour.print("HandleRewardBasedVideoStarted event received");
        DebugText.text = "HandleRewardBasedVideoStarted event received";
    }

    public void HandleRewardBasedVideoClosed(object sender, EventArgs args)
    {
        MonoBehaviour.print("HandleRewardBasedVideoClosed event received");
        DebugText.text = "HandleRewardBasedVideoClosed event received";

        // RewardVideoLoaded was cleared when the video was shown, and it stays false until this
        // reload reports success.
        Invoke("RequestRewardBasedVideo", RewardVideoTimeout);
    }

    public void HandleRewardBasedVideoRewarded(object sender, Reward args)
    {
        string type = args.Type;
        double amount = args.Amount;
        MonoBehaviour.print(
            "HandleRewardBasedVideoRewarded event received for " + amount.ToString() + " " + type);
        DebugText.text = "HandleRewardBasedVideoRewarded event received for " + amount.ToString() + " " + type;

        // This notifies the listener stored by the ShowRewardedVideo call that showed this video;
        // here BuildCard skips its build's remaining time.
        RewardedVideoListner.onRewardedVideoFinished();
    }

    public void HandleRewardBasedVideoLeftApplication(object sender, EventArgs args)
    {
        MonoBehaviour.print("HandleRewardBasedVideoLeftApplication event received");
        DebugText.text = "HandleRewardBasedVideoLeftApplication event received";

        // Leaving the app also schedules a reload after the short delay.
        Invoke("RequestRewardBasedVideo", RewardVideoTimeout);
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
