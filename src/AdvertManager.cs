/*
 * Picks a rewarded video provider from a stock setting, checks whether it is ready, shows the
 * advert and passes its result back to the caller. AdvertIsReady and ShowRewardedAdvert share
 * mainAdLastRequest, which times how long the primary provider of a mixed mode has been
 * unavailable before the secondary may be used. The AdMob video is created lazily through
 * RewardBasedVideo, which runs Init. Its event handlers keep one load request outstanding, deliver
 * the stored reward callback and mute audio while the video plays. ProcessTimer must be called
 * repeatedly so muted audio is restored even if no close or reward event arrives.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using System;
using GoogleMobileAds.Api;
using UnityEngine.Events;


public class AdvertManager {

    /// <summary>
    /// Upper bound on consecutive AdMob load failures; once the count reaches it, the failure
    /// handler stops calling the loader.
    /// </summary>
    public const int MAX_ADVERT_FAILED_LOAD   = 10;
    /// <summary>
    /// Counted in ProcessTimer calls, not seconds; after this many calls muted audio is restored
    /// whatever the advert does.
    /// </summary>
    public const int AUDIO_UNMUTE_DELAY       = 40;  

    /// <summary>
    /// Values are matched to StockManager.Instance.AdvertType by a cast; in the two mixed values
    /// the first provider is the primary and the second the fallback.
    /// </summary>
    public enum AdType : int
    {
        [EnumDisplayTxt("LBLY0259")]UnityAds = 0,
        [EnumDisplayTxt("LBLY0260")]Admob = 1,
        [EnumDisplayTxt("LBLY0261")]UnityAds_Admob = 2,
        [EnumDisplayTxt("LBLY0262")]Admob_UnityAds = 3,




    }
    #region Variables    
    protected RewardBasedVideoAd rewardBasedVideo;      
    protected bool                  rewardBasedEventHandlersSet;      
    /// <summary>
    /// Result callback for the AdMob video, kept from Show until the reward event invokes it once
    /// and clears it; Unity Ads gets its callback directly through ShowOptions instead.
    /// </summary>
    protected Action<ShowResult>    currentRewartAction;
    protected int                   failedLoadCounter;
    /// <summary>
    /// MinValue means no wait is pending; otherwise it holds the time at which the primary provider
    /// of a mixed mode was first found not ready.
    /// </summary>
    public DateTime                 mainAdLastRequest = DateTime.MinValue;
    protected bool audioWasMuted;
    protected int audioMuteCounter;
    /// <summary>
    /// True while an AdMob load is outstanding, so repeated load calls issue only one LoadAd;
    /// cleared when the loaded advert is shown.
    /// </summary>
    protected bool admobAdvertIsRequested;
    protected float audioVolume;



    #endregion Variables    
    #region Properties
    public AdType CurrentAdType
    {
        get
        {
            return (AdType)StockManager.Instance.AdvertType;
        }
    }    

    public int MainAdDelay
    {
        get
        {
            return StockManager.Instance.MainAdvertReadyDelay;
        }
    }

    protected RewardBasedVideoAd RewardBasedVideo
    {
        get
        {
            // Init assigns the field before it loads, so the property read inside
            // LoadAdmobRewardedAdvert finds it set and does not recurse.
            if (this.rewardBasedVideo == null)
            {
                this.Init();  
            }

            return this.rewardBasedVideo;
        }
    }    
    #endregion Properties
    #region Singleton

    private static AdvertManager instance;

    public static AdvertManager Instance
    {
        get
        {
            if(instance == null)
            {
                instance = new AdvertManager();
            }

            return instance;
        }
    }

    #endregion Singleton

    public static string RewardedAdvertName 
    { 
        get { return "rewardedVideo"; }    
    }

    #region Methods    
    public void ShowRewardedAdvert(Action<ShowResult> _rewardAction)
    {
        if (this.AdvertIsReady())
        {   
            // Clears the fallback timer so the next wait for the primary provider starts fresh.
            this.mainAdLastRequest = DateTime.MinValue;

            switch (this.CurrentAdType)
            {
                case AdType.UnityAds:     
                    this.ShowUnityRewardedAdvert(_rewardAction);                    
                    break;
                case AdType.Admob:     
                    this.ShowAdmobRewardedAdvert(_rewardAction);
                    break;
                // AdvertIsReady may have passed only because of the fallback, so the primary is
                // tried first and the secondary only when the primary refuses.
                case AdType.UnityAds_Admob:                                                    
                    if(!this.ShowUnityRewardedAdvert(_rewardAction))
                    {
                        this.ShowAdmobRewardedAdvert(_rewardAction);
                    }
                    break;
                case AdType.Admob_UnityAds:                                                                            
                    if(!this.ShowAdmobRewardedAdvert(_rewardAction))
                    {
                        this.ShowUnityRewardedAdvert(_rewardAction);
                    }
                    break;                    
            }                          
        }
        else
        {
            InfoActionDialogController.Instance().ShowMessage(LangManager.Translate("LBLY0448"));
        }
    }

    protected bool ShowUnityRewardedAdvert(Action<ShowResult> _rewardAction)
    {
        bool retVal = false;

        if (this.UnityAdsIsReady())
        {
            retVal = true;

            ShowOptions options = new ShowOptions();
            options.resultCallback = _rewardAction;
            Advertisement.Show(AdvertManager.RewardedAdvertName, options);
        }

        return retVal;
    }

    protected bool ShowAdmobRewardedAdvert(Action<ShowResult> _rewardAction)
    {       
        bool retVal = false;  

        if (this.AdmobIsReady())
        {
            retVal = true;

            this.currentRewartAction = _rewardAction;
            this.admobAdvertIsRequested = false;

            this.RewardBasedVideo.Show();
        }

        return retVal;
    }

    /// <summary>
    /// In a mixed mode, a ready primary clears the timer; otherwise the first failing call stamps
    /// the time, and the secondary counts only once more than MainAdDelay seconds have passed.
    /// Example with MainAdDelay 30: a check at 10:00:00 starts the wait, one at 10:00:20 still
    /// returns false even with the secondary loaded, and one at 10:00:31 returns the secondary's
    /// state.
    /// </summary>
    public bool AdvertIsReady()
    {
        bool retVal = false;
        bool processAdDelay = false;
        bool secondAdIsReady = false;
        switch (this.CurrentAdType)
        {
            case AdType.UnityAds:     
                retVal = this.UnityAdsIsReady();
                break;
            case AdType.Admob:     
                retVal = this.AdmobIsReady();
                break;
            case AdType.UnityAds_Admob:                     
                retVal = this.UnityAdsIsReady();               
                secondAdIsReady = this.AdmobIsReady();
                processAdDelay = true;
                break;
            case AdType.Admob_UnityAds:                 
                retVal = this.AdmobIsReady();             
                secondAdIsReady = this.UnityAdsIsReady();
                processAdDelay = true;
                break;
        }

        if (processAdDelay)
        {
            if(retVal)
            {
                this.mainAdLastRequest = DateTime.MinValue; 
            }
            else
            {
                if (this.mainAdLastRequest == DateTime.MinValue)
                {
                    this.mainAdLastRequest = Singleton.CurrentDateTime;
                }

                if ((Singleton.CurrentDateTime - this.mainAdLastRequest).TotalSeconds > this.MainAdDelay)
                {
                    retVal = secondAdIsReady;
                }
            }  
        }

        return retVal;
    }

    protected bool UnityAdsIsReady()
    {
        bool retVal = false;
    
        // Returns false when the configured type does not include Unity Ads, so a single-provider
        // AdMob mode never reports Unity readiness.
        if (CurrentAdType == AdType.UnityAds || CurrentAdType == AdType.UnityAds_Admob || CurrentAdType == AdType.Admob_UnityAds)
        {  
            retVal = Advertisement.IsReady(AdvertManager.RewardedAdvertName);
        }

        return retVal;
    }

    protected bool AdmobIsReady()
    {
        bool retVal = false;
        if (this.CurrentAdType == AdType.Admob || this.CurrentAdType == AdType.Admob_UnityAds || this.CurrentAdType == AdType.UnityAds_Admob)
        {
            // Reading RewardBasedVideo here runs Init on first use, which also starts a load.
            retVal = this.RewardBasedVideo.IsLoaded();
        }

        return retVal;
    }

    protected void LoadAdmobRewardedAdvert()
    {       
        if (!admobAdvertIsRequested)
        {
            if (this.CurrentAdType == AdType.Admob || this.CurrentAdType == AdType.Admob_UnityAds || this.CurrentAdType == AdType.UnityAds_Admob)
            {
                AdRequest request = new AdRequest.Builder().Build();
                this.RewardBasedVideo.LoadAd(request, this.GetAdUnitId());
                this.admobAdvertIsRequested = true;
            }
        }
    }

    protected string GetAdUnitId()
    {
        string retVal = "YOUR_ADMOB_REWARDED_AD_UNIT_ID";
        return retVal;
    }



    public void Init()
    {                       
        // Order matters: the field must be set before loading, and the handler flag prevents a
        // second subscription when Init runs again.
        this.rewardBasedVideo = RewardBasedVideoAd.Instance;
        this.LoadAdmobRewardedAdvert();

        if (!this.rewardBasedEventHandlersSet)
        {
            this.rewardBasedVideo.OnAdLoaded += this.HandleRewardBasedVideoLoaded;
            this.rewardBasedVideo.OnAdFailedToLoad += this.HandleRewardBasedVideoFailedToLoad;
            this.rewardBasedVideo.OnAdOpening += this.HandleRewardBasedVideoOpened;
            this.rewardBasedVideo.OnAdStarted += this.HandleRewardBasedVideoStarted;
            this.rewardBasedVideo.OnAdRewarded += this.HandleRewardBasedVideoRewarded;
            this.rewardBasedVideo.OnAdClosed += this.HandleRewardBasedVideoClosed;
            this.rewardBasedVideo.OnAdLeavingApplication += this.HandleRewardBasedVideoLeftApplication;

            this.rewardBasedEventHandlersSet = true;
        }
    }

    private void HandleRewardBasedVideoLeftApplication(object _sender, EventArgs _e)
    {
        
    }

    private void HandleRewardBasedVideoClosed(object _sender, EventArgs _e)
    {
        // Closing without a reward never calls currentRewartAction; it only requests the next
        // advert, restores audio and resets the donate buttons.
        this.LoadAdmobRewardedAdvert();        
        this.UnmuteAudio();

        DonateWindowController.Instance.ResetAdvertButtons();
    }

    private void HandleRewardBasedVideoRewarded(object _sender, Reward _e)
    {
        if(ThreadManager.Instance)
        {
            // The reward work is queued on ThreadManager rather than run inside the event
            // callback; when ThreadManager.Instance is not available, neither the callback nor the
            // reload happens.
            ThreadManager.Instance.AddAction(delegate
            {
                if(currentRewartAction != null)
                {
                    currentRewartAction(ShowResult.Finished);
                    currentRewartAction = null;
                }

                this.LoadAdmobRewardedAdvert();
                this.UnmuteAudio();
            });
        }   
    }

    private void HandleRewardBasedVideoStarted(object _sender, EventArgs _e)
    {
        this.MuteAudio();
    }

    private void HandleRewardBasedVideoOpened(object _sender, EventArgs _e)
    {
    }

    private void HandleRewardBasedVideoFailedToLoad(object _sender, AdFailedToLoadEventArgs _e)
    {
        // Counts consecutive failures, reset to 0 by HandleRewardBasedVideoLoaded; from the tenth
        // failure on, the loader is no longer called.
        this.failedLoadCounter++;
        if(this.failedLoadCounter < AdvertManager.MAX_ADVERT_FAILED_LOAD)
        {
            this.LoadAdmobRewardedAdvert();
        }
    }

    private void HandleRewardBasedVideoLoaded(object _sender, EventArgs _e)
    {
        this.failedLoadCounter = 0;
    }

    public void MuteAudio()
    {
        // Mutes only when the backtrack setting is on, storing the current volume for UnmuteAudio
        // and restarting the ProcessTimer count.
        if(SettingManager.Instance.PlayBacktrack)
        {
            this.audioMuteCounter = 0;
            this.audioWasMuted = true;
            this.audioVolume = AudioListener.volume;
            AudioListener.volume = 0;
        }        
    }

    public void UnmuteAudio()
    {
        if(this.audioWasMuted)
        {
            this.audioMuteCounter = 0;
            this.audioWasMuted = false;
            // A stored volume of 0 is restored as full volume 1, so audio is not left silent.
            AudioListener.volume = this.audioVolume == 0 ? 1 : this.audioVolume;
        }        
    }

    public void ProcessTimer()
    {
        try
        {
            if (this.audioWasMuted)
            {
                this.audioMuteCounter ++;
                // With AUDIO_UNMUTE_DELAY 40, the 41st call after muting restores audio; an
                // earlier close or reward event restores it sooner and stops the count.
                if (this.audioMuteCounter > AUDIO_UNMUTE_DELAY)
                {
                    this.UnmuteAudio();
                }
            }
        }
        catch(Exception _e)
        {
            Debug.LogError(string.Format("AdvertManager.ProcessTimer() | {0}", _e.Message));
        }
    }

    #endregion Methods

}
