/*
 * Drives whole game sessions with scripted commands passed to Run, then checks sounds, debug keys,
 * replay and visual effects by what is in the scene afterwards. Each test starts a scene, feeds
 * click, button, axis, key and wait commands, and inspects objects found through ServiceLocator,
 * GameObject.Find or FindObjectsOfType. Playing picks sources by clip name, so a sound counts only
 * while it plays. Removal is checked with == null on a kept reference, which relies on
 * UnityEngine.Object treating destroyed objects as null.
 */
using System.IO;
using System.Linq;
using quicken.Example;
using UnityEngine;
using Xunit;

namespace quicken.Tests {
    /// <summary>Audio, debug commands, replay and effects.</summary>
    public class EffectsTests : GameTest {
        /// <summary>
        /// Evaluated afresh at each use, so after a scene load it gives whichever hero the
        /// CritterManager then holds.
        /// </summary>
        Critter hero => ServiceLocator.Get<CritterManager>().hero;

        /// <summary>
        /// Sources without a clip are skipped before the name is read, and a finished one-shot
        /// drops out even while its object still exists.
        /// </summary>
        static AudioSource[] Playing(string sound) =>
            Object.FindObjectsOfType<AudioSource>().Where(a => a.isPlaying && a.clip != null && a.clip.name == sound).ToArray();

        /// <summary>
        /// Calls Start first, while StartMapFromMenuKeepingSession makes the same clicks inside a
        /// session that is already running.
        /// </summary>
        void StartMapFromMenu() {
            Start();
            Run("click MapsButton", "wait 0.1", "click MapItem0", "wait 0.5");
        }

        [Fact]
        public void EventsPlayTheirSounds_LoopsFadeOut_AndOneShotsAreDestroyed() {
            StartMapFromMenu();
            // Assert.Single also fails if a second copy of the map music is playing.
            Assert.Single(Playing("music_Map01"));
            Run("button Jump down", "frames 2", "button Jump up", "wait 0.3");
            var jump = Assert.Single(Playing("critter_jump"));
            // The jump sound has no parent, so it stays where it was played rather than moving
            // with the hero.
            Assert.Null(jump.transform.parent);
            Run("wait 0.8");
            Run("axis Walk 1", "wait 0.5");
            // Unlike the jump, the walk loop is parented to the hero and routed through the SFX
            // mixer group.
            var walk = Assert.Single(Playing("critter_walkLoop"));
            Assert.Equal(hero.transform, walk.transform.parent);
            Assert.Equal(Assets.Group("SFX"), walk.outputAudioMixerGroup);
            Run("axis Walk 0", "wait 0.3");
            // Reading volume needs the source to still exist 0.3 s after release, yet the volume
            // must already be under 0.3 (0.5 × 0.6); 0.5 s later the source is gone.
            Assert.True(walk.volume < 0.5f * 0.6f);
            Run("wait 0.5");
            Assert.True(walk == null);
            Run("wait 2.5");
            // The jump source is checked about 4.6 s after it was found playing (0.8 + 0.5 + 0.3 +
            // 0.5 + 2.5), by which time it must have been destroyed.
            Assert.True(jump == null);
        }

        [Fact]
        public void UISounds_HoverPressAndDrag_AndASoundGuardedOnATransformIsHeardAgainOnceItEnds() {
            Start();
            // Hover and drag on the same button must each start exactly one sound.
            Run("hover MapsButton", "drag MapsButton", "frames 1");
            Assert.Single(Playing("ui_hover"));
            Assert.Single(Playing("ui_drag"));
            Run("axis Walk 1");
            StartMapFromMenuKeepingSession();
            Run("axis Walk 1", "wait 0.3", "axis Walk 0", "wait 1", "axis Walk 1", "wait 0.3");
            // The predicate counts only loops parented to the hero, so a second loop left over
            // from the first walk would fail.
            Assert.Single(Playing("critter_walkLoop"), a => a.transform.parent == hero.transform);

            // A guarded one-shot is heard again once it has finished: the grav field's bounce.
            UnityEngine.SceneManagement.SceneManager.LoadScene("DebugMap");
            Run("wait 0.5");
            // Each round must give exactly one bounce sound: the 2 s wait lets the first end so
            // the second is heard, and two never overlap.
            for (int i = 0; i < 2; i++) {
                // Teleport and ClearVelocity put the hero back at the same standing start, so both
                // rounds walk the same way.
                hero.fps.Teleport(new Vector3(-30, 0.05f, 38));
                hero.fps.ClearVelocity();
                Run("axis Walk 1", "wait 0.2", "axis Walk 0");
                Assert.Single(Playing("gravfield"));
                Run("wait 2");
            }
        }

