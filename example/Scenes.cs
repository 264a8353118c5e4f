using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using static quicken.Example.Wiring;

namespace quicken.Example {
    /// <summary>
    /// The build list and what each scene holds, as the editor would have saved it.
    /// </summary>
    public static class Scenes {
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action> {
            ["Menu"] = Menu,
            ["Maps"] = Maps,
            ["Game"] = Game,
            ["Pause"] = Pause,
            ["Victory"] = Victory,
            ["Defeat"] = Defeat,
            ["Options"] = Options,
            ["Map01"] = Map,
            ["Map02"] = () => { Arena.Map(); MapStart(); },
            ["DebugMap"] = () => { Course.DebugMap(); MapStart(); },
        };

        public static void Setup() {
            SceneManager.buildScenes.Clear();
            SceneManager.buildScenes.AddRange(builders.Keys);
            SceneManager.sceneBuilder = name => builders[name]();
            foreach (var f in typeof(CollisionLayer).GetFields()) Physics.layerNames[(int)f.GetValue(null)] = f.Name;
        }

        static void Menu() {
            Obj("PersistentInitializer").AddComponent<PersistentInitializer>().Set("fab", Assets.PersistentSystems);
            var motd = Obj("MessageOfTheDay").AddComponent<MessageOfTheDay>();
            motd.config = Assets.MessageOfTheDay;
            motd.title = Text("Title", motd.transform);
            motd.message = Text("Message", motd.transform);
            Button<MessageOfTheDayCTA>("CTA", motd.transform, "");
            var buttons = Obj("Buttons").transform;
            Button<MapsButton>("MapsButton", buttons, "Play");
            Button<OptionsButton>("OptionsButton", buttons, "Options");
            Button<QuitButton>("QuitButton", buttons, "Quit");
            Button<DiscordButton>("DiscordButton", buttons, "Discord");
            Button<TwitterButton>("TwitterButton", buttons, "Twitter");
            Obj("FallbackCam", null, typeof(Camera), typeof(fendafen.FallbackCam));
            Obj("EditorNotes", null, typeof(DestroyInBuild));
        }

        static void Maps() {
            var menu = Obj("MapSelectMenu").AddComponent<MapSelectMenu>().Set("pool", Assets.MapPool);
            for (int i = 0; i < 4; i++) Button<MapSelectMenuItem>($"MapItem{i}", menu.transform, "?");
            Button<MenuButton>("MenuButton", null, "Back");
        }

        static void Game() {
            Obj("MapLoader").AddComponent<MapLoader>().Set("defaultMapConfig", Assets.Map("Map01", "Canyon Run", 60));
            var pause = Obj("PauseManager").AddComponent<PauseManager>();
            pause.pauseAudio = Assets.Sound("pause");
            pause.unpauseAudio = Assets.Sound("unpause");
            Obj("PlayerCommandManager", null, typeof(PlayerCommandManager));
            Obj("LoadGameFromMapScene").AddComponent<LoadGameFromMapScene>().Set("mapPool", Assets.MapPool);
            Obj("PlayerInputProvider", null, typeof(PlayerInputProvider));
            Obj("FallbackCam", null, typeof(Camera), typeof(fendafen.FallbackCam));
            World.GameSystems();
            Arena.GameSystems();
            Course.GameSystems();
            var hud = Obj("HUD").transform;
            Button<PauseButton>("PauseButton", hud, "II");
            Hud.Build(hud);
        }

        static void Pause() {
            Obj("PauseGame", null, typeof(PauseGame));
            var buttons = Obj("PauseMenu").transform;
            Button<ResumeButton>("ResumeButton", buttons, "Resume");
            Button<OptionsButton>("OptionsButton", buttons, "Options");
            Button<RestartButton>("RestartButton", buttons, "Restart");
            Button<MenuButton>("MenuButton", buttons, "Menu");
            Button<PauseButton>("PauseButton", buttons, "Pause");
        }

        static void Victory() {
            Obj("PauseGame", null, typeof(PauseGame));
            Button<RestartButton>("RestartButton", null, "Again");
            Button<MapsButton>("MapsButton", null, "Maps");
            Button<MenuButton>("MenuButton", null, "Menu");
            Course.Victory();
        }

        static void Defeat() {
            Obj("PauseGame", null, typeof(PauseGame));
            Obj("QuickRestart", null, typeof(QuickRestart));
            Button<RestartButton>("RestartButton", null, "Retry");
            Button<MenuButton>("MenuButton", null, "Menu");
            Course.Defeat();
        }

        static void Options() {
            var panel = Obj("OptionsMenu").transform;
            Setting<FOVSlider>("FOV", panel, 0, 1).Set("config", Assets.CameraConfig);
            Setting<LookSensitivitySlider>("LookSpeed", panel, 0.05f, 1).Set("config", Assets.FPSControllerConfig);
            foreach (VolumeSlider.VolumeType type in Enum.GetValues(typeof(VolumeSlider.VolumeType))) {
                var volume = Setting<VolumeSlider>(type + "Volume", panel, 0.0001f, 1).Set("mixer", Assets.Mixer);
                volume.volumeType = type;
            }
            var invert = Obj("InvertY", panel);
            invert.AddComponent<InvertMouseYToggle>();
            Obj("Toggle", invert.transform, typeof(Toggle));
            Button<OptionsCloseButton>("CloseButton", panel, "Close");
        }

        static T Setting<T>(string name, Transform parent, float min, float max) where T : ASliderSetting {
            var go = Obj(name, parent);
            var setting = go.AddComponent<T>();
            var slider = Obj("Slider", go.transform).AddComponent<Slider>();
            slider.minValue = min;
            slider.maxValue = max;
            setting.Set("valueText", Text("Value", go.transform));
            return setting;
        }

        static void Map() {
            World.MapGeometry();
            Course.Map01();
            MapStart();
        }

        /// <summary>Every map can start a run by itself.</summary>
        static void MapStart() {
            Obj("LoadGameFromMapScene").AddComponent<LoadGameFromMapScene>().Set("mapPool", Assets.MapPool);
        }
    }
}
