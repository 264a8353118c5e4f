/*
 * Drives an on-screen arrow for the hero's horizontal movement. It learns which Critter is the
 * hero from Critter.onControllerChanged while enabled. Each LateUpdate it samples the hero's input
 * and velocity, turns the arrow toward the direction chosen by mode and sizes it by a 0 to 1
 * magnitude times radius.
 */
using System;
using UnityEngine;

namespace quicken {
    public class MovementDirectionIndicator : MonoBehaviour {
        public enum Mode {
            Input,
            Velocity
        }
        [SerializeField] private RectTransform arrow = default;
        [SerializeField] private int radius = 256;
        [Range(0f, 1f)]
        [SerializeField] private float deadzone = 0.2f;
        [Space]
        [SerializeField] private Mode mode = default;

        private Critter hero;
        private Vector3 normalizedHorizontalInput;
        private Vector3 lastNotableHorizontalVelocity;

        private void OnEnable() {
            Critter.onControllerChanged += OnControllerChanged;
        }

        private void OnDisable() {
            Critter.onControllerChanged -= OnControllerChanged;
        }

        private void OnControllerChanged(Critter obj) {
            if (obj.isHero) {
                hero = obj;
            } else if (obj == hero) {
                hero = null;
            }
        }

        private void LateUpdate() {
            if (hero) {
                var velocity = hero.fps.horizontalVelocity;
                // Only speeds above 0.1 (squared 0.01) replace the stored velocity, so the arrow
                // keeps its last heading while the hero stands still.
                lastNotableHorizontalVelocity = velocity.sqrMagnitude > 0.01f ? velocity : lastNotableHorizontalVelocity;
                // Drops the Y part before normalizing, so in Input mode the magnitude is 1 with
                // any input and 0 without it.
                normalizedHorizontalInput = Vector3.Scale(hero.input.move, new Vector3(1, 0, 1)).normalized;
                var normalizedMagnitude = GetNormalisedMagnitude();
                arrow.localRotation = GetUIRotation();
                arrow.sizeDelta = Vector2.one * normalizedMagnitude * radius;
                // Hidden at or below deadzone; in Input mode this hides it only when there is no
                // input.
                arrow.gameObject.SetActive(normalizedMagnitude > deadzone);
            }
        }

        private Vector3 GetDirection() {
            switch (mode) {
                case Mode.Input:
                    return normalizedHorizontalInput;
                case Mode.Velocity:
                    return hero.transform.InverseTransformVector(lastNotableHorizontalVelocity);
                default:
                    return Vector3.forward;
            }
        }

        private Quaternion GetUIRotation() {
            return GetUIRotation(GetDirection());
        }

        private Quaternion GetUIRotation(Vector3 direction) {
            // Negated because a positive UI Z rotation turns counterclockwise: a direction to the
            // right gives +90, so the arrow turns 90° clockwise.
            var angle = -Vector3.SignedAngle(Vector3.forward, direction, Vector3.up);
            return Quaternion.Euler(0, 0, angle);
        }

        private float GetNormalisedMagnitude() {
            switch (mode) {
                case Mode.Input:
                    return normalizedHorizontalInput.magnitude;
                case Mode.Velocity:
                    // Maps speed onto 0 to 1 up to sprint speed, e.g. half of sprintSpeed gives
                    // 0.5, and anything faster gives 1.
                    return Mathf.InverseLerp(0, hero.fps.config.sprintSpeed, lastNotableHorizontalVelocity.magnitude);
                default:
                    return 0f;
            }
        }
    }
}
