/*
 * Gates video ads by time and games played. One shared instance keeps when the current window
 * began and a game count, and it resets both whenever it shows an ad.
 */
using System;
using UnityEngine;

public class AdsController
{
	public static AdsController Instance = new AdsController();
	

	private const int MandatoryGamesCount = 2;

	private TimeSpan  TimeLimit = new TimeSpan(0, 3, 0);
	private TimeSpan  TimeElapsed;
	private DateTime  FirstDateTime;
	
	private int GamesCount;

	private AdsController()
	{
		GamesCount = 1;
		FirstDateTime = DateTime.Now;
	}
	

	

	public void Initialize()
	{
		GamesCount = 1;
		FirstDateTime = DateTime.Now;
	}

	public bool IsItTimeToShowAd()
	{
		TimeElapsed = DateTime.Now.Subtract(FirstDateTime);

		// This is true only after more than three minutes and at least one IncreaseGamesCount call
		// since the last reset, because the count restarts at 1.
		return TimeSpan.Compare(TimeElapsed, TimeLimit) > 0 && GamesCount >= MandatoryGamesCount;
	}

	public void IncreaseGamesCount()
	{
		GamesCount++;
	}

	public void ShowVideoAdIfTimeToShow(Action action)
	{
		if(IsItTimeToShowAd())
		{
			FirstDateTime = DateTime.Now;
			GamesCount = 1;
			AdsManager.Instance.ShowVideoAd(action);
		}
	}
}
