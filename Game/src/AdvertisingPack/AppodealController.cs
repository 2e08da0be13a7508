/*
 * Connects the Appodeal ad SDK to the game's AdController base for interstitial, rewarded video
 * and bottom banner ads. Init first reads the SDK key from KeyStorage. It then sets tablet banners
 * from the measured physical screen diagonal, initializes the SDK, registers the interstitial and
 * banner listeners, and creates a persistent helper that resumes the SDK when the app regains
 * focus. The two rewarded-style listeners are both installed through setRewardedVideoCallbacks, so
 * each show call installs the one it needs just before showing. The nested listeners turn SDK
 * callbacks into the controller's impression, finish, reward and banner events, and GenerateReport
 * gathers SDK state into a diagnostic report.
 */
using System;
using AppodealAds.Unity.Api;
using AppodealAds.Unity.Common;
using AdvertisingPack.Reports;
using AdvertisingPack.Keys;
using UnityEngine;
using Object = UnityEngine.Object;

namespace AdvertisingPack
{
    public class AppodealController : AdController
    {
        /// <summary>
        /// Gates this class's Debug.Log calls and verbose SDK logging; each nested class has its
        /// own separate flag.
        /// </summary>
        private static bool printDebug;
        
        /// <summary>
        /// These listeners are created in Init only after the key check passes, so they stay null
        /// when no key is found.
        /// </summary>
        private AppodealInterstitialAdListener interstitialAdListener;
        private AppodealRewardedVideoAdListener rewardedVideoAdListener;
        private AppodealNonSkippableVideoAdListener nonSkippableVideoAdListener;
        private AppodealBannerAdListener bannerAdListener;
        /// <summary>
        /// Init creates a new helper object on every call; BannerAdBehaviour.Awake destroys every
        /// copy after the first.
        /// </summary>
        private GameObject bannerAdBehaviour;

        public override void Init()
        {
            // The key is fetched with a fixed lookup string, and GenerateReport repeats the same
            // lookup to print it.
            var sdkKey = KeyStorage.GetKey("mBzyetOre6417ucLFQ6171FfJQ2292SPDzprNk");
            
            // With no key the method exits before any SDK call, leaving the SDK uninitialized and
            // every listener field null.
            if (string.IsNullOrEmpty(sdkKey))
                return;
            
            if (printDebug)
                Debug.Log($"{GetType()} - Init()");

            // The tablet banner setting, like muting and smart banners below, is applied before
            // initialize is called.
            if (IsTablet())
            {
                Appodeal.setTabletBanners(true);

                if (printDebug)
                    Debug.Log($"{GetType()} - Appodeal.setTabletBanners(true)");
            }

            Appodeal.muteVideosIfCallsMuted(true);
            Appodeal.setSmartBanners(false);
            
            // Requests interstitial, banner and rewarded video types as one OR-combined bit mask.
            Appodeal.initialize(sdkKey, Appodeal.INTERSTITIAL | Appodeal.BANNER | Appodeal.REWARDED_VIDEO);

            if (printDebug)
                Appodeal.setLogLevel(Appodeal.LogLevel.Verbose);
            
            // Each listener holds this controller so its callbacks can raise the base-class
            // events.
            interstitialAdListener = new AppodealInterstitialAdListener(this);
            rewardedVideoAdListener = new AppodealRewardedVideoAdListener(this);
            nonSkippableVideoAdListener = new AppodealNonSkippableVideoAdListener(this);
            bannerAdListener = new AppodealBannerAdListener(this);

            // Rewarded-video callbacks are not registered here; ShowInterstitial and
            // ShowRewardedVideo install them each time they show.
            Appodeal.setInterstitialCallbacks(interstitialAdListener);
            Appodeal.setBannerCallbacks(bannerAdListener);

            bannerAdBehaviour = new GameObject(typeof(BannerAdBehaviour).Name, typeof(BannerAdBehaviour));
        }

