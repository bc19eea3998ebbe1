// The start: does Unity's part for the game's scripts. It builds the scenes as they would be held,
// reads lines as the player's clicks and keys, and runs the frames.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class Game
{
	/// <summary>
	/// Root of the level built last, so the next level load can destroy it while the UI root stays;
	/// null until a level is built.
	/// </summary>
	static GameObject level;

	static void Main ()
	{
		Start ();
		Console.WriteLine (State ());
		string line;
		// Stops once Application.Quit sets Engine.quit, or when input ends and ReadLine gives
		// null; each line's resulting state is printed.
		while (!Engine.quit && (line = Console.ReadLine ()) != null)
			Console.WriteLine (Do (line));
	}

	// Loads StartScene and runs its first frame.
	public static void Start ()
	{
		// Must be set before the first frame, because LoadLevel only records a pending load and
		// RunFrame calls sceneBuilder to build it.
		Engine.sceneBuilder = Build;
		Application.LoadLevel (0);
		// This frame builds StartScene through Build(0), then runs Awake and Start of the new
		// behaviours, one Update and any due coroutines.
		Engine.RunFrame ();
	}

	// Runs a line and at least one frame, then gives the state.
	public static string Do (string line)
	{
		// Words split on single spaces; the first is the command, and a doubled space would leave
		// an empty second word.
		string[] words = line.Split (' ');
		int frames = 1;
		// Escape holds the key for just the next frame, since RunFrame clears it at the end. Wait
		// turns seconds into frames at targetFrameRate: "wait 0.5" at 60 gives 30 frames, and
		// "wait 0.001" rounds to 0 and is lifted to 1. Score writes the static directly, so the
		// label can catch up during the frame.
		if (words [0] == "Escape")
			Engine.PressKey (KeyCode.Escape);
		else if (words [0] == "wait")
			frames = Math.Max (1, (int)Math.Round (double.Parse (words [1], CultureInfo.InvariantCulture) * Application.targetFrameRate));
		else if (words [0] == "score")
			BikeController.score = int.Parse (words [1]);
		else {
			// As the button wired to the method; a second word names the button being clicked.
			string[] call = words [0].Split ('.');
			// The named object must exist in Engine.objects or First throws; with no second word,
			// current keeps whatever an earlier line set.
			if (words.Length > 1)
				UIButton.current = Engine.objects.First (obj => obj.name == words [1]).GetComponent<UIButton> ();
			// Only "UIManager" picks the menu script; any other prefix calls SoundManger, so
			// "SoundManger.CoinSound" calls SoundManger.instance.CoinSound().
			MonoBehaviour script = call [0] == "UIManager" ? UIManager.instance : SoundManger.instance;
			// GetMethod without flags finds only public instance methods, and the method is called
			// with no arguments.
			script.GetType ().GetMethod (call [1]).Invoke (script, null);
		}
		for (int i = 0; i < frames && !Engine.quit; i++)
			Engine.RunFrame ();
		return State ();
	}

	// Scene, active panels and menus (alpha when below 1), labels, stars shown, unlocked levels, sounds playing, timeScale, SOUND.
	public static string State ()
	{
		UIManager ui = UIManager.instance;
		// The order here is the order of names in the state line, which the checks compare as
		// exact text.
		Component[] shown = { ui.mainPanel, ui.homePanel, ui.home.transform, ui.bike1.transform, ui.bike2.transform, ui.setting.transform,
			ui.QuitPanel, ui.levelPanel, ui.leftArrow, ui.rightArrow, ui.loadingpanel, ui.inGamePlayPanel, ui.pausePanel, ui.gameOverPanel,
			ui.levelCompletePanel, ui.NextlevelButton.transform, ui.fadepanel, ui.bikeSelectionPanel, ui.bikeLeftArrow, ui.bikeRightArrow, ui.instructionPanel };
		// activeInHierarchy drops anything under an inactive parent; an active panel below full
		// alpha shows it, so levelCompletePanel at alpha 0 reads "levelCompletePanel(0)".
		IEnumerable<string> panels = shown.Where (c => c.gameObject.activeInHierarchy)
			.Select (c => c is UIPanel && (c as UIPanel).alpha < 1 ? c.name + "(" + Number ((c as UIPanel).alpha) + ")" : c.name);
		// Sources are listed in Engine.objects order, that is, the order their objects were
		// created.
		IEnumerable<string> sounds = Engine.objects.Select (obj => obj.GetComponent<AudioSource> ()).Where (s => s != null && s.isPlaying).Select (s => s.name);
		// A star counts only when its first child is active and already scaled above 0 in x. A
		// level reads as unlocked when its child 1, the lock, is inactive, and
		// "Level12".Substring(5) gives "12". With nothing playing, sounds reads "-".
		return string.Format ("{0} | {1} | level \"{2}\" score \"{3}\" coins \"{4}\" complete \"{5}\" | stars {6} | unlocked {7} | sounds {8} | timeScale {9} | SOUND {10}",
			Application.loadedLevel == 0 ? "StartScene" : "Level" + Application.loadedLevel, string.Join (" ", panels),
			ui.levelDisplay.text, ui.scoreDisplay.text, ui.collectedCoins.text, LevelComplete.instance.score.text,
			LevelComplete.instance.stars.Count (s => s.transform.GetChild (0).gameObject.activeSelf && s.transform.GetChild (0).localScale.x > 0),
			string.Join (",", ui.Levels.Where (l => !l.transform.GetChild (1).gameObject.activeSelf).Select (l => l.name.Substring (5))),
			string.Join (" ", sounds.DefaultIfEmpty ("-")), Number (Time.timeScale), PlayerPrefs.GetString ("SOUND"));
	}

	static string Number (float value)
	{
		// Up to six decimals without trailing zeros: 1 gives "1", 0.5 gives "0.5" and 0.000001
		// gives "0.000001".
		return value.ToString ("0.######", CultureInfo.InvariantCulture);
	}

	// StartScene afresh, or a level beside the UI root, which stays.
	public static void Build (int index)
	{
		// ToArray snapshots the list, since Destroy removes from it. Index 0 clears every object;
		// any other index destroys only the previous level, which is null before the first level
		// and skipped.
		foreach (GameObject obj in index == 0 ? Engine.objects.ToArray () : new[] { level })
			if (obj != null)
				UnityEngine.Object.Destroy (obj);
		if (index > 0) {
			level = new GameObject ("Level" + index);
			GameManager manager = Add<GameManager> ("GameManager", level.transform);
			// The bike is placed at this point here, and GameManager.GenrateNewBike puts it back
			// there after a crash.
			manager.spawnPoint = Add ("spawnPoint", level.transform).transform;
			manager.spawnPoint.localPosition = new Vector3 (-40, 2, 0);
			BikeController bike = Add<BikeController> ("bike", level.transform);
			bike.transform.localPosition = manager.spawnPoint.localPosition;
			bike.characterRagdoll = Add ("characterRagdoll", level.transform);
			// Returning here skips the UI build, so the menus and their labels carry over from
			// level to level.
			return;
		}
		GameObject root = new GameObject ("UI Root");
		UIManager ui = root.AddComponent<UIManager> ();
		SoundManger sound = root.AddComponent<SoundManger> ();
		// Each public AudioSource field of SoundManger gets its own child named after the field,
		// which is the name State prints, such as engineSound.
		foreach (FieldInfo field in typeof (SoundManger).GetFields ().Where (f => f.FieldType == typeof (AudioSource)))
			field.SetValue (sound, Add<AudioSource> (field.Name, root.transform));

		// The menus: home slides off and the level list on; the home buttons slide in at the start.
		ui.mainPanel = Add<UIPanel> ("mainPanel", root.transform);
		// The home panel stays put until its tween is played, and then it slides to x -1500.
		ui.homePanel = Slide ("homePanel", ui.mainPanel.transform, new Vector3 (0, 0, 0), new Vector3 (-1500, 0, 0), false).gameObject.AddComponent<UIPanel> ();
		ui.home = Add ("home", ui.homePanel.transform);
		// Enabled tweens start at the scene's first frame, so these three buttons rise from y -800
		// to -100 over the default one second.
		ui.play = Slide ("play", ui.home.transform, new Vector3 (0, -800, 0), new Vector3 (0, -100, 0), true);
		ui.settings = Slide ("settings", ui.home.transform, new Vector3 (-300, -800, 0), new Vector3 (-300, -100, 0), true);
		ui.upgrades = Slide ("upgrades", ui.home.transform, new Vector3 (300, -800, 0), new Vector3 (300, -100, 0), true);
		ui.bike1 = Add ("bike1", ui.homePanel.transform);
		ui.bike2 = Add ("bike2", ui.homePanel.transform);
		ui.btnNotificationAds = Add ("btnNotificationAds", ui.homePanel.transform);
		ui.btnNotificationNot = Add ("btnNotificationNot", ui.homePanel.transform);
		ui.setting = Add ("setting", ui.homePanel.transform, false);
		// These names are what a second word must match, as in "UIManager.OnSoundOnOff OFF".
		Add<UIButton> ("ON", ui.setting.transform);
		Add<UIButton> ("OFF", ui.setting.transform);
		ui.QuitPanel = Add<UIPanel> ("QuitPanel", ui.mainPanel.transform, false);

		// The level list: three pages of twelve buttons, each with its label and its lock.
		ui.levelPanel = Slide ("levelPanel", ui.mainPanel.transform, new Vector3 (1500, 0, 0), new Vector3 (0, 0, 0), false).gameObject.AddComponent<UIPanel> ();
		// Starts hidden, off to the right at x 1500, until Play slides it to 0.
		ui.levelPanel.gameObject.SetActive (false);
		ui.levelScrollView = Add<UIScrollView> ("levelScrollView", ui.levelPanel.transform);
		// Each frame SpringPanel moves the scroll view a share of the way to its target, which
		// starts at zero.
		ui.levelScrollView.gameObject.AddComponent<SpringPanel> ();
		ui.Levels = new GameObject[36];
		for (int i = 0; i < ui.Levels.Length; i++) {
			GameObject button = Add<UIButton> ("Level" + (i + 1), ui.levelScrollView.transform).gameObject;
			// Twelve per page, 1000 apart, in rows of four: for i = 13 (Level14), x = 1000 + 150 =
			// 1150 and y = 0, and for i = 23, x = 1450 and y = -300.
			button.transform.localPosition = new Vector3 (1000 * (i / 12) + 150 * (i % 4), -150 * (i % 12 / 4), 0);
			Add<UILabel> ("label", button.transform).text = "" + (i + 1);
			// The lock must be added after the label, because State reads child 1 as the lock.
			button.AddComponent<LevelEditor> ().levelLock = Add ("lock", button.transform);
			ui.Levels [i] = button;
		}
		ui.leftArrow = Add ("leftArrow", ui.levelPanel.transform).transform;
		ui.rightArrow = Add ("rightArrow", ui.levelPanel.transform).transform;
		// 400 for Level1, 450 for Level2 and so on, 50 more each level.
		ui.minScore = Enumerable.Range (0, ui.Levels.Length).Select (i => 400 + 50 * i).ToArray ();
		// 10 coins for Level1 and 11 for Level2, which the coin label shows as "0/10" and "0/11".
		ui.coinsPerLevel = Enumerable.Range (0, ui.Levels.Length).Select (i => 10 + i).ToArray ();

		ui.loadingpanel = Add<UIPanel> ("loadingpanel", ui.mainPanel.transform, false);
		ui.levelDisplay = Add<UILabel> ("levelDisplay", ui.loadingpanel.transform);
		ui.loadingSlider = Add<UISlider> ("loadingSlider", ui.loadingpanel.transform);

		// The panels of a ride, beside the menus.
		ui.inGamePlayPanel = Add<UIPanel> ("inGamePlayPanel", root.transform, false);
		ui.scoreDisplay = Add<UILabel> ("scoreDisplay", ui.inGamePlayPanel.transform);
		ui.collectedCoins = Add<UILabel> ("collectedCoins", ui.inGamePlayPanel.transform);
		ui.pausePanel = Add<UIPanel> ("pausePanel", root.transform, false);
		ui.gameOverPanel = Add<UIPanel> ("gameOverPanel", root.transform, false);
		ui.fadepanel = Add<UIPanel> ("fadepanel", root.transform, false);
		ui.fadepanel.alpha = 0;
		// Active but transparent, so it is listed in the state as "levelCompletePanel(0)" until it
		// fades in.
		ui.levelCompletePanel = Add<UIPanel> ("levelCompletePanel", root.transform);
		ui.levelCompletePanel.alpha = 0;
		LevelComplete complete = ui.levelCompletePanel.gameObject.AddComponent<LevelComplete> ();
		complete.score = Add<UILabel> ("score", ui.levelCompletePanel.transform);
		// The loop fills however many stars LevelComplete allocates.
		for (int i = 0; i < complete.stars.Length; i++) {
			complete.stars [i] = Add ("star" + (i + 1), ui.levelCompletePanel.transform);
			// Each shine starts hidden and at zero scale, so a star counts only after it is shown
			// and has grown for at least one frame.
			TweenScale grow = Add<TweenScale> ("shine", complete.stars [i].transform, false);
			grow.from = grow.transform.localScale = Vector3.zero;
			grow.to = new Vector3 (1, 1, 1);
		}
		ui.NextlevelButton = Add ("NextlevelButton", ui.levelCompletePanel.transform);

		ui.bikeSelectionPanel = Add<UIPanel> ("bikeSelectionPanel", root.transform, false);
		Transform bikes = Add ("Bikes", ui.bikeSelectionPanel.transform).transform;
		ui.Bikes = new List<Transform> ();
		for (int i = 0; i < 3; i++) {
			ui.Bikes.Add (Add ("bike" + i, bikes).transform);
			// The bikes sit at x 0, -1000 and -2000, one page apart.
			ui.Bikes [i].localPosition = new Vector3 (-1000 * i, 0, 0);
		}
		ui.bikeLeftArrow = Add ("bikeLeftArrow", ui.bikeSelectionPanel.transform).transform;
		ui.bikeRightArrow = Add ("bikeRightArrow", ui.bikeSelectionPanel.transform).transform;
		ui.instructionPanel = Add<UIPanel> ("instructionPanel", root.transform, false);
		Add ("instructions", ui.instructionPanel.transform);
		// Help is child 1 of the panel and starts hidden.
		Add ("help", ui.instructionPanel.transform, false);
	}

	static GameObject Add (string name, Transform parent, bool active = true)
	{
		// The constructor registers the object in Engine.objects, which is what State and Build
		// walk.
		GameObject obj = new GameObject (name);
		obj.transform.SetParent (parent);
		obj.SetActive (active);
		return obj;
	}

	static T Add<T> (string name, Transform parent, bool active = true) where T : Component, new()
	{
		// Adding a MonoBehaviour queues it, so its Awake and Start run at the next frame rather
		// than here.
		return Add (name, parent, active).AddComponent<T> ();
	}

	// A menu that a tween slides between two places; one that plays on start slides in then.
	static Transform Slide (string name, Transform parent, Vector3 from, Vector3 to, bool playsOnStart)
	{
		// The object starts at from; a disabled tween waits there until Play, and an enabled one
		// slides to to from the first frame.
		TweenPosition tween = Add<TweenPosition> (name, parent);
		tween.from = tween.transform.localPosition = from;
		tween.to = to;
		tween.enabled = playsOnStart;
		return tween.transform;
	}
}
