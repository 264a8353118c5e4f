using DG.Tweening;
using UnityEngine;
using static quicken.Example.Wiring;

namespace quicken.Example {
    /// <summary>
    /// Combat: the hero's weapons, the monsters, crates, killzones and gems (Map02).
    /// </summary>
    public static class Arena {
        // ---- blasts ----

        static BlastConfig Blast(string name, int damage, float radius, float force, BlastModifier drops = BlastModifier.None, float stun = 0f, bool friendlyFire = false, float directional = 0f) =>
            Assets.Once("blast " + name, () => {
                var b = Assets.Config<BlastConfig>(name);
                b.damage = damage;
                b.radius = radius;
                b.force = force;
                b.directionalForce = directional;
                b.blastModifier = drops;
                b.stunChance = stun;
                b.allowFriendlyFire = friendlyFire;
                b.dropoff = Ease.Linear;
                b.audio = Assets.Sound("blast");
                return b;
            });

        /// <summary>Each rifle round: drops health and fuel gems, may stun.</summary>
        public static BlastConfig RifleBlast => Blast("RifleBlast", 5, 1f, 2f, BlastModifier.InvokeHealthDrop | BlastModifier.InvokeFuelDrop, stun: 0.5f);
        /// <summary>The grenade: hurts its thrower too, so it can blast-jump him.</summary>
        public static BlastConfig GrenadeBlast => Blast("GrenadeBlast", 30, 4f, 20f, BlastModifier.InvokeHealthDrop, friendlyFire: true);
        /// <summary>A small pop each time a grenade bounces.</summary>
        public static BlastConfig SparkBlast => Blast("SparkBlast", 4, 1.5f, 3f);
        public static BlastConfig MartyrBlast => Blast("MartyrBlast", 50, 6f, 25f, BlastModifier.InvokeFuelDrop);
        public static BlastConfig ClawBlast => Blast("ClawBlast", 10, 0.5f, 5f);
        public static BlastConfig BomberBlast => Blast("BomberBlast", 20, 4f, 12f);
        public static BlastConfig CrateBlast => Blast("CrateBlast", 20, 3f, 10f);
        /// <summary>Pushes along the rammer's run as well.</summary>
        public static BlastConfig RamBlast => Blast("RamBlast", 15, 1f, 15f, directional: 5f);
        /// <summary>Where the ring meets a critter; pushes outward from the ring's centre as well.</summary>
        public static BlastConfig ShockBlast => Blast("ShockBlast", 10, 2f, 4f, directional: 8f);

        // ---- the hero's weapons ----

        static WeaponAudioConfig WeaponAudio(string name) => Assets.Once("weapon audio " + name, () => {
            var a = Assets.Config<WeaponAudioConfig>(name + "Audio");
            a.onFire = Assets.Sound(name + "_fire");
            a.onJam = Assets.Sound("jam");
            a.onReload = Assets.Sound("reload");
            return a;
        });

        /// <summary>Hitscan: bursts of two, held for full auto; scatters, penetrates critters and kicks back.</summary>
        public static WeaponConfig Rifle => Assets.Once("rifle", () => {
            var w = Assets.Config<WeaponConfig>("Rifle");
            w.rateOfFire = 10f;
            w.shotsPerBurst = 2;
            w.burstDelay = 0.3f;
            w.burstsPerMagazine = 3;
            w.reloadDelay = 1.5f;
            w.reloadMessage = "RELOADING";
            w.scatterAmount = 0.2f;
            w.penetrate = true;
            w.kickbackPerShot = new Vector3(0, 0, -0.5f);
            w.kickbackPerBurst = new Vector3(0, 0, -1f);
            w.blast = RifleBlast;
            w.audio = WeaponAudio("rifle");
            return w;
        });

        /// <summary>One grenade a trigger pull; faster reloads on the ground and at speed; rounds come back by themselves.</summary>
        public static WeaponConfig Launcher => Assets.Once("launcher", () => {
            var w = Assets.Config<WeaponConfig>("Launcher");
            w.color = new Color(1f, 0.6f, 0.1f);
            w.fullAuto = false;
            w.rateOfFire = 3f;
            w.burstsPerVolley = 1;
            w.burstsPerMagazine = 4;
            w.reloadDelay = 2f;
            w.reloadGrounded = 2f;
            w.reloadSpeeding = 2f;
            w.reloadSpeedingThreshold = 10f;
            w.ammoRegen = 2f;
            w.reloadMessage = "LOADING GRENADES";
            w.projectile = Grenade;
            w.blast = GrenadeBlast;
            w.audio = WeaponAudio("launcher");
            w.muzzlespawn = MuzzlePuff;
            return w;
        });

