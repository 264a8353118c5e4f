using DG.Tweening;
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace quicken
{
    /// <summary>
    /// Weapon overlay.
    /// </summary>
    public class WeaponOverlay : MonoBehaviour
    {
        /// <summary>
        /// Occurs when on hit.
        /// </summary>
        public static event Action<WeaponOverlay> onHit;
        public static event Action<WeaponOverlay> onKill;

        /// <summary>
        /// The ammo bar.
        /// </summary>
        [SerializeField] SegmentedBar ammo = default;

        /// <summary>
        /// The reload bar.
        /// </summary>
        [SerializeField] ProgressBar reload = default;

        /// <summary>
        /// The pip.
        /// </summary>
        [SerializeField] Image hitMarker = default;
        [SerializeField] Image killMarker = default;
        
        /// <summary>
        /// Gets the controller.
        /// </summary>
        /// <value>The controller.</value>
        WeaponController controller => owner?.wpn;
        
        /// <summary>
        /// Gets the weapons.
        /// </summary>
        /// <value>The weapons.</value>
        WeaponConfig[] weapons => controller.loadout.weapons;
        
        /// <summary>
        /// Who the overlay belongs to
        /// </summary>
        [Space]
        Critter owner = default;

        public Sound hitAudio;
        public Sound killAudio;

        /// <summary>
        /// Start this instance.
        /// </summary>
        void Start()
        {
            hitMarker.color = hitMarker.color.Alpha(0f);
            killMarker.color = killMarker.color.Alpha(0f);
        }

        /// <summary>
        /// Raises the enable event.
        /// </summary>
        private void OnEnable()
        {
            Critter.onControllerChanged += OnControllerChanged;
            WeaponSwitcher.onSwap += OnSwap;
            WeaponFire.onUpdate += OnUpdate;
            Mortal.onChange += OnHealthChanged;
        }

        /// <summary>
        /// Raises the disable event.
        /// </summary>
        private void OnDisable()
        {
            Critter.onControllerChanged -= OnControllerChanged;
            WeaponSwitcher.onSwap -= OnSwap;
            WeaponFire.onUpdate -= OnUpdate;
            Mortal.onChange -= OnHealthChanged;
        }

        /// <summary>
        /// Raises the controller changed event.
        /// </summary>
        /// <param name="obj">Object.</param>
        void OnControllerChanged(Critter obj)
        {
            // The overlay follows whichever critter last became the hero. It drops that critter
            // only when that same one stops being the hero.
            if (obj.isHero)
            {
                owner = obj;
            }
            else
            {
                if (owner == obj)
                {
                    owner = null;
                }
            }
        }

        /// <summary>
        /// Raises the swap event.
        /// </summary>
        /// <param name="obj">Object.</param>
        void OnSwap(WeaponSwitcher obj)
        {
            // After a swap the overlay redraws at once, so it does not wait for the next fire
            // update.
            if (controller == obj.controller)
            {
                OnUpdate(obj.controller.firing);
            }
        }

        /// <summary>
        /// Raises the update event.
        /// </summary>
        /// <param name="obj">Object.</param>
        void OnUpdate(WeaponFire obj)
        {
            if (controller == obj.controller)
            {
                // One bar shows whichever cooldown is further along, burst or reload.
                var percent = Mathf.Max(obj.weaponState.burstTimeout.percent, obj.weaponState.reloadTimeout.percent);
                
                reload.gameObject.SetActive(percent > 0f);
                // The bar is filled to only half of the percent value.
                reload.Set(percent / 2f);
                // The segment count is double ammoTotal. For example, 6 rounds gives 12 segments
                // with ammoLeft filled.
                ammo.Set(obj.weaponState.ammoTotal * 2, obj.weaponState.ammoLeft);
            }
        }

        /// <summary>
        /// Raises the health changed event.
        /// </summary>
        /// <param name="obj">Object.</param>
        void OnHealthChanged(MortalEvent obj)
        {
            // Markers show only for damage the hero dealt to others, so self-damage is ignored.
            if (!obj.causedByHero)
            {
                return;
            }
            if (obj.context.owner.isHero)
            {
                return;
            }
			if (obj.isLethal)
			{
                // Any running fade is killed first, so a new hit restarts the marker at full
                // opacity.
                killMarker.DOKill();
                killMarker.color = killMarker.color.Alpha(1f);
                killMarker.DOFade(0f, 1f);
                onKill?.Invoke(this);
            }
			else // Hit
			{
                hitMarker.DOKill();
                hitMarker.color = hitMarker.color.Alpha(1f);
                hitMarker.DOFade(0f, 0.5f);
                onHit?.Invoke(this);
            }
        }
    }
}