        void StartMapFromMenuKeepingSession() {
            Run("click MapsButton", "wait 0.1", "click MapItem0", "wait 0.5");
        }

        [Fact]
        public void CheckpointReplayToggleAndScreenshot() {
            Start("Game");
            Run("wait 0.5");
            var start = hero.transform.position;
            Run("key H down", "frames 1", "key H up", "frames 1"); // nothing stored yet: he stays as he is
            Assert.True((start - hero.transform.position).magnitude < 0.01f && hero.transform.localScale == Vector3.one);
            // Shift+H is what stores the checkpoint here: after walking more than 5 units on, a
            // plain H must bring the hero back within 0.01 of the start.
            Run("key LeftShift down", "key H down", "frames 1", "key H up", "key LeftShift up");
            Run("axis Walk 1", "wait 1", "axis Walk 0", "wait 0.3");
            Assert.True(hero.transform.position.z > start.z + 5);
            Run("key H down", "frames 1", "key H up");
            Assert.True((start - hero.transform.position).magnitude < 0.01f);
            var replay = ServiceLocator.Get<ReplayManager>();
            Run("key R down", "frames 1", "key R up");
            Assert.Equal(ReplayManager.Status.Recording, replay.GetStatus());
            Run("key F11 down", "frames 1", "key F11 up", "frames 1");
            // The path follows the 16-character "screen capture: " prefix; the stub ScreenCapture
            // really writes a file, so File.Exists can hold, and the file is deleted afterwards.
            var shot = Log.Split('\n').First(l => l.StartsWith("screen capture: ")).Substring(16).Trim();
            Assert.True(File.Exists(shot));
            File.Delete(shot);
        }

        [Fact]
        public void ReplayRestoresRecordedPoses_WithinCapacity_AndTheGhostRetracesThePath() {
            Start("Game");
            Run("wait 0.5");
            var replay = ServiceLocator.Get<ReplayManager>();
            // framesCaptured must stop at the 30 set here even though the recording covers a whole
            // 1 s walk.
            replay.Set("capacity", 30);
            replay.Record();
            Run("axis Walk 1", "wait 1", "axis Walk 0");
            replay.Stop();
            Assert.Equal(30, replay.Get<int>("framesCaptured"));
            var end = hero.transform.position;
            replay.Play();
            Run("frames 1");
            // One frame of playback must put the hero 3 to 5 units short of where he stopped, so
            // playback starts from an earlier recorded pose.
            Assert.InRange(hero.transform.position.z, end.z - 5f, end.z - 3f);
            replay.Erase();
            // The ghost must move between 1.6 s and 2.2 s after the second walk while x stays
            // within ±1, so it follows the straight path walked.
            var ghost = Find<FPSGhost>();
            Run("axis Walk 1", "wait 1", "axis Walk 0", "wait 1.6");
            var rest = ghost.transform.position;
            Run("wait 0.6");
            Assert.NotEqual(rest, ghost.transform.position);
            Assert.InRange(ghost.transform.position.x, -1f, 1f);
        }

