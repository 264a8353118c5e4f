/*
 * Asset describing a weapon: fire rate and bursts, scatter, ammo and reload, kickback, projectile
 * and blast configs, muzzle effects, camera recoil and audio.
 */
using UnityEngine;
using UnityEngine.Serialization;

namespace quicken
{
	[CreateAssetMenu]
	public class WeaponConfig : ScriptableObject
	{
		/// <summary>
		/// Magazine size in shots: 5 bursts of 1 shot give 5, and 5 bursts of 3 give 15.
		/// </summary>
		public int ammoTotal { get => burstsPerMagazine * shotsPerBurst; }

		[Header("RIG")]
		public GameObject rig = null;

		[Header("UI")]
		public Color color = Color.white;

		[Header("FIRING")]
		public bool fullAuto = true;
		public bool hitRequired = false;
		public float maxDistance = 50f;
		public float rateOfFire = 2f;
		public float burstDelay = 0f;
		/// <summary>
		/// FormerlySerializedAs keeps values saved under the old field names when assets load after
		/// a rename.
		/// </summary>
		[FormerlySerializedAs("BurstsPerVolley")]
		public int burstsPerVolley = 99;
		[FormerlySerializedAs("burst")]
		public int shotsPerBurst = 1;


		[Header("SCATTER")]
		[FormerlySerializedAs("scatter")]
		public float scatterAmount = 0f;
		public float scatterPerlinScale = 1f;
		public float scatterPerlinShift = 3f;

		[Header("AMMO")]
		public int burstsPerMagazine = 5;
		public float reloadDelay = 3f;
		public float reloadGrounded = 1f;
		public float reloadSpeeding = 1f;
		public float reloadSpeedingThreshold = 20f;

		[TextArea]
		public string reloadMessage = string.Empty;
		public float ammoRegen = 0f;

		[Header("KICKBACK")]
		[FormerlySerializedAs("knockbackPerShot")]
		public Vector3 kickbackPerShot = Vector3.zero;
		[FormerlySerializedAs("knockbackPerBurst")]
		public Vector3 kickbackPerBurst = Vector3.zero;

		[Header("SELF-DESTRUCT")]
		public bool gibOwnerAfterBurst = false;

		[Header("PROJECTILE")]
		public ProjectileConfig projectile = null;
		public float muzzleblastDistance = 1f;

		[Header("BLAST")]
		public BlastConfig blast = null;

		[Header("HITSCAN")]
		public bool penetrate = false;

		[Header("CAMERA")]
		public Vector3 cameraRecoil = new Vector3(0, 0, -0.5f);

		[Header("MUZZLE BLAST")]
		public BlastConfig muzzleblast = null;

		[Header("MUZZLE SPAWN")]
		public GameObject muzzlespawn = null;
		public float muzzlespawnDistance = 1f;

		[Header("AUDIO")]
		public WeaponAudioConfig audio = null;
	}
}
