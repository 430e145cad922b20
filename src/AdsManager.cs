using System;
using UnityEngine;

public enum AdsProvider
{
	UnityAds,
}

public class AdsManager
{
	public static AdsManager Instance = new AdsManager();

	AdsProviderBase AdsProvider;
	
	private AdsManager()
	{
	}
	
	event EventHandler FinalizeAd;

	public void Initialize(AdsProvider adsProvider)
	{
		SetAdsProvider(adsProvider);
		AdsProvider.Initialize();
	}
	
	public void ShowVideoAd()
	{
		AdsProvider.ShowVideoAd();
	}

	public void ShowVideoAd(Action action)
	{
		AdsProvider.FinalizeAd = action;
		ShowVideoAd();
	}

	public bool IsRewardedVideoAdReady()
	{
		return AdsProvider.IsRewardedVideoAdReady();
	}

	public bool IsVideoAdReady()
	{
		return AdsProvider.IsVideoAdReady();
	}

	private void SetAdsProvider(AdsProvider adsProvider)
	{
#if UNITY_EDITOR || UNITY_IOS || UNITY_ANDROID
		this.AdsProvider = new UnityAds();
#else
		AdsProvider = new PCBuild();
#endif
	}
}
