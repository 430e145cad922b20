/*
 * Ad provider that always reports ready; showing only logs a message, then runs the pending
 * callback at once.
 */
using UnityEngine;

public class PCBuild : AdsProviderBase
{
    public PCBuild() : base()
    {

    }

	public override void Initialize()
	{
		return;
	}

	public override bool IsRewardedVideoAdReady()
	{
		return true;
	}
	public override bool IsVideoAdReady()
	{
		return true;
	}

	public override void ShowVideoAd()
	{
		Debug.Log("There will be shown video ad");
		OnFinalizeAd();
	}
}
