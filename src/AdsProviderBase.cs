/*
 * Base class for ad providers. It holds a flag for an ad on screen and a one-shot callback, which
 * OnFinalizeAd runs once and then clears.
 */
using UnityEngine;
using System;

public abstract class AdsProviderBase
{
	protected bool IsBeingShown;

	public Action FinalizeAd;
	public abstract void ShowVideoAd();
	public abstract bool IsVideoAdReady();
	public abstract bool IsRewardedVideoAdReady();

	public virtual void Initialize()
	{
		IsBeingShown = false;
	}

	protected AdsProviderBase(){}

	public void OnFinalizeAd()
	{
		IsBeingShown = false;
		if(FinalizeAd != null)
		{
			FinalizeAd();
			FinalizeAd = null;
		}
	}
}
