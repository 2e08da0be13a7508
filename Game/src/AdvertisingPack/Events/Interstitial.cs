/*
 * Static hub for interstitial impressions: Impression raises OnImpression only when someone
 * subscribes.
 */
using System;

namespace AdvertisingPack.Events
{
    public static class Interstitial
    {
        public static event Action OnImpression;

        /// <summary>
        /// Raised by AdController.OnInterstitialImpression.
        /// </summary>
        public static void Impression()
        {
            if (OnImpression != null)
                OnImpression();
        }
    }
}
