using System.Collections.Generic;
using System.Linq;
using quicken.Example;
using UnityEngine;
using Xunit;

namespace quicken.Tests {
    /// <summary>Monsters, gadgets, encounters and the end of a run, in the Debug Room.</summary>
    public class RunTests : GameTest {
        Critter hero => ServiceLocator.Get<CritterManager>().hero;
        FPSController fps => hero.fps;

        void StartDebugMap() {
            Start("DebugMap");
            Run("wait 0.5");
        }

        void Place(Vector3 position) {
            fps.Teleport(position);
            fps.ClearVelocity();
            Run("frames 2");
        }

        static Critter Named(string name) => GameObject.Find(name).GetComponent<Critter>();
        static SID State(Critter critter) => critter.fsm.Get<SID>("current");
        static string Text(string path) => Host.Find(path).GetComponent<TMPro.TMP_Text>().text;
        static Critter[] Spawned() => Object.FindObjectsOfType<SpawnPointClient>().Select(c => c.GetComponent<Critter>()).ToArray();
        static SpawnPoint Spawner(string name) => GameObject.Find(name).GetComponent<SpawnPoint>();

        /// <summary>A blast of the hero's at the critter's centre, as a shot landing on it.</summary>
        static void HitByHero(Critter critter, int damage, float stunChance = 0) {
            var blast = ScriptableObject.CreateInstance<BlastConfig>();
            blast.damage = damage;
            blast.radius = 1;
            blast.stunChance = stunChance;
            new BlastEvent(blast, critter.fps.centerOfMass, Vector3.up, true).Invoke();
        }

        static void KillSpawned() {
            foreach (var critter in Spawned()) HitByHero(critter, 1000);
        }

        /// <summary>The FSM's logged transitions of one monster ("Idle >> Chase").</summary>
        string[] Transitions(string name) =>
            Log.Split('\n').Where(l => l.StartsWith(name + " :: ")).Select(l => l.Substring(name.Length + 4).Trim()).ToArray();

        /// <summary>Turns the hero's view to look at a point.</summary>
        void LookAt(Vector3 point) {
            var euler = Quaternion.LookRotation(point - fps.cameraTarget.position).eulerAngles;
            fps.Set("_targetYaw", euler.y).Set("_targetPitch", euler.x > 180 ? euler.x - 360 : euler.x);
        }

        // ---- monsters ----

        [Fact]
        public void MonsterIdles_ChasesAHorn_AttacksInRange_IsStunned_AndObeysThePlayer() {
            StartDebugMap();
            var grunt = Named("Grunt");
            grunt.fsm.Set("debug", true);
            Place(new Vector3(60, 0.05f, 75)); // behind it, out of its cone of vision
            Run("frames 30");
            Assert.Equal(SID.Idle, State(grunt));
            Run("key F down", "frames 1", "key F up", "frames 1");
            Assert.Equal((SID.Chase, hero.GetComponentInChildren<Horn>().noisePosition), (State(grunt), grunt.fsm.data.lastNoisePosition));
            Run("wait 2.5"); // it closed in, saw the hero in range and emptied its blaster: two hits of 4
            Assert.Equal(92, hero.mort.hp);
            Assert.True(grunt.wpn.weaponState.isReloading);
            Assert.Equal(SID.Chase, State(grunt)); // no attack while it cannot fire
            Place(new Vector3(0, 0.05f, 0)); // out of sight and hearing
            HitByHero(grunt, 1, stunChance: 1);
            Run("frames 2");
            Assert.Equal(SID.Stunned, State(grunt));
            Run("wait 1");
            Assert.Equal(SID.Chase, State(grunt)); // the hit is remembered
            ServiceLocator.Get<CritterManager>().SetPlayableCharacter(grunt);
            Run("axis Walk 1", "wait 0.5");
            Assert.Equal(SID.Player, State(grunt));
            Assert.Equal(8.06f, grunt.fps.horizontalVelocity.magnitude, 2); // walking as the hero walks
            Assert.Equal(new[] { "Idle >> Chase", "Chase >> Attack", "Attack >> Chase" }, Transitions("Grunt").Take(3));
            Assert.Equal(new[] { "Chase >> Stunned", "Stunned >> Idle", "Idle >> Chase", "Chase >> Player" }, Transitions("Grunt").TakeLast(4));
        }

