/*
 * Runs the menus and in-game HUD of a bike game. It switches NGUI panels on and off, loads level
 * scenes by name, pauses through Time.timeScale, and counts the final score up into one to three
 * stars. Static fields (instance, currentLevel, currentLevelName, isGameStart) keep the chosen
 * level and play state across scene loads and let other scripts reach this object. A run goes from
 * OnLevelSelect or OnNextLevel into the LoadLevel coroutine. It then ends in OnGameComplete with
 * ScoreCounting, or in OnGameOver followed by OnRepos or OnReplay. Update sends Escape presses to
 * the same handlers the buttons call.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIManager : MonoBehaviour
{
    /// <summary>
    /// Gates gameplay. It is cleared in Awake and while a bike is repositioned, and set true once a
    /// level has loaded or a regenerated bike has had 0.7 seconds to settle.
    /// </summary>
    public static bool isGameStart;
    public UIScrollView levelScrollView;

    public UIPanel homePanel;
    public UIPanel levelPanel;
    public UIPanel mainPanel;
    public UIPanel loadingpanel;
    public UIPanel inGamePlayPanel;
    public UIPanel pausePanel;
    public UIPanel levelCompletePanel;
    public UIPanel gameOverPanel;
    public UIPanel fadepanel;
    public UIPanel bikeSelectionPanel;
    public UIPanel instructionPanel;
    public UIPanel QuitPanel;

    public GameObject setting;
    public GameObject home;
    public GameObject bike1;
    public GameObject bike2;
	public GameObject btnNotificationNot;
	public GameObject btnNotificationAds;

    public UISprite checkmarkON;
    public UISprite checkmarkOFF;

    public GameObject[] Levels;
    public int[] minScore;
    public int[] coinsPerLevel;
    public List<Transform> Bikes;

    public UILabel flipLabel;
    public UILabel levelDisplay;
    public UILabel collectedCoins;
    public UILabel scoreDisplay;

    public Transform coinImage;
    public GameObject levelScreen1;
    public GameObject levelScreen2;
    public GameObject levelScreen3;
    public UISlider loadingSlider;
    public Transform leftArrow;
    public Transform rightArrow;
    public Transform bikeLeftArrow;
    public Transform bikeRightArrow;

    public Transform play;
    public Transform settings;
    public Transform upgrades;
    public GameObject NextlevelButton;

    private TweenPosition homePanelPosition;
    private TweenPosition levelPanelPosition;
    private TweenPosition playPosition;
    private TweenPosition settingsPosition;
    private TweenPosition upgradesPosition;

    /// <summary>
    /// Highest level the player may reach. Awake reads it from PlayerPrefs, and after each
    /// completed level it is replaced by the value DataManager.OnLevelComplete returns.
    /// </summary>
    private int reachedLevelNumber;
    public static string currentLevelName;
    /// <summary>
    /// Numbered from 1 and used as currentLevel - 1 to index minScore and coinsPerLevel, so level 1
    /// reads element 0.
    /// </summary>
    public static int currentLevel = 0;
    DataStore ds;
    string data;
	 bool escapeCanContinue = false;

    /// <summary>
    /// Lock for the bike carousel. It stays false while moveBike coroutines slide the bikes, so
    /// arrow presses during a slide do nothing.
    /// </summary>
    public static bool isLeftOrRight = false;
    /// <summary>
    /// Index of the bike in view. Update hides the left arrow at 0 and the right arrow at
    /// Bikes.Count - 1.
    /// </summary>
    public int bikeCounter = 0;
    public bool isRepositionedBike = false;
    public Vector3 newBikePos;
    public UISlider Temp;

    static int launchcaunt = 0;
	int count = 0;

    bool LevelCompleteCheck = false;

    int cbcount = -1;
    int adscount = -1;

    public static UIManager instance = null;

    void OnApplicationPause(bool pauseStatus)
    {
    }



    void Awake()
    {
        Application.targetFrameRate = 60;
        instance = this;

        // A saved completion unlocks the level after the stored "lvl", so lvl 4 gives 5; without
        // that key the player starts at level 1.
        if (PlayerPrefs.HasKey("LevelCompleted"))
        {
            reachedLevelNumber = (PlayerPrefs.GetInt("lvl")) + 1;
            Debug.Log("My Current Level Reachedeeeeeee==" + reachedLevelNumber);
        }
        else { reachedLevelNumber = 1; }

        DataManager.OnStart(reachedLevelNumber);
        isGameStart = false;
    }

    // Use this for initialization
    void Start()
    {
        // Tween components are cached once because OnPlay and OnBack replay them on every menu
        // transition.
        homePanelPosition = homePanel.GetComponent<TweenPosition>();
        levelPanelPosition = levelPanel.GetComponent<TweenPosition>();
        playPosition = play.GetComponent<TweenPosition>();
        settingsPosition = settings.GetComponent<TweenPosition>();
        upgradesPosition = upgrades.GetComponent<TweenPosition>();
        leftArrow.gameObject.SetActive(false);
        // Sound defaults to ON only when no setting exists yet; OnSoundOnOff overwrites it later.
        if (!PlayerPrefs.HasKey("SOUND"))
        {
            PlayerPrefs.SetString("SOUND", "ON");
        }
        // Unlocks the bike arrows before any slide has run, since only a finished moveBike sets
        // this otherwise.
        isLeftOrRight = true;
     }

    // Update is called once per frame
    void Update()
    {
        // This block is to check for back button
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Block to check if some menu is opened, on clicking back button, take us to the levelp panel
            if (inGamePlayPanel.gameObject.activeSelf == true)
            {
                OnPause();
				// escapeCanContinue only turns true after this wait, so the same Escape press that pauses
				// cannot also reach the continue check below. With timeScale at 0.000001, the
				// 0.000001-second wait takes about one real second.
				StartCoroutine("LetEscapeContinue");
            }
            // Level select counts as showing when its alpha is 1. OnLevelSelect drops it to 0
            // during loading, so Escape does not go back while a level loads.
            if (levelPanel.alpha == 1)
            {
                OnBack();
            }
            if (pausePanel.gameObject.activeSelf == true && escapeCanContinue == true) 
			{
				OnContinue ();
				escapeCanContinue = false;
			}

            if (setting.gameObject.activeSelf == true)
            {
                OnSettingBack();
            }

            // Build index 0 is the first scene, so Escape there quits the app.
            if (Application.loadedLevel < 1)
            {
                Application.Quit();
            }
			// The two notification buttons swap depending on whether a Unity ad is ready, but the
			// check runs only on an Escape press.
			if(AdsScript.AdsScriptIns._ADUnityReady())
			{
				btnNotificationAds.SetActive(true);
				btnNotificationNot.SetActive(false);
			}
			else
			{
				{
					btnNotificationAds.SetActive(false);
					btnNotificationNot.SetActive(true);
				}
			}
        }
        // Keeping the score in UI updated
        scoreDisplay.text = BikeController.score.ToString();
        // Managing the visibility of left right arrow in level menu based on the level screen currently visible
        if (SpringPanel.instance.target.x > -1f)
        {
            // Level pages are 1000 units apart, since the arrow handlers step target.x by 1000. An
            // x above -1 is the first page and an x below -1900 the last, so three pages sit at 0,
            // -1000 and -2000.
            leftArrow.gameObject.SetActive(false);
            rightArrow.gameObject.SetActive(true);
        }
        else if (SpringPanel.instance.target.x < -1900)
        {
            leftArrow.gameObject.SetActive(true);
            rightArrow.gameObject.SetActive(false);
        }
        else
        {
            leftArrow.gameObject.SetActive(true);
            rightArrow.gameObject.SetActive(true);
        }

        // The bike arrows hide at the two ends of the Bikes list so bikeCounter stays inside it.
        if (bikeCounter == Bikes.Count - 1)
        {
            bikeRightArrow.gameObject.SetActive(false);
        }
        else
        {
            bikeRightArrow.gameObject.SetActive(true);
        }

        if (bikeCounter == 0)
        {
            bikeLeftArrow.gameObject.SetActive(false);
        }
        else
        {
            bikeLeftArrow.gameObject.SetActive(true);
        }
    }

    public void OnupGrade()
    {
        homePanel.gameObject.SetActive(false);
        bikeSelectionPanel.gameObject.SetActive(true);
    }

	IEnumerator LetEscapeContinue()
	{
		yield return new WaitForSeconds (0.000001f);
		escapeCanContinue = true;
	}

    public void OnLevelSelect()
    {
        // A level button is acted on only while its second child is inactive; otherwise the press
        // is ignored.
        if (!UIButton.current.transform.GetChild(1).gameObject.activeSelf)
        {
            // Look for the name of the selected button, which will be =level number
            currentLevelName = UIButton.current.name;
            // Button names are read as five characters followed by the number, so "Level12" gives
            // currentLevel 12. A name with no number there makes int.Parse throw.
            currentLevel = int.Parse(currentLevelName.Substring(5));

            // Activate the wait/loading panel
            loadingpanel.gameObject.SetActive(true);
            // Start the coroutine which will load the selected level in async mode
            StartCoroutine("LoadLevel");
            // Keep both the home page and level select alpha=0 till the level is successfully loads
            levelPanel.alpha = 0;
            homePanel.alpha = 0;
        }
    }

    IEnumerator LoadLevel()
    {
        // Setup Level Display in the wait panel
        levelDisplay.text = "Level " + currentLevel;

        // Async Level loading and loading loop         
        Application.LoadLevelAsync(currentLevelName);
        // The bar is faked. Each frame adds deltaTime times a random 0 to 0.5, about 0.25 per
        // second, so the wait lasts roughly four seconds. The loop ends only when the value equals
        // 1, and it never reads the load operation's progress.
        while (loadingSlider.value != 1)
        {
            loadingSlider.value += Time.deltaTime * Random.Range(0f, 0.5f);
            yield return 0;
        }

        // When the level is loaded, introduce a delay of 0.5s and then deactivate the following panels => level select menu, home page and the wait panel
        // and set the alpha values back to 0
        yield return new WaitForSeconds(0.5f);
        // These panels are hidden only after the bar is full and half a second has passed.
        levelPanel.gameObject.SetActive(false);
        homePanel.gameObject.SetActive(false);
        loadingpanel.gameObject.SetActive(false);
        mainPanel.gameObject.SetActive(false);
        BikeController.coinsCollected = 0;
        BikeController.score = 0;
        // Now seet the alpha values to 1 for both the home and the level select menu
        // Activating the in-game panel
        // Setting the game start value to be true
        // Starting the engine sound
        levelPanel.alpha = 1f;
        homePanel.alpha = 1f;
        inGamePlayPanel.gameObject.SetActive(true);
		isGameStart = true;
        SoundManger.instance.EngineSound();
        BikeController.score = 0;
        BikeController.coinsCollected = 0;
		
		// The label starts as 0 out of this level's coin total, read with the 0-based index.
		collectedCoins.text = "" + 0 + "/" + coinsPerLevel[currentLevel - 1];
        // The instructions show on the first level start only, because the key written here is
        // never removed in this class.
        if (!PlayerPrefs.HasKey("isForFirstTime"))
        {
            instructionPanel.gameObject.SetActive(true);
            PlayerPrefs.SetInt("isForFirstTime", 1);
        }
    }

    // Settings menu managment
    public void OnHelp() // From MainMenu
    {
        homePanel.gameObject.SetActive(false);
        instructionPanel.gameObject.SetActive(true);
        // Child 1 of the instruction panel is turned on only for the main-menu help view, and
        // OnHelpback turns it off again.
        instructionPanel.transform.GetChild(1).gameObject.SetActive(true);
    }

    public void OnHelpback()// Back button in the Instruction associated with MainMenu
    {
        instructionPanel.transform.GetChild(1).gameObject.SetActive(false);
        homePanel.gameObject.SetActive(true);
        instructionPanel.gameObject.SetActive(false);
    }

    public void OnMoreGames()
    {
    }

    public void OnReview()
    {
         Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.BikeStunt");
    }

    // Gameover Panel management
    public void OnNextLevel() // Next Level button in GameOverPanel
    {
        // Time scale goes back to 1 so the load coroutine's per-frame and timed waits run at
        // normal speed.
        Time.timeScale = 1;
		BikeController.score = 0;
        BikeController.coinsCollected = 0;
        ResetStars();
        loadingSlider.value = 0;
        mainPanel.gameObject.SetActive(true);
        // Activating the wait panel
        loadingpanel.gameObject.SetActive(true);
        // Hiding the completion panel
        // Incrementing the current level to move to the next one
        // Changing the level name as per the current value
        // Starting a coroutine to load the next level
        levelCompletePanel.alpha = 0f;
        currentLevel++;
        // The next scene name comes from the current build index, so build indices must match
        // level numbers: build index 3 loads "Level4". currentLevel is incremented separately, and
        // the two must stay in step for coinsPerLevel and minScore to match the scene.
        currentLevelName = "Level" + (Application.loadedLevel+1);
        Debug.Log("OnNext");
        StartCoroutine("LoadLevel");
        PlayerPrefs.SetInt("Level_Played", Application.loadedLevel+1);
    }

    public void OnBack()
    {
        // Reversing the panel tweens slides home back in and level select out. The three menu
        // buttons come back one after another with 0.8, 1.0 and 1.2 second delays.
        homePanelPosition.PlayReverse();
        levelPanelPosition.PlayReverse();
        playPosition.delay = 0.8f;
        settingsPosition.delay = 1f;
        upgradesPosition.delay = 1.2f;
        playPosition.Play();
        settingsPosition.Play();
        upgradesPosition.Play();
        AdsScript.AdsScriptIns._ADInterstitialShow();
    }

    public void OnRepos()
    {
        // This code will reposition the bike on a newly generated straight road
        isGameStart = false;
        // The ragdoll is hidden before a new bike is generated, so the crashed rider does not stay
        // in the scene.
        BikeController.instance.characterRagdoll.SetActive(false);
        // Removing panel associated with the Game Over panel
        gameOverPanel.gameObject.SetActive(false);
        // Activating panel associated with the Level in progress
        inGamePlayPanel.gameObject.SetActive(true);
        // Regenerating the bike on a newly generated bike and starting engine sound
        GameManager.instance.GenrateNewBike();
        SoundManger.instance.EngineSound();
        // Waiting sometime to regenrate the bike so that it is properly created
        StartCoroutine(WaitToRegenerateBike());
    }

    /// <summary>
    /// Counts scaled time frame by frame. After 0.7 seconds isGameStart turns back on, so input
    /// stays off until the new bike has settled.
    /// </summary>
    IEnumerator WaitToRegenerateBike()
    {
        float delayCounter = 0;
        while (delayCounter < 0.7f)
        {
            delayCounter += Time.deltaTime;
            yield return 0;
        }
        isGameStart = true;
    }

    public void OnReset()
    {
        Application.LoadLevel(0);
    }

    public void OnSettingBack()
    {
        home.gameObject.SetActive(true);
        setting.gameObject.SetActive(false);
    }

    public void OnSetting()
    {
        home.gameObject.SetActive(false);
        setting.gameObject.SetActive(true);
    }

    public void OnExitClick()
    {
        home.gameObject.SetActive(false);
        QuitPanel.gameObject.SetActive(true);
        // The bike models are hidden while the quit dialog shows, and OnClickNo restores them.
        bike1.SetActive(false);
        bike2.SetActive(false);
        AdsScript.AdsScriptIns._ADInterstitialShow();
    }

    public void OnClickYes()
    {
        Application.Quit();
    }

    public void OnClickNo()
    {
        bike1.SetActive(true);
        bike2.SetActive(true);
        home.gameObject.SetActive(true);
        QuitPanel.gameObject.SetActive(false);
    }

    public void OnPlay()
    {
        levelPanel.gameObject.SetActive(true);
        // Reversing the button tweens sends them off together with equal 0.8 second delays, while
        // the home and level panels slide forward.
        playPosition.PlayReverse();
        settingsPosition.PlayReverse();
        upgradesPosition.PlayReverse();
        playPosition.delay = 0.8f;
        settingsPosition.delay = 0.8f;
        upgradesPosition.delay = 0.8f;
        homePanelPosition.Play();
        levelPanelPosition.Play();
        AdsScript.AdsScriptIns._ADUnityShow();
    }
    IEnumerator ScreenChange()
    {
        // Cross-fades home into level select at 0.5 alpha per second, so from an alpha of 1 it
        // takes about two seconds.
        while (homePanel.alpha > 0)
        {
            homePanel.alpha -= Time.deltaTime * .5f;
            levelPanel.alpha += Time.deltaTime * .5f;
            yield return 0;
        }
    }

    public void OnLeftArrow()
    {
        rightArrow.gameObject.SetActive(true);
        levelScrollView.GetComponent<SpringPanel>().enabled = true;
        // Each press moves the spring target one 1000-unit page. Enabling the SpringPanel makes
        // the scroll view animate toward the new target.
        SpringPanel.instance.target.x += 1000;
        if (SpringPanel.instance.target.x > -1f)
        {
            leftArrow.gameObject.SetActive(false);
        }
    }

    public void OnRightArrow()
    {

        leftArrow.gameObject.SetActive(true);
        levelScrollView.GetComponent<SpringPanel>().enabled = true;
        SpringPanel.instance.target.x -= 1000;
        if (SpringPanel.instance.target.x < -1900f)
        {
            rightArrow.gameObject.SetActive(false);
        }
    }

    public void OnPause()
    {
        Time.timeScale = 0.000001f;
        // Cleared here so Escape can only resume once the LetEscapeContinue coroutine turns it
        // back on.
        escapeCanContinue = false;
        pausePanel.gameObject.SetActive(true);
        inGamePlayPanel.gameObject.SetActive(false);
        AdsScript.AdsScriptIns._ADInterstitialShow();
    }

    public void OnContinue()
    {
        Time.timeScale = 1;
        pausePanel.gameObject.SetActive(false);
        inGamePlayPanel.gameObject.SetActive(true);
    }

    public void OnReplay()
    {
        BikeController.score = 0;
        BikeController.coinsCollected = 0;
        // Stars are reset before the level reloads so the next ScoreCounting can animate them from
        // zero.
        ResetStars();
        gameOverPanel.gameObject.SetActive(false);
        pausePanel.gameObject.SetActive(false);
        loadingSlider.value = 0;

        Time.timeScale = 1;

        fadepanel.gameObject.SetActive(true);
        StartCoroutine(FadeInOut());
    }

    IEnumerator FadeInOut()
    {
        // The fade rises by Time.deltaTime per frame, about one second to full. Only then is the
        // current level reloaded by name.
        while (fadepanel.alpha != 1)
        {
            fadepanel.alpha += Time.deltaTime;
            yield return 0;
        }

        AsyncOperation async = Application.LoadLevelAsync(currentLevelName);
        // Yielding the AsyncOperation resumes once the scene has loaded, and then the fade runs in
        // reverse.
        yield return async;
        while (fadepanel.alpha != 0)
        {
            fadepanel.alpha -= Time.deltaTime;
            yield return 0;
        }
        yield return new WaitForSeconds(.5f);
        levelPanel.gameObject.SetActive(false);
        homePanel.gameObject.SetActive(false);
        loadingpanel.gameObject.SetActive(false);
        mainPanel.gameObject.SetActive(false);

        levelPanel.alpha = 1;
        homePanel.alpha = 1;
        inGamePlayPanel.gameObject.SetActive(true);
        isGameStart = true;
        SoundManger.instance.EngineSound();
    }

    public void OnMenu()
    {
        Time.timeScale = 1;
        ResetStars();
        AdsScript.AdsScriptIns._ADUnityShow();
        Application.LoadLevel("StartScene");
    }

    public void OnGameComplete()
    {
		count++;
        isGameStart = false;
        inGamePlayPanel.gameObject.SetActive(false);
        // Level 36 hides the next-level button, so completing it offers no further level.
        if (currentLevel == 36) 
		{NextlevelButton.SetActive(false);}
        levelCompletePanel.alpha = 1f;
        StartCoroutine("ScoreCounting");
        AdsScript.AdsScriptIns._ADUnityShow();
    }

    private void ResetStars()
    {
        // Stars are reset only while the completion panel object is active. Child 0 of each star
        // is scaled to zero so its TweenScale can grow it again.
        if (levelCompletePanel.gameObject.activeSelf == true)
        {
            for (int i = 0; i < 3; i++)
            {
                LevelComplete.instance.stars[i].transform.GetChild(0).localScale = Vector3.zero;
            }
            levelCompletePanel.alpha = 0;
        }
    }
    IEnumerator ScoreCounting()
    {
        int stars = 0;
        int counter = 0;

        while (counter != BikeController.score)
        {
            // Counts up by 20 per frame and clamps at the score, so counter always ends exactly on
            // BikeController.score. A score of 0 skips the loop and awards no stars.
            counter += 20;
            if (counter > BikeController.score) { counter = BikeController.score; }
            // Thresholds are strictly above minScore, minScore + 500 and minScore + 1000. With
            // minScore 1000 and score 1700, star one appears at 1020 and star two at 1520. The
            // third needs more than 2000 and never comes, so stars ends at 2.
            if (counter > minScore[currentLevel - 1] && stars < 1)
            {
                LevelComplete.instance.stars[0].transform.GetChild(0).gameObject.SetActive(true);
                LevelComplete.instance.stars[0].transform.GetChild(0).GetComponent<TweenScale>().Play();
                SoundManger.instance.StarSound();
                stars = 1;
            }
            if (counter > minScore[currentLevel - 1] + 500 && stars < 2)
            {
                LevelComplete.instance.stars[1].transform.GetChild(0).gameObject.SetActive(true);
                LevelComplete.instance.stars[1].transform.GetChild(0).GetComponent<TweenScale>().Play();
                SoundManger.instance.StarSound();
                stars = 2;
            }
            if (counter > minScore[currentLevel - 1] + 1000 && stars < 3)
            {
                LevelComplete.instance.stars[2].transform.GetChild(0).gameObject.SetActive(true);
                LevelComplete.instance.stars[2].transform.GetChild(0).GetComponent<TweenScale>().Play();
                SoundManger.instance.StarSound();
                stars = 3;
            }

            LevelComplete.instance.score.text = counter.ToString();

            yield return 0;
        }
        // Progress is saved only after the count-up finishes, using the star total. DataManager's
        // return value becomes the new reachable level.
        reachedLevelNumber = DataManager.OnLevelComplete(reachedLevelNumber,currentLevelName, stars);
    }

    public void OnGameOver()
    {

        inGamePlayPanel.gameObject.SetActive(false);
        gameOverPanel.gameObject.SetActive(true);
        AdsScript.AdsScriptIns._ADInterstitialShow();
    }

    public void OnSoundOnOff()
    {

        // Picks the setting from the pressed button's name. Any name other than "ON" or "OFF"
        // leaves the saved value as it was.
        if (UIButton.current.name.Equals("ON"))
        {
            PlayerPrefs.SetString("SOUND", "ON");
        }
        if (UIButton.current.name.Equals("OFF"))
        {
            PlayerPrefs.SetString("SOUND", "OFF");
        }
    }
    // Upgrade panel management
    public void OnLeftArrowBike()
    {
        // Presses while a slide is running do nothing. The counter moves one step and the lock
        // closes until moveBike finishes.
        if (isLeftOrRight)
        {
            bikeCounter--;
            isLeftOrRight = false;
            foreach (Transform Bike in Bikes)
            {
                // Every bike moves by the same 1000 units, so their spacing stays the same and the
                // row moves as one.
                StartCoroutine(moveBike(Bike, Bike.localPosition - new Vector3(1000, 0, 0)));
            }
        }
    }

    public void OnRightArrowBike()
    {
        if (isLeftOrRight)
        {
            bikeCounter++;
            isLeftOrRight = false;
            foreach (Transform Bike in Bikes)
            {
                StartCoroutine(moveBike(Bike, Bike.localPosition + new Vector3(1000, 0, 0)));
            }
        }
    }

    public void OnSelectBike()
    {
        homePanel.gameObject.SetActive(true);
        mainPanel.gameObject.SetActive(true);
        bikeSelectionPanel.gameObject.SetActive(false);
    }

    public void AdsReady()
    {
        // Shows an ad only when one is ready; otherwise the call does nothing.
        if (AdsScript.AdsScriptIns._ADUnityReady())
        {
            AdsScript.AdsScriptIns._ADUnityShow();
		}
    }

    IEnumerator moveBike(Transform bike, Vector3 newPos)
    {
        float totalTime = 0;
        while (totalTime < 1f)
        {
            totalTime += Time.deltaTime;
            // Each frame lerps from the bike's current position with a growing factor, so the
            // motion eases out. Once totalTime reaches 1, Lerp clamps the factor and the bike
            // lands exactly on newPos.
            bike.localPosition = Vector3.Lerp(bike.localPosition, newPos, totalTime);
            yield return 0;
        }
        // Each bike's coroutine reopens the lock when it ends. They all run the same one-second
        // loop, so they finish at about the same time.
        isLeftOrRight = true;
    }

}