        /// <summary>A ring of smoke at the muzzle that grows, spins and fades, then is gone.</summary>
        public static GameObject MuzzlePuff => Assets.Once("muzzle puff", () => EngineLoop.MakeAsset(() => {
            var go = new GameObject("MuzzlePuff");
            var body = Obj("Body", go.transform);
            Obj("Ring", body.transform, typeof(MeshRenderer));
            go.AddComponent<BlastVFX>().Set("body", body.transform).Set("startSize", 0.2f).Set("endSize", 1.5f);
            return go;
        }));

        /// <summary>What is left of a crate: splinters that last a moment.</summary>
        public static GameObject CrateDebris => Assets.Once("crate debris", () => EngineLoop.MakeAsset(() => {
            var go = new GameObject("CrateDebris");
            Obj("Splinters", go.transform, typeof(MeshRenderer));
            go.AddComponent<Lifespan>().Set("lifespan", 1.5f);
            return go;
        }));

        /// <summary>Three huge rounds, then its holder is gibbed.</summary>
        public static WeaponConfig Martyr => Assets.Once("martyr", () => {
            var w = Assets.Config<WeaponConfig>("Martyr");
            w.color = Color.red;
            w.rateOfFire = 10f;
            w.shotsPerBurst = 3;
            w.burstsPerMagazine = 1;
            w.gibOwnerAfterBurst = true;
            w.blast = MartyrBlast;
            w.audio = WeaponAudio("martyr");
            return w;
        });

        public static WeaponLoadout HeroLoadout => Assets.Once("loadout", () => {
            var loadout = Assets.Config<WeaponLoadout>("Loadout");
            loadout.weapons = new[] { Rifle, Launcher, Martyr };
            loadout.defaultWeapon = 0;
            return loadout;
        });

        /// <summary>Bounces twice (a spark each time, hopping up), homes on monsters, goes off on a critter, on alt or when it runs out.</summary>
        public static ProjectileConfig Grenade => Assets.Once("grenade", () => {
            var p = Assets.Config<ProjectileConfig>("Grenade");
            p.launchPositionOffset = new Vector3(0.2f, -0.2f, 0.5f);
            p.launchVelocity = 20f;
            p.gravity = 15f;
            p.maxSpeed = 40f;
            p.bounceCount = 2;
            p.bounceBlast = SparkBlast;
            p.upwardBounce = 4f;
            p.homingAnglePerSecond = 6f;
            p.homingRamp = 0f;
            p.homingConeAngle = 45f;
            p.homingRange = 8f;
            p.detonateOnAlternateFire = true;
            p.lifespan = 4f;
            p.maxDistanceFromOrigin = 60f;
            p.maxCount = 3;
            p.audio = Assets.Sound("grenade_launch");
            p.fab = EngineLoop.MakeAsset(() => {
                var go = new GameObject("Grenade") { layer = CollisionLayer.Projectile };
                go.AddComponent<SphereCollider>().radius = 0.15f;
                go.AddComponent<Rigidbody>().useGravity = false; // Projectile pulls it down itself
                go.AddComponent<Projectile>();
                return go;
            });
            return p;
        });

        // ---- monsters ----

        /// <summary>Monsters that stay put and never notice the hero, so shots land where aimed.</summary>
        public static MonsterConfig Dummy => Assets.Once("dummy", () => {
            var m = Assets.Config<MonsterConfig>("Dummy");
            m.preferredAltitudeIdle = 0;
            m.hyperVisionRange = 0;
            m.coneOfVisionRange = 0;
            m.auditoryRange = 0;
            m.retainHitMemoryFor = 0;
            return m;
        });

        static WeaponLoadout Claws => Assets.Once("claws", () => {
            var claw = Assets.Config<WeaponConfig>("Claw");
            claw.maxDistance = 2.5f;
            claw.rateOfFire = 1f;
            claw.blast = ClawBlast;
            var loadout = Assets.Config<WeaponLoadout>("Claws");
            loadout.weapons = new[] { claw };
            return loadout;
        });

