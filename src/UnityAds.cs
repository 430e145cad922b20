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
		// callback never run for this request; unless an ad is showing, the callback is dropped.
		if(!IsVideoAdReady())
		{
			if(!IsBeingShown)
			{
				FinalizeAd = null;
			}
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
		// The flag is cleared for every result; the callback runs only on Finished and is dropped
		// on Skipped or Failed, so a later ad cannot run it.
		IsBeingShown = false;

		switch (result)
		{
			case ShowResult.Finished:
				OnFinalizeAd();
				break;
			case ShowResult.Skipped:
				FinalizeAd = null;
				break;
			case ShowResult.Failed:
				FinalizeAd = null;
				break;
		}
	}
}
