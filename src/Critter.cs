/*
 * Central component of a creature: it caches sibling subsystems, tracks whether a human or NPC
 * logic controls it, and broadcasts lifecycle and control changes through static events.
 * CritterManager's hero change sets every critter's controller, which relayers the object and
 * notifies listeners such as the camera. The hero reads the player provider and NPCs read their
 * own monster provider.
 */
using System;
using UnityEngine;

namespace quicken
{
	public class Critter : MonoBehaviour
	{
		public CritterConfig config;
		public Controller controller;

		private AMonsterInputProvider _monsterInput;
		private PlayerInputProvider _playerInput;

		public static event Action<Critter> onSpawn;
		public static event Action<Critter> onDespawn;
		public static event Action<Critter> onControllerChanged;
		public static event Action<Critter> onSleep;
		public static event Action<Critter> onReboot;

		public void SetController(Controller controller)
		{
			this.controller = controller;
			// The Hero layer marks the hero and the Monster layer other critters; CritterSkin and
			// DebugCheckpointClient use the same layers.
			gameObject.layer = isHero ? CollisionLayer.Hero : CollisionLayer.Monster;
			onControllerChanged?.Invoke(this);
		}

		public bool isHero { get { return controller == Controller.Human; } }
		public FPSInputState input
		{
			get
			{
				// Controller.None falls through to a default state, so such a critter reads no
				// input.
				switch (controller)
				{
					case Controller.NPC:
						return _monsterInput.state;
					case Controller.Human:
						return _playerInput.state;
					default:
						return default;
				}
			}
		}
		public FPSController fps { get; private set; }
		public WeaponController wpn { get; private set; }
		public Mortal mort { get; private set; }
		public MonsterFSM fsm { get; private set; }

		private void Awake()
		{
			fps = GetComponent<FPSController>();
			wpn = GetComponentInChildren<WeaponController>();
			mort = GetComponent<Mortal>();
			fsm = GetComponent<MonsterFSM>();
		}

		private void OnEnable()
		{
			CritterManager.onHeroChanged += OnHeroChanged;
		}

		private void OnDisable()
		{
			CritterManager.onHeroChanged -= OnHeroChanged;
		}

		private void Start()
		{
			_monsterInput = GetComponent<AMonsterInputProvider>();
			_playerInput = ServiceLocator.Get<PlayerInputProvider>();
			// Re-applies the serialized controller so the layer and onControllerChanged listeners
			// match it at spawn; the input providers are fetched first because input reads them.
			SetController(controller);
			onSpawn?.Invoke(this);
		}

		private void OnDestroy()
		{
			onDespawn?.Invoke(this);
		}

		public void Sleep()
		{
			// Velocity is cleared before deactivation so a rebooted critter does not resume its
			// old motion.
			fps.ClearVelocity();
			gameObject.SetActive(false);
			onSleep?.Invoke(this);
		}

		public void Reboot()
		{
			gameObject.SetActive(true);
			onReboot?.Invoke(this);
		}

		public void Despawn()
		{
			Destroy(gameObject);
		}

		private void OnHeroChanged(CritterManager obj)
		{
			SetController(this == obj.hero ? Controller.Human : Controller.NPC);
		}

		public enum Controller { None, NPC, Human }
	}
}
