/*
 * Keeps a list of live critters, fed by Critter spawn and despawn events, and picks the hero,
 * announcing each choice through onHeroChanged. At start a coroutine waits for the first
 * human-controlled critter, and the debug cycle command then steps through the list in order.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace quicken
{
	public class CritterManager : MonoBehaviour, IService
	{
		public static event System.Action<CritterManager> onHeroChanged;

		[SerializeField] private List<Critter> critters;

		public int controlIndex;
		public Critter hero;

		public Critter Find(System.Predicate<Critter> predicate)
		{
			return critters.Find(predicate);
		}

		private void Awake()
		{
			// Starts at -1 so the first cycle step lands on index 0.
			controlIndex = -1;
			critters = new List<Critter>();
		}

		private void Start()
		{
			ServiceLocator.Register(this);
			Critter.onSpawn += OnSpawn;
			Critter.onDespawn += OnDespawn;

			DebugCommandManager.onCycleHero += OnCycleControl;
			StartCoroutine(SetFirstPlayable());
		}

		private void OnDestroy()
		{
			ServiceLocator.Unregister<CritterManager>();
			Critter.onSpawn -= OnSpawn;
			Critter.onDespawn -= OnDespawn;
			DebugCommandManager.onCycleHero -= OnCycleControl;
		}

		private void OnSpawn(Critter obj)
		{
			critters.Add(obj);
		}

		private void OnDespawn(Critter obj)
		{
			critters.Remove(obj);
		}

		private void OnCycleControl()
		{
			NextPlayableCritter();
		}

		private void OnMapLoaded()
		{
			NextPlayableCritter();
		}

		private IEnumerator SetFirstPlayable()
		{
			// Find returns null until a human critter registers, and Unity's implicit bool
			// conversion turns that into the wait condition.
			yield return new WaitUntil(() => critters.Find(o => o.controller == Critter.Controller.Human));
			SetPlayableCharacter(critters.Find(o => o.controller == Critter.Controller.Human));
		}

		public void NextPlayableCritter()
		{
			controlIndex++;
			// Wraps past the end: with 3 critters, index 2 steps to 3, which wraps to 0.
			controlIndex %= critters.Count;
			SetPlayableCharacter(critters[controlIndex]);
		}

		public void SetPlayableCharacter(Critter critter)
		{
			hero = critter;
			onHeroChanged?.Invoke(this);
		}
	}
}
