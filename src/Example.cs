using RewardAds;
using UnityEngine;

/// <summary>
/// Glue to the rewarded-video ad SDK, on the same GameObject as MoveController: a watched ad opens
/// the AI hint.
/// </summary>
public class Example : MonoBehaviour
{
    RewardVideoAd rewardAd;

    public void LoadRewardAd()
    {
        RewardVideoAd.Load(ad => rewardAd = ad);
    }

    public void ShowRewardAd()
    {
        if (rewardAd == null)
        {
            Debug.Log("激励视频未加载");
            return;
        }
        RewardVideoAd ad = rewardAd;
        // An ad is shown once; ToLoadAd loads the next one after the hint.
        rewardAd = null;
        ad.Show(() => MoveController.instance.OpenTOAI(), () => Debug.Log("激励视频关闭"));
    }
}
