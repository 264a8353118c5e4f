using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using static quicken.Example.Wiring;

namespace quicken.Example {
    /// <summary>
    /// The HUD overlays of the Game scene and the critters' floating status bar, wired as the editor
    /// would have saved them. The round bars fill half a circle at full (the overlays pass twice the
    /// total), so their fills start at 0.5.
    /// </summary>
    public static class Hud {
        static readonly Color red = new Color(0.9f, 0.2f, 0.2f), yellow = new Color(1f, 0.8f, 0.2f), green = new Color(0.3f, 0.9f, 0.4f);
        static readonly Color fuelColor = new Color(1f, 0.6f, 0.1f), faint = new Color(0, 0, 0, 0.2f), clear = new Color(1, 1, 1, 0);
        static Color[] HealthColors() => new[] { red, yellow, green };

        /// <summary>Every overlay under hud; herocam (for UIShaker) defaults to the scene's CameraManager's.</summary>
        public static void Build(Transform hud, Camera herocam = null) {
            bool wasActive = hud.gameObject.activeSelf;
            hud.gameObject.SetActive(false); // all wired before any Awake, also when built into a live scene
            if (!herocam) herocam = Object.FindObjectOfType<CameraManager>()?.herocam;

            // The crosshair cluster sways with the hero camera's motion.
            var shaker = UI("UIShaker", hud).AddComponent<UIShaker>().Set("lerpScalar", 10f).Set("offsetScalar", Vector2.one).Set("herocam", herocam);
            shaker.enabled = herocam; // no camera, no sway (UIShaker reads it every Update)
            var center = shaker.transform;

            var health = Obj("HealthOverlay", center).AddComponent<HealthOverlay>();
            var deltaBar = Segmented("DeltaBar", health.transform, new Color(1, 1, 1, 0.8f), 10);
            var healthBar = Segmented("HealthBar", health.transform, green, 10);
            var iconAxis = Obj("IconAxis", health.transform).transform;
            health.Set("icon", Img("Icon", iconAxis, green)).Set("iconAxis", iconAxis).Set("deltaColor", new Color(1, 1, 1, 0.8f))
                .Set("colors", HealthColors()).Set("healthBar", healthBar).Set("deltaBar", deltaBar);

            var weapon = Obj("WeaponOverlay", center).AddComponent<WeaponOverlay>();
            weapon.Set("ammo", Segmented("Ammo", weapon.transform, Color.white, 1)).Set("reload", Progress("Reload", weapon.transform, yellow))
                .Set("hitMarker", Img("HitMarker", weapon.transform, clear)).Set("killMarker", Img("KillMarker", weapon.transform, red.Alpha(0)));
            weapon.Get<ProgressBar>("reload").gameObject.SetActive(false); // shown while a burst or reload cools down
            weapon.hitAudio = Assets.HitMarkerSound;
            weapon.killAudio = Assets.KillMarkerSound;

            var fuel = Obj("FuelOverlay", center).AddComponent<FuelOverlay>();
            var fuelBar = Obj("FuelBar", fuel.transform).AddComponent<ScaledProgressBar>();
            fuelBar.Set("fill", Img("Fill", fuelBar.transform, fuelColor).transform).Set("min", new Vector3(0, 1, 1)).Set("max", Vector3.one);
            fuel.Set("progressBar", fuelBar).Set("leftNotch", Img("LeftNotch", fuel.transform, fuelColor).transform).Set("rightNotch", Img("RightNotch", fuel.transform, fuelColor).transform);

            Counter("AirJumpCounter", center, JumpCounter.JumpType.AirJump, Assets.FPSControllerConfig.airJumps);
            Counter("WallJumpCounter", center, JumpCounter.JumpType.WallJump, Assets.FPSControllerConfig.wallJumps);

            var reload = Obj("ReloadMessage", center);
            Text("Label", reload.transform).color = yellow; // found with GetComponentInChildren, so it starts active
            reload.AddComponent<ReloadMessage>();

            var damage = Obj("DamageIndicator", center);
            Img("Arrow", damage.transform, red);
            damage.AddComponent<DamageIndicator>();

            var ground = Obj("GroundIndicator", center).AddComponent<GroundIndicator>();
            ground.Set("target", Img("Marker", ground.transform, clear)).Set("onAlpha", 0.5f).Set("offAlpha", 0f);
            foreach (var side in new[] { WallIndicator.Side.Left, WallIndicator.Side.Right }) {
                var wall = Obj(side + "WallIndicator", center).AddComponent<WallIndicator>();
                wall.Set("side", side).Set("target", Img("Marker", wall.transform, clear)).Set("onAlpha", 0.5f).Set("offAlpha", 0f);
            }

            var direction = Obj("MovementDirectionIndicator", center).AddComponent<MovementDirectionIndicator>();
            var arrow = UI("Arrow", direction.transform);
            arrow.AddComponent<Image>();
            arrow.SetActive(false); // shown once the hero moves past the deadzone
            direction.Set("arrow", (RectTransform)arrow.transform).Set("radius", 256).Set("deadzone", 0.2f).Set("mode", MovementDirectionIndicator.Mode.Velocity);

            // Readouts in the corners, steady.
            var speed = Obj("SpeedOverlay", hud).AddComponent<SpeedOverlay>();
            speed.Set("label", Text("Label", speed.transform, "00.00"));

            var input = Obj("InputOverlay", hud).AddComponent<InputOverlay>();
            Image Key(string name, string label) { var key = Img(name, input.transform, faint); Text("Label", key.transform, label); return key; }
            input.Set("forward", Key("Forward", "W")).Set("left", Key("Left", "A")).Set("backward", Key("Backward", "S")).Set("right", Key("Right", "D"))
                .Set("sprint", Key("Sprint", "Shift")).Set("jump", Key("Jump", "Space")).Set("shoot", Key("Shoot", "Mouse1"))
                .Set("weapon_prev", Key("WeaponPrev", "Wheel-")).Set("weapon_next", Key("WeaponNext", "Wheel+"))
                .Set("weapons", Enumerable.Range(1, 7).Select(i => Key("Weapon" + i, i.ToString())).ToArray());

            var meter = Obj("DebugMeter", hud);
            for (int i = 0; i < 18; i++) { // DebugMeter writes records 0..17 by child order
                var record = Obj("Record" + i.ToString("00"), meter.transform);
                Text("Key", record.transform);
                Text("Value", record.transform);
                record.AddComponent<DebugMeterRecord>();
            }
            meter.AddComponent<DebugMeter>();

            var frameRate = Obj("FramePerSecondDisplay", hud).AddComponent<FramePerSecondDisplay>();
            frameRate.Set("label", Text("Label", frameRate.transform, "000 FPS\n000 AVRG")).Set("refreshRate", 0.1f);

            hud.gameObject.SetActive(wasActive);
        }

