using UnityEngine.Advertisements;
using UnityEngine;

public class UnityAds : AdsProviderBase
{
	private const string RewardedVideoId = "rewardedVideo";
	private const string VideoId = "video";

    public UnityAds() : base()
    {
    }

	public override void ShowVideoAd()
	{
		// Returns without showing when not ready or already showing, so the result handler and
		// callback never run for this request.
		if(!IsVideoAdReady())
		{
			return;
		}

		IsBeingShown = true;

        ShowOptions options = new ShowOptions();
        options.resultCallback = HandleShowResult;
		
        Advertisement.Show(VideoId, options);
	}

	public override bool IsRewardedVideoAdReady()
	{
		return Advertisement.IsReady(RewardedVideoId) && !IsBeingShown;
	}

	public override bool IsVideoAdReady()
	{
		return Advertisement.IsReady(VideoId) && !IsBeingShown;
	}

	private void HandleShowResult(ShowResult result)
	{
		// The flag is cleared for every result, yet the callback runs only on Finished; on Skipped
		// or Failed FinalizeAd stays stored for the next finished ad.
		IsBeingShown = false;

		switch (result)
		{
			case ShowResult.Finished:
				OnFinalizeAd();
				break;
			case ShowResult.Skipped:
				break;
			case ShowResult.Failed:
				break;
		}
	}
}
