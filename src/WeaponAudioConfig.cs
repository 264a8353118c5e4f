/*
 * Groups the Sound assets a weapon plays when firing, jamming and reloading.
 */
using UnityEngine;

namespace quicken
{
	[CreateAssetMenu()]
	public class WeaponAudioConfig : ScriptableObject
	{
		public Sound onFire;
		public Sound onJam;
		public Sound onReload;
	}
}
