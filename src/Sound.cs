/*
 * Describes a playable sound. Each read of clip, pitch or volume draws a fresh value, picking a
 * random clip or deviating the base pitch and volume through Deviate, alongside fixed loop,
 * priority and distance settings.
 */
using UnityEngine;

namespace quicken
{
	[CreateAssetMenu()]
	public class Sound : ScriptableObject
	{
		[SerializeField] private AudioClip[] clips;

		public bool loop;
		public bool preventDuplicatesOnTransforms;
		[SerializeField][Range(0f, 1f)] private float pitchDeviation;
		[SerializeField][Range(0f, 1f)] private float volumeDeviation;
		[Range(0f, 5f)] public float dopplerLevel;
		public float pitch { get { return pitchBase.Deviate(pitchDeviation); } }
		public float volume { get { return volumeBase.Deviate(volumeDeviation); } }
		public AudioClip clip { get { return clips.GetRandomElement(); } }
		[Range(0, 256)] public int priority = 128;
		public int minDistance = 3;
		public int maxDistance = 300;

		[SerializeField][Range(-3, 3)] private float pitchBase = 1f;
		[SerializeField][Range(0f, 1f)] private float volumeBase = 0.5f;
	}
}
