/*
 * Drives the hero through the game's text-command runner and checks the first-person controller,
 * its movement abilities, hero switching, the following camera and the HUD. Each test opens the
 * Game scene through StartMap, which waits half a second for the map to settle, and may move the
 * hero with Place before sending input. Input goes to Run as commands: an axis or button keeps the
 * value sent until it is changed, "wait" advances game seconds and "frames" advances whole frames.
 * The hero and fps properties are looked up again on every use, so after a hero switch they point
 * at the new hero.
 */
using System.Linq;
using quicken.Example;
using UnityEngine;
using Xunit;

namespace quicken.Tests {
    /// <summary>The hero moves, the camera follows.</summary>
    public class HeroTests : GameTest {
        Critter hero => ServiceLocator.Get<CritterManager>().hero;
        FPSController fps => hero.fps;

        void StartMap() {
            Start("Game");
            Run("wait 0.5");
        }

        /// <summary>
        /// Puts the hero at a spot with a heading and no leftover speed, then lets two frames pass
        /// so physics and the controller see the new pose before any input arrives. Without
        /// clearing velocity, speed carried from before the teleport would skew the speed and state
        /// checks that follow.
        /// </summary>
        void Place(Vector3 position, float yaw = 0) {
            fps.Teleport(position);
            fps.transform.rotation = Quaternion.Euler(0, yaw, 0);
            fps.ClearVelocity();
            Run("frames 2");
        }

        [Fact]
        public void WalkStrafeJumpAndLook() {
            StartMap();
            Assert.True(fps.isGrounded);
            // One second of full forward input must put the hero between 6 and 9 units along z,
            // already moving at close to 8 units per second.
            Run("axis Walk 1", "wait 1");
            Assert.InRange(fps.position.z, 6f, 9f);
            Assert.InRange(fps.velocity.z, 7.5f, 8.5f);
            Run("axis Walk 0", "axis Strafe -1", "wait 0.5");
            Assert.True(fps.velocity.x < -7f);
            // Jump is held for six frames so the controller sees the press; the hero must be
            // airborne right after and back on the ground within a second.
            Run("axis Strafe 0", "button Jump down", "frames 6", "button Jump up");
            Assert.False(fps.isGrounded);
            Run("wait 1");
            Assert.True(fps.isGrounded);
            var yaw = fps.transform.eulerAngles.y;
            // A look value of 10 held for exactly one frame must turn the view by 6 degrees.
            Run("axis LookHorizontal 10", "frames 1", "axis LookHorizontal 0");
            Assert.Equal(yaw + 6f, fps.transform.eulerAngles.y, 1);
            ServiceLocator.Get<UserSettings>().isMouseYInverted = true;
            // With Y inverted, a positive vertical look pitches the camera target up; Euler angles
            // come back between 0 and 360, so a pitch of minus 6 reads as 354.
            Run("axis LookVertical 10", "frames 1", "axis LookVertical 0");
            Assert.Equal(360f - 6f, fps.cameraTarget.localEulerAngles.x, 1);
        }

        [Fact]
        public void Sprint_BurnsFuelUntilEmpty_ThenFuelRegens() {
            StartMap();
            Place(new Vector3(-40, 0.05f, -40));
            Run("axis Walk 1", "button Sprint down", "wait 1");
            Assert.True(fps.isSprinting);
            // After one second of sprinting about 2 units of fuel must be left; 2.2 seconds more
            // must drain it below 0.2 and end the sprint on its own, with Sprint still held.
            Assert.Equal(2f, fps.fuel.remaining, 1);
            Run("wait 2.2");
            Assert.False(fps.isSprinting);
            Assert.True(fps.fuel.remaining < 0.2f);
            var low = fps.fuel.remaining;
            Run("button Sprint up", "wait 3");
            // With Sprint released the fuel must refill by 1.5 over three seconds, a rate of 0.5
            // per second from wherever it bottomed out.
            Assert.Equal(low + 1.5f, fps.fuel.remaining, 1);
        }

