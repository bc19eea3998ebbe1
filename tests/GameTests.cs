// What the game does, played through the example's scene as a player would.
using System;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.Loader;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test plays lines through Game.Do and checks the state line or the UI fields it reads.
/// </summary>
public class GameTests
{
	/// <summary>
	/// Read anew each time, because a menu or reset rebuild replaces the UIManager.
	/// </summary>
	static UIManager ui { get { return UIManager.instance; } }

	// The scripts keep static state, as in Unity: each test loads the game anew, as a new process would.
	class NewProcess : AssemblyLoadContext
	{
		protected override Assembly Load (AssemblyName name)
		{
			// Only the game and host assemblies are loaded again from the test folder; any other
			// returns null and resolves from the default context, so the test framework's types
			// stay shared.
			return name.Name == "BikeStunt" || name.Name == "Example" ? LoadFromAssemblyPath (Path.Combine (AppContext.BaseDirectory, name.Name + ".dll")) : null;
		}
	}

	// In the runner's own load: runs the calling test in a new one, and is true.
	static bool RunsInNewProcess ([CallerMemberName] string test = null)
	{
		// In a fresh context this is false and the test body runs; the check also keeps the nested
		// run from starting another.
		if (AssemblyLoadContext.GetLoadContext (typeof (GameTests).Assembly) != AssemblyLoadContext.Default)
			return false;
		// Loading the test assembly again in a new context pulls the game through Load above, with
		// all statics reset.
		Type tests = new NewProcess ().LoadFromAssemblyPath (typeof (GameTests).Assembly.Location).GetType ("GameTests");
		try {
			// The same test runs on a new instance, where RunsInNewProcess is false.
			tests.GetMethod (test).Invoke (Activator.CreateInstance (tests), null);
		} catch (TargetInvocationException e) {
			// Rethrows the assertion's own exception with its stack, not the reflection wrapper.
			ExceptionDispatchInfo.Capture (e.InnerException).Throw ();
		}
		return true;
	}

	// A launch on a new install; a levelPlayed above 0 is progress saved as the game saves it.
	static void Install (int levelPlayed = 0)
	{
		// Deleting a missing file raises no error, and the fresh context's PlayerPrefs has no
		// cached values yet, so Start reads from disk.
		File.Delete ("PlayerPrefs.txt");
		if (levelPlayed > 0) {
			// Each Set writes the file at once, before Start reads it.
			PlayerPrefs.SetInt ("LevelCompleted", 1);
			PlayerPrefs.SetInt ("Level_Played", levelPlayed);
		}
		Game.Start ();
	}

	// Runs the lines; gives what the game printed meanwhile.
	static string Do (params string[] lines)
	{
		TextWriter console = Console.Out;
		StringWriter printed = new StringWriter ();
		// Captures Debug.Log output such as sound starts and ad messages; the state that Game.Do
		// returns is dropped.
		Console.SetOut (printed);
		foreach (string line in lines)
			Game.Do (line);
		Console.SetOut (console);
		return printed.ToString ();
	}

	static void Ride (int level)
	{
		// Six seconds, 360 frames, lets the loading finish and the level appear.
		Do ("UIManager.OnPlay", "UIManager.OnLevelSelect Level" + level, "wait 6");
	}

	static bool Shown (Component part)
	{
		return part.gameObject.activeInHierarchy;
	}

	[Fact]
	public void FirstLaunchUnlocksOnlyLevel1WithSoundOn ()
	{
		if (RunsInNewProcess ())
			return;
		Install ();
		// A first launch unlocks only Level1, plays nothing and stores SOUND as ON.
		Assert.EndsWith ("| unlocked 1 | sounds - | timeScale 1 | SOUND ON", Game.State ());
	}

	[Fact]
	public void RelaunchUnlocksUpToLevelPlayedAndWrapsAt36 ()
	{
		if (RunsInNewProcess ())
			return;
		Install (3);
		Assert.Contains ("| unlocked 1,2,3 |", Game.State ());
		PlayerPrefs.SetInt ("Level_Played", 36);
		// A menu rebuild reads the saved Level_Played as a relaunch does; after 36 the next
		// rebuild wraps back to 1.
		Do ("UIManager.OnMenu");
		Assert.Contains ("| unlocked 1,2,3,4,5,6,7,8,9,10,11,12,13,14,15,16,17,18,19,20,21,22,23,24,25,26,27,28,29,30,31,32,33,34,35,36 |", Game.State ());
		Do ("UIManager.OnMenu");
		Assert.Contains ("| unlocked 1 |", Game.State ());
		Assert.Equal (1, PlayerPrefs.GetInt ("Level_Played"));
	}

