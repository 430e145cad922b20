/*
 * Drives the game through Game.Command and Engine.Step, then checks the scene's objects, the
 * captured console lines, PlayerPrefs and Visoscriptas's static fields; it also tests the ad
 * classes on their own. xUnit makes a new instance for each test, so the constructor resets the
 * preferences and the counter and builds a fresh scene every time. Parallel runs are turned off
 * because the engine, the console, the preferences and the ad settings are static and shared
 * between tests.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
	readonly StringWriter output = new StringWriter();

	public GameTests()
	{
		Console.SetOut(output);
		Application.productName = "Program";
		foreach (var key in new[] { "AdOn", "UpdOn", "UpdOpt", "best" }) PlayerPrefs.SetInt(key, 0);
		PlayerPrefs.SetString("UpdSource", "https://example.org/update");
		Visoscriptas.counter = 1f;
		Game.Start();
	}

	static Visoscriptas S => Game.Script;
	static float CameraY => Camera.main.transform.position.y;
	/// <summary>
	/// All tiles in the scene in creation order, including those off screen; the template is not
	/// among them.
	/// </summary>
	static Paspaudimas[] AllTiles => Engine.Objects.Select(o => o.GetComponent<Paspaudimas>()).Where(p => p != null).ToArray();
	/// <summary>
	/// Trimming lets a line with a trailing carriage return still match.
	/// </summary>
	int Lines(string line) => output.ToString().Split('\n').Count(l => l.Trim() == line);
	static void Run(string line) => Assert.True(Game.Command(line));

	static void Die()
	{
		Run("tap 0");
		while (!Visoscriptas.arMires) Engine.Step(Game.Frame);
	}

	[Fact]
	public void StartMakesFiveTilesAboveTheStartTileNeverInThePreviousColumn()
	{
		for (int run = 0; run < 10; run++)
		{
			Game.Start();
			var tiles = AllTiles;
			Assert.Equal(6, tiles.Length);
			for (int i = 1; i < 6; i++)
			{
				// tiles[0] is the start tile at -192.96, so the first new tile sits one 127.1 row
				// above it, at -65.86.
				Assert.Equal(-65.86f + 127.1f * (i - 1), tiles[i].GetComponent<RectTransform>().anchoredPosition.y, 2);
				Assert.InRange(Game.Column(tiles[i]), 0, 3);
				Assert.NotEqual(Game.Column(tiles[i - 1]), Game.Column(tiles[i]));
			}
		}
		Assert.False(S.MessageBoard.activeSelf);
		// tiles[1] is never in column 0, so this tap cannot reach the start tile.
		Run($"tap {Game.Column(AllTiles[1])}");
		Assert.Equal("0", S.Taskai.text);
		Assert.False(Visoscriptas.prasidejogame);
	}

	[Fact]
	public void TappingTheStartTileStartsTheClimbAndEachTileScoresOnce()
	{
		Run("tap 0");
		Assert.Equal("1", S.Taskai.text);
		Assert.False(S.starttextonbbutton.activeSelf);
		Assert.Equal(1, Lines("MainMusicPlayer: plays from 2 s"));
		// The start tap's own frame already moves the camera at 7.2 units per second, which is
		// 0.24 units.
		Assert.Equal(7.2f * Game.Frame, CameraY, 4);
		Run("tap 0");
		Assert.Equal("1", S.Taskai.text);
		var next = AllTiles[1];
		Run($"tap {Game.Column(next)}");
		Run($"tap {Game.Column(next)}");
		Assert.Equal("2", S.Taskai.text);
	}

	[Fact]
	public void ClimbSpeedGrowsEveryThreeSecondsUntilItPassesFifteenThenDropsToFifteen()
	{
		Run("tap 0");
		var speeds = new List<float>();
		// Taps cycle through the columns; speed is the camera's rise in one frame divided by the
		// frame time.
		for (int frame = 1; frame < 64 * 30; frame++)
		{
			float y = CameraY;
			Run($"tap {frame % 4}");
			speeds.Add((CameraY - y) / Game.Frame);
			Assert.All(AllTiles, p => Assert.True(p.transform.position.y >= CameraY - 10));
		}
		Assert.False(Visoscriptas.arMires);
		// The samples near 1.5 s and 4.5 s differ by 0.4; 15.2 at 58 s is past fifteen, and the
		// last frame, near 64 s, is back at 15.
		Assert.Equal(7.6f, speeds[45], 1);
		Assert.Equal(8f, speeds[135], 1);
		Assert.Equal(15.2f, speeds[58 * 30], 1);
		Assert.Equal(15f, speeds[^1], 1);
		Assert.InRange(AllTiles.Max(p => p.transform.position.y) - CameraY, 8f, 10.5f);
	}

	[Fact]
	public void MissingATileEndsTheRunOnceAndOpensTheDeadCanvasASecondLater()
	{
		// A stored best of 5 beats the run's score of 1, so the dead screen shows 5.
		PlayerPrefs.SetInt("best", 5);
		Die();
		// The dead canvas opens between 0.9 and 1.1 s after death, and input stays blocked until
		// then.
		Run("wait 0.9");
		Assert.False(S.Deadcanvas.activeSelf);
		Assert.False(S.maincanvas.GetComponent<CanvasGroup>().blocksRaycasts);
		Assert.False(S.uicanvas.activeSelf);
		Run("wait 0.2");
		Assert.True(S.Deadcanvas.activeSelf);
		Assert.Equal((1, 1, 1), (Lines("Key: animation Pressed"), Lines("MainMusicPlayer: stops"), Lines("Main Camera: plays deathsound once")));
		Assert.Equal(("1", "5"), (S.score.text, S.highscore.text));
		PlayerPrefs.SetInt("best", 0);
		Run("wait 0");
		Assert.Equal("1", S.highscore.text);
	}

	[Fact]
	public void RestartLoadsAFreshScene()
	{
		Die();
		Run("wait 1.1");
		Run("restart");
		Assert.Equal(("0", false, false, 6), (S.Taskai.text, S.Deadcanvas.activeSelf, Visoscriptas.arMires, AllTiles.Length));
		Assert.Equal(2f, Visoscriptas.counter);
		Assert.Equal(0, Lines("log: There will be shown video ad"));
		Run("remote AdOn false");
		Assert.Equal(4, output.ToString().Split('\n').Count(l => l.StartsWith("log: ")));
	}

	[Fact]
	public void WithAdOnAnAdShowsOnTheRestartThatBringsTheCounterToTwo()
	{
		PlayerPrefs.SetInt("AdOn", 1);
		Game.Start();
		var counters = new List<float>();
		for (int i = 0; i < 4; i++)
		{
			S.RestartTheGame();
			Engine.Step(Game.Frame);
			counters.Add(Visoscriptas.counter);
		}
		// Starting from the constructor's 1, the first restart reaches 2, shows an ad and leaves
		// 0; the next restart leaves 1, and the pair repeats, so two ads show in four restarts.
		Assert.Equal(new[] { 0f, 1f, 0f, 1f }, counters);
		Assert.Equal(2, Lines("log: There will be shown video ad"));
	}

	[Fact]
	public void MessageBoardShowsWhenUpdOnAndItsExitOnlyWhenUpdOpt()
	{
		PlayerPrefs.SetInt("UpdOn", 1);
		Game.Start();
		// Without UpdOpt the exit button stays hidden, so exit is accepted but leaves the board
		// open.
		Assert.False(S.IsejimoMyg.activeSelf);
		Run("exit");
		Assert.True(S.MessageBoard.activeSelf);
		Run("update");
		Assert.Equal(1, Lines("open URL: https://example.org/update"));
		PlayerPrefs.SetInt("UpdOpt", 1);
		Game.Start();
		Assert.True(S.IsejimoMyg.activeSelf);
		Run("exit");
		Assert.False(S.MessageBoard.activeSelf);
	}

	[Fact]
	public void RemoteSettingsAreSavedAndProjectKeysOverrideTheGeneralOnes()
	{
		Application.productName = "My Game!?&. - Demo";
		Run("remote AdOn false");
		Run("remote UpdOn true");
		Run("remote UpdSource https://example.org/general");
		// The X.MyGame. keys for this product name override the general ones: UpdOn ends false
		// although the general UpdOn is true.
		Run("remote X.MyGame.UpdOn false");
		Run("remote X.MyGame.UpdOpt true");
		Assert.Equal((false, false, true, "https://example.org/general"), (Visoscriptas.AdOn, Visoscriptas.UpdOn, Visoscriptas.UpdOpt, Visoscriptas.UpdSource));
		Assert.Equal((0, 0, 1, "https://example.org/general"), (PlayerPrefs.GetInt("AdOn"), PlayerPrefs.GetInt("UpdOn"), PlayerPrefs.GetInt("UpdOpt"), PlayerPrefs.GetString("UpdSource", "")));
	}

	[Fact]
	public void PcBuildAdsRunTheActionOnceWhenTheAdIsOver()
	{
		int runs = 0;
		AdsManager.Instance.Initialize(AdsProvider.UnityAds);
		// Reads the private provider field, which holds a PCBuild here although UnityAds was asked
		// for.
		Assert.IsType<PCBuild>(typeof(AdsManager).GetField("AdsProvider", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(AdsManager.Instance));
		Assert.True(AdsManager.Instance.IsVideoAdReady() && AdsManager.Instance.IsRewardedVideoAdReady());
		AdsManager.Instance.ShowVideoAd(() => runs++);
		AdsManager.Instance.ShowVideoAd();
		Assert.Equal(1, runs);
	}

	[Fact]
	public void UnityAdsRunTheActionOnlyWhenAReadyAdFinishes()
	{
		int runs = 0;
		var ads = new UnityAds { FinalizeAd = () => runs++ };
		(Advertisement.Ready, Advertisement.Result, Advertisement.Shown) = (false, ShowResult.Finished, 0);
		// As the counts below show, an action given while no ad is ready, or one dropped by a
		// skipped or failed ad, is not kept for a later finished ad.
		ads.ShowVideoAd();
		Advertisement.Ready = true;
		ads.ShowVideoAd();
		Assert.Equal((1, 0), (Advertisement.Shown, runs));
		ads.FinalizeAd = () => runs++;
		foreach (var result in new[] { ShowResult.Skipped, ShowResult.Failed })
		{
			Advertisement.Result = result;
			ads.ShowVideoAd();
		}
		Advertisement.Result = ShowResult.Finished;
		ads.ShowVideoAd();
		Assert.Equal((4, 0), (Advertisement.Shown, runs));
		ads.FinalizeAd = () => runs++;
		ads.ShowVideoAd();
		Assert.Equal((5, 1), (Advertisement.Shown, runs));
		// With no result the ad stays open: the next call shows nothing, and the action runs only
		// when the result handler is called by hand.
		Advertisement.Result = null;
		ads.FinalizeAd = () => runs++;
		ads.ShowVideoAd();
		ads.ShowVideoAd();
		Assert.Equal(6, Advertisement.Shown);
		Assert.False(ads.IsVideoAdReady());
		typeof(UnityAds).GetMethod("HandleShowResult", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(ads, new object[] { ShowResult.Finished });
		Assert.Equal(2, runs);
		Advertisement.Result = ShowResult.Finished;
	}

	[Fact]
	public void AdsControllerWaitsForThreeMinutesAndTwoGamesThenStartsAgain()
	{
		var ads = AdsController.Instance;
		var clock = typeof(AdsController).GetField("FirstDateTime", BindingFlags.NonPublic | BindingFlags.Instance);
		void MinutesAgo(int minutes) => clock.SetValue(ads, DateTime.Now.AddMinutes(-minutes));
		int runs = 0;
		AdsManager.Instance.Initialize(AdsProvider.UnityAds);
		ads.Initialize();
		MinutesAgo(4);
		Assert.False(ads.IsItTimeToShowAd());
		ads.Initialize();
		ads.IncreaseGamesCount();
		MinutesAgo(2);
		ads.ShowVideoAdIfTimeToShow(() => runs++);
		Assert.Equal(0, runs);
		MinutesAgo(4);
		Assert.True(ads.IsItTimeToShowAd());
		ads.ShowVideoAdIfTimeToShow(() => runs++);
		Assert.Equal(1, runs);
		MinutesAgo(4);
		// After an ad, four minutes without a new game is not enough; after the next ad, a new
		// game without the minutes is not enough either.
		Assert.False(ads.IsItTimeToShowAd());
		ads.IncreaseGamesCount();
		ads.ShowVideoAdIfTimeToShow(() => runs++);
		ads.IncreaseGamesCount();
		Assert.False(ads.IsItTimeToShowAd());
		Assert.Equal(2, runs);
	}
}
