/*
 * Checks the menus around a match: the start screen, the mode choice, pause, the sound choices,
 * the ways back to the menu, the rate prompt and the window manager. Every test begins with
 * Game.Load. Tests that change shared state — the system language, the prefs file, Console output
 * or the quitting event — restore it in a finally block or by unsubscribing, so the next test
 * starts clean.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests
{
    [Fact]
    public void MainMenuShowsWithMusicAndRateTextsInTheSystemLanguage()
    {
        z_GameManager gm = Game.Load();
        Game.Run("wait 1");
        Assert.All(new[] { "MainMenu", "Logo", "MenuBg", "ExitButton" }, w => Assert.True(Game.Shown(w)));
        Assert.False(Game.Shown("InGameplay"));
        Assert.True(gm.music.isPlaying);
        // With English as the language, the English rate texts show and the Russian title stays
        // hidden.
        Assert.True(gm.rateTitleEN.activeSelf && gm.rateDescriptionEN.activeSelf);
        Assert.False(gm.rateTitleRU.activeSelf);

        // Ukrainian is expected to pick the Russian texts. The language is reset in finally, so a
        // failed load cannot leave later tests in Ukrainian.
        Application.systemLanguage = SystemLanguage.Ukrainian;
        try
        {
            gm = Game.Load();
        }
        finally
        {
            Application.systemLanguage = SystemLanguage.English;
        }
        Assert.True(gm.rateTitleRU.activeSelf && gm.rateDescriptionRU.activeSelf);
        Assert.False(gm.rateTitleEN.activeSelf);
    }

    [Fact]
    public void OneVersusOneStartsOnceWithBothCastlesTakingInput()
    {
        z_GameManager gm = Game.Load();
        // The second mode tap, a second later, must be ignored: red stays human, so the first mode
        // choice holds.
        Game.Run("tap Mode1vs1", "wait 1", "tap Mode1vsAI");
        Assert.True(Game.Shown("InGameplay"));
        Assert.False(Game.Shown("MainMenu"));
        Assert.False(gm.castles[1].ai);
        // Red's rect follow must sit at the red castle's screen position as seen by the main
        // camera.
        Assert.Equal(Camera.main.WorldToScreenPoint(gm.castles[1].transform.position), gm.rectFollows[1].transform.position);

        // X and Keypad0 charge the blue and red castles at the same time.
        Game.Run("press X", "press Keypad0", "wait 0.1");
        Assert.True(gm.castles[0].charging && gm.castles[1].charging);
        Game.Run("release X", "release Keypad0");
    }

    [Fact]
    public void PauseStopsTimeAndUnpauseRestoresTheScaleItHad()
    {
        Game.Load();
        // Pause comes after the scale is set to 2, so unpausing must bring back 2 rather than 1.
        Game.Run("tap AIvsAI", "slide TimeScale 2", "tap Pause", "wait 1");
        Assert.Equal(0, Time.timeScale);
        Assert.True(Game.Shown("PauseMenu"));

        Game.Run("tap Unpause", "wait 1");
        Assert.Equal(2, Time.timeScale);
        Assert.False(Game.Shown("PauseMenu"));
        Assert.True(Game.Shown("InGameplay"));
    }

    [Fact]
    public void MusicAndSoundChoicesAreRememberedAndSoundOffSilencesTheMatch()
    {
        string file = Path.GetTempFileName();
        z_GameManager gm = Game.Load();
        // UseFile is called after Load because Load deletes all prefs.
        PlayerPrefs.UseFile(file);
        try
        {
            // R restarts the scene, so the manager is fetched again. The toggles swap over:
            // MusicOn shows and MusicOff is gone.
            Game.Run("wait 1", "tap MusicOff", "tap SoundOff", "tap R", "wait 1");
            gm = z_GameManager.instance;
            Assert.True(gm.muteMusic && gm.muteSound);
            Assert.False(gm.music.isPlaying);
            Assert.True(GameObject.Find("MusicOn") && !GameObject.Find("MusicOff"));

            // A new run reads the choices back from the file.
            PlayerPrefs.DeleteAll();
            PlayerPrefs.UseFile(file);
            // Program.Start is called directly rather than Game.Load, which would delete the prefs
            // again before they are read.
            Program.Start();
            gm = z_GameManager.instance;
            Assert.True(gm.muteMusic && gm.muteSound);

            Game.Run("tap Mode1vs1");
            gm.castles[0].SpawnUnit();
            gm.castles[1].SpawnUnit();
            // By twelve seconds one unit has died, so fight sounds would have played. The castle's
            // fall then runs the end sequence, and no AudioSource may still be playing.
            Game.Run("wait 12");
            Assert.Contains(Game.Units(), u => u.hp <= 0);
            gm.castles[1].Damage(1000);
            Game.Run("wait 4");
            Assert.DoesNotContain(PlayerLoop.Live<AudioSource>(), a => a.isPlaying);

            Game.Run("tap Restart", "wait 1", "tap MusicOn");
            Assert.True(z_GameManager.instance.music.isPlaying);
        }
        finally
        {
            // Detaching the file comes before it is deleted.
            PlayerPrefs.UseFile(null);
            File.Delete(file);
        }
    }

    [Fact]
    public void RestartMenuAndPlayReturnToAFreshMainMenuAndQuitEnds()
    {
        // Each of the four ways back runs from a fresh load. Each must leave a new manager
        // instance with the main menu shown.
        foreach (string way in new[] { "tap R", "tap Restart", "tap Menu", "tap Play" })
        {
            z_GameManager old = Game.Load();
            Game.Run("tap Mode1vs1", "wait 1", way, "wait 1");
            Assert.NotSame(old, z_GameManager.instance);
            Assert.True(Game.Shown("MainMenu"));
            Assert.False(Game.Shown("InGameplay"));
        }

        bool quit = false;
        // The handler is kept in a variable so that the same delegate can be removed after Quit.
        Action onQuit = () => quit = true;
        Application.quitting += onQuit;
        Game.Run("tap Quit");
        Application.quitting -= onQuit;
        Assert.True(quit);
    }

    [Fact]
    public void RatePromptHoldsTheModesAndOpensTheStoreOnlyForFourOrMoreStars()
    {
        Game.Load();
        // The store opening is checked as an "OpenURL" line in captured console output, so
        // Console.Out is swapped here and restored in finally.
        var output = new StringWriter();
        TextWriter console = Console.Out;
        Console.SetOut(output);
        try
        {
            // While Rate is shown, the mode tap must not start a match.
            Game.Run("wait 1", "tap Rate", "wait 1", "tap Mode1vs1", "wait 1");
            Assert.True(Game.Shown("Rate"));
            Assert.False(Game.Shown("InGameplay"));

            // Three stars close the prompt without opening the store. Four stars open the store
            // page.
            Game.Run("tap Star3", "tap RateClose", "wait 1");
            Assert.DoesNotContain("OpenURL", output.ToString());
            Assert.True(Game.Shown("MainMenu"));
            Assert.False(Game.Shown("Rate"));

            Game.Run("tap Rate", "tap Star4", "tap RateClose");
            Assert.Contains("OpenURL https://play.google.com/store/apps/details?id=com.example.lanegame", output.ToString());
        }
        finally
        {
            Console.SetOut(console);
        }
    }

    [Fact]
    public void WindowsShowAndHideByIdWithTheirEventsAndEditModeLabelsThem()
    {
        z_GameManager gm = Game.Load();
        // Counters on window 5's show and hide events check that showing it twice fires DoOnShow
        // only once.
        G51_GUI_Manager.G51__WindowPropertys window = gm.guiManager.windows[5];
        int shown = 0, hidden = 0;
        window.eventsWillDo.DoOnShow.AddListener(() => shown++);
        window.eventsWillDo.DoOnHide.AddListener(() => hidden++);
        gm.guiManager.G51_GUI_ShowWindow_ById(5);
        gm.guiManager.G51_GUI_ShowWindow_ById(5);
        Game.Run("wait 1");
        Assert.True(window.isActive);
        Assert.Equal(1, shown);
        gm.guiManager.G51_GUI_HideWindow_ById(5);
        Assert.False(window.isActive);
        Assert.Equal(1, hidden);

        // In edit mode, setting refreshNames renames the window entries — window 3 becomes "3
        // ExitButton" — and clears the flag again.
        Game.Load(playing: false);
        Game.Run("set GUI G51_GUI_Manager refreshNames true", "wait 0.1");
        G51_GUI_Manager gui = GameObject.Find("GUI").GetComponent<G51_GUI_Manager>();
        Assert.Equal("3 ExitButton", gui.windows[3].name);
        Assert.False(gui.refreshNames);
    }
}