	[Fact]
	public void PlaySlidesTheLevelListInAndBackSlidesItOut ()
	{
		if (RunsInNewProcess ())
			return;
		Install ();
		// Two seconds outlasts the one-second tweens, so the end positions are exact: a factor
		// clamped to 1 lands exactly on the tween's target.
		Assert.Contains ("no video ad shown", Do ("UIManager.OnPlay", "wait 2"));
		Assert.True (Shown (ui.levelPanel));
		Assert.Equal (0, ui.levelPanel.transform.localPosition.x);
		Assert.Equal (-1500, ui.homePanel.transform.localPosition.x);
		Assert.Equal (-800, ui.play.localPosition.y);
		Assert.Contains ("no interstitial shown", Do ("UIManager.OnBack", "wait 3"));
		Assert.Equal (1500, ui.levelPanel.transform.localPosition.x);
		Assert.Equal (0, ui.homePanel.transform.localPosition.x);
		Assert.Equal (-100, ui.upgrades.localPosition.y);
	}

	[Fact]
	public void LevelArrowsPageBy1000AndHideAtTheEnds ()
	{
		if (RunsInNewProcess ())
			return;
		Install ();
		Do ("UIManager.OnPlay", "UIManager.OnRightArrow", "wait 1");
		Assert.Equal (-1000, SpringPanel.instance.target.x);
		Assert.True (Shown (ui.leftArrow) && Shown (ui.rightArrow));
		Do ("UIManager.OnRightArrow", "wait 1");
		// The spring closes a sixth of the gap each frame, so after 60 frames about 0.02 of a 1000
		// gap remains, which rounds to -2000.
		Assert.Equal (-2000, ui.levelScrollView.transform.localPosition.x, 0);
		Assert.True (Shown (ui.leftArrow) && !Shown (ui.rightArrow));
		Do ("UIManager.OnLeftArrow", "UIManager.OnLeftArrow", "wait 1");
		Assert.Equal (0, SpringPanel.instance.target.x);
		Assert.True (!Shown (ui.leftArrow) && Shown (ui.rightArrow));
	}

	[Fact]
	public void LevelSelectLoadsAnUnlockedLevelAndRefusesALockedOne ()
	{
		if (RunsInNewProcess ())
			return;
		Install ();
		// Level2 is locked on a new install, so nothing loads and loadedLevel stays 0.
		Do ("UIManager.OnPlay", "UIManager.OnLevelSelect Level2", "wait 1");
		Assert.False (Shown (ui.loadingpanel));
		Assert.Equal (0, Application.loadedLevel);
		Do ("UIManager.OnLevelSelect Level1", "wait 1");
		Assert.True (Shown (ui.loadingpanel));
		Assert.Equal ("Level 1", ui.levelDisplay.text);
		Assert.Equal (1, Application.loadedLevel);
		// Five more seconds finish the load, and the level shows with the engine sound on.
		Do ("wait 5");
		Assert.Contains ("Level1 | inGamePlayPanel levelCompletePanel(0) NextlevelButton instructionPanel | level \"Level 1\" score \"0\" coins \"0/10\"", Game.State ());
		Assert.Contains ("| sounds engineSound |", Game.State ());
		Do ("UIManager.OnMenu", "UIManager.OnPlay");
		Ride (1);
		Assert.False (Shown (ui.instructionPanel));
	}

	[Fact]
	public void ScoreLabelFollowsTheRide ()
	{
		if (RunsInNewProcess ())
			return;
		Install ();
		Ride (1);
		Do ("score 1050");
		Assert.Equal ("1050", ui.scoreDisplay.text);
	}