        [Fact]
        public void Alerts_ComeFromShotsSprintsHitsAndSightInRange_AndFadeWithTheirMemory() {
            StartDebugMap();
            var grunt = Named("Grunt");
            Run("button Shoot down", "frames 3", "button Shoot up", "frames 2");
            Assert.Equal((SID.Idle, false), (State(grunt), grunt.fsm.data.alerted)); // 85 units away: out of hearing

            Place(new Vector3(60, 0.05f, 75));
            Run("button Shoot down", "frames 1", "button Shoot up", "frames 1");
            Assert.Equal(SID.Chase, State(grunt));
            Assert.True(Vector3.Distance(fps.cameraTarget.position, grunt.fsm.data.alertPosition) < 0.05f); // the shooter's eyes
            Place(new Vector3(0, 0.05f, 0)); // gone before it turns: the noise is all it has
            Run("wait 5.5");
            Assert.Equal(SID.Chase, State(grunt));
            Run("wait 0.6");
            Assert.Equal(SID.Idle, State(grunt));

            StartDebugMap();
            grunt = Named("Grunt");
            Place(new Vector3(60, 0.05f, 75));
            Run("axis Walk 1", "button Sprint down", "frames 2");
            Assert.Equal(SID.Chase, State(grunt));
            Assert.Equal("(60.00, 1.10, 75.00)", grunt.fsm.data.alertPosition.ToString("0.00")); // where the sprint began

            StartDebugMap();
            grunt = Named("Grunt");
            HitByHero(grunt, 1);
            Run("frames 2");
            Assert.Equal(SID.Chase, State(grunt));
            Assert.True(hero.transform.position == grunt.fsm.data.alertPosition); // where the shooter stood

            StartDebugMap();
            grunt = Named("Grunt");
            Place(new Vector3(60, 0.05f, 45)); // in front of it, in its cone of vision
            Assert.Equal((SID.Chase, true), (State(grunt), grunt.fsm.data.heroInSight));
            Run("frames 10");
            Assert.True(fps.centerOfMass == grunt.fsm.data.alertPosition); // a hero standing still is where it is seen
            Run("axis Strafe 1", "frames 20");
            Assert.True(Vector3.Distance(fps.centerOfMass, grunt.fsm.data.lastSightedPosition) < 0.5f); // its blaster's shot arrives at once

            // Rifle rounds finish it: it does not swallow the gems they knock out of it.
            for (int i = 0; i < 6; i++) {
                new BlastEvent(Arena.RifleBlast, grunt.fps.centerOfMass, Vector3.up, true).Invoke();
                Run("frames 20");
            }
            Assert.False(grunt);
        }

        [Fact]
        public void Fsm_PlayerControlComesFirst_ThenStun_ThenTheAlert() {
            StartDebugMap();
            var grunt = Named("Grunt");
            grunt.fsm.Set("debug", true);
            Place(new Vector3(60, 0.05f, 75));
            Run("key F down", "frames 1", "key F up");
            HitByHero(grunt, 1, stunChance: 1);
            var critters = ServiceLocator.Get<CritterManager>();
            var runner = hero;
            critters.SetPlayableCharacter(grunt); // stunned and alerted, but the player's now
            Run("frames 3");
            critters.SetPlayableCharacter(runner); // back through Startup, still stunned
            Run("frames 3", "wait 1.5");
            Assert.Equal(new[] { "Idle >> Chase", "Chase >> Player", "Player >> Startup", "Startup >> Chase", "Chase >> Stunned", "Stunned >> Idle", "Idle >> Chase" },
                Transitions("Grunt"));
        }