        [Fact]
        public void AirJump_NeedsAFreshPress_AndLandingRestoresIt() {
            StartMap();
            // Holding Jump from the ground gives only the normal jump, so the one air jump stays
            // unused.
            Run("button Jump down", "wait 0.3");
            Assert.Equal(1, fps.airjumpsRemaining);
            // Releasing for a frame and pressing again is what spends the air jump, and it must
            // send the hero up faster than 5 units per second.
            Run("button Jump up", "frames 1", "button Jump down", "frames 2", "button Jump up");
            Assert.Equal(0, fps.airjumpsRemaining);
            Assert.True(fps.velocity.y > 5f);
            Run("wait 2");
            Assert.True(fps.isGrounded);
            // Touching ground gives the air jump back.
            Assert.Equal(1, fps.airjumpsRemaining);
        }

        [Fact]
        public void WallRun_AlongTheWall_AndWallJumpNeedsAFreshPress() {
            StartMap();
            // Just beside a wall on the hero's right, so walking forward and jumping starts a wall
            // run within ten frames.
            Place(new Vector3(0.2f, 0.05f, 8));
            Run("axis Walk 1", "button Jump down", "frames 10");
            Assert.True(fps.isWallNearbyOnRight);
            Assert.True(fps.isWallrunning);
            Assert.Equal(1, fps.walljumpsRemaining);
            // Twenty more frames with Jump still held must not use the wall jump; only a new press
            // does.
            Run("frames 20");
            Assert.Equal(1, fps.walljumpsRemaining);
            Run("button Jump up", "frames 1", "button Jump down", "frames 2", "button Jump up");
            Assert.Equal(0, fps.walljumpsRemaining);
            // The first dot of the wall jump counter must turn from white once the jump is spent,
            // and the jump pushes the hero towards negative x, away from the right-hand wall.
            Assert.NotEqual(Color.white, Host.Find("WallJumpCounter/Dot0").GetComponent<UnityEngine.UI.Image>().color);
            Assert.True(fps.velocity.x < -5f);
        }

        [Fact]
        public void Climb_Hover_AndSlideOnASteepSlope() {
            StartMap();
            // Facing a wall straight ahead, where jumping while walking starts a climb instead of
            // a wall run.
            Place(new Vector3(-10, 0.05f, 18.5f));
            Run("axis Walk 1", "button Jump down", "frames 6");
            Assert.True(fps.isWallNearbyInFront);
            Assert.True(fps.isClimbing);
            Run("button Jump up", "axis Walk 0", "wait 1.5");
            Place(new Vector3(-40, 0.05f, -40));
            Run("axis Hover 1", "wait 0.5");
            Assert.True(fps.velocity.y > 3f);
            Run("axis Hover 0", "wait 2");
            // Three units up over a steep slope; 35 frames are enough to land and start sliding
            // down it towards negative z.
            Place(new Vector3(-20, 3f, 10.4f));
            Run("frames 35");
            Assert.True(fps.isSliding);
            Assert.True(fps.velocity.z < -2f);
        }

        [Fact]
        public void Momentum_IsHeldThroughAShortTouchdown() {
            StartMap();
            Place(new Vector3(-40, 0.05f, -40));
            // Launch speed is written straight into the rigidbody, past the controller, and the
            // hero must turn part of the 25 forward into momentum.
            fps.rigidbody.velocity = new Vector3(0, 6, 25);
            Run("axis Walk 1", "frames 10");
            Assert.True(fps.momentum > 5f);
            var held = fps.momentum;
            // After landing, momentum must still be above zero, then fully decay within another
            // 1.5 seconds.
            Run("wait 0.8");
            Assert.True(fps.isGrounded);
            Assert.True(fps.momentum > 0f);
            Run("wait 1.5");
            Assert.Equal(0f, fps.momentum);
        }