	[Fact]
	public void PauseAndContinueByButtonAndByEscape ()
	{
		if (RunsInNewProcess ())
			return;
		Install ();
		Ride (1);
		Do ("UIManager.OnPause");
		Assert.True (Shown (ui.pausePanel) && !Shown (ui.inGamePlayPanel));
		// Pausing sets timeScale to 0.000001, so scaled time barely moves while the pause panel
		// shows.
		Assert.Equal (0.000001f, Time.timeScale);
		Do ("UIManager.OnContinue");
		Assert.True (!Shown (ui.pausePanel) && Shown (ui.inGamePlayPanel));
		Assert.Equal (1, Time.timeScale);
		// The Escape that pauses does not continue, nor does one straight after; one a second later does.
		Do ("Escape", "Escape");
		Assert.True (Shown (ui.pausePanel));
		Do ("wait 1", "Escape");
		Assert.True (!Shown (ui.pausePanel) && Shown (ui.inGamePlayPanel));
		Assert.Equal (1, Time.timeScale);
		// After an Escape pause that the button ended, the next Escape pauses and stays paused.
		Do ("Escape", "wait 1", "UIManager.OnContinue", "Escape");
		Assert.True (Shown (ui.pausePanel));
	}

	[Fact]
	public void ReplayFadesAndReloadsTheLevel ()
	{
		if (RunsInNewProcess ())
			return;
		Install ();
		Ride (1);
		GameManager before = GameManager.instance;
		// Half a second is 30 frames, midway through the fade, before the level reloads.
		Do ("score 300", "UIManager.OnPause", "UIManager.OnReplay", "wait 0.5");
		Assert.InRange (ui.fadepanel.alpha, 0.4f, 0.6f);
		Assert.Same (before, GameManager.instance);
		Assert.Equal (0, BikeController.score);
		// After the reload a new GameManager exists, while the UI root from StartScene remains.
		Do ("wait 2.5");
		Assert.NotSame (before, GameManager.instance);
		Assert.Equal (0, ui.fadepanel.alpha);
		Assert.True (Shown (ui.inGamePlayPanel) && !Shown (ui.pausePanel) && UIManager.isGameStart);
		Assert.True (SoundManger.instance.engineSound.isPlaying);
	}

	[Fact]
	public void MenuAndResetRebuildTheStartScene ()
	{
		if (RunsInNewProcess ())
			return;
		Install ();
		Ride (1);
		UIManager before = ui;
		// The menu rebuilds StartScene with a new UIManager and puts timeScale back to 1.
		Do ("UIManager.OnPause", "UIManager.OnMenu");
		Assert.NotSame (before, ui);
		Assert.StartsWith ("StartScene | mainPanel homePanel home bike1 bike2 levelCompletePanel(0) NextlevelButton | level \"\"", Game.State ());
		Assert.Equal (1, Time.timeScale);
		Ride (1);
		before = ui;
		Do ("UIManager.OnReset");
		Assert.NotSame (before, ui);
		Assert.Equal (0, Application.loadedLevel);
	}

	[Fact]
	public void GameOverThenRepositionPutsTheBikeBack ()
	{
		if (RunsInNewProcess ())
			return;
		Install ();
		Ride (1);
		// The crash, as the bike's physics would leave it.
		BikeController.instance.transform.localPosition = new Vector3 (500, -30, 0);
		BikeController.instance.gameObject.SetActive (false);
		Do ("UIManager.OnGameOver", "SoundManger.GameOverSound");
		Assert.True (Shown (ui.gameOverPanel) && !Shown (ui.inGamePlayPanel));
		Assert.False (SoundManger.instance.engineSound.isPlaying);
		Do ("UIManager.OnRepos");
		Assert.True (!Shown (ui.gameOverPanel) && Shown (ui.inGamePlayPanel) && Shown (BikeController.instance));
		Assert.False (BikeController.instance.characterRagdoll.activeSelf);
		Assert.Equal (GameManager.instance.spawnPoint.localPosition.x, BikeController.instance.transform.localPosition.x);
		Assert.True (SoundManger.instance.engineSound.isPlaying);
		// After a reposition the ride restarts only after a short delay, and 0.75 seconds covers
		// it.
		Assert.False (UIManager.isGameStart);
		Do ("wait 0.75");
		Assert.True (UIManager.isGameStart);
	}

