using DG.Tweening;
using UnityEngine;
using static quicken.Example.Wiring;

namespace quicken.Example {
    /// <summary>
    /// A run: monsters that think, gadgets, encounters, the goal and the end screens.
    /// </summary>
    public static class Course {
        /// <summary>What the Game scene holds for a run: the conclusion service and the stopwatch.</summary>
        public static void GameSystems() {
            Obj("ConclusionManager", null, typeof(ConclusionManager));
            var stopwatch = Obj("StopwatchOverlay", Obj("RunHUD").transform);
            Text("Label", stopwatch.transform, "00:00.00");
            stopwatch.AddComponent<StopwatchOverlay>();
        }

        /// <summary>What Map01 holds beside its movement course: the horn on the hero and the goal at the far end.</summary>
        public static void Map01() {
            HeroGear(GameObject.Find("Hero"));
            Goal(new Vector3(0, 1.9f, 80));
        }

        /// <summary>
        /// The gadget and encounter map. Areas, far enough apart that monsters neither see nor hear
        /// the others: the start at the origin and the goal 30 ahead; gadgets at x -30 (fuel, well, field,
        /// trampouline, crate) and x -60 (tractor beam, door); the Grunt at (60, 60); the
        /// encounter at (60, -45); the turret at (-60, -60).
        /// </summary>
        public static void DebugMap() {
            World.Box("Floor", new Vector3(0, -0.5f, 0), new Vector3(240, 1, 240));
            var hero = World.Spawn(Assets.Runner, "Hero", new Vector3(0, 0.05f, 0), Critter.Controller.Human);
            HeroGear(hero.gameObject);
            hero.gameObject.AddComponent<PropKicker>();
            Goal(new Vector3(0, 1.9f, 30));
            Gadgets();
            Doors();
            World.Spawn(Grunt, "Grunt", new Vector3(60, 0.05f, 60), Critter.Controller.NPC).transform.rotation = Quaternion.Euler(0, 180, 0);
            World.Spawn(Turret, "Turret", new Vector3(-60, 0.05f, -60), Critter.Controller.NPC).transform.rotation = Quaternion.Euler(0, -90, 0);
            World.Box("Backstop", new Vector3(-66, 2, -60), new Vector3(1, 4, 6));
            Encounters();
        }

        public static void Victory() {
            var panel = Obj("IntermissionPanel");
            var record = Text("NewRecord", panel.transform, "NEW RECORD!").gameObject;
            panel.AddComponent<IntermissionPanel>()
                .Set("killText", Row("Kills", panel.transform, "KILLS"))
                .Set("currentTimeText", Row("Time", panel.transform, "TIME"))
                .Set("parTimeText", Row("Par", panel.transform, "PAR"))
                .Set("bestTimeText", Row("Best", panel.transform, "BEST"))
                .Set("NewRecordLabel", record);
        }

        public static void Defeat() {
            Text("Title", null, "DEFEAT");
            var time = Obj("CompletionTimeLabel");
            Text("Label", time.transform, "00:00.00");
            time.AddComponent<CompletionTimeLabel>();
        }

        static TMPro.TextMeshProUGUI Row(string name, Transform parent, string caption) {
            var row = Obj(name, parent);
            Text("Caption", row.transform, caption);
            return Text("Value", row.transform);
        }

        // ---- the map's parts ----

        /// <summary>The horn (key F), added on the hero's scene instance.</summary>
        static void HeroGear(GameObject hero) {
            var horn = Obj("Horn", hero.transform, new Vector3(0, 1.4f, 0)).AddComponent<Horn>();
            horn.hornLoopAudio = Assets.Sound("horn_loop", loop: true, preventDuplicates: true);
            horn.hornEndAudio = Assets.Sound("horn_end");
        }

        /// <summary>
        /// A goal banner above the ground: the hero's body passes through it and its feet below, so
        /// one collider of the hero enters it (each entering collider of the hero is a victory).
        /// </summary>
        static void Goal(Vector3 position) {
            var goal = World.Box("Goalzone", position, new Vector3(8, 2, 1));
            goal.isTrigger = true;
            goal.gameObject.AddComponent<Goalzone>();
            Obj("Flag", goal.transform, typeof(MeshRenderer)).AddComponent<CheapAnimator>().config = Assets.Once("flag animation", () => Assets.Config<CheapAnimatorConfig>("FlagAnimation"));
        }

        static AreaSensor Area(string name, Vector3 position, Vector3 size, bool repeat = false, float repeatDelay = 1, float sleepAfter = 5) {
            var sensor = World.Box(name, position, size).gameObject.AddComponent<AreaSensor>()
                .Set("filter", AreaSensor.Filter.Hero).Set("canRepeat", repeat).Set("repeatDelay", repeatDelay).Set("sleepAfter", sleepAfter);
            sensor.triggerAudio = Assets.Sound("sensor");
            return sensor;
        }

