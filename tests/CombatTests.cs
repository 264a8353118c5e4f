using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using quicken.Example;
using UnityEngine;
using Xunit;

namespace quicken.Tests {
    /// <summary>Weapons, blasts and damage, projectiles, pickups (Map02).</summary>
    public class CombatTests : GameTest {
        Critter hero => ServiceLocator.Get<CritterManager>().hero;
        FPSController fps => hero.fps;
        WeaponController wpn => hero.wpn;
        WeaponState state => wpn.weaponState;
        readonly List<string> blasts = new List<string>();

        static Critter Critter(string name) => Host.Find(name).GetComponent<Critter>();
        static int Hp(string name) => Critter(name).mort.hp;
        static int[] Hps(params string[] names) => names.Select(Hp).ToArray();
        static Projectile[] Grenades() => Object.FindObjectsOfType<Projectile>();

        void StartArena(string weaponKey = null) {
            Start("Map02");
            Run("wait 0.5");
            BlastEvent.onInvoke += b => blasts.Add(b.config.name);
            if (weaponKey != null) Run($"button {weaponKey} down", "frames 1", $"button {weaponKey} up");
        }

        /// <summary>Puts the hero somewhere, looking along yaw and pitch (positive looks down), at rest.</summary>
        void Place(Vector3 position, float yaw = 0, float pitch = 0) {
            fps.Teleport(position);
            fps.Set("_targetYaw", yaw).Set("_targetPitch", pitch);
            fps.ClearVelocity();
            Run("frames 2");
        }

        [Fact]
        public void SwitchWeapons_BurstPenetratesEachCritterOnce_AndKicksBack() {
            StartArena();
            Assert.Same(Arena.Rifle, wpn.weapon);
            // One short pull: the burst of two finishes by itself, each round passing through the
            // row of three (each blasted once, body and back tank alike) and stopping at the backstop.
            Run("button Shoot down", "frames 1", "button Shoot up");
            Assert.Equal(-1.5f, fps.velocity.z, 2);
            World.Spawn(Arena.GruntFab, "Newcomer", new Vector3(30, 0.05f, 30), quicken.Critter.Controller.NPC); // its weapon readied mid-burst
            Run("wait 0.5");
            Assert.Equal(new[] { 30, 30, 30, 40 }, Hps("Grunt1", "Grunt2", "Grunt3", "Hidden"));
            Assert.Equal(4, state.ammoLeft);
            Run("button Weapon_2 down", "frames 1", "button Weapon_2 up");
            Assert.Same(Arena.Launcher, wpn.weapon);
            Run("button Weapon_Next down", "frames 1");
            Assert.Same(Arena.Martyr, wpn.weapon);
            Run("frames 6");
            Assert.Same(Arena.Martyr, wpn.weapon);
            Run("frames 8", "button Weapon_Next up");
            Assert.Same(Arena.Rifle, wpn.weapon);
            Run("button Weapon_Previous down", "frames 1");
            Assert.Same(Arena.Rifle, wpn.weapon); // still within the gap
            Run("frames 12", "button Weapon_Previous up");
            Assert.Same(Arena.Martyr, wpn.weapon);
            Assert.Equal(4, wpn.memory.GetState(Arena.Rifle).ammoLeft);
            Run("button Weapon_1 down", "frames 1");
            Assert.Same(Arena.Rifle, wpn.weapon);
            Assert.Equal(Color.white, Host.Find("InputOverlay/Weapon1").GetComponent<UnityEngine.UI.Image>().color);

            // A loadout with no weapons: cycling does nothing.
            var weapons = wpn.loadout.weapons;
            wpn.loadout.weapons = new WeaponConfig[0];
            try {
                Run("button Weapon_1 up", "button Weapon_Next down", "wait 0.3", "button Weapon_Next up");
                Assert.Empty(EngineLoop.exceptions);
                Assert.Same(Arena.Rifle, wpn.weapon);
            } finally {
                wpn.loadout.weapons = weapons;
            }
        }

