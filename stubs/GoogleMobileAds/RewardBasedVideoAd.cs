// Stand-in for GoogleMobileAds.Api.RewardBasedVideoAd (Google Mobile Ads plugin): a rewarded video that loads at once and, when shown, is watched to its end.
using System;

namespace GoogleMobileAds.Api
{
    public class RewardBasedVideoAd
    {
        public static RewardBasedVideoAd Instance { get; } = new RewardBasedVideoAd();

        private bool loaded;

        public event EventHandler<EventArgs> OnAdLoaded;
        // The plugin passes its Reward (src/GoogleMobileAds/Api/Reward.cs, which this assembly cannot
        // see); the game's handler reads no field of it.
        public event EventHandler<EventArgs> OnAdRewarded;

        public void LoadAd(AdRequest request, string adUnitId)
        {
            loaded = true;
            OnAdLoaded?.Invoke(this, EventArgs.Empty);
        }

        public bool IsLoaded()
        {
            return loaded;
        }

        /// <summary>
        /// Shows the loaded video, which is watched to its end; the next one must be loaded again.
        /// </summary>
        public void Show()
        {
            if (!loaded) return;
            loaded = false;
            OnAdRewarded?.Invoke(this, EventArgs.Empty);
        }
    }
}
