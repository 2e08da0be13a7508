/*
 * Base class for an ad network controller. Subclasses supply readiness checks, show and hide
 * calls, a report and an optional test button. The public On methods raise the matching events
 * when they have subscribers. OnBannerHide starts as a no-op delegate, so it can be invoked with
 * nobody attached. OnReportComplete and the events stay null until something subscribes.
 */
using System;
using AdvertisingPack.Reports;

namespace AdvertisingPack
{
    public abstract class AdController
    {
        /// <summary>
        /// Raised by HideBanner, as the SDK's banner listener has no hide callback.
        /// </summary>
        public Action OnBannerHide = delegate { };

        /// <summary>
        /// Gets the report that GenerateReport builds.
        /// </summary>
        public Action<SDKReport> OnReportComplete;

        public event Action InterstitialImpression;
        public event Action InterstitialFinished;
        public event Action RewardedVideoImpression;
        public event Action RewardedVideoSuccess;
        public event Action RewardedVideoClosed;
        public event Action BannerShow;

        /// <summary>
        /// Advertising.Controller calls this once, right after constructing the controller.
        /// </summary>
        public abstract void Init();

        public abstract bool IsInterstitialReady();
        public abstract bool IsRewardedVideoReady();
        public abstract bool IsBannerReady();

        public abstract void ShowInterstitial();
        public abstract void ShowRewardedVideo();
        public abstract void ShowBanner();
        public abstract void HideBanner();

        /// <summary>
        /// Results come back through OnReportComplete, so subscribe before calling, as
        /// AdvertAdmin.ShowReport does.
        /// </summary>
        public abstract void GenerateReport();

        public abstract bool hasButton { get; }
        public abstract void ButtonClick();
        public abstract string buttonLabel { get; }

        public void OnInterstitialImpression()
        {
            if (InterstitialImpression != null)
                InterstitialImpression();

            // Impressions are also forwarded to the static Events.Interstitial hub, after this
            // instance's own subscribers run.
            Events.Interstitial.Impression();
        }

        public void OnInterstitialFinished()
        {
            if (InterstitialFinished != null)
                InterstitialFinished();
        }

        public void OnRewardedVideoImpression()
        {
            if (RewardedVideoImpression != null)
                RewardedVideoImpression();
        }

        public void OnRewardedVideoSuccess()
        {
            if (RewardedVideoSuccess != null)
                RewardedVideoSuccess();
        }

        public void OnRewardedVideoClosed()
        {
            if (RewardedVideoClosed != null)
                RewardedVideoClosed();
        }

        public void OnBannerShow()
        {
            if (BannerShow != null)
                BannerShow();
        }
    }
}
