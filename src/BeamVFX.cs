using UnityEngine;

namespace quicken
{
	/// <summary>
	/// Draws a noisy line from this transform to an end point, recomputed on every Redraw.
	/// </summary>
	public class BeamVFX : MonoBehaviour
	{
		[SerializeField] private LineRenderer line;
		[SerializeField] int pointsPerDistance = 2;

		[SerializeField] private Vector3 noiseAmplitude = Vector3.one;
		[SerializeField] private Vector3 noiseScale = Vector3.one;
		[SerializeField] private Vector3 noiseShift = Vector3.one;

		private Vector3 endPoint;
		private Vector3[] points;

		public void Clear()
		{
			line.enabled = false;
		}

		// Reposition the line gameobject to the startpoint
		// Then calculate and position all points from 0 to endPoint.
		public void Redraw(Vector3 endPoint)
		{
			this.endPoint = endPoint;
			Redraw();
		}

		public void Redraw()
		{
			line.enabled = true;

			// Start from self
			var startPoint = Vector3.zero;
			// We need relative pos to our transform since our main transform is the start point.
			var endPositon = transform.InverseTransformPoint(endPoint);

			// How many points we should have on the line
			var pointCount = Mathf.CeilToInt(pointsPerDistance * Vector3.Distance(startPoint, endPositon));

			line.positionCount = pointCount;
			// Reset and re-calculate points.
			points = new Vector3[pointCount];

			// We will lerp from start to end as many times as pointCount
			// Then apply some perlin noise to those lerp positions
			for(var i = 0; i < pointCount; i ++)
			{
				// we want it to be a float from 0 to 1, the last point on the end point
				var lerpRatio = i / Mathf.Max(1f, pointCount - 1);

				var point = Vector3.Lerp(startPoint, endPositon, lerpRatio);

				var noise = noiseScale;
				var (offsetX, offsetY, offsetZ) = (
					Mathf.PerlinNoise(point.x * noise.x, Time.time * noiseShift.x) - 0.5f,
					Mathf.PerlinNoise(point.y * noise.y, Time.time * noiseShift.y) - 0.5f,
					Mathf.PerlinNoise(point.z * noise.z, Time.time * noiseShift.z) - 0.5f);

				var noiseOffset = new Vector3(offsetX, offsetY, offsetZ);
				// Sine weighting is zero at both ends and peaks mid-line, keeping the ends pinned
				// to this transform and the end point.
				noiseOffset *= Mathf.Sin(lerpRatio * Mathf.PI);

				point += Vector3.Scale(noiseOffset, noiseAmplitude);

				// done!
				points[i] = point;
			}

			// Apply changes
			line.SetPositions(points);
		}

		public void SetIntensity(float intensity)
		{
			// Reading material creates a per-renderer instance, so intensity changes affect only
			// this beam.
			line.material.SetFloat("_Intensity", intensity);
		}
	}
}