        [Fact]
        public void Rifle_HeldFiresBurstAfterBurst_JamsWhenEmpty_ReloadRefills_AndTReloadsAll() {
            StartArena();
            Place(new Vector3(-40, 0.05f, -40));
            int shots = 0, bursts = 0, jams = 0;
            WeaponFire.onFire += f => shots += f.controller == wpn ? 1 : 0;
            WeaponFire.onBurstStarted += f => bursts += f.controller == wpn ? 1 : 0;
            WeaponFire.onJam += f => jams++;
            // Held: bursts of two, 0.3 apart, until the six rounds are out; then pulling jams it.
            Run("button Shoot down", "frames 1");
            Assert.Equal((1, 1), (shots, bursts));
            Run("wait 0.3");
            Assert.Equal((2, 1), (shots, bursts));
            Run("wait 0.8");
            Assert.Equal((6, 3, 1), (shots, bursts, jams));
            Assert.True(state.isReloading && wpn.firing.isJammed);
            Run("wait 1.6");
            Assert.Equal((false, 6), (state.isReloading, shots)); // reloaded, but held fire stays jammed
            Run("button Shoot up", "frames 1");
            Assert.False(wpn.firing.isJammed);
            Run("wait 1.5");
            Assert.False(state.isReloading);
            Assert.Equal(6, state.ammoLeft);
            Run("button Shoot down", "frames 1", "button Shoot up", "wait 0.3");
            Assert.Equal(4, state.ammoLeft);
            Run("key T down", "frames 1", "key T up");
            Assert.Equal(6, state.ammoLeft);

            // One burst a volley: a held pull fires that whole burst, then no more.
            Arena.Rifle.burstsPerVolley = 1;
            try {
                Run("button Shoot down", "wait 1");
                Assert.Equal(4, state.ammoLeft);
            } finally {
                Arena.Rifle.burstsPerVolley = 99;
            }
        }

        float ReloadTime() {
            float start = -1, end = -1;
            WeaponState.onReloadStarted += (w, c) => start = Time.time;
            WeaponState.onReloadEnded += (w, c) => end = Time.time;
            state.ammoSpent = state.ammoTotal;
            for (int i = 0; i < 300 && end < 0; i++) Run("frames 1");
            return end - start;
        }

        [Fact]
        public void Launcher_OneGrenadePerPull_RegensRounds_AndReloadsFasterOnTheGroundAndAtSpeed() {
            StartArena("Weapon_2");
            Place(new Vector3(-40, 0.05f, -40), 0, -45);
            Run("button Shoot down", "wait 1"); // held: still one grenade
            Assert.Equal(3, state.ammoLeft);
            Run("button Shoot up", "wait 2");
            Assert.Equal(4, state.ammoLeft);
            Assert.Equal(1f, ReloadTime(), 1); // 2 s, halved on the ground
            Run("axis Walk 1", "button Sprint down", "wait 0.6");
            Assert.Equal(0.5f, ReloadTime(), 1);
        }

        [Fact]
        public void BomberDiesInABlastThatFallsOffAndStopsAtWalls_ItsShockwaveHitsTheHero_AndAGruntCorpseRevives() {
            StartArena();
            Place(new Vector3(20, 0.05f, 2));
            Run("button Shoot down", "frames 1", "button Shoot up", "wait 0.2");
            Assert.Null(GameObject.Find("Bomber"));
            // The neighbour's body is 2.1 from the bomber's centre: ceil(20 * (1 - 2.1 / 4)).
            Assert.Equal(new[] { 30, 40 }, Hps("Neighbour", "Sheltered"));
            Assert.Equal(100, hero.mort.hp);
            Assert.NotNull(GameObject.Find("Shockwave(Clone)"));
            Run("wait 1.5");
            // The ring blasts him as each of his two colliders (body and feet) enters it, pushing
            // him out ahead of it, and once more as it catches him up.
            Assert.Equal(70, hero.mort.hp);
            Assert.True(hero.transform.position.z < 1f);

            // A grenade finishes the neighbour: its corpse takes it in and gives it back healed.
            Run("button Weapon_2 down", "frames 1", "button Weapon_2 up");
            Place(new Vector3(17.5f, 0.05f, 5));
            var neighbour = Critter("Neighbour");
            Run("button Shoot down", "wait 0.5", "button Shoot up");
            Assert.False(neighbour.gameObject.activeSelf);
            var corpse = GameObject.Find("GruntCorpse(Clone)").transform.position;
            Run("wait 3");
            Assert.True(neighbour.gameObject.activeSelf);
            Assert.Equal(40, neighbour.mort.hp);
            Assert.Equal(corpse.z, neighbour.transform.position.z, 1);
        }