	[Fact]
	public void LevelCompleteCountsTheScoreAndSavesProgress ()
	{
		if (RunsInNewProcess ())
			return;
		Install ();
		Ride (1);
		// Each star earned plays its sound once.
		Assert.Equal (2, Regex.Matches (Do ("score 1050", "UIManager.OnGameComplete", "wait 2"), "starsSound").Count);
		Assert.Contains ("| levelCompletePanel NextlevelButton instructionPanel | level \"Level 1\" score \"1050\" coins \"0/10\" complete \"1050\" | stars 2 |", Game.State ());
		Assert.True (SoundManger.instance.starsSound.isPlaying && !SoundManger.instance.engineSound.isPlaying);
		Assert.Equal (1, PlayerPrefs.GetInt ("LevelCompleted"));
	}

	[Fact]
	public void StarsNeedMoreThanMinScore ()
	{
		if (RunsInNewProcess ())
			return;
		Install ();
		Ride (1);
		foreach (int score in new[] { 0, 400, 401 }) {
			// Three seconds covers the fade and reload before each score; only 401 exceeds
			// Level1's minimum of 400.
			Do ("UIManager.OnReplay", "wait 3", "score " + score, "UIManager.OnGameComplete", "wait 1");
			Assert.Contains ("| stars " + (score == 401 ? 1 : 0) + " |", Game.State ());
		}
	}

	[Fact]
	public void NextLevelLoadsItAndSavesLevelPlayed ()
	{
		if (RunsInNewProcess ())
			return;
		Install ();
		Ride (1);
		Do ("score 1050", "UIManager.OnGameComplete", "wait 2", "UIManager.OnNextLevel");
		Assert.True (Shown (ui.loadingpanel));
		Assert.Equal (0, ui.levelCompletePanel.alpha);
		Assert.Equal (2, PlayerPrefs.GetInt ("Level_Played"));
		Do ("wait 6");
		// The complete label still reads "1050" because the UI root survives level loads.
		Assert.Contains ("Level2 | inGamePlayPanel levelCompletePanel(0) NextlevelButton instructionPanel | level \"Level 2\" score \"0\" coins \"0/11\" complete \"1050\" | stars 0 |", Game.State ());
		// The next launch shows the progress.
		Do ("UIManager.OnMenu");
		Assert.Contains ("| unlocked 1,2 |", Game.State ());
	}

	[Fact]
	public void NextHidesOnlyOnLevel36 ()
	{
		if (RunsInNewProcess ())
			return;
		// With all levels unlocked, Level35 can be chosen straight away.
		Install (36);
		Ride (35);
		Do ("UIManager.OnGameComplete");
		Assert.True (ui.NextlevelButton.activeSelf);
		Do ("UIManager.OnNextLevel", "wait 6", "UIManager.OnGameComplete");
		Assert.Equal (36, Application.loadedLevel);
		Assert.False (ui.NextlevelButton.activeSelf);
	}

	[Fact]
	public void SettingsOpenAndCloseAndTheSwitchGatesEverySound ()
	{
		if (RunsInNewProcess ())
			return;
		Install ();
		// A button named other than ON or OFF stores nothing.
		Do ("UIManager.OnSetting", "UIManager.OnSoundOnOff Level1");
		Assert.True (ui.setting.activeSelf && !ui.home.activeSelf);
		Assert.Equal ("ON", PlayerPrefs.GetString ("SOUND"));
		Do ("UIManager.OnSoundOnOff OFF", "UIManager.OnSoundOnOff Level1");
		Assert.Equal ("OFF", PlayerPrefs.GetString ("SOUND"));
		// With SOUND stored as OFF, none of these methods starts a source.
		Do ("SoundManger.EngineSound", "SoundManger.CoinSound", "SoundManger.StarSound", "SoundManger.GameOverSound", "SoundManger.PlayCheckPointSound", "SoundManger.PlayTireLandSound");
		Assert.Contains ("| sounds - |", Game.State ());
		Do ("UIManager.OnSoundOnOff ON", "UIManager.OnSettingBack");
		Assert.Equal ("ON", PlayerPrefs.GetString ("SOUND"));
		Assert.True (!ui.setting.activeSelf && ui.home.activeSelf);
		// Escape in the settings goes back home rather than quitting.
		Do ("UIManager.OnSetting", "Escape");
		Assert.True (!ui.setting.activeSelf && ui.home.activeSelf);
	}