        /// <summary>
        /// Compares the rounded diagonal, so a measured 6.96 inches rounds to 7.0 and counts as a
        /// tablet.
        /// </summary>
        private bool IsTablet()
        {
            var sizeDevice = GetPhysicalDisplaySize();

            if (sizeDevice >= 7f)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns the screen diagonal in inches, rounded to one decimal, from pixel size divided
        /// by dots per inch on each axis.
        /// </summary>
        private float GetPhysicalDisplaySize()
        {
            float physicalWidthInches = 0;
            float physicalHeightInches = 0;

            try
            {
                // Reads separate horizontal and vertical dpi from Android's DisplayMetrics through
                // JNI instead of Unity's single Screen.dpi value.
                var mJavaClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                var currentActivity = mJavaClass.GetStatic<AndroidJavaObject>("currentActivity");

                var displayMetrics = new AndroidJavaObject("android.util.DisplayMetrics");

                currentActivity.Call<AndroidJavaObject>("getWindowManager")
                    .Call<AndroidJavaObject>("getDefaultDisplay")
                    .Call("getMetrics", displayMetrics);

                physicalWidthInches = Screen.width / displayMetrics.Get<float>("xdpi");
                physicalHeightInches = Screen.height / displayMetrics.Get<float>("ydpi");
            }
            catch (Exception)
            {
                // Runs if any Java call above throws; if Screen.dpi is 0, float division gives
                // infinity, and IsTablet then returns true.
                physicalWidthInches = Screen.width / Screen.dpi;
                physicalHeightInches = Screen.height / Screen.dpi;
            }

            // Example: 1080x1920 pixels at 420 dpi gives 2.571 by 4.571 inches, and sqrt(6.612 +
            // 20.898) = 5.245 rounds to 5.2, so the device is not a tablet.
            var hypotenuseInches = (float) Math.Round(Math.Sqrt(physicalWidthInches * physicalWidthInches + physicalHeightInches * physicalHeightInches), 1);

            return hypotenuseInches;
        }

        #region Check availability

        /// <summary>
        /// Queries the same combined interstitial and rewarded-video mask that ShowInterstitial
        /// passes to show.
        /// </summary>
        public override bool IsInterstitialReady()
        {
            return Appodeal.isLoaded(Appodeal.INTERSTITIAL | Appodeal.REWARDED_VIDEO);
        }

        public override bool IsRewardedVideoReady()
        {
            return Appodeal.isLoaded(Appodeal.REWARDED_VIDEO);
        }

        public override bool IsBannerReady()
        {
            return Appodeal.isLoaded(Appodeal.BANNER);
        }

        #endregion

        #region Show methods

        /// <summary>
        /// Installs the non-skippable listener first, so a rewarded video played under this mask
        /// reports an interstitial impression and finish, not a reward.
        /// </summary>
        public override void ShowInterstitial()
        {
            if (nonSkippableVideoAdListener != null)
                Appodeal.setRewardedVideoCallbacks(nonSkippableVideoAdListener);
            
            Appodeal.show(Appodeal.INTERSTITIAL | Appodeal.REWARDED_VIDEO);
        }

        /// <summary>
        /// Reinstalls the rewarded listener because an earlier ShowInterstitial may have put the
        /// non-skippable one in its place.
        /// </summary>
        public override void ShowRewardedVideo()
        {
            if (rewardedVideoAdListener != null)
            {
                Appodeal.setRewardedVideoCallbacks(rewardedVideoAdListener);
            }

            Appodeal.show(Appodeal.REWARDED_VIDEO);
        }

        public override void ShowBanner()
        {
            // Shows the banner at the bottom position, while the readiness check and hiding use
            // the generic BANNER type.
            Appodeal.show(Appodeal.BANNER_BOTTOM);
        }

        public override void HideBanner()
        {
            Appodeal.hide(Appodeal.BANNER);
            // Raises the hide event directly, because the banner listener has no hide callback.
            OnBannerHide.Invoke();
        }

        #endregion
        
        /// <summary>
        /// Builds a list of SDK status entries and passes it to OnReportComplete.
        /// </summary>
        public override void GenerateReport()
        {
            var report = new SDKReport();
                    
            // Only the SDK state queries sit inside the try; if any of them throws, a single
            // FAILED entry with its message is added in their place.
            try
            {
                report.Add(new SDKReportEntry("Appodeal", SDKStatus.INITED, "Native SDK Version: " + Appodeal.getNativeSDKVersion()));
                report.Add(new SDKReportEntry("Appodeal", SDKStatus.INITED, "Can Show Banner: " + Appodeal.canShow(Appodeal.BANNER_BOTTOM)));
                report.Add(new SDKReportEntry("Appodeal", SDKStatus.INITED, "Can Show Interstitial: " + Appodeal.canShow(Appodeal.INTERSTITIAL)));
                report.Add(new SDKReportEntry("Appodeal", SDKStatus.INITED, "Can Show Reward: " + Appodeal.canShow(Appodeal.REWARDED_VIDEO)));
            }
            catch(Exception e)
            {
                report.Add(new SDKReportEntry("Appodeal", SDKStatus.FAILED, e.Message));
            }
                    
            // The key and plugin version entries are added after the try, so they appear even when
            // the queries above failed.
            report.Add(new SDKReportEntry("Appodeal", SDKStatus.INITED, "SDK Key: " + KeyStorage.GetKey("mBzyetOre6417ucLFQ6171FfJQ2292SPDzprNk")));
            report.Add(new SDKReportEntry("Appodeal", SDKStatus.INITED, "Plugin Version: " + Appodeal.getPluginVersion()));
                    
            // The report is delivered only when a handler is attached; otherwise it is discarded.
            if (OnReportComplete != null)
                OnReportComplete(report);
        }
        
        #region Buttons

        /// <summary>
        /// Reports that this controller offers a button labelled by buttonLabel, whose click opens
        /// the SDK test screen.
        /// </summary>
        public override bool hasButton => true;

        public override void ButtonClick()
        {
            Appodeal.showTestScreen();
        }

        public override string buttonLabel => "TEST ADS";
        
        #endregion
        

        #region AppodealAdsCallbacks

        /// <summary>
        /// Turns interstitial callbacks into the controller's interstitial impression and finish
        /// events; clicks are only logged.
        /// </summary>
        private class AppodealInterstitialAdListener : IInterstitialAdListener
        {
            private static bool printDebug;
            
            private AdController controller;
            /// <summary>
            /// Tracks the last load outcome: set true on load and false after a failed load or once
            /// shown.
            /// </summary>
            private bool _isReady;

            public AppodealInterstitialAdListener(AdController controller)
            {
                this.controller = controller;
            }

            public bool isReady => _isReady;

            public void onInterstitialClicked()
            {
                if (printDebug)
                    Debug.Log($"{GetType()} - onInterstitialClicked()");
            }

            public void onInterstitialLoaded(bool isPrecache)
            {
                _isReady = true;

                if (printDebug)
                    Debug.Log($"{GetType()} - onInterstitialLoaded(isPrecache={isPrecache})");
            }

            public void onInterstitialFailedToLoad()
            {
                _isReady = false;

                if (printDebug)
                    Debug.Log($"{GetType()} - onInterstitialFailedToLoad()");
            }

            public void onInterstitialShown()
            {
                controller.OnInterstitialImpression();
                _isReady = false;

                if (printDebug)
                    Debug.Log($"{GetType()} - onInterstitialShown()");
            }

            public void onInterstitialClosed()
            {
                controller.OnInterstitialFinished();

                if (printDebug)
                    Debug.Log($"{GetType()} - onInterstitialClosed()");
            }
        }

        /// <summary>
        /// Handles rewarded videos shown through ShowInterstitial and reports them as
        /// interstitials.
        /// </summary>
        private class AppodealNonSkippableVideoAdListener : IRewardedVideoAdListener
        {
            private static bool printDebug;
            
            private AdController controller;
            private bool _isReady;

            public AppodealNonSkippableVideoAdListener(AdController controller)
            {
                this.controller = controller;
            }

            public bool isReady => _isReady;

            public void onRewardedVideoLoaded()
            {
                _isReady = true;

                if (printDebug)
                    Debug.Log($"{GetType()} - onRewardedVideoLoaded()");
            }

            public void onRewardedVideoFailedToLoad()
            {
                _isReady = false;

                if (printDebug)
                    Debug.Log($"{GetType()} - onRewardedVideoFailedToLoad()");
            }

            public void onRewardedVideoShown()
            {
                // Raises an interstitial impression, not a rewarded one, which keeps these plays
                // out of the reward flow.
                controller.OnInterstitialImpression();
                _isReady = false;

                if (printDebug)
                    Debug.Log($"{GetType()} - onRewardedVideoShown()");
            }

            /// <summary>
            /// Raises no reward for a finished video; the play ends through onRewardedVideoClosed,
            /// which raises the interstitial finish event.
            /// </summary>
            public void onRewardedVideoFinished(int amount, string name)
            {
                if (printDebug)
                    Debug.Log($"{GetType()} - onRewardedVideoFinished(amount={amount}, name={name})");
            }

            public void onRewardedVideoClosed(bool finished)
            {
                controller.OnInterstitialFinished();

                if (printDebug)
                    Debug.Log($"{GetType()} - onRewardedVideoClosed(finished={finished})");
            }
        }
        
        /// <summary>
        /// Handles videos shown through ShowRewardedVideo and reports impression, reward success
        /// and early close to the controller.
        /// </summary>
        private class AppodealRewardedVideoAdListener : IRewardedVideoAdListener
        {
            private static bool printDebug;
            
            private AdController controller;
            private bool _isReady;

            public AppodealRewardedVideoAdListener(AdController controller)
            {
                this.controller = controller;
            }

            public bool isReady => _isReady;

            public void onRewardedVideoLoaded()
            {
                _isReady = true;

                if (printDebug)
                    Debug.Log($"{GetType()} - onRewardedVideoLoaded()");
            }

            public void onRewardedVideoFailedToLoad()
            {
                _isReady = false;

                if (printDebug)
                    Debug.Log($"{GetType()} - onRewardedVideoFailedToLoad()");
            }

            public void onRewardedVideoShown()
            {
                controller.OnRewardedVideoImpression();
                _isReady = false;

                if (printDebug)
                    Debug.Log($"{GetType()} - onRewardedVideoShown()");
            }

            public void onRewardedVideoFinished(int amount, string name)
            {
                // Raises the reward whenever the SDK reports completion; the amount and name are
                // only logged.
                controller.OnRewardedVideoSuccess();

                if (printDebug)
                    Debug.Log($"{GetType()} - onRewardedVideoFinished(amount={amount}, name={name})");
            }

            public void onRewardedVideoClosed(bool finished)
            {
                // A finished video is not reported as closed, because onRewardedVideoFinished
                // already raised success; only an unfinished close reaches OnRewardedVideoClosed.
                if (!finished)
                    controller.OnRewardedVideoClosed();

                if (printDebug)
                    Debug.Log($"{GetType()} - onRewardedVideoClosed(finished={finished})");
            }
        }
        
        /// <summary>
        /// Tracks banner load state and raises OnBannerShow when a banner appears; clicks are only
        /// logged.
        /// </summary>
        private class AppodealBannerAdListener : IBannerAdListener
        {
            private static bool printDebug;
            
            private AdController controller;
            private bool _isReady;

            public AppodealBannerAdListener(AdController controller)
            {
                this.controller = controller;
            }

            public bool isReady => _isReady;

            public void onBannerClicked()
            {
                if (printDebug)
                    Debug.Log($"{GetType()} - onBannerClicked()");
            }

            public void onBannerLoaded(bool isPrecache)
            {
                _isReady = true;

                if (printDebug)
                    Debug.Log($"{GetType()} - onBannerLoaded(isPrecache={isPrecache})");
            }

            public void onBannerFailedToLoad()
            {
                _isReady = false;

                if (printDebug)
                    Debug.Log($"{GetType()} - onBannerFailedToLoad()");
            }

            public void onBannerShown()
            {
                controller.OnBannerShow();

                if (printDebug)
                    Debug.Log($"{GetType()} - onBannerShown()");
            }
        }

        /// <summary>
        /// A scene-surviving helper that keeps only the first instance and forwards focus changes
        /// to the SDK.
        /// </summary>
        private class BannerAdBehaviour : MonoBehaviour
        {
            private static bool printDebug;
            private static BannerAdBehaviour instance;

            private void Awake() 
            {
                // The first instance becomes the static singleton and survives scene loads; later
                // ones destroy their own GameObject, so Init can run more than once without
                // leaving duplicates.
                if (instance == null)
                {
                    instance = this;
                    DontDestroyOnLoad(instance.gameObject);
                }
                else
                {
                    Destroy(gameObject);
                }
            }
        
            /// <summary>
            /// Calls Appodeal.onResume each time focus returns; losing focus does nothing.
            /// </summary>
            private void OnApplicationFocus(bool hasFocus)
            {
                if (hasFocus)
                {
                    if (printDebug)
                        Debug.Log($"{GetType()} - Appodeal.onResume()");
                
                    Appodeal.onResume();
                }
            }
        }
        
        #endregion
    }
}