        [Fact]
        public void Bunnyhop_AJumpRightAfterLandingBoostsSpeed() {
            StartMap();
            Place(new Vector3(-40, 0.05f, -40));
            // Jump stays held for the rest of the test, so the hero jumps again as soon as it
            // lands; the first hop moves at walking speed between 7 and 9, and the one after
            // landing must exceed 10.
            Run("axis Walk 1", "wait 0.5", "button Jump down", "wait 0.3");
            Assert.InRange(fps.horizontalVelocity.magnitude, 7f, 9f);
            Run("wait 0.8");
            Assert.True(fps.horizontalVelocity.magnitude > 10f);
        }

        [Fact]
        public void FirstHumanBecomesHero_AndTabCyclesIt() {
            StartMap();
            // Keeps the first hero's critter so its state can be checked after the hero role has
            // moved to another critter.
            var first = hero;
            Assert.Equal("Hero", first.name);
            Assert.Equal(CollisionLayer.Hero, first.gameObject.layer);
            // A blast of 40 damage and radius 1 set off at the hero's centre of mass, built
            // through Set on a fresh config.
            new BlastEvent(ScriptableObject.CreateInstance<BlastConfig>().Set("damage", 40).Set("radius", 1f), fps.centerOfMass, Vector3.up, false).Invoke();
            Run("wait 0.6", "key Tab down", "frames 1", "key Tab up", "frames 1", "key Tab down", "frames 1", "key Tab up", "frames 1");
            // On the scale the HUD test implies, where 56 hp shows as 0.28 and so the bar is hp
            // over 200, 0.3 is 60 hp: the 100 that a half bar shows at start, less the full 40.
            Assert.Equal(0.3f, Host.Find("Hero/CritterStatus/Bar/HealthBar/Fill").GetComponent<UnityEngine.UI.Image>().fillAmount, 2); // hit while it was the hero
            Assert.Equal("Buddy", hero.name);
            Assert.True(hero.isHero);
            // The new hero's Skin child must move to the Hero layer too, while the old hero
            // becomes an NPC on the Monster layer, body and skin.
            Assert.Equal(CollisionLayer.Hero, hero.transform.Find("Skin").gameObject.layer);
            Assert.Equal((Critter.Controller.NPC, CollisionLayer.Monster), (first.controller, first.gameObject.layer));
            Assert.Equal(CollisionLayer.Monster, first.transform.Find("Skin").gameObject.layer);
            // A critter's own floating status bar is hidden while it is the hero.
            Assert.False(hero.transform.Find("CritterStatus").gameObject.activeSelf);
            Run("key Tab down", "frames 1", "key Tab up", "frames 1");
            Assert.Equal("Hero", hero.name);
            Assert.True(Host.Find("Buddy/CritterStatus").activeSelf); // its floating bar is back
        }

        [Fact]
        public void CameraFollowsTheHero_FovFollowsSettingAndSpeed_AndIsReleasedOnDespawn() {
            StartMap();
            var cam = Camera.main;
            // At start the camera sits exactly on the hero's camera target with a field of view of
            // 84.
            Assert.Equal(fps.cameraTarget.position, cam.transform.position);
            Assert.Equal(84f, cam.fieldOfView, 0);
            Run("axis Walk 1", "button Sprint down", "wait 1.5");
            Assert.Equal(fps.cameraTarget.position.z, cam.transform.position.z, 1);
            // Sprinting must keep the camera on the target along z and widen the field of view
            // past 86.
            Assert.True(cam.fieldOfView > 86f);
            Run("axis Strafe 1", "wait 0.5");
            // Strafing right must roll the camera; a negative roll reads between 180 and 359 in
            // Euler angles.
            Assert.True(cam.transform.eulerAngles.z > 180f && cam.transform.eulerAngles.z < 359f);
            hero.Despawn();
            Run("frames 2");
            // Two frames after the despawn the camera is let go; ten frames later it must not have
            // moved, and the virtual camera now follows a placeholder object.
            var last = cam.transform.position;
            Run("frames 10");
            Assert.Equal(last, cam.transform.position);
            Assert.Equal("VCam Null Target", Find<Cinemachine.CinemachineVirtualCamera>().Follow.name);
        }