        static ObjectActivator Activator(string name, GameObject target, ASensorBase sensor) =>
            Obj(name).AddComponent<ObjectActivator>().Set("target", target).Set("mode", ObjectActivator.Mode.Activate).Set("sensors", new[] { sensor });

        /// <summary>A fuel drain pad, a grav well, a grav field, a trampouline and a crate to kick.</summary>
        static void Gadgets() {
            // ChangeFuel burns at a rate per second, so the pad's sensor fires at every step inside.
            var pad = Area("FuelDrainPad", new Vector3(-30, 1, 0), new Vector3(4, 2, 4), repeat: true, repeatDelay: 0, sleepAfter: 0.5f);
            pad.triggerAudio = null;
            var drain = Obj("FuelChanger", null, new Vector3(-30, 0, 0)).AddComponent<FuelChanger>().Set("sensor", pad);
            drain.fuelChangeAmount = -2f;

            var well = Obj("GravWell", null, new Vector3(-30, 2, 20));
            var sphere = well.AddComponent<SphereCollider>();
            sphere.radius = 3;
            sphere.isTrigger = true;
            well.AddComponent<GravWell>().Set("linkVFX", LinkVFX);

            var field = World.Box("GravField", new Vector3(-30, 0.5f, 40), new Vector3(3, 1, 3));
            field.isTrigger = true;
            var gravField = field.gameObject.AddComponent<GravField>().Set("collider", field);
            gravField.bounceAudio = Assets.Sound("gravfield", preventDuplicates: true);
            gravField.idleAudio = Assets.Sound("gravfield_idle", loop: true);

            World.Box("Trampouline", new Vector3(-30, 0.1f, 60), new Vector3(3, 0.2f, 3)).gameObject.AddComponent<Trampouline>().audio = Assets.Sound("trampouline");

            var crate = World.Box("Crate", new Vector3(-30, 0.5f, 80), Vector3.one);
            crate.gameObject.layer = CollisionLayer.Pushable;
            crate.gameObject.AddComponent<Rigidbody>();
        }

        /// <summary>A noisy line drawn from its object.</summary>
        static BeamVFX Beam(string name, Transform parent = null) {
            var go = Obj(name, parent);
            return go.AddComponent<BeamVFX>().Set("line", go.AddComponent<LineRenderer>());
        }

        /// <summary>The grav well's link prefab: a beam that follows the body it is given.</summary>
        static GameObject LinkVFX => Assets.Once("fab link", () => EngineLoop.MakeAsset(() => Beam("BeamLink").gameObject.AddComponent<BeamLinkVFX>().gameObject));

        /// <summary>A tractor beam switched on by a plate under it, and a door that opens while both its plates are pressed.</summary>
        static void Doors() {
            // Off until its plate is pressed.
            var beam = Obj("TractorBeam", null, new Vector3(-60, 4, 0));
            beam.AddComponent<TractorBeam>().Set("beamVFX", Beam("Beam", beam.transform)).Set("acceleration", 80f);
            beam.SetActive(false);
            Activator("BeamSwitch", beam, Area("BeamPlate", new Vector3(-60, 0.5f, 0), new Vector3(4, 1, 4)));

            var plateA = Area("PlateA", new Vector3(-61.75f, 0.5f, 24), new Vector3(3, 1, 3), repeat: true, sleepAfter: 2);
            var plateB = Area("PlateB", new Vector3(-58.25f, 0.5f, 24), new Vector3(3, 1, 3), repeat: true, sleepAfter: 2);
            var door = Obj("Door", null, new Vector3(-60, 0, 30));
            var slab = World.Box("Slab", new Vector3(-60, 2, 30), new Vector3(6, 4, 0.5f));
            slab.transform.SetParent(door.transform, true);
            var body = slab.gameObject.AddComponent<Rigidbody>();
            body.isKinematic = true;
            var open = Obj("Open", door.transform, new Vector3(0, 6, 0));
            var d = door.AddComponent<Door>().Set("body", body).Set("openTransform", open.transform)
                .Set("sensors", new ASensorBase[] { plateA, plateB }).Set("sensorLogic", ASensorBase.CombineLogic.All);
            d.liftStartAudio = Assets.Sound("lift_start");
            d.liftMovingAudio = Assets.Sound("lift_loop", loop: true);
            d.liftStopAudio = Assets.Sound("lift_stop");
        }

        /// <summary>
        /// Two waves started by a hero sensor; when the encounter finishes, an encounter sensor has
        /// the victory encounter switched on.
        /// </summary>
        static void Encounters() {
            var trigger = Area("EncounterTrigger", new Vector3(60, 1, -20), new Vector3(6, 2, 2));
            var encounter = Obj("Encounter", null, new Vector3(60, 0, -45)).AddComponent<Encounter>().Set("sensor", trigger);
            Spawner("SpawnA", Wave("Wave1", encounter.transform), new Vector3(-4, 1, -5), delay: 1, cooldown: 2, population: 2, reserves: 3);
            Spawner("SpawnB", Wave("Wave2", encounter.transform), new Vector3(4, 1, -5), delay: 0, cooldown: 1, population: 1, reserves: 1);

            var watch = Obj("EncounterWatch", null, new Vector3(60, 0, -60)).AddComponent<EncounterSensor>().Set("filter", EncounterSensor.EncounterEvent.Finished);
            var final = Obj("VictoryEncounter", null, new Vector3(60, 0, -70));
            final.AddComponent<Encounter>().victory = true;
            Spawner("SpawnBoss", Wave("FinalWave", final.transform), new Vector3(0, 1, -5), delay: 1, cooldown: 1, population: 1, reserves: 1);
            final.SetActive(false);
            Activator("VictorySwitch", final, watch);
        }

