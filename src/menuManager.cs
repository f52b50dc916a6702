/*
 * Runs a Unity puzzle game's main menu and the moves into and out of levels. Progress is kept in
 * PlayerPrefs: levelSaveNumber is the highest level reached. Awake seeds it, Start reads it to
 * place the menu page, and regenerateUI uses it to lock or unlock the level buttons. Each lvN
 * handler sets levelNumber and calls openLevel, which hides the scene swap behind a faded cover
 * image, instantiates the generator's level template and asks it to build the zero-based level.
 * backButton and restartButton tear that instance down behind the same cover, while other handlers
 * log GameAnalytics events and store the music and sound toggles.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using GameAnalyticsSDK;

/// <summary>
/// Holds Inspector references to the menu and level scenes, plus the page index, swipe values and
/// tutorial counter that the handlers below share.
/// </summary>
public class menuManager : MonoBehaviour
{
    /// <summary>
    /// Level buttons in level order: buttons[n - 1] belongs to level n, and its first child is the
    /// icon image that regenerateUI switches between a level picture and the lock.
    /// </summary>
    public List<GameObject> buttons;
    /// <summary>
    /// Icon sprites parallel to buttons, shown on every completed level's button.
    /// </summary>
    public List<Sprite> buttonImages;
    public List<GameObject> levelSets;
    /// <summary>
    /// One marker per page of twenty levels; the hoop is moved onto lvSetCircles[setCount].
    /// </summary>
    public List<GameObject> lvSetCircles;
    /// <summary>
    /// Shows the highest level reached; regenerateUI moves it onto the current level's button, and
    /// hides it once gameFinish is set.
    /// </summary>
    public Text lastLevelText;
    public GameObject hoop;

    public Sprite boxSprite;
    public Sprite locked;
    /// <summary>
    /// Tint given to the button of the level the player is currently on.
    /// </summary>
    public Color charColor;

    public GameObject level;
    public GameObject menu;
    /// <summary>
    /// One-based number of the level being played; the generator receives levelNumber - 1, while
    /// analytics names use the one-based value.
    /// </summary>
    public int levelNumber;
    /// <summary>
    /// The instance of the generator's template that is live under level; backButton and
    /// restartButton destroy it.
    /// </summary>
    public GameObject currentLevel;
    public bool levelOpen;
    /// <summary>
    /// Full-screen cover, faded to opaque before each menu/level swap and back to transparent after
    /// it, so the swap itself is never seen.
    /// </summary>
    public Image transImage;
    public Image transImage2;
    public Text levelNumText;
    moveScript moveScr;
    /// <summary>
    /// Constructed with the values 120 and 100; its ShowIntersitial is called at the start of
    /// levelCompletedEvent.
    /// </summary>
    private Ads AdManager = new Ads(120,100);
    public levelGeneratorFromTexture lvGenScr;

    public GameObject finishPartical1;
    public GameObject finishParticle2;
    public GameObject touchImage;
    /// <summary>
    /// Menu page index, kept between 0 and 3 by Update; the scrollbar value for a page is setCount
    /// * 0.33333.
    /// </summary>
    int setCount;

    /// <summary>
    /// Scrollbar values at press and at release, and their difference; only the sign of diffValue
    /// is used.
    /// </summary>
    float firstValue;
    float lastValue;
    float diffValue;
    float diffX;

    /// <summary>
    /// Colour of the current level's button, read in Start.
    /// </summary>
    public Color lastMozaikColor;

    public Button levelBackButton;
    public Button levelRestartButton;

    public Scrollbar menuScrollbar;
    public AudioSource musicManager;
    public AudioSource soundManager;

    public GameObject musicButton;
    public GameObject soundButton;
    public Sprite musicOnSpr;
    public Sprite musicOffSpr;
    public Sprite soundOnSpr;
    public Sprite soundOffSpr;

    public GameObject infoPanel;
    public Image panelBack;
    /// <summary>
    /// Becomes true only when the info panel's slide-in finishes, and false as soon as the exit
    /// slide begins.
    /// </summary>
    public bool isInfoOpened;

    public GameObject firstAnimPanel;
    public GameObject fapChar;
    public GameObject fapStone1;
    public GameObject fapStone2;
    public GameObject fapFinish;
    public GameObject fapName;

    public GameObject tutorialHand1;
    public GameObject tutorialHand2;
    public GameObject tutorialHand3;

    /// <summary>
    /// Reset to 0 whenever level 1 is opened or restarted.
    /// </summary>
    public int tutorialCounter;

    /// <summary>
    /// Runs before Start, so the levelSaveNumber default written here is already in place when
    /// Start indexes buttons with it.
    /// </summary>
    void Awake()
    {
        
        IronSource.Agent.init ("YOUR_IRONSOURCE_APP_KEY");
        // Queues the intro tween chain. Its callbacks run later, so the transImage deactivation
        // below does not cancel the cover fade the chain turns on at its end.
        firstPanelFunction();

        Application.targetFrameRate = 300;
        level.SetActive(false);
        menu.SetActive(true);
        transImage.gameObject.SetActive(false);
        transImage2.gameObject.SetActive(false);
        levelNumText.gameObject.SetActive(false);
        // Both helpers are looked up once by scene object name; if either object is missing, Find
        // returns null and GetComponent throws.
        moveScr = GameObject.Find("gameManager").GetComponent<moveScript>();
        lvGenScr = GameObject.Find("levelGen").GetComponent<levelGeneratorFromTexture>();

        // GetInt returns 0 for a missing key, so 0 marks a first run: progress starts at level 1
        // and the three block counters are cleared.
        if (PlayerPrefs.GetInt("levelSaveNumber") == 0)
        {
            PlayerPrefs.SetInt("levelSaveNumber", 1);

            PlayerPrefs.SetInt("whiteBlock", 0);
            PlayerPrefs.SetInt("pinkBlock", 0);
            PlayerPrefs.SetInt("redBlock", 0);
        }
    }

    private void Start()
    {
        // With levelSaveNumber 3, this reads buttons[2], the button of the level the player is on.
        lastMozaikColor = buttons[PlayerPrefs.GetInt("levelSaveNumber") - 1].GetComponent<Image>().color;
        lastLevelText.text = PlayerPrefs.GetInt("levelSaveNumber").ToString();
        // Opens the menu on the page that holds the current level.
        setLevelSets();
        regenerateUI();

        // musicSet is 1 for on and 2 for off, as musicOnOffButton writes it. A key never written
        // reads 0, matches neither branch, and leaves the scene's sprite and volume as they are;
        // that sprite then decides what the first toggle does.
        if(PlayerPrefs.GetInt("musicSet") == 1)
        {
            musicButton.GetComponent<Image>().sprite = musicOnSpr;
            // Music on plays at 0.3, as musicOnOffButton sets it.
            musicManager.volume = 0.3f;
        }
        else if (PlayerPrefs.GetInt("musicSet")==2)
        {
            musicButton.GetComponent<Image>().sprite = musicOffSpr;
            musicManager.volume = 0.0f;
        }

        // soundSet uses the same 1/2 coding; with 0 the scene's own settings stand.
        if (PlayerPrefs.GetInt("soundSet") == 1)
        {
            soundButton.GetComponent<Image>().sprite = soundOnSpr;
            // Sound on plays at 1, as soundOnOffButton sets it.
            soundManager.volume = 1f;
        }
        else if (PlayerPrefs.GetInt("soundSet") == 2)
        {
            soundButton.GetComponent<Image>().sprite = soundOffSpr;
            soundManager.volume = 0f;
        }
    }
    /// <summary>
    /// Turns any drag of the menu scrollbar into a single page step. The value at press is compared
    /// with the value at release, the page moves by one in the drag's direction, and the scrollbar
    /// then eases to that page's exact position.
    /// </summary>
    private void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            firstValue = menuScrollbar.value;
        }

        if(Input.GetMouseButtonUp(0))
        {
            lastValue = menuScrollbar.value;
            diffValue = lastValue - firstValue;

            // A positive change moves forward one page, up to page 3; a negative one moves back,
            // down to page 0; no change leaves the page as it is. Example: on page 1, a drag from
            // 0.33 to 0.45 sets setCount to 2 and animates from 0.45 to 0.66666.
            if (diffValue > 0)
            {
                if (setCount < 3)
                {
                    setCount++;
                    StartCoroutine(valueChangeCoroutine(lastValue, setCount * 0.33333f,menuScrollbar));
                }
            }
            else if (diffValue < 0)
            {
                if (setCount >0)
                {
                    setCount -=1;
                    StartCoroutine(valueChangeCoroutine(lastValue, setCount * 0.33333f, menuScrollbar));
                }
            }
            // Runs on every release, so the hoop is re-placed even when the page did not change.
            hoop.transform.position = lvSetCircles[setCount].transform.position;
        }
    }

    /// <summary>
    /// Eases the scrollbar from getValue to setValue over 0.3 seconds, one step per frame.
    /// Mathf.Lerp clamps its fraction to 1, so the last frame, whose timer may pass 0.3, lands
    /// exactly on setValue.
    /// </summary>
    IEnumerator valueChangeCoroutine(float getValue, float setValue, Scrollbar menuScrollbar)
    {
        float timer = 0;
        float animTimer = 0.3f;

        while (timer <animTimer)
        {
            timer += Time.deltaTime;
            menuScrollbar.value = Mathf.Lerp(getValue, setValue, timer / animTimer);
            yield return null;
        }
    }

    /// <summary>
    /// Plays the opening animation as a chain of LeanTween callbacks, each step starting when the
    /// one before it ends.
    /// </summary>
    void firstPanelFunction()
    {
        // All four pieces fade in over 0.5 s after a 0.05 s delay.
        LeanTween.alpha(fapChar.GetComponent<RectTransform>(), 1f, 0.5f).setDelay(0.05f);
        LeanTween.alpha(fapStone1.GetComponent<RectTransform>(), 1f, 0.5f).setDelay(0.05f);
        LeanTween.alpha(fapStone2.GetComponent<RectTransform>(), 1f, 0.5f).setDelay(0.05f);
        LeanTween.alpha(fapFinish.GetComponent<RectTransform>(), 1f, 0.5f).setDelay(0.05f);


        // The character then moves through three positions, 0.5 s each, starting 0.75 s in, so the
        // third move ends about 2.25 s after Awake.
        LeanTween.move(fapChar.GetComponent<RectTransform>(), new Vector3(100, 150, 0), 0.5f).setDelay(0.75f).setEase(LeanTweenType.easeOutSine).setOnComplete(() =>
        {
            LeanTween.move(fapChar.GetComponent<RectTransform>(), new Vector3(100, -130, 0), 0.5f).setEase(LeanTweenType.easeOutSine).setOnComplete(()=>
            {
                LeanTween.move(fapChar.GetComponent<RectTransform>(), new Vector3(-130, -130, 0), 0.5f).setEase(LeanTweenType.easeOutSine).setOnComplete(()=>
                {
                    // Once the last move ends, the pieces fade out; the finish piece vanishes
                    // almost at once, in 0.01 s.
                    LeanTween.alpha(fapChar.GetComponent<RectTransform>(), 0, 0.5f);
                    LeanTween.alpha(fapStone1.GetComponent<RectTransform>(), 0, 0.5f);
                    LeanTween.alpha(fapStone2.GetComponent<RectTransform>(), 0, 0.5f);
                    LeanTween.alpha(fapFinish.GetComponent<RectTransform>(), 0, 0.01f);

                    // The name fades in, then grows to 1.2 scale. Only then does the cover fade
                    // in, the intro panel is hidden behind it at about 3.75 s, and the cover fades
                    // away again.
                    LeanTween.alpha(fapName.GetComponent<RectTransform>(), 1, 0.5f).setOnComplete(()=>
                    {
                        LeanTween.scale(fapName.GetComponent<RectTransform>(), new Vector3(1.2f, 1.2f, 1.2f), 0.2f).setDelay(0.3f).setEase(LeanTweenType.easeOutSine).setOnComplete(()=>
                        {
                            transImage.gameObject.SetActive(true);
                            LeanTween.alpha(transImage.GetComponent<RectTransform>(), 1, 0.5f).setOnComplete(()=>
                            {
                                firstAnimPanel.gameObject.SetActive(false);
                                LeanTween.alpha(transImage.GetComponent<RectTransform>(), 0, 0.5f).setDelay(0.1f).setOnComplete(()=>{
                                    transImage.gameObject.SetActive(false);
                                });
                            });
                        });
                    });
                });
            });
        });
    }

    /// <summary>
    /// Leaves the level for the menu. The analytics event goes out first, while levelNumber still
    /// names the level being left; everything else waits until the cover is fully opaque.
    /// </summary>
    public void backButton()
    {
        levelBackButtonEvent();
        transImage.gameObject.SetActive(true);
        LeanTween.alpha(transImage.GetComponent<RectTransform>(), 1, 0.5f).setOnComplete(()=> 
        {
        // Behind the cover, the level instance is destroyed, the generator is told to close it,
        // and both level buttons are hidden with their alpha set to 0.
        Destroy(currentLevel);
        lvGenScr.closeLevel();
        levelBackButton.gameObject.SetActive(false);
        levelRestartButton.gameObject.SetActive(false);
        LeanTween.alpha(levelBackButton.gameObject.GetComponent<RectTransform>(), 0, 0.01f);
        LeanTween.alpha(levelRestartButton.gameObject.GetComponent<RectTransform>(), 0, 0.01f);
        level.SetActive(false);
        menu.SetActive(true);

            // The tutorial hands are hidden only when leaving level 1.
            if (levelNumber == 1)
            {
                tutorialHand1.gameObject.SetActive(false);
                tutorialHand2.gameObject.SetActive(false);
                tutorialHand3.gameObject.SetActive(false);
            }

        // After a 0.1 s pause the cover fades out, then is deactivated so it no longer sits over
        // the menu.
        LeanTween.alpha(transImage.GetComponent<RectTransform>(), 0, 0.5f).setDelay(0.1f).setOnComplete(()=> 
        {
            transImage.gameObject.SetActive(false);
        });
        });
    }

    /// <summary>
    /// Jumps the scrollbar and hoop, without animation, to the page of twenty levels that holds the
    /// saved level. Integer division decides the page: levelSaveNumber 20 gives 19 / 20 = 0, 21
    /// gives 1, and 45 gives 2, putting the scrollbar at 0, 0.33333 or 0.66666.
    /// </summary>
    public void setLevelSets()
    {
        setCount = (PlayerPrefs.GetInt("levelSaveNumber") - 1) / 20;
        menuScrollbar.value = setCount * 0.33333f;
        hoop.transform.position = lvSetCircles[setCount].transform.position;
    }

    /// <summary>
    /// Restyles every level button from the saved progress; buttons and buttonImages must hold at
    /// least levelSaveNumber entries.
    /// </summary>
    public void regenerateUI()
    {
        // While gameFinish is 0, the buttons fall into three groups. With levelSaveNumber 3,
        // indices 0 and 1 are completed, index 2 is the current level, and index 3 onward are
        // locked.
        if (PlayerPrefs.GetInt("gameFinish") == 0)
        {          
                for (int i = 0; i < PlayerPrefs.GetInt("levelSaveNumber"); i++)
                {
                    // Completed levels are enabled at full alpha, with a 75x75 icon showing that
                    // level's picture.
                    if (i != PlayerPrefs.GetInt("levelSaveNumber") - 1)
                    {
                        buttons[i].transform.GetChild(0).GetComponent<RectTransform>().sizeDelta = new Vector2(75, 75);
                        buttons[i].GetComponent<Button>().enabled = true;
                        buttons[i].GetComponent<Image>().color = new Color(buttons[i].GetComponent<Image>().color.r,
                                                            buttons[i].GetComponent<Image>().color.g,
                                                            buttons[i].GetComponent<Image>().color.b,
                                                            1f);
                        buttons[i].transform.GetChild(0).GetComponent<Image>().color = new Color(255, 255, 255, 1f);
                        buttons[i].transform.GetChild(0).GetComponent<Image>().sprite = buttonImages[i];
                    }
                    else
                    {

                        // The current level is enabled and tinted charColor; its icon is hidden,
                        // and lastLevelText is moved onto this button and centred in its place.
                        buttons[i].GetComponent<Button>().enabled = true;
                        buttons[i].transform.GetChild(0).gameObject.SetActive(false);
                        buttons[i].GetComponent<Image>().color = charColor;
                        lastLevelText.transform.SetParent(buttons[i].transform);
                        lastLevelText.transform.localPosition = new Vector3(0, 0, 0);
                    }
                }

                // Locked levels get the lock sprite at 45x45 and a disabled Button component, so
                // clicks are ignored; the button and its icon both drop to 0.25 alpha.
                for (int i = PlayerPrefs.GetInt("levelSaveNumber"); i < buttons.Count; i++)
                {
                    buttons[i].transform.GetChild(0).gameObject.SetActive(true);
                    buttons[i].transform.GetChild(0).GetComponent<RectTransform>().sizeDelta = new Vector2(45, 45);
                    buttons[i].GetComponent<Button>().enabled = false;
                    buttons[i].transform.GetChild(0).GetComponent<Image>().sprite = locked;
                    buttons[i].GetComponent<Image>().color = new Color(buttons[i].GetComponent<Image>().color.r,
                                                        buttons[i].GetComponent<Image>().color.g,
                                                        buttons[i].GetComponent<Image>().color.b,
                                                        .25f);
                    buttons[i].transform.GetChild(0).GetComponent<Image>().color = new Color(buttons[i].transform.GetChild(0).GetComponent<Image>().color.r,
                                                                            buttons[i].transform.GetChild(0).GetComponent<Image>().color.g,
                                                                            buttons[i].transform.GetChild(0).GetComponent<Image>().color.b,
                                                                            .25f);
                }
        }
        else
        {
            // Once gameFinish is set, no button counts as current. The level counter is hidden and
            // every button up to levelSaveNumber is styled as completed; buttons past that index
            // are not touched.
            lastLevelText.gameObject.SetActive(false);
            for (int i = 0 ; i < PlayerPrefs.GetInt("levelSaveNumber"); i++)
            {
                buttons[i].transform.GetChild(0).GetComponent<RectTransform>().sizeDelta = new Vector2(75, 75);
                buttons[i].GetComponent<Button>().enabled = true;
                buttons[i].GetComponent<Image>().color = new Color(buttons[i].GetComponent<Image>().color.r,
                                                    buttons[i].GetComponent<Image>().color.g,
                                                    buttons[i].GetComponent<Image>().color.b,
                                                    1f);
                buttons[i].transform.GetChild(0).GetComponent<Image>().color = new Color(255, 255, 255, 1f);
                buttons[i].transform.GetChild(0).GetComponent<Image>().sprite = buttonImages[i];
            }
        }
    }

    /// <summary>
    /// Rebuilds the current level behind the cover. The live instance is destroyed, a fresh copy of
    /// the generator's template is parented under level, and the same zero-based level is generated
    /// again.
    /// </summary>
    public void restartButton()
    {
        // The analytics event goes out before the cover fade, as in backButton.
        levelRestartButtonEvent();
        transImage.gameObject.SetActive(true);
        LeanTween.alpha(transImage.GetComponent<RectTransform>(), 1, 0.5f).setOnComplete(()=> 
        {
            Destroy(currentLevel);
            lvGenScr.closeLevel();
            levelBackButton.gameObject.SetActive(false);
            levelRestartButton.gameObject.SetActive(false);
            LeanTween.alpha(levelBackButton.gameObject.GetComponent<RectTransform>(), 0, 0.01f);
            LeanTween.alpha(levelRestartButton.gameObject.GetComponent<RectTransform>(), 0, 0.01f);
            GameObject tmpLevel = Instantiate(lvGenScr.thisLevel);
            tmpLevel.transform.SetParent(level.transform);
            // currentLevel is replaced, so a later back or restart destroys this new copy.
            currentLevel = tmpLevel.gameObject;

            if (levelNumber == 1)
            {
                tutorialHand1.gameObject.SetActive(false);
                tutorialHand2.gameObject.SetActive(false);
                tutorialHand3.gameObject.SetActive(false);
                // The rebuilt level starts its tutorial again from the first hand.
                tutorialCounter = 0;
            }

            lvGenScr.generateMozaik();
            lvGenScr.generateLevel(levelNumber - 1);
            LeanTween.alpha(transImage.GetComponent<RectTransform>(), 0, 0.5f).setDelay(0.1f).setOnComplete(() =>
            {
                transImage.gameObject.SetActive(false);
            });
        });
    }

    /// <summary>
    /// Shared by all lvN handlers, which set levelNumber before calling it. It sends the start
    /// event and plays the enter sound, then, behind the opaque cover, swaps the menu for the
    /// level, instantiates the template and shows the level number.
    /// </summary>
    void openLevel()
    {
        levelStartedEvent();
        // soundManager plays two roles here: it is the AudioSource field that plays the clip, and
        // the type of a component on the same object that supplies the levelEnter clip.
        soundManager.PlayOneShot(soundManager.GetComponent<soundManager>().levelEnter);
        transImage.gameObject.SetActive(true);
        LeanTween.alpha(transImage.GetComponent<RectTransform>(), 1, 0.5f).setOnComplete(() =>
        {
            menu.SetActive(false);
            level.SetActive(true);

            GameObject tmpLevel = Instantiate(lvGenScr.thisLevel);
            tmpLevel.transform.SetParent(level.transform);
            currentLevel = tmpLevel.gameObject;

            levelNumText.gameObject.SetActive(true);
            levelNumText.text = levelNumber.ToString();
            // The number text fades in after 0.5 s and fades out after another 0.5 s; only then
            // does the cover start to lift.
            LeanTween.alphaText(levelNumText.GetComponent<RectTransform>(), 1, 0.5f).setDelay(0.5f).setOnComplete(() =>
            {
                LeanTween.alphaText(levelNumText.GetComponent<RectTransform>(), 0, 0.5f).setDelay(0.5f).setOnComplete(() =>
                {
                    levelNumText.gameObject.SetActive(false);
                    LeanTween.alpha(transImage.GetComponent<RectTransform>(), 0, 0.5f).setDelay(0.5f).setOnComplete(() =>
                    {
                        transImage.gameObject.SetActive(false);
                    });

                    // This tween scales the object to its own current scale, so it changes
                    // nothing. It serves only as a 0.5 s timer, after which the generator builds
                    // the mosaic and the level with index levelNumber - 1, in step with the cover
                    // fade-out.
                    LeanTween.scale(gameObject, gameObject.transform.localScale, 0.01f).setDelay(0.5f).setOnComplete(() =>
                    {
                        lvGenScr.generateMozaik();
                        lvGenScr.generateLevel(levelNumber - 1);
                    });
                });
            });
        });
    }

    #region GameAnalyticsEvents
    /// <summary>
    /// Level names are padded to three digits: 7 gives LEVEL 007 and LevelStart_007, 42 gives LEVEL
    /// 042, and 100 or more is used as is. A levelNumber below 1 falls to the last branch without
    /// padding.
    /// </summary>
    public void levelStartedEvent()
    {
        Debug.Log("Level Started: " + levelNumber);
        if (levelNumber >= 1 && levelNumber <= 9)
        {
            GameAnalytics.NewProgressionEvent(GAProgressionStatus.Start,   "LEVEL 00" + levelNumber.ToString());
            GameAnalytics.NewDesignEvent     ("LevelStart_00" + levelNumber.ToString());
        }
        else if (levelNumber >= 10 && levelNumber <= 99)
        {
            GameAnalytics.NewProgressionEvent(GAProgressionStatus.Start, "LEVEL 0" + levelNumber.ToString());
            GameAnalytics.NewDesignEvent("LevelStart_0" + levelNumber.ToString());
        }
        else
        {
            GameAnalytics.NewProgressionEvent(GAProgressionStatus.Start, "LEVEL " + levelNumber.ToString());
            GameAnalytics.NewDesignEvent("LevelStart_" + levelNumber.ToString());
        }
    }
    /// <summary>
    /// Calls the ad manager before logging the completion event, with the same three-digit padding
    /// as levelStartedEvent.
    /// </summary>
    public void levelCompletedEvent()
    {
        AdManager.ShowIntersitial();
        Debug.Log("Level Completed: " + levelNumber);
        if (levelNumber >= 1 && levelNumber <= 9)
        {
            GameAnalytics.NewProgressionEvent(GAProgressionStatus.Complete, "LEVEL 00" + levelNumber.ToString());
            GameAnalytics.NewDesignEvent     ("LevelComplete_00" + levelNumber.ToString());
        }
        else if (levelNumber >= 10 && levelNumber <= 99)
        {
            GameAnalytics.NewProgressionEvent(GAProgressionStatus.Complete, "LEVEL 0" + levelNumber.ToString());
            GameAnalytics.NewDesignEvent("LevelComplete_0" + levelNumber.ToString());
        }
        else
        {
            GameAnalytics.NewProgressionEvent(GAProgressionStatus.Complete, "LEVEL " + levelNumber.ToString());
            GameAnalytics.NewDesignEvent("LevelComplete_" + levelNumber.ToString());
        }

    }
    /// <summary>
    /// Logs a back click with status Undefined, padded to three digits like the other level events.
    /// </summary>
    public void levelBackButtonEvent()
    {
        Debug.Log("Back_Click: " + levelNumber);
        if (levelNumber >= 1 && levelNumber <= 9)
        {
            GameAnalytics.NewProgressionEvent(GAProgressionStatus.Undefined, "BACK_LEVEL 00" + levelNumber.ToString());
            GameAnalytics.NewDesignEvent     ("Back_Level_00" + levelNumber.ToString());
        }
        else if (levelNumber >= 10 && levelNumber <= 99)
        {
            GameAnalytics.NewProgressionEvent(GAProgressionStatus.Undefined, "BACK_LEVEL 0" + levelNumber.ToString());
            GameAnalytics.NewDesignEvent("Back_Level_0" + levelNumber.ToString());
        }
        else
        {
            GameAnalytics.NewProgressionEvent(GAProgressionStatus.Undefined, "BACK_LEVEL " + levelNumber.ToString());
            GameAnalytics.NewDesignEvent("Back_Level_" + levelNumber.ToString());
        }
    }
    /// <summary>
    /// Counterpart of levelBackButtonEvent for the restart click.
    /// </summary>
    public void levelRestartButtonEvent()
    {
        Debug.Log("Restart_Click: " + levelNumber);
        if (levelNumber >= 1 && levelNumber <= 9)
        {
            GameAnalytics.NewProgressionEvent(GAProgressionStatus.Undefined, "RESTART_LEVEL 00" + levelNumber.ToString());
            GameAnalytics.NewDesignEvent     ("Restart_Level_00" + levelNumber.ToString());
        }
        else if (levelNumber >= 10 && levelNumber <= 99)
        {
            GameAnalytics.NewProgressionEvent(GAProgressionStatus.Undefined, "RESTART_LEVEL 0" + levelNumber.ToString());
            GameAnalytics.NewDesignEvent("Restart_Level_0" + levelNumber.ToString());
        }
        else
        {
            GameAnalytics.NewProgressionEvent(GAProgressionStatus.Undefined, "RESTART_LEVEL " + levelNumber.ToString());
            GameAnalytics.NewDesignEvent("Restart_Level_" + levelNumber.ToString());
        }
    }
    /// <summary>
    /// The current state is read from the button's sprite, not from PlayerPrefs: the on sprite
    /// switches to off, the off sprite switches to on, and any other sprite leaves everything
    /// unchanged. The choice is stored as 2 for off and 1 for on, for Start to restore.
    /// </summary>
    public void musicOnOffButton()
    {
        if (musicButton.GetComponent<Image>().sprite == musicOnSpr)
        {
            musicButton.GetComponent<Image>().sprite = musicOffSpr;
            PlayerPrefs.SetInt("musicSet", 2);
            musicManager.volume = 0.0f;
            GameAnalytics.NewProgressionEvent(GAProgressionStatus.Undefined, "MUSIC_OFF");
            GameAnalytics.NewDesignEvent("Music_Off");
        }
        else if (musicButton.GetComponent<Image>().sprite == musicOffSpr)
        {
            musicButton.GetComponent<Image>().sprite = musicOnSpr;
            PlayerPrefs.SetInt("musicSet", 1);
            // An on volume of 0.3 matches the value Start restores.
            musicManager.volume = 0.3f;
            GameAnalytics.NewProgressionEvent(GAProgressionStatus.Undefined, "MUSIC_ON");
            GameAnalytics.NewDesignEvent("Music_On");
        }
    }
    /// <summary>
    /// Same scheme as musicOnOffButton, with an on volume of 1.
    /// </summary>
    public void soundOnOffButton()
    {
        if (soundButton.GetComponent<Image>().sprite == soundOnSpr)
        {
            soundButton.GetComponent<Image>().sprite = soundOffSpr;
            PlayerPrefs.SetInt("soundSet", 2);
            soundManager.volume = 0.0f;
            GameAnalytics.NewProgressionEvent(GAProgressionStatus.Undefined, "SOUND_OFF");
            GameAnalytics.NewDesignEvent("Sound_Off");
        }
        else if (soundButton.GetComponent<Image>().sprite == soundOffSpr)
        {
            soundButton.GetComponent<Image>().sprite = soundOnSpr;
            PlayerPrefs.SetInt("soundSet", 1);
            soundManager.volume = 1f;
            GameAnalytics.NewProgressionEvent(GAProgressionStatus.Undefined, "SOUND_ON");
            GameAnalytics.NewDesignEvent("Sound_On");
        }
    }
    /// <summary>
    /// Only logs the click; nothing else happens in this handler.
    /// </summary>
    public void gameCenterButton()
    {
        GameAnalytics.NewProgressionEvent(GAProgressionStatus.Undefined, "GAMECENTER_CLICK");
        GameAnalytics.NewDesignEvent("Gamecenter_Click");
    }
    /// <summary>
    /// isInfoOpened turns true only when the 0.5 s slide to the centre ends, so an exit during the
    /// slide is ignored. Another enter tap in that window passes the check again and starts a new
    /// slide and another pair of events.
    /// </summary>
    public void infoButtonEnter()
    {
        if(!isInfoOpened)
        {
            LeanTween.moveLocal(infoPanel.gameObject, new Vector3(0, 0, 0), 0.5f).setEase(LeanTweenType.easeOutExpo).setOnComplete(()=> 
            {
                isInfoOpened = true;
            });
            // The backdrop fades to 0.9 alpha over 0.2 s, starting 0.2 s into the slide.
            LeanTween.alpha(panelBack.GetComponent<RectTransform>(), 0.9f, 0.2f).setDelay(0.2f);
            GameAnalytics.NewProgressionEvent(GAProgressionStatus.Undefined, "INFO_CLICK");
            GameAnalytics.NewDesignEvent("Info_Click");
        }
    }
    public void infoButtonExit()
    {
        if(isInfoOpened)
        {
            // Slides the panel 2000 units down, out of view, and fades the backdrop to
            // transparent. The flag drops at once, so enter works again while this slide is still
            // running.
            LeanTween.moveLocal(infoPanel.gameObject, new Vector3(0, -2000, 0), 0.5f).setEase(LeanTweenType.easeInExpo);
            LeanTween.alpha(panelBack.GetComponent<RectTransform>(), 0, 0.3f);
            isInfoOpened = false;
        }
    }
    /// <summary>
    /// Opens an external page through Application.OpenURL, then logs the click.
    /// </summary>
    public void infoWWWButton()
    {
        Application.OpenURL("http://gamestudio.example");
        GameAnalytics.NewProgressionEvent(GAProgressionStatus.Undefined, "INFO_WWW_CLICK");
        GameAnalytics.NewDesignEvent("Info_www_Click");
    }
    /// <summary>
    /// Same pattern as infoWWWButton, with its own page and event names.
    /// </summary>
    public void infoFbPageButton()
    {
        Application.OpenURL("https://www.facebook.com/examplestudio/");
        GameAnalytics.NewProgressionEvent(GAProgressionStatus.Undefined, "INFO_FB_CLICK");
        GameAnalytics.NewDesignEvent("Info_Fb_Click");
    }
    #endregion

    #region levels
    /// <summary>
    /// Level button handlers: each sets the one-based levelNumber and calls openLevel. Only level 1
    /// also resets tutorialCounter first, so its tutorial starts from the first hand.
    /// </summary>
    public void lv1()
    {
        levelNumber = 1;
        tutorialCounter = 0;
        openLevel();
    }
    /// <summary>
    /// Levels 2 to 80 follow the same two steps, each with its own number.
    /// </summary>
    public void lv2()
    {
        levelNumber = 2;
        openLevel();
    }
    public void lv3()
    {
        levelNumber = 3;
        openLevel();
    }
    public void lv4()
    {
        levelNumber = 4;
        openLevel();
    }
    public void lv5()
    {
        levelNumber = 5;
        openLevel();
    }
    public void lv6()
    {
        levelNumber = 6;
        openLevel();
    }
    public void lv7()
    {
        levelNumber = 7;
        openLevel();
    }
    public void lv8()
    {
        levelNumber = 8;
        openLevel();
    }
    public void lv9()
    {
        levelNumber = 9;
        openLevel();
    }
    public void lv10()
    {
        levelNumber = 10;
        openLevel();
    }
    public void lv11()
    {
        levelNumber = 11;
        openLevel();
    }
    public void lv12()
    {
        levelNumber = 12;
        openLevel();
    }
    public void lv13()
    {
        levelNumber = 13;
        openLevel();
    }
    public void lv14()
    {
        levelNumber = 14;
        openLevel();
    }
    public void lv15()
    {
        levelNumber = 15;
        openLevel();
    }
    public void lv16()
    {
        levelNumber = 16;
        openLevel();
    }
    public void lv17()
    {
        levelNumber = 17;
        openLevel();
    }
    public void lv18()
    {
        levelNumber = 18;
        openLevel();
    }
    public void lv19()
    {
        levelNumber = 19;
        openLevel();
    }
    public void lv20()
    {
        levelNumber = 20;
        openLevel();
    }
    public void lv21()
    {
        levelNumber = 21;
        openLevel();
    }
    public void lv22()
    {
        levelNumber = 22;
        openLevel();
    }
    public void lv23()
    {
        levelNumber = 23;
        openLevel();
    }
    public void lv24()
    {
        levelNumber = 24;
        openLevel();
    }
    public void lv25()
    {
        levelNumber = 25;
        openLevel();
    }
    public void lv26()
    {
        levelNumber = 26;
        openLevel();
    }
    public void lv27()
    {
        levelNumber = 27;
        openLevel();
    }
    public void lv28()
    {
        levelNumber = 28;
        openLevel();
    }
    public void lv29()
    {
        levelNumber = 29;
        openLevel();
    }
    public void lv30()
    {
        levelNumber = 30;
        openLevel();
    }
    public void lv31()
    {
        levelNumber = 31;
        openLevel();
    }
    public void lv32()
    {
        levelNumber = 32;
        openLevel();
    }
    public void lv33()
    {
        levelNumber = 33;
        openLevel();
    }
    public void lv34()
    {
        levelNumber = 34;
        openLevel();
    }
    public void lv35()
    {
        levelNumber = 35;
        openLevel();
    }
    public void lv36()
    {
        levelNumber = 36;
        openLevel();
    }
    public void lv37()
    {
        levelNumber = 37;
        openLevel();
    }
    public void lv38()
    {
        levelNumber = 38;
        openLevel();
    }
    public void lv39()
    {
        levelNumber = 39;
        openLevel();
    }
    public void lv40()
    {
        levelNumber = 40;
        openLevel();
    }
    public void lv41()
    {
        levelNumber = 41;
        openLevel();
    }
    public void lv42()
    {
        levelNumber = 42;
        openLevel();
    }
    public void lv43()
    {
        levelNumber = 43;
        openLevel();
    }
    public void lv44()
    {
        levelNumber = 44;
        openLevel();
    }
    public void lv45()
    {
        levelNumber = 45;
        openLevel();
    }
    public void lv46()
    {
        levelNumber = 46;
        openLevel();
    }
    public void lv47()
    {
        levelNumber = 47;
        openLevel();
    }
    public void lv48()
    {
        levelNumber = 48;
        openLevel();
    }
    public void lv49()
    {
        levelNumber = 49;
        openLevel();
    }
    public void lv50()
    {
        levelNumber = 50;
        openLevel();
    }
    public void lv51()
    {
        levelNumber = 51;
        openLevel();
    }
    public void lv52()
    {
        levelNumber = 52;
        openLevel();
    }
    public void lv53()
    {
        levelNumber = 53;
        openLevel();
    }
    public void lv54()
    {
        levelNumber = 54;
        openLevel();
    }
    public void lv55()
    {
        levelNumber = 55;
        openLevel();
    }
    public void lv56()
    {
        levelNumber = 56;
        openLevel();
    }
    public void lv57()
    {
        levelNumber = 57;
        openLevel();
    }
    public void lv58()
    {
        levelNumber = 58;
        openLevel();
    }
    public void lv59()
    {
        levelNumber = 59;
        openLevel();
    }
    public void lv60()
    {
        levelNumber = 60;
        openLevel();
    }
    public void lv61()
    {
        levelNumber = 61;
        openLevel();
    }
    public void lv62()
    {
        levelNumber = 62;
        openLevel();
    }
    public void lv63()
    {
        levelNumber = 63;
        openLevel();
    }
    public void lv64()
    {
        levelNumber = 64;
        openLevel();
    }
    public void lv65()
    {
        levelNumber = 65;
        openLevel();
    }
    public void lv66()
    {
        levelNumber = 66;
        openLevel();
    }
    public void lv67()
    {
        levelNumber = 67;
        openLevel();
    }
    public void lv68()
    {
        levelNumber = 68;
        openLevel();
    }
    public void lv69()
    {
        levelNumber = 69;
        openLevel();
    }
    public void lv70()
    {
        levelNumber = 70;
        openLevel();
    }
    public void lv71()
    {
        levelNumber = 71;
        openLevel();
    }
    public void lv72()
    {
        levelNumber = 72;
        openLevel();
    }
    public void lv73()
    {
        levelNumber = 73;
        openLevel();
    }
    public void lv74()
    {
        levelNumber = 74;
        openLevel();
    }
    public void lv75()
    {
        levelNumber = 75;
        openLevel();
    }
    public void lv76()
    {
        levelNumber = 76;
        openLevel();
    }
    public void lv77()
    {
        levelNumber = 77;
        openLevel();
    }
    public void lv78()
    {
        levelNumber = 78;
        openLevel();
    }
    public void lv79()
    {
        levelNumber = 79;
        openLevel();
    }
    public void lv80()
    {
        levelNumber = 80;
        openLevel();
    }
    #endregion

}
