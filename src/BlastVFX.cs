using DG.Tweening;
using UnityEngine;
using UnityEngine.Serialization;

namespace quicken
{
	/// <summary>
	/// A one-shot blast that scales, spins and fades its rings, then destroys itself when the scale
	/// tween ends.
	/// </summary>
	public class BlastVFX : MonoBehaviour
	{
		[SerializeField] private Transform body;
		[SerializeField] private float startSize;
		[FormerlySerializedAs("size")][SerializeField] float endSize = 1f;
		[SerializeField] float duration = 0.5f;
		[SerializeField] float revolutions = 2f;
		[SerializeField] Ease ease = Ease.OutExpo;
		[SerializeField, Range(0f, 1f)] float fadeRatio = 0.5f;

		private void Start()
		{
			body.localScale = Vector3.one * startSize;
			body.DOScale(endSize, duration)
				.SetEase(ease)
				.OnComplete(() => Destroy(gameObject));

			body.DOLocalRotate(
				Random.onUnitSphere * revolutions * 360f * duration,
				duration, RotateMode.LocalAxisAdd)
				.SetEase(Ease.OutExpo);

			// Rings expand and fade-out, with some rotation.
			foreach (var ring in body.GetComponentsInChildren<MeshRenderer>())
				ring.material.DOFade(0f, duration * fadeRatio)
					.SetDelay(duration * (1f - fadeRatio))
					.SetEase(ease);
		}

		private void OnDestroy()
		{
			// Each ring's material was copied when Start faded it, and the copies go with the blast.
			foreach (var ring in body.GetComponentsInChildren<MeshRenderer>())
				Destroy(ring.material);
		}
	}
}