        /// <summary>The floating health bar above a critter (hidden while it is the hero): CritterStatus/Bar/HealthBar/Fill.</summary>
        public static void BuildCritterStatus(Transform critter) {
            var go = Obj("CritterStatus", critter);
            go.SetActive(false); // wired before its Awake, also on a live critter
            var bar = Obj("Bar", go.transform).transform;
            go.AddComponent<CritterStatus>().Set("offset", Vector3.up * 0.2f).Set("punchTarget", bar)
                .Set("healthBar", Segmented("HealthBar", bar, green, 10)).Set("colors", HealthColors());
            go.SetActive(true);
        }

        static GameObject UI(string name, Transform parent) {
            var go = Obj(name, parent);
            go.AddComponent<RectTransform>();
            return go;
        }

        static Image Img(string name, Transform parent, Color color, Material material = null, float fill = 1f) {
            var image = Obj(name, parent).AddComponent<Image>();
            image.color = color;
            image.fillAmount = fill;
            if (material) image.material = material;
            return image;
        }

        static SegmentedBar Segmented(string name, Transform parent, Color color, int incrementsPerSegment) {
            var bar = Obj(name, parent);
            var fill = Img("Fill", bar.transform, color, Assets.SegmentedBarMaterial, 0.5f);
            return bar.AddComponent<SegmentedBar>().Set("fill", fill).Set("incrementsPerSegment", incrementsPerSegment);
        }

        static ProgressBar Progress(string name, Transform parent, Color color) {
            var bar = Obj(name, parent);
            return bar.AddComponent<ProgressBar>().Set("fill", Img("Fill", bar.transform, color, Assets.ProgressBarMaterial, 0f));
        }

        /// <summary>A JumpCounter with its DotCounter and five dots (more than any config's jumps).</summary>
        static void Counter(string name, Transform parent, JumpCounter.JumpType type, int cap) {
            var go = Obj(name, parent);
            for (int i = 0; i < 5; i++) Img("Dot" + i, go.transform, Color.black.Alpha(0.25f));
            go.AddComponent<DotCounter>().Set("cap", cap).Set("value", 0);
            go.AddComponent<JumpCounter>().Set("jumpType", type);
        }
    }
}