        [Fact]
        public void Threat_TheHerosAimBesideAChasingMonster_MakesItDodge() {
            float[] xs = new float[2];
            foreach (var aim in new[] { false, true }) {
                StartDebugMap();
                var grunt = Named("Grunt");
                Place(new Vector3(60, 0.05f, 75));
                Run("key F down", "frames 1", "key F up", "wait 2.6"); // it closed in and is reloading
                if (aim) LookAt(grunt.fps.centerOfMass + Vector3.right);
                Run("frames 2");
                Assert.Equal(aim, grunt.fsm.data.threatened);
                Run("wait 0.4");
                xs[aim ? 1 : 0] = grunt.fps.position.x;
            }
            Assert.Equal(60f, xs[0], 2);
            Assert.True(xs[1] < 58f);
        }

        [Fact]
        public void Turret_FiresAlongItsForward_ExceptWhileReloading() {
            StartDebugMap();
            var turret = Named("Turret");
            var shots = new List<(float time, bool reloading, Vector3 direction)>();
            WeaponFire.onFire += w => { if (w.controller.owner == turret) shots.Add((Time.time, w.weaponState.isReloading, w.raw_ray.direction)); };
            Run("wait 3");
            Assert.Equal(6, shots.Count);
            Assert.All(shots, s => Assert.True(!s.reloading && s.direction == Vector3.left));
            Assert.Equal(92 / 60f, shots[2].time - shots[1].time, 3); // two rounds left, then the 1.5 s reload
            ServiceLocator.Get<CritterManager>().SetPlayableCharacter(turret);
            Run("frames 2");
            Assert.Equal(turret.fps.cameraTarget.position, Camera.main.transform.position);
        }

        // ---- gadgets ----

        [Fact]
        public void GadgetsActOnTheHero() {
            StartDebugMap();
            Place(new Vector3(-30, 0.05f, 0)); // the fuel drain pad
            Run("wait 0.5");
            Assert.Equal(1.1f, fps.fuel.remaining, 2);

            Place(new Vector3(-30, 0.05f, 15.5f));
            Run("axis Walk 1", "frames 12", "axis Walk 0");
            var well = GameObject.Find("GravWell").transform;
            var link = well.GetComponentInChildren<LineRenderer>();
            Assert.True(link.enabled);
            Assert.True(fps.velocity.z > 20f);
            Run("wait 0.5");
            Assert.Equal(0, well.childCount); // out of the well, the link is gone

            Place(new Vector3(-30, 0.05f, 38));
            Run("axis Walk 1", "wait 0.2", "axis Walk 0");
            Assert.True(fps.velocity.y > 15f); // the grav field throws it up

            Run("wait 2");
            Place(new Vector3(-30, 2f, 60));
            var top = 0f;
            for (int i = 0; i < 60; i++) { Run("frames 1"); top = Mathf.Max(top, fps.position.y); }
            Assert.Equal(5f, top, 2); // off the trampouline, its jump height

            Run("wait 2");
            Place(new Vector3(-30, 0.05f, 78));
            Run("axis Walk 1", "wait 0.6", "axis Walk 0");
            Assert.True(GameObject.Find("Crate").transform.position.y > 1f); // kicked up off the floor

            var horn = hero.GetComponentInChildren<Horn>();
            Run("key F down", "frames 2");
            Assert.True(horn.isActive);
            Run("key F up", "frames 1");
            Assert.False(horn.isActive);

            Place(new Vector3(-60, 0.05f, 0)); // the plate switches the tractor beam on
            Run("wait 0.6");
            Assert.True(fps.position.y > 1f);
            Assert.True(Host.Find("TractorBeam/Beam").GetComponent<LineRenderer>().enabled);

            var slab = GameObject.Find("Slab").transform;
            Place(new Vector3(-60, 0.05f, 24)); // on both plates, out of the beam's reach
            Run("wait 1.2");
            Assert.Equal(new Vector3(-60, 6, 30), slab.position);
            Assert.Equal(24f, fps.position.z, 2);
        }

