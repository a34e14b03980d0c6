// Stand-in for the rewarded-video ad SDK (not the ad service): there is no network and no real ad.
// An ad loads at once; a shown ad plays at once, grants its reward and closes.
using System;

namespace RewardAds
{
    public class RewardVideoAd
    {
        /// <summary>
        /// Set by a test: the service can't be reached, so loading fails with this message.
        /// </summary>
        public static string LoadError;

        public static void Load(Action<RewardVideoAd> onLoaded)
        {
            if (LoadError != null)
            {
                throw new InvalidOperationException(LoadError);
            }
            onLoaded(new RewardVideoAd());
        }

        public void Show(Action onRewardVerify, Action onClose)
        {
            onRewardVerify();
            onClose();
        }
    }
}
