/*
 * Shows the current weapon's reload message while a reload is in progress. It follows reload start
 * and end events from WeaponState and weapon swaps from WeaponSwitcher, subscribing only while
 * enabled.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;

namespace quicken {
    public class ReloadMessage : MonoBehaviour {
        private TextMeshProUGUI label;

        private void Awake() {
            label = GetComponentInChildren<TextMeshProUGUI>();
        }

        private void Start() {
            // A loop count of -1 repeats forever, yoyoing the label's alpha between its start
            // value and 0.25 every half second.
            label
                .DOFade(0.25f, 0.5f)
                .SetLoops(-1, LoopType.Yoyo);
        }

        private void OnEnable() {
            WeaponState.onReloadStarted += OnReloadStarted;
            WeaponState.onReloadEnded += OnReloadEnded;
            WeaponSwitcher.onSwap += OnWeaponSwap;
        }

        private void OnDisable() {
            WeaponState.onReloadStarted -= OnReloadStarted;
            WeaponState.onReloadEnded -= OnReloadEnded;
            WeaponSwitcher.onSwap -= OnWeaponSwap;
        }

        private void OnReloadStarted(WeaponConfig weapon, WeaponController controller) {
            Show(weapon);
        }

        private void OnReloadEnded(WeaponConfig weapon, WeaponController controller) {
            Hide();
        }

        private void OnWeaponSwap(WeaponSwitcher obj) {
            // A swap can land on a weapon that is mid-reload, so the message follows the new
            // controller's state instead of waiting for the next reload event.
            if (obj.controller.weaponState.isReloading) {
                Show(obj.controller.weapon);
            } else {
                Hide();
            }
        }

        private void Show(WeaponConfig weapon) {
            label.gameObject.SetActive(true);
            label.text = weapon.reloadMessage;
        }

        private void Hide() {
            label.gameObject.SetActive(false);
        }
    }
}