        static CritterConfig Monster(string name, int hp, float stunResistance) => Assets.Once("critter " + name, () => {
            var c = Assets.Config<CritterConfig>(name);
            c.hitPoints = hp;
            c.stunResistance = stunResistance;
            c.movement = Assets.FPSControllerConfig;
            c.loadout = Claws;
            c.monster = Dummy;
            return c;
        });

        /// <summary>Leaves a corpse that revives; a fuel tank on its back is its weakspot.</summary>
        public static CritterConfig Grunt => Assets.Once("grunt", () => {
            var c = Monster("Grunt", 40, 0.5f);
            c.corpse = Assets.Once("corpse", () => EngineLoop.MakeAsset(() => {
                var go = new GameObject("GruntCorpse") { layer = CollisionLayer.Corpse };
                go.AddComponent<Corpse>().Set("revive", true).Set("reviveAfter", 3f);
                return go;
            }));
            return c;
        });

        /// <summary>Blows up when killed and sends out a shockwave ring.</summary>
        public static CritterConfig Bomber => Assets.Once("bomber", () => {
            var c = Monster("Bomber", 10, 0f);
            c.blastOnDeath = BomberBlast;
            c.spawnOnDeath = ShockwaveFab;
            return c;
        });

        public static GameObject GruntFab => Assets.Once("fab grunt", () => EngineLoop.MakeAsset(() => {
            var go = World.CritterPrefab("Grunt", Grunt, Critter.Controller.NPC);
            var tank = Obj("Backpack", go.transform, new Vector3(0, 1.4f, -0.5f));
            tank.layer = CollisionLayer.Monster;
            tank.AddComponent<SphereCollider>().radius = 0.2f;
            var spot = tank.AddComponent<Weakspot>();
            spot.damageMultiplier = 2f;
            spot.hitPoints = 10;
            var lid = Obj("Lid", tank.transform, new Vector3(0, 0.25f, 0));
            lid.layer = CollisionLayer.Corpse;
            lid.AddComponent<BoxCollider>().size = new Vector3(0.3f, 0.1f, 0.3f);
            lid.AddComponent<Rigidbody>();
            lid.AddComponent<WeakspotPart>().Set("weakspot", spot).Set("explostionForce", 8f).Set("despawnAfter", 3f);
            return go;
        }));

        public static GameObject BomberFab => Assets.Once("fab bomber", () => EngineLoop.MakeAsset(() => World.CritterPrefab("Bomber", Bomber, Critter.Controller.NPC)));

        public static GameObject ShockwaveFab => Assets.Once("fab shockwave", () => EngineLoop.MakeAsset(() => {
            var go = new GameObject("Shockwave") { layer = CollisionLayer.Effector };
            var ring = Obj("Ring", go.transform);
            var wave = go.AddComponent<Shockwave>().Set("visual", ring.transform).Set("radius", 10f).Set("thickness", 1f)
                .Set("height", 1f).Set("blast", ShockBlast).Set("expansionTime", 2f);
            wave.audio = Assets.Sound("shockwave");
            return go;
        }));

        // ---- pickups ----

        static GameObject Gem(string name, Collectible.CollectibleType type, float amount) => Assets.Once("fab " + name, () => EngineLoop.MakeAsset(() => {
            var go = new GameObject(name) { layer = CollisionLayer.Collectible };
            var gem = go.AddComponent<Collectible>();
            gem.collectibleType = type;
            gem.amount = amount;
            gem.lifeSpan = 5;
            gem.audio = Assets.Sound("gem");
            go.AddComponent<SphereCollider>().radius = 0.15f;
            go.AddComponent<Rigidbody>();
            return go;
        }));

        public static GameObject HealthGem => Gem("HealthGem", Collectible.CollectibleType.Heal, 2f);
        public static GameObject FuelGem => Gem("FuelGem", Collectible.CollectibleType.Fuel, 0.25f);

        public static WeaponAnimator_Config WeaponAnimation => Assets.Once("weapon animation", () => Assets.Config<WeaponAnimator_Config>("WeaponAnimator"));

