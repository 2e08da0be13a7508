// STAND-IN for the ad SDK's Unity API (AppodealAds.Unity.Api.Appodeal): no network, no real ads; each show and hide writes one line ("ad: ...") on the host's output.
using AppodealAds.Unity.Common;
using UnityEngine;

namespace AppodealAds.Unity.Api
{
    /// <summary>
    /// The ad service's stand-in. Nothing loads or shows before initialize. initialize loads the
    /// types it is given at once; a listener hears that a type is loaded when it is set. show
    /// shows a loaded type of the mask through its listener and loads that type again. The state
    /// lives for the whole run, across scenes.
    /// </summary>
    public static class Appodeal
    {
        public const int NONE = 0;
        public const int INTERSTITIAL = 1;
        public const int BANNER = 2;
        public const int BANNER_BOTTOM = 4;
        public const int REWARDED_VIDEO = 8;

        // The stand-in's reward for a finished rewarded video.
        private const int RewardAmount = 1;
        private const string RewardName = "reward";

        public enum LogLevel
        {
            None,
            Debug,
            Verbose
        }

        private static bool initialized;
        private static string appKey;
        private static int loaded;

        private static bool tabletBanners;
        private static bool smartBanners = true;
        private static bool muteVideos;
        private static LogLevel logLevel = LogLevel.None;

        private static IInterstitialAdListener interstitialListener;
        private static IRewardedVideoAdListener rewardedVideoListener;
        private static IBannerAdListener bannerListener;

        public static void initialize(string appKey, int adTypes)
        {
            Appodeal.appKey = appKey;
            initialized = true;

            if ((adTypes & INTERSTITIAL) != 0)
                Load(INTERSTITIAL);
            if ((adTypes & (BANNER | BANNER_BOTTOM)) != 0)
                Load(BANNER);
            if ((adTypes & REWARDED_VIDEO) != 0)
                Load(REWARDED_VIDEO);
        }

        public static void setTabletBanners(bool value)
        {
            tabletBanners = value;
        }

        public static void setSmartBanners(bool value)
        {
            smartBanners = value;
        }

        public static void muteVideosIfCallsMuted(bool value)
        {
            muteVideos = value;
        }

        public static void setLogLevel(LogLevel level)
        {
            logLevel = level;
        }

        public static void setInterstitialCallbacks(IInterstitialAdListener listener)
        {
            interstitialListener = listener;
            if (listener != null && isLoaded(INTERSTITIAL))
                listener.onInterstitialLoaded(false);
        }

        public static void setRewardedVideoCallbacks(IRewardedVideoAdListener listener)
        {
            rewardedVideoListener = listener;
            if (listener != null && isLoaded(REWARDED_VIDEO))
                listener.onRewardedVideoLoaded();
        }

        public static void setBannerCallbacks(IBannerAdListener listener)
        {
            bannerListener = listener;
            if (listener != null && isLoaded(BANNER))
                listener.onBannerLoaded(false);
        }

        /// <summary>
        /// True when any type of the mask is loaded.
        /// </summary>
        public static bool isLoaded(int adTypes)
        {
            return (loaded & Types(adTypes)) != 0;
        }

        public static bool canShow(int adTypes)
        {
            return initialized && isLoaded(adTypes);
        }

        /// <summary>
        /// Shows a loaded type of the mask: an interstitial before a rewarded video, else the banner.
        /// False when none of them is loaded.
        /// </summary>
        public static bool show(int adTypes)
        {
            if (!initialized)
                return false;

            if ((adTypes & INTERSTITIAL) != 0 && isLoaded(INTERSTITIAL))
            {
                loaded &= ~INTERSTITIAL;
                Engine.Write("ad: interstitial shown");
                if (interstitialListener != null)
                {
                    interstitialListener.onInterstitialShown();
                    interstitialListener.onInterstitialClosed();
                }
                Load(INTERSTITIAL);
                return true;
            }

            if ((adTypes & REWARDED_VIDEO) != 0 && isLoaded(REWARDED_VIDEO))
            {
                loaded &= ~REWARDED_VIDEO;
                Engine.Write("ad: rewarded video shown");
                if (rewardedVideoListener != null)
                {
                    rewardedVideoListener.onRewardedVideoShown();
                    rewardedVideoListener.onRewardedVideoFinished(RewardAmount, RewardName);
                    rewardedVideoListener.onRewardedVideoClosed(true);
                }
                Load(REWARDED_VIDEO);
                return true;
            }

            if ((adTypes & (BANNER | BANNER_BOTTOM)) != 0 && isLoaded(BANNER))
            {
                Engine.Write("ad: banner shown");
                if (bannerListener != null)
                    bannerListener.onBannerShown();
                return true;
            }

            return false;
        }

        /// <summary>
        /// Hides the banner (only banners can be hidden).
        /// </summary>
        public static void hide(int adTypes)
        {
            if (!initialized || (adTypes & (BANNER | BANNER_BOTTOM)) == 0)
                return;

            Engine.Write("ad: banner hidden");
        }

        public static string getNativeSDKVersion()
        {
            return "stand-in 1.0";
        }

        public static string getPluginVersion()
        {
            return "stand-in plugin 1.0";
        }

        public static void showTestScreen()
        {
            Engine.Write("ad: test screen");
        }

        public static void onResume()
        {
            Engine.Write("ad: resume");
        }

        // A banner position counts as the banner.
        private static int Types(int adTypes)
        {
            int types = adTypes & (INTERSTITIAL | BANNER | REWARDED_VIDEO);
            if ((adTypes & BANNER_BOTTOM) != 0)
                types |= BANNER;
            return types;
        }

        // Loads one type at once and tells its listener.
        private static void Load(int type)
        {
            loaded |= type;

            if (type == INTERSTITIAL && interstitialListener != null)
                interstitialListener.onInterstitialLoaded(false);
            else if (type == REWARDED_VIDEO && rewardedVideoListener != null)
                rewardedVideoListener.onRewardedVideoLoaded();
            else if (type == BANNER && bannerListener != null)
                bannerListener.onBannerLoaded(false);
        }
    }
}