        static Transform Wave(string name, Transform encounter) => Obj(name, encounter, typeof(Wave)).transform;

        /// <summary>A spawn point of Grunts: its delay and cooldown in whole seconds, how many alive at once, how many in all.</summary>
        static void Spawner(string name, Transform wave, Vector3 position, int delay, int cooldown, int population, int reserves) {
            Obj(name, wave, position).AddComponent<SpawnPoint>()
                .Set("delay", delay).Set("cooldown", cooldown).Set("population", population).Set("reserves", reserves)
                .Set("prefab", Grunt).audio = Assets.Sound("spawn");
        }

        // ---- assets ----

        static BlastConfig Blast(string name, int damage, float radius, float force) => Assets.Once("debug blast " + name, () => {
            var blast = Assets.Config<BlastConfig>(name);
            blast.damage = damage;
            blast.radius = radius;
            blast.force = force;
            blast.dropoff = Ease.Linear;
            return blast;
        });

        static WeaponConfig Gun(string name, float rateOfFire, int magazine, float reload, BlastConfig blast) => Assets.Once("debug gun " + name, () => {
            var gun = Assets.Config<WeaponConfig>(name);
            gun.rateOfFire = rateOfFire;
            gun.burstsPerMagazine = magazine;
            gun.reloadDelay = reload;
            gun.maxDistance = 30;
            gun.blast = blast;
            return gun;
        });

        static CritterConfig Config(string name, int hitPoints, WeaponConfig gun) => Assets.Once("debug critter " + name, () => {
            var config = Assets.Config<CritterConfig>(name);
            config.hitPoints = hitPoints;
            config.stunDuration = 1;
            config.movement = Assets.FPSControllerConfig;
            var loadout = Assets.Config<WeaponLoadout>(name + "Loadout");
            loadout.weapons = new[] { gun };
            loadout.defaultWeapon = 0;
            config.loadout = loadout;
            config.monster = Assets.Config<MonsterConfig>(name + "Brain");
            config.monster.attackTravelSpeed = 1000f; // both guns are hitscan: the shot arrives at once
            config.audio = Assets.CritterAudio;
            return config;
        });

        public static WeaponConfig Blaster => Gun("Blaster", 2, 3, 2, Blast("BlasterBlast", 4, 1, 2));
        public static WeaponConfig TurretGun => Gun("TurretGun", 4, 4, 1.5f, Blast("TurretBlast", 5, 0.5f, 0));

        /// <summary>A flying monster: the critter prefab with its FSM, shooting a blaster.</summary>
        public static GameObject Grunt => Assets.Once("debug fab grunt", () => EngineLoop.MakeAsset(() =>
            World.CritterPrefab("Grunt", Config("Grunt", 30, Blaster), Critter.Controller.NPC)));

        /// <summary>A fixed gun on the ground that fires along its forward: no FSM, an AutoFireInputProvider.</summary>
        public static GameObject Turret => Assets.Once("debug fab turret", () => EngineLoop.MakeAsset(() => {
            var config = Config("Turret", 50, TurretGun);
            var go = new GameObject("Turret") { layer = CollisionLayer.Monster };
            var critter = go.AddComponent<Critter>();
            critter.config = config;
            critter.controller = Critter.Controller.NPC;
            var capsule = go.AddComponent<CapsuleCollider>();
            capsule.center = new Vector3(0, 0.75f, 0);
            capsule.height = 1.5f;
            capsule.radius = 0.5f;
            var feet = go.AddComponent<SphereCollider>();
            feet.center = new Vector3(0, 0.25f, 0);
            feet.radius = 0.25f;
            feet.material = config.movement.walkPhysics;
            go.AddComponent<Rigidbody>().isKinematic = true;
            var eyes = Obj("CameraTarget", go.transform, new Vector3(0, config.movement.eyeLevel, 0));
            eyes.AddComponent<CameraFollowTarget>();
            go.AddComponent<FPSController>().Set("feet", feet).cameraTarget = eyes.transform;
            go.AddComponent<Mortal>();
            go.AddComponent<AutoFireInputProvider>();
            var gun = Obj("Weapon", eyes.transform).AddComponent<WeaponController>();
            gun.owner = critter;
            gun.weapon = TurretGun; // set in the prefab, so its state is there from the first frame
            Hud.BuildCritterStatus(go.transform);
            return go;
        }));
    }
}