        [Fact]
        public void Blasts_FriendlyFireIsOff_UnlessAllowed_AndStunOddsFollowResistance() {
            StartArena();
            var grunt = Critter("Grunt1");
            new BlastEvent(Arena.RifleBlast, fps.centerOfMass, Vector3.forward, true).Invoke();
            new BlastEvent(Arena.ClawBlast, grunt.fps.centerOfMass, Vector3.forward, false).Invoke();
            Assert.Equal((100, 40), (hero.mort.hp, grunt.mort.hp));
            new BlastEvent(Arena.GrenadeBlast, fps.centerOfMass, Vector3.forward, true).Invoke(); // friendly fire allowed
            Assert.Equal(70, hero.mort.hp);

            // A sure stun at the epicenter, times (1 - resistance).
            var stun = Assets.Config<BlastConfig>("Stun");
            stun.damage = 0;
            stun.stunChance = 1f;
            Arena.Grunt.stunResistance = 1f;
            new BlastEvent(stun, grunt.fps.centerOfMass, Vector3.forward, true).Invoke();
            Assert.False(grunt.mort.isStunned);
            Arena.Grunt.stunResistance = 0f;
            new BlastEvent(stun, grunt.fps.centerOfMass, Vector3.forward, true).Invoke();
            Assert.True(grunt.mort.isStunned);
            Run("wait 1.1");
            Assert.False(grunt.mort.isStunned);
        }

        [Fact]
        public void Mortal_DeltaIsClamped_DeathHappensOnce_AndTheMartyrGibsItsHolder() {
            StartArena();
            var deltas = new List<int>();
            var killed = new List<string>();
            Mortal.onChange += e => { if (e.context.name == "Bomber") deltas.Add(e.deltaHP); };
            Mortal.onKilled += m => killed.Add(m.name);
            // Two 30-damage blasts on a 10 hp bomber: one change of -10, one death, one shockwave.
            var bomber = Critter("Bomber").fps.centerOfMass;
            new BlastEvent(Arena.GrenadeBlast, bomber, Vector3.forward, true).Invoke();
            new BlastEvent(Arena.GrenadeBlast, bomber, Vector3.forward, true).Invoke();
            Run("frames 1");
            Assert.Equal(new[] { -10 }, deltas);
            Assert.Equal(new[] { "Bomber" }, killed.Where(n => n == "Bomber"));
            Assert.Single(Object.FindObjectsOfType<Shockwave>());

            // The martyr's burst of three, then its holder is gibbed.
            Run("button Weapon_3 down", "frames 1", "button Weapon_3 up");
            Assert.Same(Arena.Martyr, wpn.weapon);
            var holder = hero;
            int shots = 0;
            WeaponFire.onFire += f => shots++;
            Run("button Shoot down", "frames 1", "button Shoot up", "wait 0.5");
            Assert.Equal(3, shots);
            Assert.Equal("Hero", killed.Last());
            Assert.False(holder);
        }

        [Fact]
        public void Weakspot_DoublesTheRoundsOnIt_AndBreaksOnce_ThrowingItsLid() {
            StartArena();
            var breaks = 0;
            Weakspot.onBreak += (s, b) => breaks++;
            var lid = Host.Find("Target/Backpack/Lid").GetComponent<Rigidbody>();
            // From behind, the rifle hits the tank on the target's back: 5 * 2 there, and 4 from
            // the round's blast reaching the body 0.3 away.
            Place(new Vector3(-10, 0.05f, -15), 180);
            Run("button Shoot down", "frames 1", "button Shoot up", "wait 0.5");
            Assert.Equal(12, Hp("Target"));
            Assert.Equal(1, breaks);
            Assert.False(lid.isKinematic);
            Assert.True(lid.velocity.magnitude > 1f);
            Run("button Shoot down", "frames 1", "button Shoot up", "wait 0.5");
            Assert.Equal(3, Hp("Target")); // the rounds' own blasts alone, no doubling
            Assert.Equal(1, breaks);
            Run("wait 3");
            Assert.False(lid);
        }