	[Fact]
	public void SoundsPlayTheirSourcesAndCrashAndStarStopTheEngine ()
	{
		if (RunsInNewProcess ())
			return;
		Install ();
		Do ("SoundManger.EngineSound", "SoundManger.CoinSound", "SoundManger.PlayCheckPointSound", "SoundManger.PlayTireLandSound");
		// The order follows the creation order of the source objects.
		Assert.Contains ("| sounds engineSound coinSound checkPointSound tireLandSound |", Game.State ());
		Do ("SoundManger.GameOverSound");
		Assert.Contains ("| sounds crackSound crowdSound hitSound coinSound checkPointSound tireLandSound |", Game.State ());
		Do ("SoundManger.EngineSound", "SoundManger.StarSound");
		Assert.False (SoundManger.instance.engineSound.isPlaying);
		Assert.True (SoundManger.instance.starsSound.isPlaying);
	}

	[Fact]
	public void HelpOpensAndClosesTheInstructions ()
	{
		if (RunsInNewProcess ())
			return;
		Install ();
		Do ("UIManager.OnHelp");
		Assert.True (Shown (ui.instructionPanel) && ui.instructionPanel.transform.GetChild (1).gameObject.activeSelf && !Shown (ui.homePanel));
		Do ("UIManager.OnHelpback");
		Assert.True (!Shown (ui.instructionPanel) && Shown (ui.homePanel));
	}

	[Fact]
	public void ExitDialogReturnsOnNoAndQuitsOnYesOrEscape ()
	{
		if (RunsInNewProcess ())
			return;
		Install ();
		Do ("UIManager.OnExitClick");
		Assert.True (Shown (ui.QuitPanel) && !ui.home.activeSelf && !ui.bike1.activeSelf && !ui.bike2.activeSelf);
		Do ("UIManager.OnClickNo");
		Assert.True (!Shown (ui.QuitPanel) && ui.home.activeSelf && ui.bike1.activeSelf && ui.bike2.activeSelf);
		Assert.False (Engine.quit);
		Do ("UIManager.OnExitClick", "UIManager.OnClickYes");
		Assert.True (Engine.quit);
		Engine.quit = false;
		Do ("Escape");
		Assert.True (Engine.quit);
	}

	[Fact]
	public void ReviewOpensTheStorePage ()
	{
		if (RunsInNewProcess ())
			return;
		Install ();
		Assert.Contains ("OpenURL https://play.google.com/store/apps/details?id=com.example.BikeStunt", Do ("UIManager.OnReview"));
	}

	[Fact]
	public void BikeSelectionSlidesOneBikeAtATime ()
	{
		if (RunsInNewProcess ())
			return;
		Install ();
		Do ("UIManager.OnupGrade");
		Assert.True (Shown (ui.bikeSelectionPanel) && !Shown (ui.homePanel));
		Assert.True (!Shown (ui.bikeLeftArrow) && Shown (ui.bikeRightArrow));
		// A second press while the bikes slide is not taken.
		Do ("UIManager.OnRightArrowBike", "UIManager.OnRightArrowBike", "wait 1.1");
		Assert.Equal (1, ui.bikeCounter);
		// Each bike has moved one page, 1000, to the right.
		Assert.Equal (new[] { 1000f, 0f, -1000f }, ui.Bikes.ConvertAll (bike => bike.localPosition.x));
		Do ("UIManager.OnRightArrowBike", "wait 1.1");
		Assert.True (Shown (ui.bikeLeftArrow) && !Shown (ui.bikeRightArrow));
		Do ("UIManager.OnSelectBike");
		Assert.True (!Shown (ui.bikeSelectionPanel) && Shown (ui.homePanel) && Shown (ui.mainPanel));
	}

	[Fact]
	public void AdsReadyShowsNothingWhileNoAdIsReady ()
	{
		if (RunsInNewProcess ())
			return;
		Install ();
		// _ADUnityReady returns false, so no "Ads:" line is expected.
		Assert.DoesNotContain ("Ads:", Do ("UIManager.AdsReady"));
	}
}
