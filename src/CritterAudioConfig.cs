/*
 * Groups the Sound assets a critter plays for movement, damage and death, plus alert and vocal
 * cues in a separate inspector group.
 */
using UnityEngine;

namespace quicken
{
	[CreateAssetMenu()]
	public class CritterAudioConfig : ScriptableObject
	{
		public Sound jump;
		public Sound airJump;
		public Sound wallJump;
		public Sound trampoulineJump;
		public Sound land;
		public Sound walkLoop;
		public Sound sprintEnter;
		public Sound sprintLoop;
		public Sound hurt;
		public Sound hurtBad;
		public Sound stunned;
		public Sound death;

		[Space]
		public Sound alerted;
		public Sound vocalize;

	}
}