        [Fact]
        public void Killzone_HurtsOnEntryThenEachSecond_AndTheInstaGibOneRemoves() {
            StartArena();
            // The lava reaches his feet: 10 at the first touch, then 10 each second.
            Place(new Vector3(0, 0.05f, -10));
            Assert.Equal(90, hero.mort.hp);
            Run("wait 0.9");
            Assert.Equal(90, hero.mort.hp);
            Run("wait 0.2");
            Assert.Equal(80, hero.mort.hp);
            var target = Critter("Target"); // no corpse for a gib
            target.fps.Teleport(new Vector3(10, 0.05f, -10));
            Run("frames 3");
            Assert.False(target);
        }

        [Fact]
        public void Crates_ChainTheirDeathBlastToTheNextOnly_AndTheRamBlastsOnlyAtSpeed() {
            StartArena();
            // Two rounds kill crate A; its blast kills B 1.5 away, whose blast falls short of C.
            Place(new Vector3(-20, 0.05f, 4), 0, 8);
            Run("button Shoot down", "frames 1", "button Shoot up", "wait 0.3");
            Assert.Null(GameObject.Find("CrateA"));
            Assert.Null(GameObject.Find("CrateB"));
            Assert.Equal(10, Host.Find("CrateC").GetComponent<DestructibleObjects>().hp);

            // Walking (8) into the target does nothing; sprinting (15) rams it.
            Place(new Vector3(-10, 0.05f, -26));
            Run("axis Walk 1", "wait 1", "axis Walk 0", "wait 0.5");
            Assert.Equal(40, Hp("Target"));
            Place(new Vector3(-10, 0.05f, -34));
            Run("axis Walk 1", "button Sprint down");
            for (int i = 0; i < 120 && Hp("Target") == 40; i++) Run("frames 1");
            Run("axis Walk 0", "button Sprint up");
            // Rammed once, and shoved ahead along his run.
            Assert.Equal(25, Hp("Target"));
            Assert.True(Critter("Target").fps.velocity.z > 10f);
        }

        [Fact]
        public void GrenadeBouncesUpThenGoesOff_HomesOnAMonster_AndOnAltBlastJumpsTheHero() {
            StartArena("Weapon_2");
            // Fired at the floor: the first bounce pops a spark and hops up at 4, the second sets it off.
            Place(new Vector3(-40, 0.05f, -40), 0, 30);
            Run("button Shoot down", "frames 1", "button Shoot up");
            var grenade = Grenades().Single();
            var body = grenade.GetComponent<Rigidbody>();
            for (int i = 0; i < 60 && blasts.Count == 0; i++) Run("frames 1");
            Assert.Equal(new[] { "SparkBlast" }, blasts);
            Assert.Equal(4f, body.velocity.y, 1);
            Run("wait 1");
            Assert.Equal(new[] { "SparkBlast", "GrenadeBlast" }, blasts);
            Assert.False(grenade);

            // Aimed 10 degrees off, it turns onto the nearest grunt and goes off on it (its tank
            // within the critical radius doubles the blast): a corpse now.
            var grunt = Critter("Grunt1");
            Place(new Vector3(0, 0.05f, 0), 10);
            Run("button Shoot down", "frames 1", "button Shoot up", "wait 0.5");
            Assert.False(grunt.gameObject.activeSelf);

            // Fired at the floor at his feet, it hops up into him and goes off once (on alt it
            // is already gone), throwing him up, at a cost.
            Place(new Vector3(-40, 0.05f, -40), 0, 60);
            blasts.Clear();
            Run("button Shoot down", "frames 10", "button Alt down", "frames 1", "button Alt up", "button Shoot up");
            Assert.True(fps.velocity.y > 8f);
            Assert.Equal(new[] { "SparkBlast", "GrenadeBlast" }, blasts);
            Assert.Equal(71, hero.mort.hp);
        }

