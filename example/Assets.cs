/*
 * Builds the project's configs, sounds, mixer objects, materials and prefabs in code and keeps
 * each under a string key, so every accessor returns the same instance until the engine loop
 * resets. Each accessor passes a key and a factory to Once. Factories often call other accessors:
 * HeroConfig pulls in the movement config, the loadout from Arena and the critter audio, so asking
 * for one asset builds its dependencies once and shares them. When EngineLoop.onReset fires, the
 * store is emptied and the next access builds fresh objects.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

namespace quicken.Example {
    /// <summary>
    /// The project's assets (configs, sounds, mixer, prefabs), made once per run with the values an
    /// asset would hold.
    /// </summary>
    public static class Assets {
        /// <summary>
        /// Values are stored as object and cast back in Once. The key prefixes ("clip ", "sound ",
        /// "map ", ...) keep different kinds that share a name apart.
        /// </summary>
        static readonly Dictionary<string, object> made = new Dictionary<string, object>();

        static Assets() {
            // After a reset, objects that other code still holds stay the old instances; only
            // later accesses get new ones.
            EngineLoop.onReset += made.Clear;
        }

        /// <summary>
        /// The factory runs only on a miss and is stored after it returns, so it may call Once for
        /// other keys. A key must always be asked for with the same T, or the cast throws
        /// InvalidCastException.
        /// </summary>
        public static T Once<T>(string key, System.Func<T> make) {
            if (!made.TryGetValue(key, out var v)) {
                v = make();
                made[key] = v;
            }
            return (T)v;
        }

        /// <summary>
        /// Not cached: each call makes a new instance, so callers wrap it in Once when it must be
        /// shared.
        /// </summary>
        public static T Config<T>(string name) where T : ScriptableObject {
            var so = ScriptableObject.CreateInstance<T>();
            so.name = name;
            return so;
        }

        public static AudioClip Clip(string name) => Once("clip " + name, () => new AudioClip(name));

        /// <summary>
        /// The key depends only on the name, so the first call's flags stick. Sound("x") followed
        /// by Sound("x", loop: true) returns the non-looping instance.
        /// </summary>
        public static Sound Sound(string name, bool loop = false, bool preventDuplicates = false) => Once("sound " + name, () => {
            var s = Config<Sound>(name).Set("clips", new[] { Clip(name) });
            s.loop = loop;
            s.preventDuplicatesOnTransforms = preventDuplicates;
            return s;
        });

        public static AudioMixer Mixer => Once("mixer", () => new AudioMixer("Mixer"));
        public static AudioMixerGroup Group(string name) => Once("group " + name, () => new AudioMixerGroup(Mixer, name));
        public static AudioMixerSnapshot Snapshot(string name) => Once("snapshot " + name, () => new AudioMixerSnapshot(Mixer, name));

        /// <summary>
        /// Keyed by scene, so the display name and par time of the first call for a scene are the
        /// ones kept.
        /// </summary>
        public static MapConfig Map(string scene, string displayName, float parTime) => Once("map " + scene, () => {
            var map = Config<MapConfig>(displayName);
            map.displayName = displayName;
            map.mapSceneName = scene;
            map.parTime = parTime;
            map.audio = Sound("music_" + scene, loop: true);
            return map;
        });

        public static MapPool MapPool => Once("pool", () => {
            var pool = Config<MapPool>("MapPool");
            pool.maps = new[] { Map("Map01", "Canyon Run", 60), Map("Map02", "Tower Climb", 90) };
            pool.debugMaps = new[] { Map("DebugMap", "Debug Room", 30) };
            return pool;
        });

        public static MessageOfTheDayConfig MessageOfTheDay => Once("motd", () => {
            var motd = Config<MessageOfTheDayConfig>("MessageOfTheDay");
            motd.title = "Welcome, runner";
            motd.message = "Beat the par time on every map.";
            motd.callToActionLabel = "Patch notes";
            motd.callToActionURL = "https://example.com/quicken/patch-notes";
            return motd;
        });

        public static CameraConfig CameraConfig => Once("camera", () => Config<CameraConfig>("CameraConfig"));

        /// <summary>
        /// A new material on each call; FPSControllerConfig's Once means its three materials are
        /// made once per reset.
        /// </summary>
        static PhysicMaterial Friction(string name, float friction) => new PhysicMaterial { name = name, dynamicFriction = friction, staticFriction = friction };

        /// <summary>Movement as the asset holds it: gravity pulls down with a positive value.</summary>
        public static FPSControllerConfig FPSControllerConfig => Once("fps", () => {
            var fps = Config<FPSControllerConfig>("FPSControllerConfig");
            fps.walkPhysics = Friction("Walk", 0.2f);
            fps.sprintPhysics = Friction("Sprint", 0f);
            fps.stopPhysics = Friction("Stop", 1f);
            fps.gravity = 20f;
            fps.projectVelocityOnIntent = 0.5f;
            fps.momentumDegradation = 4f;
            fps.hoverSpeed = 6f;
            fps.climbGravityMultiplier = 0.5f;
            return fps;
        });

        /// <summary>The runner's brain when a monster drives it: its rifle is hitscan, so the shot arrives at once.</summary>
        public static MonsterConfig MonsterConfig => Once("monster", () => {
            var monster = Config<MonsterConfig>("MonsterConfig");
            monster.attackTravelSpeed = 1000f;
            return monster;
        });

        /// <summary>
        /// Forwards to Arena's cached loadout, so the hero and Arena share one instance.
        /// </summary>
        public static WeaponLoadout Loadout => Arena.HeroLoadout;

        public static CritterConfig HeroConfig => Once("hero", () => {
            var hero = Config<CritterConfig>("Runner");
            hero.hitPoints = 100;
            hero.movement = FPSControllerConfig;
            hero.loadout = Loadout;
            hero.monster = MonsterConfig;
            hero.audio = CritterAudio;
            return hero;
        });

        public static CritterAudioConfig CritterAudio => Once("critter audio", () => {
            var audio = Config<CritterAudioConfig>("CritterAudio");
            // Every public field gets a sound named "critter_" plus the field name, so each field
            // must accept a Sound. A field whose name ends in "Loop" loops and blocks duplicates
            // on the same transform.
            foreach (var f in typeof(CritterAudioConfig).GetFields()) {
                bool loop = f.Name.EndsWith("Loop");
                f.SetValue(audio, Sound("critter_" + f.Name, loop, preventDuplicates: loop));
            }
            return audio;
        });

        /// <summary>The critter prefab: hero when its controller is Human, monster when NPC.</summary>
        public static GameObject Runner => Once("runner", () => EngineLoop.MakeAsset(() => World.CritterPrefab("Runner", HeroConfig, Critter.Controller.Human)));

        public static ScriptableObjectReferenceCache ReferenceCache => Once("refcache", () => {
            var cache = Config<ScriptableObjectReferenceCache>("ReferenceCache");
            var entries = new List<SOCacheEntry>();
            // Only the pool's regular maps get entries, keyed by scene: Map01 becomes "map-Map01".
            // The debug maps are left out.
            foreach (var map in MapPool.maps) entries.Add(new SOCacheEntry("map-" + map.mapSceneName, map));
            return cache.Set("entries", entries);
        });

        public static AudioConstants AudioConstants => Once("audioconstants", () => Config<AudioConstants>("AudioConstants"));

        /// <summary>The Persistent Systems prefab that PersistentInitializer makes once.</summary>
        public static GameObject PersistentSystems => Once("persistent", () => EngineLoop.MakeAsset(() => {
            var go = new GameObject("Persistent Systems");
            go.AddComponent<SaveManager>().Set("referenceCache", ReferenceCache);
            var music = Wiring.Obj("Music", go.transform).AddComponent<AudioSource>();
            // The background source stays silent until AudioManager plays it.
            music.playOnAwake = false;
            go.AddComponent<AudioManager>()
                .Set("mixer", Mixer)
                .Set("masterMixer", Group("Master"))
                .Set("sfxMixer", Group("SFX"))
                .Set("musicMixer", Group("Music"))
                .Set("uiMixer", Group("UI"))
                .Set("constants", AudioConstants)
                .Set("paused", Snapshot("Paused"))
                .Set("unpaused", Snapshot("Unpaused"))
                .Set("backGroundMusicSource", music);
            return go;
        }));

        /// <summary>The HUD's bar materials: a segmented-bar shader (per-bar "_Segments") and a plain radial fill.</summary>
        public static Material SegmentedBarMaterial => Once("mat segmented", () => {
            var m = new Material(Shader.Find("UI/SegmentedBar")) { name = "SegmentedBar" };
            // Ten segments is the material's default; each bar can set its own.
            m.SetInt("_Segments", 10);
            return m;
        });
        public static Material ProgressBarMaterial => Once("mat progress", () => new Material(Shader.Find("UI/Default")) { name = "ProgressBar" });
        /// <summary>
        /// Not wrapped in Once itself, but Sound caches by name, so each access returns the same
        /// instance.
        /// </summary>
        public static Sound HitMarkerSound => Sound("hitmarker");
        public static Sound KillMarkerSound => Sound("killmarker");
    }
}