        /// <summary>
        /// Text of a TextMeshPro label and the Image of a UI element, each found by hierarchy path
        /// through Host.
        /// </summary>
        static string Text(string path) => Host.Find(path).GetComponent<TMPro.TMP_Text>().text;
        static UnityEngine.UI.Image Image(string path) => Host.Find(path).GetComponent<UnityEngine.UI.Image>();

        [Fact]
        public void HudFollowsTheHero() {
            StartMap();
            // At start the health bar is half full and the ground marker shows, since the hero
            // stands on the ground.
            Assert.Equal(0.5f, Image("HealthBar/Fill").fillAmount);
            Assert.True(Image("GroundIndicator/Marker").color.a > 0.4f);
            var blast = ScriptableObject.CreateInstance<BlastConfig>();
            blast.damage = 50;
            blast.radius = 5;
            blast.dropoff = DG.Tweening.Ease.Linear;
            // A 50-damage blast one unit ahead with linear dropoff over radius 5, which must light
            // the damage arrow by the next frame.
            new BlastEvent(blast, fps.centerOfMass + Vector3.forward, Vector3.back, false).Invoke();
            Run("frames 1");
            Assert.True(Image("DamageIndicator/Arrow").color.a > 0.8f);
            Run("axis Walk 1", "button Sprint down", "button Shoot down", "wait 1.5");
            Assert.Equal(56, hero.mort.hp);
            // An hp of 56 must show as 0.28, so the bar fills by hp over 200; by then the arrow
            // must have faded.
            Assert.Equal(0.28f, Image("HealthBar/Fill").fillAmount, 2);
            Assert.True(Image("DamageIndicator/Arrow").color.a < 0.1f);
            // Sprinting for 1.5 seconds must leave the fuel bar between 0.4 and 0.6 of its width.
            Assert.InRange(Host.Find("FuelBar/Fill").transform.localScale.x, 0.4f, 0.6f);
            Assert.Equal(fps.velocity.magnitude, float.Parse(Text("SpeedOverlay/Label"), System.Globalization.CultureInfo.InvariantCulture), 0.1); // a physics step behind
            Assert.Equal(Color.white, Image("InputOverlay/Forward").color);
            Assert.True(Image("RightWallIndicator/Marker").color.a > 0.4f);
            // Shoot held throughout must have emptied the clip, so the ammo bar is empty and the
            // reload message is visible.
            Assert.Equal(0f, Image("Ammo/Fill").fillAmount);
            Assert.Equal("RELOADING", Text("ReloadMessage/Label"));
            Assert.True(Host.Find("ReloadMessage/Label").activeInHierarchy);
            Assert.Equal("1.00", Text("Record01/Value"));
            Assert.StartsWith("059 FPS", Text("FramePerSecondDisplay/Label"));
            Place(new Vector3(-40, 0.05f, -40));
            // Jump is pressed, released, then pressed again in the air to spend the air jump; 0.4
            // seconds later the hero is still up, so the ground marker has faded.
            Run("button Shoot up", "button Jump down", "frames 3", "button Jump up", "frames 2", "button Jump down", "frames 2", "button Jump up", "wait 0.4");
            Assert.True(Image("GroundIndicator/Marker").color.a < 0.1f);
            Assert.NotEqual(Color.white, Image("AirJumpCounter/Dot0").color);
            Assert.Equal(0.5f, Image("CritterStatus/Bar/HealthBar/Fill").fillAmount);
            fps.Set("_targetPitch", 40f); // looking down
            Run("frames 1");
            // A second blast from one unit away, ahead and to the left, the offset normalised to
            // length 1.
            new BlastEvent(blast, fps.centerOfMass + new Vector3(-1, 0, 1).normalized, Vector3.back, false).Invoke();
            Assert.Equal(142.5f, Host.Find("DamageIndicator/Arrow").transform.localEulerAngles.z, 1); // ahead and left, seen from the pitched view
        }
    }
}
