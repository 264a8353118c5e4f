/*
 * Eases this UI element's local position toward the camera's x/y velocity, scaled per axis, so it
 * drifts while the camera moves and returns to its origin when it stops.
 */
using UnityEngine;

namespace quicken
{
    public class UIShaker : MonoBehaviour
    {
        [SerializeField]
        private float lerpScalar = 10f;
        [SerializeField]
        private Vector2 offsetScalar = Vector2.one;
        [SerializeField]
        private Camera herocam;
        private RectTransform rectTransform;

        private void Awake()
        {
            rectTransform = GetComponent<RectTransform>();
        }

        private void Update()
        {
            var velocity = new Vector2(herocam.velocity.x,herocam.velocity.y) * offsetScalar;
            // At 60 fps with lerpScalar 10, t is about 0.17, so each frame closes about a sixth of
            // the remaining gap.
            rectTransform.localPosition = Vector2.Lerp(rectTransform.localPosition, velocity, Time.deltaTime * lerpScalar);
        }
    }
}
