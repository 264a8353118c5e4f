/*
 * Checks the app's screen flow: start-up bootstrapping, moving between scenes with buttons and
 * Escape, map loading, settings and save data kept across runs, and nested pausing. Each test
 * starts the app through Start, optionally at a named scene, then drives it with Run commands such
 * as clicks, keys, sliders and "quit". Results are read through LoadedScenes, the ServiceLocator,
 * the log and objects found by name. A "quit" ends the run, and the next Start begins a fresh one
 * that still sees the player prefs and files written before, which is how the persistence tests
 * read back what was saved.
 */
using System.IO;
using System.Linq;
using quicken.Example;
using Rewired;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace quicken.Tests {
    /// <summary>Start, screens, maps, settings, save data and pause.</summary>
    public class ScreensTests : GameTest {
        [Fact]
        public void Start_BootstrapsSettings_AndMakesPersistentSystemsOnce() {
            Start();
            Assert.True(ServiceLocator.Available<UserSettings>());
            Assert.Null(GameObject.Find("EditorNotes"));
            Assert.True(GameObject.Find("FallbackCam").activeSelf);
            // A round trip through Maps and back to Menu reloads the menu, which must not create a
            // second Persistent Systems object; the single one lives in the DontDestroyOnLoad
            // scene.
            Run("click MapsButton", "wait 0.1", "click MenuButton", "wait 0.1");
            var systems = EngineLoop.SceneObjects().Where(g => g.name == "Persistent Systems").ToArray();
            Assert.Single(systems);
            Assert.Equal("DontDestroyOnLoad", systems[0].scene.name);
            // FallbackCam must give way within two frames once a camera tagged MainCamera exists.
            var cam = new GameObject("Hero Camera") { tag = "MainCamera" };
            cam.AddComponent<Camera>();
            Run("frames 2");
            Assert.Null(GameObject.Find("FallbackCam"));
        }

        [Fact]
        public void Buttons_AndEscape_MoveBetweenScreens() {
            Start();
            Run("click OptionsButton", "wait 0.1");
            Assert.Equal(new[] { "Menu", "Options" }, LoadedScenes());
            Run("click CloseButton", "wait 0.1", "click MapsButton", "wait 0.1", "click MapItem0", "wait 0.1", "click PauseButton", "wait 0.1");
            Assert.Equal(new[] { "Game", "Map01", "Pause" }, LoadedScenes());
            // Escape with Options open over Pause closes only Options; a second Escape closes
            // Pause.
            Run("click OptionsButton", "wait 0.1", "key Escape down", "frames 1", "key Escape up", "wait 0.1");
            Assert.Equal(new[] { "Game", "Map01", "Pause" }, LoadedScenes());
            Run("key Escape down", "frames 1", "key Escape up", "wait 0.1");
            Assert.Equal(new[] { "Game", "Map01" }, LoadedScenes());
            // Escape during play opens Pause again, and Resume must close it.
            Run("key Escape down", "frames 1", "key Escape up", "wait 0.1", "click ResumeButton", "wait 0.1");
            Assert.Equal(new[] { "Game", "Map01" }, LoadedScenes());
            // Defeat is opened directly; pressing Jump must dismiss it and leave a run that goes
            // on.
            AppNavigator.Toggle(SceneID.Defeat);
            Run("wait 0.1", "button Jump down", "frames 2", "button Jump up", "wait 0.1");
            Assert.Equal(new[] { "Game", "Map01" }, LoadedScenes());
            AssertTheRunGoesOn();
            Run("click PauseButton", "wait 0.1", "click RestartButton", "wait 0.1");
            Assert.Equal(new[] { "Game", "Map01" }, LoadedScenes());
            AssertTheRunGoesOn();
            // Quitting from the menu must set the quit flag and write Application.Quit() to the
            // log.
            Run("click PauseButton", "wait 0.1", "click MenuButton", "wait 0.1", "click QuitButton", "frames 1");
            Assert.True(EngineLoop.quitRequested);
            Assert.Contains("Application.Quit()", Log);
        }

        /// <summary>A restarted run is not left paused: its stopwatch runs and its hero walks.</summary>
        static void AssertTheRunGoesOn() {
            // The hero is read after any restart, so the check applies to the current run's hero.
            var hero = ServiceLocator.Get<CritterManager>().hero.transform;
            var z = hero.position.z;
            // Half a second of walking must move it more than 2 units along z, and the stopwatch
            // label must have left zero.
            Run("axis Walk 1", "wait 0.5", "axis Walk 0");
            Assert.NotEqual("00:00.00", Host.Find("StopwatchOverlay/Label").GetComponent<TMPro.TMP_Text>().text);
            Assert.True(hero.position.z > z + 2f);
        }

        [Fact]
        public void ClosingTheLastScene_GoesToMenu() {
            Start("Maps");
            // Closing the only open screen must fall back to the menu scene and make it current.
            AppNavigator.Close(SceneID.Maps);
            Run("frames 2");
            Assert.Equal(new[] { "Menu" }, LoadedScenes());
            Assert.Equal(SceneID.Menu, AppNavigator.currentScene);
        }

        [Fact]
        public void MessageOfTheDay_AndLinks() {
            Start();
            Assert.Equal("Welcome, runner", GameObject.Find("Title").GetComponent<TMPro.TMP_Text>().text);
            // All three clicks run in one step, and each must leave its own [OpenURL] line in the
            // log.
            Run("click CTA", "click DiscordButton", "click TwitterButton");
            Assert.Contains("[OpenURL] https://example.com/quicken/patch-notes", Log);
            Assert.Contains("[OpenURL] https://discord.gg/", Log);
            Assert.Contains("[OpenURL] https://twitter.com/", Log);
        }

        [Fact]
        public void MapSelect_ShowsThePool_AndLoadsTheChosenMap() {
            Start("Maps");
            Run("wait 0.1");
            Assert.Equal("Tower Climb", Host.Find("MapItem1/Label").GetComponent<TMPro.TMP_Text>().text);
            // Only two maps are listed, so there is no third item.
            Assert.Null(GameObject.Find("MapItem2"));
            MapConfig loaded = null;
            // Subscribed before the click so the map passed when loading ends is captured.
            MapLoader.onLoadEnded += map => loaded = map;
            Run("click MapItem1", "wait 0.1");
            Assert.Equal(new[] { "Game", "Map02" }, LoadedScenes());
            Assert.Equal("Map02", loaded.mapSceneName);
        }

        [Fact]
        public void GameAlone_LoadsTheDefaultMap_AndAMapSceneStartsTheGame() {
            // Starting the Game scene alone must pull in the default map, Map01.
            Start("Game");
            Run("wait 0.1");
            Assert.Equal(new[] { "Game", "Map01" }, LoadedScenes());
            // Starting a map scene directly must bring up Game alongside it, and the map scene's
            // loader object is gone afterwards.
            Start("DebugMap");
            Run("wait 0.1");
            Assert.Equal(new[] { "Game", "DebugMap" }, LoadedScenes());
            Assert.Null(GameObject.Find("LoadGameFromMapScene"));
            // Tower Climb after the Debug Room has its own grunts, back tanks and all.
            Run("click PauseButton", "wait 0.1", "click MenuButton", "wait 0.1", "click MapsButton", "wait 0.1", "click MapItem1", "wait 0.1");
            Assert.Equal(40, Host.Find("Grunt1").GetComponent<Critter>().mort.hp);
            Assert.NotNull(Host.Find("Grunt1/Backpack"));
        }

        [Fact]
        public void Settings_AreKeptAcrossRuns_AndReachTheMixer() {
            Start();
            // Slider values are fractions between 0 and 1; the field of view label must read 108
            // for 0.8.
            Run("click OptionsButton", "wait 0.1", "slider FOV 0.8", "slider LookSpeed 0.3", "slider MasterVolume 0.5", "toggle InvertY on");
            Assert.Equal("108", Host.Find("FOV/Value").GetComponent<TMPro.TMP_Text>().text);
            // Saved when the screen closes, and when the game quits with it open.
            Run("click CloseButton", "wait 0.1", "click OptionsButton", "wait 0.1", "slider MusicVolume 0.1", "quit");
            Start();
            // Two frames let the new run load the saved settings before they are read.
            Run("frames 2");
            var settings = ServiceLocator.Get<UserSettings>();
            Assert.Equal((0.8f, 0.3f, 0.5f, 0.1f, true), (settings.fov, settings.lookspeed, settings.masterVolume, settings.musicVolume, settings.isMouseYInverted));
            Assets.Mixer.GetFloat("masterVolume", out var master);
            Assets.Mixer.GetFloat("musicVolume", out var music);
            // Mixer levels are decibels equal to 20·log10 of the slider value: 0.5 gives −6.02 and
            // 0.1 gives −20.
            Assert.Equal(-6.02f, master, 2);
            Assert.Equal(-20f, music, 2);
            Run("click OptionsButton", "wait 0.1");
            // Reopened, the options screen must show the saved values in its controls.
            Assert.Equal(0.3f, Host.Find("LookSpeed/Slider").GetComponent<UnityEngine.UI.Slider>().value);
            Assert.True(Host.Find("InvertY/Toggle").GetComponent<UnityEngine.UI.Toggle>().isOn);
        }

        [Fact]
        public void UserSettings_OfAnotherVersion_AreResetToDefaults() {
            Start();
            // Prefs marked version 3 with a stored fov of 0.9 must be dropped by a new
            // UserSettings, which reports version 4 and the default fov of 0.4.
            PlayerPrefs.SetInt("version", 3);
            PlayerPrefs.SetFloat("fov", 0.9f);
            var settings = new UserSettings();
            Assert.Equal((4, 0.4f), (settings.version, settings.fov));
            settings.fov = 0.9f;
            // Saving writes the current version, so a later instance keeps the 0.9.
            settings.Save();
            Assert.Equal(0.9f, new UserSettings().fov);
        }

        [Fact]
        public void SaveData_IsWrittenOnNavigation_ReadBack_AndErased() {
            Start();
            var save = Find<SaveManager>();
            // A fresh start has no save file; the first navigation writes one.
            Assert.False(save.HasSaveFile());
            Run("click MapsButton", "wait 0.1");
            Assert.True(save.HasSaveFile());
            var seed = save.data.seed;
            // OpenSaveFolder must log a file URL of the folder holding the save path.
            save.OpenSaveFolder();
            Assert.Contains("[OpenURL] file://" + Path.GetDirectoryName(save.path), Log);
            Run("quit");
            Start();
            save = Find<SaveManager>();
            Assert.Equal(seed, save.data.seed);
            // ClearState only drops the data in memory; the file stays until Erase, and quitting
            // afterwards must not write it again.
            save.ClearState();
            Assert.Null(save.data);
            Assert.True(save.HasSaveFile());
            save.Erase();
            Assert.False(save.HasSaveFile());
            Run("quit");
            Assert.False(save.HasSaveFile());

            // A file that is not JSON gives new save data, saved again on navigation.
            File.WriteAllText(save.path, "not json{");
            Start();
            Run("click MapsButton", "wait 0.1");
            // The rewritten file must carry the current build tag p0.1.0.13.
            Assert.Contains("p0.1.0.13", File.ReadAllText(save.path));

            // Data of another build, loaded later, is replaced the same way.
            File.WriteAllText(save.path, File.ReadAllText(save.path).Replace("p0.1.0.13", "p0.0.9"));
            // Load is called directly on the running manager; the stale build tag must be replaced
            // by the next navigation, here back to the menu.
            Find<SaveManager>().Load();
            Run("click MenuButton", "wait 0.1");
            Assert.Contains("p0.1.0.13", File.ReadAllText(save.path));
        }

        [Fact]
        public void Pauses_Nest_AndBlankTheInput() {
            Start();
            // The Walk axis stays held for the rest of the test, so its value shows whether input
            // is blanked.
            Run("click MapsButton", "wait 0.1", "click MapItem0", "wait 0.1", "axis Walk 1", "frames 1");
            var input = Find<PlayerInputProvider>();
            Assert.Equal(1f, input.state.walk);
            var pause = ServiceLocator.Get<PauseManager>();
            // Two screens opened one after the other each add a pause level.
            AppNavigator.Open(SceneID.Pause);
            AppNavigator.Open(SceneID.Defeat);
            Run("frames 3");
            Assert.Equal((2, true), (pause.pauseDepth, pause.isPaused));
            // While paused, time nearly stops, the walk input reads 0 though the axis is held, and
            // the mixer switches to the Paused snapshot.
            Assert.True(Time.timeScale < 0.001f);
            Assert.Equal(0f, input.state.walk);
            Assert.Equal(Assets.Snapshot("Paused"), Assets.Mixer.currentSnapshot);
            // Resume closes one level only; the game stays paused until Defeat closes too, and
            // then depth, time and input return to normal.
            Run("click ResumeButton", "frames 2");
            Assert.Equal((1, true), (pause.pauseDepth, pause.isPaused));
            AppNavigator.Close(SceneID.Defeat);
            Run("frames 2");
            Assert.Equal((0, false, 1f), (pause.pauseDepth, pause.isPaused, Time.timeScale));
            Assert.Equal(1f, input.state.walk);
            // An Unpause at depth zero must not leave a debt that swallows the next Pause.
            pause.Unpause();
            pause.Pause();
            Assert.True(pause.isPaused);
        }

        [Fact]
        public void LazyMonoReference_FindsAgainAfterDestroy() {
            Start("Game");
            // The first Get finds the PauseManager, and later calls return the same instance while
            // it lives.
            var lazy = new LazyMonoReference<PauseManager>();
            var first = lazy.Get();
            Assert.NotNull(first);
            Assert.Same(first, lazy.Get());
            // Restarting destroys that instance; the reference must then find the new one instead
            // of handing back the destroyed one.
            Run("key Escape down", "frames 1", "key Escape up", "wait 0.1", "click RestartButton", "wait 0.1");
            Assert.NotSame(first, lazy.Get());
            Assert.NotNull(lazy.Get());
        }
    }
}