        [Fact]
        public void Sensors_AllOrAny_RepeatWhileInside_AndSleep() {
            StartDebugMap();
            var slab = GameObject.Find("Slab").transform;
            var plate = GameObject.Find("PlateA").GetComponent<AreaSensor>();
            Place(new Vector3(-62, 0.05f, 24)); // one plate of two
            Run("wait 3.2");
            Assert.Equal((true, 4), (plate.isTriggered, plate.Get<int>("triggerCount"))); // again each second while inside
            Assert.Equal(2f, slab.position.y);
            Place(new Vector3(-60, 0.05f, 24));
            Run("wait 1.2");
            Assert.Equal(6f, slab.position.y);
            Place(new Vector3(-40, 0.05f, 24));
            Run("wait 0.9");
            Assert.Equal(6f, slab.position.y);
            Run("wait 2.3"); // asleep two seconds after the last trigger, and closed a second later
            Assert.Equal((false, 2f), (plate.isTriggered, slab.position.y));

            GameObject.Find("Door").GetComponent<Door>().Set("sensorLogic", ASensorBase.CombineLogic.Any);
            Place(new Vector3(-62, 0.05f, 24));
            Run("wait 1.2");
            Assert.Equal(6f, slab.position.y);

            var once = GameObject.Find("BeamPlate").GetComponent<AreaSensor>();
            Place(new Vector3(-60, 0.05f, 0));
            Place(new Vector3(-40, 0.05f, 0));
            Place(new Vector3(-60, 0.05f, 0));
            Assert.Equal((true, 1), (once.isTriggered, once.Get<int>("triggerCount")));
            Run("wait 5");
            Assert.Equal((false, 1), (once.isTriggered, once.Get<int>("triggerCount")));
        }

        // ---- encounters ----

        [Fact]
        public void TheSensorStartsTheWavesOneAfterAnother() {
            StartDebugMap();
            Place(new Vector3(60, 0.05f, -20)); // the encounter's sensor
            Place(new Vector3(0, 0.05f, 0));
            Run("wait 0.9");
            Assert.Empty(Spawned()); // a second's delay
            Run("wait 0.2");
            Assert.Single(Spawned());
            Run("wait 2");
            Assert.Equal(2, Spawned().Length); // two seconds' cooldown
            Run("wait 3");
            Assert.Equal(2, Spawned().Length); // the population cap
            KillSpawned();
            Run("wait 2.5");
            Assert.Single(Spawned()); // the last of three
            Assert.Contains("SpawnA is out of reserves.", Log);
            Assert.DoesNotContain("Wave 1 of Encounter has begun.", Log);
            KillSpawned();
            Run("frames 3");
            Assert.Contains("Wave 1 of Encounter has begun.", Log);
            Assert.Single(Spawned()); // no delay
            Assert.Equal("Wave2", Spawned()[0].transform.parent.name);
            KillSpawned();
            Run("frames 2");
            Assert.Contains("Encounter has finished.", Log);
            Assert.Contains("VictoryEncounter has begun.", Log); // its sensor saw the end and switched it on
            Assert.Null(GameObject.Find("Encounter"));

            // Another encounter's wave finishing leaves one that waits for its sensor waiting.
            StartDebugMap();
            var mark = Log.Length;
            GameObject.Find("VictorySwitch").GetComponent<ObjectActivator>().Get<GameObject>("target").SetActive(true);
            Run("wait 1.2");
            KillSpawned();
            Run("frames 3");
            Assert.Contains("VictoryEncounter has finished.", Log.Substring(mark));
            Assert.DoesNotContain("of Encounter has begun.", Log.Substring(mark));
        }