        /// <summary>What the Game scene holds for combat.</summary>
        public static void GameSystems() {
            // The project's layer matrix: gems and shots pass through critters' bodies and each other.
            foreach (var layer in new[] { CollisionLayer.Hero, CollisionLayer.Monster, CollisionLayer.Collectible, CollisionLayer.Projectile }) {
                Physics.IgnoreLayerCollision(CollisionLayer.Collectible, layer);
            }
            Physics.IgnoreLayerCollision(CollisionLayer.Projectile, CollisionLayer.Projectile);
            Obj("CollectibleManager").AddComponent<CollectibleManager>().Set("healthGem", HealthGem).Set("fuelGem", FuelGem);

            // The view model: it bobs with the hero's speed and kicks on each shot.
            var rig = Obj("WeaponRig", Object.FindObjectOfType<CameraManager>()?.transform, new Vector3(0.25f, -0.2f, 0.4f));
            var model = Obj("Model", rig.transform);
            rig.AddComponent<WeaponAnimator_Bob>().Set("target", rig.transform).Set("config", WeaponAnimation);
            rig.AddComponent<WeaponAnimator_Fire>().Set("target", model.transform).Set("config", WeaponAnimation);
        }

        static void Spawn(GameObject fab, string name, float x, float z, float yaw = 180f) {
            World.Spawn(fab, name, new Vector3(x, 0.05f, z), Critter.Controller.NPC).transform.rotation = Quaternion.Euler(0, yaw, 0);
        }

        static void Crate(string name, float x, float z) {
            var crate = World.Box(name, new Vector3(x, 0.5f, z), Vector3.one).gameObject.AddComponent<DestructibleObjects>();
            crate.hpTotal = 10;
            crate.blastOnDeath = CrateBlast;
            crate.corpse = CrateDebris;
        }

        static void Killzone(string name, float x, float z, int damagePerSecond, bool instaGib) {
            // A thin layer on the floor: it reaches a critter's feet, not its body.
            var zone = World.Box(name, new Vector3(x, 0.05f, z), new Vector3(4, 0.1f, 4));
            zone.isTrigger = true;
            zone.gameObject.layer = CollisionLayer.Effector;
            var killzone = zone.gameObject.AddComponent<quicken.Killzone>();
            killzone.damagePerSecond = damagePerSecond;
            killzone.instaGib = instaGib;
        }

        /// <summary>The combat map: a shooting gallery, a blast yard, crates, hazards and a ram target.</summary>
        public static void Map() {
            World.Box("Floor", new Vector3(0, -0.5f, 0), new Vector3(200, 1, 200));
            var hero = World.Spawn(Assets.Runner, "Hero", new Vector3(0, 0.05f, 0), Critter.Controller.Human);
            // The hero shoulders aside monsters he sprints into.
            var ram = Obj("Ram", hero.transform);
            // A reach well beyond his body, so it is touched before the bodies meet and stop him.
            var reach = ram.AddComponent<SphereCollider>();
            reach.center = new Vector3(0, 1.5f, 0);
            reach.radius = 1f;
            ram.AddComponent<Ram>().Set("blast", RamBlast);

            // Gallery: three in a row for a penetrating shot, a backstop and one hidden behind it.
            Spawn(GruntFab, "Grunt1", 0, 6);
            Spawn(GruntFab, "Grunt2", 0, 9);
            Spawn(GruntFab, "Grunt3", 0, 12);
            World.Box("Backstop", new Vector3(0, 2, 15), new Vector3(6, 4, 1));
            Spawn(GruntFab, "Hidden", 0, 18);

            // Blast yard: a bomber with one grunt beside it and one sheltered behind a wall.
            Spawn(BomberFab, "Bomber", 20, 10);
            Spawn(GruntFab, "Neighbour", 17.5f, 10);
            World.Box("Shelter", new Vector3(22, 1.5f, 10), new Vector3(0.5f, 3, 3));
            Spawn(GruntFab, "Sheltered", 23.5f, 10);

            // Crates: two close enough to chain, one too far.
            Crate("CrateA", -20, 10);
            Crate("CrateB", -18, 10);
            Crate("CrateC", -14, 10);

            Killzone("LavaPool", 0, -10, 10, false);
            Killzone("Abyss", 10, -10, 0, true);

            Spawn(GruntFab, "Target", -10, -20);
        }
    }
}
