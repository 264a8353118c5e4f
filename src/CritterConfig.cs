/*
 * Per-creature asset that bundles hit points, stun tuning and death spawns with the movement,
 * weapon, monster and audio configs that Critter exposes as config.
 */
using System;
using UnityEngine;

namespace quicken
{
	[CreateAssetMenu()]
	public class CritterConfig : ScriptableObject
	{
		[Header("MORTALITY")]
		public int hitPoints = 10;
		[Range(0f, 1f)] public float stunResistance = 0f;
		[Range(0f, 10f)] public float stunDuration = 1f;
		public GameObject corpse;
		public BlastConfig blastOnDeath;
		public GameObject spawnOnDeath;

		[Header("SUBSYSTEMS")]
		public FPSControllerConfig movement;
		public WeaponLoadout loadout;
		public MonsterConfig monster;
		public CritterAudioConfig audio;
	}
}