        [Fact]
        public void SpawnPoint_WaitsWhileBlocked_FinishesOnlyWhenItsClientsAreGone_AndNeverWithoutReserves() {
            StartDebugMap();
            Place(new Vector3(60, 0.05f, -20));
            Place(new Vector3(56, 0.05f, -50)); // standing on SpawnA's spot
            Run("wait 3");
            Assert.Empty(Spawned());
            Place(new Vector3(0, 0.05f, 0));
            Run("wait 2");
            Assert.Single(Spawned());

            var spawner = Spawner("SpawnA");
            Run("wait 2");
            KillSpawned();
            Run("wait 2.5");
            Assert.Equal((true, false), (spawner.isOutOfReserves, spawner.isFinished)); // its last client lives
            Assert.False(spawner.gameObject.activeSelf);
            KillSpawned();
            Run("frames 1");
            Assert.True(spawner.isFinished);
            Assert.Contains("SpawnA is finished.", Log);

            // With no reserves set it spawns for ever: never finished, however many of its clients die.
            StartDebugMap();
            var mark = Log.Length;
            var endless = Spawner("SpawnA").Set("reserves", 0);
            endless.transform.position += Vector3.up * 150; // no ground within reach below: spawns at its own place
            Place(new Vector3(60, 0.05f, -20));
            Run("wait 1.2");
            KillSpawned();
            Run("wait 2.1");
            Assert.False(endless.isFinished);
            Assert.DoesNotContain("Wave 1 of Encounter has begun.", Log.Substring(mark));
            Assert.Equal(new Vector3(56, 0, -50), Vector3.Scale(Spawned().Single().transform.position, new Vector3(1, 0, 1)));
        }

        // ---- the end of a run ----

        [Fact]
        public void TheGoalOpensVictory_WithKillsTimeParAndBest_AndDeathOpensDefeat() {
            StartDebugMap();
            HitByHero(Named("Grunt"), 1000);
            Run("axis Walk 1", "wait 2");
            Assert.Equal("00:02.48", Text("StopwatchOverlay/Label"));
            Run("wait 3");
            Assert.Equal(new[] { "Game", "DebugMap", "Victory" }, LoadedScenes());
            var conclusion = ServiceLocator.Get<ConclusionManager>();
            Assert.Equal(("1", "00:04.08", "00:30.00", "00:04.08"), (Text("Kills/Value"), Text("Time/Value"), Text("Par/Value"), Text("Best/Value")));
            Assert.True(Host.Find("NewRecord").activeSelf);
            Assert.Equal(conclusion.finishTime, PlayerPrefs.GetFloat("BestTime_DebugMap"));

            StartDebugMap();
            new BlastEvent(ScriptableObject.CreateInstance<BlastConfig>().Set("damage", 1000), fps.centerOfMass, Vector3.up, false).Invoke();
            Run("wait 0.2");
            Assert.Equal(new[] { "Game", "DebugMap", "Defeat" }, LoadedScenes());
            Assert.Equal("00:00.50", Text("CompletionTimeLabel/Label"));
        }

        [Fact]
        public void BestTime_IsKeptAcrossRuns_AndBeatenOnlyWhenStrictlyFaster() {
            (bool record, string best) Finish(bool sprint) {
                StartDebugMap();
                Run("axis Walk 1", sprint ? "button Sprint down" : "frames 1", "wait 6");
                return (Host.Find("IntermissionPanel").transform.Find("NewRecord").gameObject.activeSelf, Text("Best/Value"));
            }
            Assert.Equal((true, "00:04.08"), Finish(false));
            var walk = ServiceLocator.Get<ConclusionManager>().finishTime;
            Assert.Equal((false, "00:04.08"), Finish(false));
            Assert.Equal(walk, ServiceLocator.Get<ConclusionManager>().finishTime); // a tie keeps the old record
            Assert.Equal((true, "00:02.80"), Finish(true));
            Assert.Equal((false, "00:02.80"), Finish(false));
            Assert.Equal(2.807f, PlayerPrefs.GetFloat("BestTime_DebugMap"), 3);
        }
    }
}
