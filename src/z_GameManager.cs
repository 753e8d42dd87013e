/*
 * Coordinates one match scene: it publishes itself as the static instance, switches GUI windows by
 * name through guiManager, and holds the mute and time-scale state. Awake opens the main menu,
 * restores the mute flags from PlayerPrefs and picks the rating text language. A mode method then
 * marks castles as AI and calls Init, which starts the castles and swaps the menu for the gameplay
 * window. When a castle calls CastleDie, input is switched off and the Effects coroutine plays the
 * end sequence on unscaled time while the music fades. Leaving a match, by restart, the menu or
 * the R key, reloads the active scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Rendering;

public class z_GameManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; z_Castle.Start reads gameSettings through it.
    /// </summary>
    public static z_GameManager instance = null;

    public z_GameSettings gameSettings;

    public G51_GUI_Manager guiManager;
    /// <summary>
    /// Cleared by CastleDie; castle charging and damage check it and stop reacting.
    /// </summary>
    public bool active = true;
    public z_Castle[] castles;
    public bool muteMusic;
    public bool muteSound;
    public AudioSource music;
    public AudioSource musicMenu;

    public List<Transform> topLine;
    public List<Transform> middleLine;
    public List<Transform> bottomLine;
    public List<Transform> topLineReversed;
    public List<Transform> middleLineReversed;
    public List<Transform> bottomLineReversed;

    public GameObject redVictoryObject;
    public GameObject blueVictoryObject;
    public GameObject restartButton;

    public SortingGroup[] sortingGroups;
    public SpriteRenderer blackScreen;
    public GameObject blueExplosion;
    public GameObject redExplosion;
    public Transform blueExplosionSpawn;
    public Transform redExplosionSpawn;

    public GameObject[] soundButtonsOn;
    public GameObject[] soundButtonsOff;
    public GameObject[] musicButtonsOn;
    public GameObject[] musicButtonsOff;

    public GameObject[] controlAnchors;

    public Slider timeSlider;
    public Text timeText;

    int killsBlue;
    int killsRed;
    public RectTransform blueChargeTransform;
    public Transform blueButtonRightCorner;

    public Text[] killTextRed;
    public Text[] killTextBlue;

    public GameObject timeScaleSlider;

    public z_RectFollowWorld[] rectFollows;

    /// <summary>
    /// The last speed chosen with SetTimeScale; Unpause restores it, so a pause does not lose the
    /// AI-vs-AI speed.
    /// </summary>
    private float cachedTimeScale = 1f;
    bool paused;

    /// <summary>
    /// Set by Init, so only the first mode choice starts a match.
    /// </summary>
    bool initialized;

    /// <summary>
    /// True while the rating window is open; the mode methods refuse to start a match then.
    /// </summary>
    bool isRating;
    int ratingValue;

    public GameObject rateTitleEN;
    public GameObject rateTitleRU;
    public GameObject rateDescriptionEN;
    public GameObject rateDescriptionRU;

    void Awake()
    {
        // Frame rate is capped at 30. Time.timeScale is global and survives scene loads, and
        // Effects or Pause can leave it at 0, so a reload through Restart must reset it here.
        Application.targetFrameRate = 30;

        instance = this;
        Time.timeScale = 1;

        guiManager.G51_GUI_ShowWindow_ByName("MainMenu");
        guiManager.G51_GUI_ShowWindow_ByName("Logo");
        guiManager.G51_GUI_ShowWindow_ByName("MenuBg");
        guiManager.G51_GUI_ShowWindow_ByName("ExitButton");

        // Missing keys default to 0, meaning not muted.
        if (!PlayerPrefs.HasKey("muteMusic"))
        {
            PlayerPrefs.SetInt("muteMusic", 0);
        }
        if (!PlayerPrefs.HasKey("muteSound"))
        {
            PlayerPrefs.SetInt("muteSound", 0);
        }

        // A 0 hides the musicButtonsOn objects and a 1 hides the musicButtonsOff ones; any other
        // stored value leaves the flag and both button sets as they were.
        int m = PlayerPrefs.GetInt("muteMusic");
        if (m == 0)
        {
            muteMusic = false;
            foreach (GameObject button in musicButtonsOn)
            {
                button.SetActive(false);
            }
        }
        else if (m == 1)
        {
            muteMusic = true;
            foreach (GameObject button in musicButtonsOff)
            {
                button.SetActive(false);
            }
        }

        // Same scheme for sound effects, which z_Castle.PlayExplosion checks.
        int t = PlayerPrefs.GetInt("muteSound");
        if (t == 0)
        {
            muteSound = false;
            foreach (GameObject button in soundButtonsOn)
            {
                button.SetActive(false);
            }
        }
        else if (t == 1)
        {
            muteSound = true;
            foreach (GameObject button in soundButtonsOff)
            {
                button.SetActive(false);
            }
        }

        // Both music sources share the volume from settings; only the match music starts here, and
        // musicMenu waits for the end sequence.
        music.volume = gameSettings.musicVolume;
        musicMenu.volume = gameSettings.musicVolume;

        if (!muteMusic)
        {
            music.Play();
        }

        // Belarusian, Russian or Ukrainian system languages get the RU rating texts; every other
        // language gets the EN ones.
        if (Application.systemLanguage == SystemLanguage.Belarusian || Application.systemLanguage == SystemLanguage.Russian ||
            Application.systemLanguage == SystemLanguage.Ukrainian)
        {
            rateTitleRU.SetActive(true);
            rateDescriptionRU.SetActive(true);
        }
        else
        {
            rateTitleEN.SetActive(true);
            rateDescriptionEN.SetActive(true);
        }
    }
    public void Mode1vs1()
    {
        if (initialized)
        {
            return;
        }
        if (isRating)
        {
            return;
        }

        Init();
    }
    public void Mode1vsAI()
    {
        if (initialized)
        {
            return;
        }
        if (isRating)
        {
            return;
        }

        // In this mode castles[1] plays itself, and blueChargeTransform is moved into
        // blueButtonRightCorner.
        castles[1].ai = true;

        blueChargeTransform.SetParent(blueButtonRightCorner);
        // Anchors spanning 0..1, with zero offset and zero size delta, make it stretch to fill its
        // new parent exactly.
        blueChargeTransform.anchorMin = Vector2.zero;
        blueChargeTransform.anchorMax = Vector2.one;
        blueChargeTransform.anchoredPosition = Vector2.zero;
        blueChargeTransform.sizeDelta = Vector2.zero;

        // The AI castle's cooldown button is hidden outright.
        castles[1].cooldownButton.gameObject.SetActive(false);

        Init();
    }
    public void AIvsAI()
    {
        if (initialized)
        {
            return;
        }
        if (isRating)
        {
            return;
        }

        castles[0].ai = true;
        castles[1].ai = true;

        // Only AI vs AI shows the time-scale slider.
        timeScaleSlider.SetActive(true);

        Init();
    }
    public void Init()
    {
        // Followers are set before the castles start; castles with ai set begin their AI coroutine
        // inside z_Castle.Init.
        foreach (z_RectFollowWorld rectFollow in rectFollows)
        {
            rectFollow.Set();
        }

        foreach (z_Castle castle in castles)
        {
            castle.Init();
        }
        
        // Window swaps go by name, so these strings must match WindowName entries in guiManager;
        // an unknown name is ignored.
        guiManager.G51_GUI_HideWindow_ByName("MenuBg");
        guiManager.G51_GUI_HideWindow_ByName("Logo");
        guiManager.G51_GUI_HideWindow_ByName("MainMenu");
        guiManager.G51_GUI_HideWindow_ByName("ExitButton");

        guiManager.G51_GUI_ShowWindow_ByName("InGameplay");
        initialized = true;
    }
    IEnumerator MusicTransition()
    {
        // Fades the match music to 0 over one real second, using unscaled time because Effects has
        // stopped the clock, then disables the source.
        float currentVolume = music.volume;
        float time = 1;
        float t = 0;
        while (t < 1)
        {
            t += Time.unscaledDeltaTime / time;
            music.volume = Mathf.Lerp(currentVolume, 0, t);
            yield return null;
        }
        music.volume = 0;
        music.enabled = false;
    }
    public void MusicOn()
    {
        music.Play();
        muteMusic = false;
        PlayerPrefs.SetInt("muteMusic", 0);
    }
    public void MusicOff()
    {
        music.Stop();
        muteMusic = true;
        PlayerPrefs.SetInt("muteMusic", 1);
    }
    public void SoundOn()
    {
        muteSound = false;
        PlayerPrefs.SetInt("muteSound", 0);
    }
    public void SoundOff()
    {
        muteSound = true;
        PlayerPrefs.SetInt("muteSound", 1);
    }
    public void Pause()
    {
        if (paused)
        {
            return;
        }
        paused = true;
        
        // Freezes scaled time, so the cooldowns, damage flashes and AI waits stall, while the
        // window show delays, which count real time, still run.
        Time.timeScale = 0;

        guiManager.G51_GUI_ShowWindow_ByName("PauseMenu");
        guiManager.G51_GUI_ShowWindow_ByName("MenuBg");
        guiManager.G51_GUI_ShowWindow_ByName("Logo");

        guiManager.G51_GUI_HideWindow_ByName("InGameplay");
    }
    public void Unpause()
    {
        if (!paused)
        {
            return;
        }
        paused = false;
        // Restores the chosen speed rather than 1.
        Time.timeScale = cachedTimeScale;

        guiManager.G51_GUI_HideWindow_ByName("PauseMenu");
        guiManager.G51_GUI_HideWindow_ByName("MenuBg");
        guiManager.G51_GUI_HideWindow_ByName("Logo");

        guiManager.G51_GUI_ShowWindow_ByName("InGameplay");
    }
    public void GotoMenu()
    {
        // The main menu is what the scene shows when it loads.
        Restart();
    }
    public void CastleDie(z_Castle castle)
    {
        // Clearing active stops castle input and further damage, and the control anchors are
        // hidden.
        active = false;

        foreach (GameObject anchor in controlAnchors)
        {
            anchor.SetActive(false);
        }
        guiManager.G51_GUI_HideWindow_ByName("InGameplay");

        // The end sequence and the music fade run side by side, both on real time.
        StartCoroutine(nameof(Effects), castle);
        StartCoroutine(nameof(MusicTransition));
    }
    IEnumerator Effects(z_Castle castle)
    {
        // Stops the game clock; the rest of the sequence waits with WaitForSecondsRealtime and
        // unscaledDeltaTime, which ignore timeScale.
        Time.timeScale = 0;
        foreach (var sortingGroup in sortingGroups)
        {
            if (sortingGroup != null)
            {
                sortingGroup.enabled = true;
                sortingGroup.sortingOrder = 0;
            }
        }

        blackScreen.gameObject.SetActive(true);
        // The black screen's authored alpha is the fade target; the screen starts fully
        // transparent and reaches that alpha after one real second.
        float targetAlpha = blackScreen.color.a;
        blackScreen.color = new Color(0, 0, 0, 0);
        int currentAlpha = 0;

        float time = 1;
        float t = 0;
        while (t < 1)
        {
            t += Time.unscaledDeltaTime / time;
            blackScreen.color = new Color(0, 0, 0, Mathf.Lerp(currentAlpha, targetAlpha, t));
            yield return null;
        }

        blackScreen.color = new Color(0, 0, 0, targetAlpha);
        yield return new WaitForSecondsRealtime(1f);

        castle.PlayExplosion();

        // The losing side's explosion is spawned and its sorting group destroyed: index 0 for
        // Blue, index 1 otherwise.
        if (castle.team == Team.Blue)
        {
            Instantiate(blueExplosion, blueExplosionSpawn.position, blueExplosionSpawn.rotation);
            Destroy(sortingGroups[0].gameObject);
        }
       else
        {
            Instantiate(redExplosion, redExplosionSpawn.position, redExplosionSpawn.rotation);
            Destroy(sortingGroups[1].gameObject);
        }

        yield return new WaitForSecondsRealtime(1f);
        
        if (!muteMusic)
            musicMenu.Play();

        // The victory shown is the other team's, so a Blue loss shows redVictoryObject.
        if (castle.team == Team.Blue)
        {
            redVictoryObject.SetActive(true);
        }
        else
        {
            blueVictoryObject.SetActive(true);
        }

        guiManager.G51_GUI_ShowWindow_ByName("MenuBg");
        guiManager.G51_GUI_ShowWindow_ByName("CompleteMenu");
    }
    void Update()
    {
        // R reloads the scene at any time, from the menu or mid-match.
        if (Input.GetKeyDown(KeyCode.R))
        {
            Restart();
        }
    }
    /// <summary>
    /// team is the side of the unit that died; its opponent's count goes up and every kill text of
    /// that opponent is rewritten, so a third Red loss shows "KILLS: 3" on the Blue texts.
    /// </summary>
    public void Kill(Team team, int lvl)
    {
        if (team == Team.Blue)
        {
            killsRed += 1;

            foreach (Text text in killTextRed)
            {
                text.text = "KILLS: " + killsRed;
            }
        }
        else if (team == Team.Red)
        {
            killsBlue += 1;

            foreach (Text text in killTextBlue)
            {
                text.text = "KILLS: " + killsBlue;
            }
        }
    }
    public void SetTimeScale(float t)
    {
        // Also cached for Unpause; the label shows two decimals, so 1.5 reads "Time scale: 1.50".
        Time.timeScale = t;
        cachedTimeScale = t;
        timeText.text = "Time scale: " + t.ToString("F2");
    }
    public void ResetTimeScale()
    {
        // Resets the speed, slider and cache to 1; the label then reads "Time scale: 1" without
        // decimals.
        Time.timeScale = 1;
        timeSlider.value = 1;
        cachedTimeScale = 1;
        timeText.text = "Time scale: " + 1;
    }
    public void Restart()
    {
        // Reloading the active scene rebuilds every object in it, so the scene starts again from
        // Awake.
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }
    public void Quit()
    {
        Application.Quit();
    }
    public void RateStart()
    {
        guiManager.G51_GUI_ShowWindow_ByName("Rate");

        guiManager.G51_GUI_HideWindow_ByName("MainMenu");
        guiManager.G51_GUI_HideWindow_ByName("Logo");
        guiManager.G51_GUI_HideWindow_ByName("ExitButton");

        // isRating blocks the mode methods until RateStop.
        isRating = true;
    }
    public void RateStop()
    {
        guiManager.G51_GUI_HideWindow_ByName("Rate");

        guiManager.G51_GUI_ShowWindow_ByName("MainMenu");
        guiManager.G51_GUI_ShowWindow_ByName("Logo");
        guiManager.G51_GUI_ShowWindow_ByName("ExitButton");

        isRating = false;

        // A rating of 4 or more, set through SetRating, opens the store page; lower or unset
        // ratings just close the window.
        if (ratingValue >= 4)
        {
            Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.lanegame");
        }
    }
    /// <summary>
    /// Stores the chosen value only; nothing happens until RateStop.
    /// </summary>
    public void SetRating(int val)
    {
        ratingValue = val;
    }
}