        [Fact]
        public void Grenade_CountPerConfigDropsTheOldest_EachDetonationRule_AndABlastMakesItWild() {
            StartArena("Weapon_2");
            Place(new Vector3(-40, 0.05f, -40), 0, -45);
            // Three at most per config: the fourth launch drops the oldest, silently (no detonateOnExcess).
            var first = new List<Projectile>();
            for (int i = 0; i < 4; i++) {
                Run("button Shoot down", "frames 1", "button Shoot up", "frames 20");
                if (i == 0) first.AddRange(Grenades());
            }
            Assert.Equal(3, Grenades().Length);
            Assert.False(first.Single());
            Assert.Empty(blasts);

            foreach (var g in Grenades()) Object.Destroy(g.gameObject);
            Run("frames 1");

            // Each rule as the config sets it: trigger release and lifespan detonate, the
            // distance limit only removes it.
            Arena.Grenade.detonateOnTriggerRelease = true;
            Run("key T down", "frames 1", "key T up", "frames 20", "button Shoot down", "frames 5");
            Assert.Single(Grenades());
            Run("button Shoot up", "frames 1");
            Assert.Equal((0, "GrenadeBlast"), (Grenades().Length, blasts.Last()));
            Arena.Grenade.detonateOnTriggerRelease = false;

            Arena.Grenade.lifespan = 0.3f;
            Run("frames 20", "button Shoot down", "frames 1", "button Shoot up", "wait 0.4");
            Assert.Equal((0, 2), (Grenades().Length, blasts.Count));
            Arena.Grenade.lifespan = 4f;

            Arena.Grenade.maxDistanceFromOrigin = 3f;
            Run("frames 20", "button Shoot down", "frames 1", "button Shoot up", "wait 0.3");
            Assert.Equal((0, 2), (Grenades().Length, blasts.Count));
            Arena.Grenade.maxDistanceFromOrigin = 60f;

            // Its last bounce spent on a grunt only removes it, but hitting a critter still sets it off.
            Arena.Grenade.bounceCount = 1;
            Arena.Grenade.detonateOnBounceCount = false;
            Place(new Vector3(0, 0.05f, 0), 10);
            Run("key T down", "frames 1", "key T up", "frames 20", "button Shoot down", "frames 1", "button Shoot up", "wait 0.5");
            Assert.Equal((0, 3, "GrenadeBlast"), (Grenades().Length, blasts.Count, blasts.Last()));
            Arena.Grenade.bounceCount = 2;
            Arena.Grenade.detonateOnBounceCount = true;

            // Any blast that reaches it sets it wild (it may now home on either side, and hit its owner).
            Run("key T down", "frames 1", "key T up", "frames 20", "button Shoot down", "frames 1", "button Shoot up");
            var grenade = Grenades().Single();
            Assert.False(grenade.Get<bool>("isWild"));
            new BlastEvent(Arena.ClawBlast, grenade.transform.position, Vector3.up, false).Invoke();
            Assert.True(grenade.Get<bool>("isWild"));
        }

        static (int heal, int fuel) Gems() {
            var gems = Object.FindObjectsOfType<Collectible>();
            return (gems.Count(g => g.collectibleType == Collectible.CollectibleType.Heal), gems.Count(g => g.collectibleType == Collectible.CollectibleType.Fuel));
        }

        [Fact]
        public void GemsDropPerDamage_PulledOnesHealAndFuel_UnclaimedOnesExpire() {
            StartArena();
            Place(new Vector3(-10, 0.05f, -30));
            Run("button Shoot down", "frames 1", "button Shoot up", "wait 0.3");
            // Two rounds of 5 damage, each dropping ceil(5 / 2) of both kinds.
            Assert.Equal((6, 6), Gems());
            // Out of reach, and full health and fuel besides: nobody claims them and they expire.
            Run("wait 7");
            Assert.Equal((0, 0), Gems());

            // Burnt twice in the lava (80 hp) and short of fuel after a sprint, he fires from close by.
            Place(new Vector3(0, 0.05f, -10));
            Run("wait 1.1");
            Place(new Vector3(-40, 0.05f, -40));
            Run("axis Walk 1", "button Sprint down", "wait 2.5", "axis Walk 0", "button Sprint up");
            Place(new Vector3(-10, 0.05f, -24));
            var (fuel, time) = (fps.fuel.remaining, Time.time);
            // The collector sees 8 at a time: the last 4 are pulled once the first 8 are in.
            Run("button Shoot down", "frames 1", "button Shoot up", "wait 1");
            Assert.Equal((0, 0), Gems());
            Assert.Equal(92, hero.mort.hp);
            // Six quarter tanks, and what regrew meanwhile (half a tank a second on the ground).
            Assert.InRange(fps.fuel.remaining - fuel, 1.5f, 1.5f + (Time.time - time + 0.02f) * 0.5f);
        }
    }
}
