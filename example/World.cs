using Cinemachine;
using UnityEngine;
using static quicken.Example.Wiring;

namespace quicken.Example {
    /// <summary>
    /// The game world: the camera rig and services of the Game scene, the map geometry and the
    /// critter prefab.
    /// </summary>
    public static class World {
        /// <summary>The hero camera, its virtual camera with noise, and the game's services.</summary>
        public static void GameSystems() {
            Obj("CritterManager", null, typeof(CritterManager));
            Obj("ReplayManager", null, typeof(ReplayManager));
            Obj("DebugCommandManager", null, typeof(DebugCommandManager));
            var vcam = Obj("Virtual Camera").AddComponent<CinemachineVirtualCamera>();
            vcam.m_Lens.FieldOfView = 84f;
            vcam.gameObject.AddComponent<CinemachineBasicMultiChannelPerlin>();
            var cam = Obj("Main Camera");
            cam.tag = "MainCamera";
            var manager = cam.AddComponent<CameraManager>();
            manager.herocam = cam.AddComponent<Camera>();
            manager.Set("virtualCamera", vcam).Set("config", Assets.CameraConfig);
            var impulses = Obj("Impulses", cam.transform);
            cam.AddComponent<CameraImpulse>()
                .Set("recoil", impulses.AddComponent<CinemachineImpulseSource>())
                .Set("bump", Obj("Bump", impulses.transform).AddComponent<CinemachineImpulseSource>());
            Obj("ScreenGrabber", null, typeof(ScreenGrabber));
            var ghost = Obj("Ghost").AddComponent<FPSGhost>();
            Obj("Trail", ghost.transform, typeof(TrailRenderer));
            var speedlines = Obj("Speedlines", cam.transform).AddComponent<SpeedlinesController>();
            speedlines.Set("tube", Obj("Tube", speedlines.transform, typeof(MeshRenderer)).transform);
        }

        public static BoxCollider Box(string name, Vector3 position, Vector3 size, Vector3 euler = default) {
            var box = Obj(name, null, position).AddComponent<BoxCollider>();
            box.size = size;
            box.transform.rotation = Quaternion.Euler(euler);
            return box;
        }

        /// <summary>Ground, a wall to run along, a wall to climb, a slope too steep to walk, the hero and a second critter far off in a corner.</summary>
        public static void MapGeometry() {
            Box("Floor", new Vector3(0, -0.5f, 0), new Vector3(200, 1, 200));
            Box("RunWall", new Vector3(2, 4, 30), new Vector3(1, 8, 50));
            Box("ClimbWall", new Vector3(-10, 1.5f, 20.5f), new Vector3(6, 3, 1));
            Box("SteepSlope", new Vector3(-20, 0, 10), new Vector3(8, 1, 12), new Vector3(-64, 0, 0));
            Spawn(Assets.Runner, "Hero", new Vector3(0, 0.05f, 0), quicken.Critter.Controller.Human);
            Spawn(Assets.Runner, "Buddy", new Vector3(-80, 0.05f, -80), quicken.Critter.Controller.NPC); // out of sight and hearing of the course and the open floor
        }

        public static quicken.Critter Spawn(GameObject fab, string name, Vector3 position, quicken.Critter.Controller controller) {
            var critter = Object.Instantiate(fab, position, Quaternion.identity).GetComponent<quicken.Critter>();
            critter.name = name;
            critter.controller = controller;
            critter.gameObject.layer = controller == quicken.Critter.Controller.Human ? CollisionLayer.Hero : CollisionLayer.Monster;
            return critter;
        }

        /// <summary>A critter: body, feet, eyes, mortality, the monster brain, a weapon hand and, for the hero, a collector.</summary>
        public static GameObject CritterPrefab(string name, CritterConfig config, Critter.Controller controller) {
            var go = new GameObject(name) { layer = controller == quicken.Critter.Controller.Human ? CollisionLayer.Hero : CollisionLayer.Monster };
            var critter = go.AddComponent<Critter>();
            critter.config = config;
            critter.controller = controller;
            var capsule = go.AddComponent<CapsuleCollider>();
            capsule.center = new Vector3(0, 1.1f, 0);
            capsule.height = 1.8f;
            capsule.radius = 0.4f;
            var feet = go.AddComponent<SphereCollider>();
            feet.center = new Vector3(0, 0.25f, 0);
            feet.radius = 0.25f;
            feet.material = config.movement.walkPhysics;
            var body = go.AddComponent<Rigidbody>();
            body.useGravity = false;
            body.constraints = RigidbodyConstraints.FreezeRotation;
            var eyes = Obj("CameraTarget", go.transform, new Vector3(0, config.movement.eyeLevel, 0));
            eyes.AddComponent<CameraFollowTarget>();
            var fps = go.AddComponent<FPSController>().Set("feet", feet);
            fps.cameraTarget = eyes.transform;
            go.AddComponent<Mortal>();
            go.AddComponent<MonsterFSM>();
            // Only the hero's body collects: monsters would swallow their own gems.
            if (controller == quicken.Critter.Controller.Human) go.AddComponent<Collector>();
            var skin = Obj("Skin", go.transform, typeof(CritterSkin));
            skin.AddComponent<StunAnimator>().Set("shakeTarget", skin.transform);
            go.AddComponent<DebugCheckpointClient>();
            Obj("Shadow", go.transform).AddComponent<BlobShadowCaster>().Set("quad", Obj("Quad", go.transform, typeof(MeshRenderer)).transform);
            Obj("Weapon", eyes.transform).AddComponent<WeaponController>().owner = critter;
            Hud.BuildCritterStatus(go.transform);
            return go;
        }
    }
}