        [Fact]
        public void EffectsDriveWhatTheyHold_ThenEnd() {
            Start("Map02");
            Run("wait 0.5");
            // First throws if the scene holds no object named Grunt1.
            var grunt = EngineLoop.SceneObjects().First(g => g.name == "Grunt1").GetComponent<Critter>();
            var skin = grunt.transform.Find("Skin");
            // Zero damage, a stun chance of 1 and zero resistance are set so that the stun should
            // land every time.
            var stun = ScriptableObject.CreateInstance<BlastConfig>();
            stun.damage = 0;
            stun.stunChance = 1f;
            grunt.config.stunResistance = 0f;
            new BlastEvent(stun, grunt.fps.centerOfMass, Vector3.forward, true).Invoke();
            Run("frames 5");
            // Skin must be turned away from identity 5 frames in and back at identity 1 s later,
            // so the effect restores what it drove when it ends.
            Assert.NotEqual(Quaternion.identity, skin.localRotation);
            Run("wait 1");
            Assert.Equal(Quaternion.identity, skin.localRotation);

            var quad = hero.transform.Find("Quad");
            // Quad starts at scale 1 (to one decimal place); in the air it must shrink below 0.9
            // and stay under y 0.1 while the hero is above 0.5.
            Assert.Equal(1f, quad.localScale.x, 1);
            Run("button Jump down", "wait 0.4", "button Jump up");
            Assert.True(quad.localScale.x < 0.9f);
            Assert.True(quad.position.y < 0.1f && hero.transform.position.y > 0.5f);

            // The muzzle puff's Body must grow over 5 frames and be destroyed within 0.6 s more.
            Run("button Weapon_2 down", "frames 1", "button Weapon_2 up", "wait 1", "button Shoot down", "frames 2", "button Shoot up");
            var puff = GameObject.Find("MuzzlePuff(Clone)").transform.Find("Body");
            var size = puff.localScale.x;
            Run("frames 5");
            Assert.True(puff.localScale.x > size);
            Run("wait 0.6");
            Assert.True(puff == null);

            var crate = GameObject.Find("CrateC").GetComponent<DestructibleObjects>();
            // Debris must appear within 2 frames of the blast and be gone again after 1.6 s.
            new BlastEvent(Arena.CrateBlast, crate.transform.position, Vector3.up, true).Invoke();
            Run("frames 2");
            Assert.NotNull(GameObject.Find("CrateDebris(Clone)"));
            Run("wait 1.6");
            Assert.Null(GameObject.Find("CrateDebris(Clone)"));
        }

        [Fact]
        public void CheapAnimator_BobsTheGoalFlagAroundItsPlace() {
            Start("Game");
            Run("wait 0.5");
            var flag = GameObject.Find("Flag").transform;
            // Four samples 0.5 s apart must all differ yet each stay within 0.05 of the flag's
            // local origin.
            var positions = Enumerable.Range(0, 4).Select(_ => { Run("wait 0.5"); return flag.localPosition; }).ToArray();
            Assert.Equal(4, positions.Distinct().Count());
            Assert.All(positions, p => Assert.True(p.magnitude < 0.05f));
        }

        [Fact]
        public void WeaponsAndBlasts_PlayAtTheShooterAndTheEpicenter_AndMarkersAtTheCamera() {
            Start();
            // MapItem1 opens the second map; three frames of Shoot must start the rifle sound and
            // a blast and hitmarker sounds.
            Run("click MapsButton", "wait 0.1", "click MapItem1", "wait 0.5", "button Shoot down", "frames 3", "button Shoot up");
            var fire = Playing("rifle_fire").First();
            Assert.Equal(hero.wpn.transform, fire.transform.parent);
            var blast = Playing("blast").First();
            Assert.Null(blast.transform.parent);
            // The blast sound is unparented and placed more than 5 units along z, away from the
            // shooter.
            Assert.True(blast.transform.position.z > 5f);
            Assert.All(Playing("hitmarker"), a => Assert.Equal(Camera.main.transform, a.transform.parent));
            // Needed because Assert.All passes on an empty set.
            Assert.NotEmpty(Playing("hitmarker"));
        }
    }
}
