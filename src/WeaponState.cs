using DG.Tweening;
using System;
using System.Linq;
using UnityEngine;

namespace quicken
{
    /// <summary>
    /// Weapon memory. Used to hold weapon state info.
    /// </summary>
    [Serializable]
    public class WeaponState
    {
        /// <summary>
        /// Occurs when on reload.
        /// </summary>
        public static event Action<WeaponConfig, WeaponController> onReloadStarted;
        
        /// <summary>
        /// Occurs when on reload.
        /// </summary>
        public static event Action<WeaponConfig, WeaponController> onReloadEnded;
        
        /// <summary>
        /// The weapon.
        /// </summary>
        public WeaponConfig weapon;
        
        /// <summary>
        /// The shots per burst.
        /// </summary>
        public int shotsPerBurst => weapon.shotsPerBurst;
        
        /// <summary>
        /// Whether this is bursting.
        /// </summary>
        public bool isBursting => shotsThisBurst > 0;
        
        /// <summary>
        /// Whether this is reloading.
        /// </summary>
        public bool isReloading;
        
        /// <summary>
        /// The ammo total.
        /// </summary>
        public int ammoTotal => weapon.ammoTotal;
        
        /// <summary>
        /// The ammo left.
        /// </summary>
        public int ammoLeft => Mathf.Max(0, ammoTotal - ammoSpent);
        
        /// <summary>
        /// The ammo percentage.
        /// </summary>
        public float ammoPercent => ammoLeft / (float)ammoTotal;

        /// <summary>
        /// Whether there is any ammo left.
        /// </summary>
        public bool hasAmmo => ammoLeft > 0;
        
        /// <summary>
        /// The shots this burst.
        /// </summary>
        public int shotsThisBurst;
        
        /// <summary>
        /// The bursts count.
        /// </summary>
        public int burstsThisVolley;
        
        /// <summary>
        /// The ammo spent.
        /// </summary>
        public int ammoSpent;
        
        /// <summary>
        /// The fire timeout.
        /// </summary>
        public Timeout fireTimeout;
        
        /// <summary>
        /// The burst timeout.
        /// </summary>
        public Timeout burstTimeout;
        
        /// <summary>
        /// The reload timeout.
        /// </summary>
        public Timeout reloadTimeout;
        
        /// <summary>
        /// Usage over time (ammo regen)
        /// </summary>
        public Timeout ammoRegenTimeout;

        /// <summary>
        /// Initializes a new instance of the <see cref="WeaponState"/> class.
        /// </summary>
        /// <param name="weapon">Weapon.</param>
        public WeaponState(WeaponConfig weapon)
        {
            this.weapon = weapon;

            this.ammoSpent = 0;

            // The durations are lambdas, so edits to the WeaponConfig take effect on the next
            // reset. A rateOfFire of 10 gives 0.1 s between shots.
            this.fireTimeout = new Timeout(() => 1f / weapon.rateOfFire);
            this.burstTimeout = new Timeout(() => weapon.burstDelay);
            this.reloadTimeout = new Timeout(() => weapon.reloadDelay);
            this.ammoRegenTimeout = new Timeout(() => weapon.ammoRegen);
        }

        /// <summary>
        /// Update this instance.
        /// </summary>
        public void Update(WeaponController controller)
        {
            fireTimeout.Burn();

            if (isReloading)
            {
                FPSController fpsController = controller.owner.fps;
                // Being grounded and moving fast each scale reload speed, and both can apply together.
                float reloadSpeed = 1f;
                if (fpsController.isGrounded)
                {
                    reloadSpeed *= weapon.reloadGrounded;
                }

                if (fpsController.velocity.magnitude >= weapon.reloadSpeedingThreshold)
                {
                    reloadSpeed *= weapon.reloadSpeeding;
                }

                reloadTimeout.Burn(reloadSpeed);
                if (reloadTimeout.isCompleted)
                {
                    isReloading = false;
                    // The magazine refills only when the reload completes. Until then, hasAmmo
                    // stays false.
                    ammoSpent = 0;
                    onReloadEnded?.Invoke(weapon, controller);
                }
            }
            else
            {
                // Regeneration pauses during a burst and while reloading. It gives back one round
                // each time ammoRegen seconds pass.
                if (weapon.ammoRegen > 0f && !isBursting)
                {
                    ammoRegenTimeout.Burn();
                    if (ammoRegenTimeout.isCompleted)
                    {
                        ammoSpent--;
                        ammoSpent = Mathf.Max(0, ammoSpent);
                        ammoRegenTimeout.Reset();
                    }
                }
                // Emptying the magazine starts a reload by itself. There is no manual reload here.
                if (ammoSpent >= weapon.ammoTotal)
                {
                    isReloading = true;
                    reloadTimeout.Reset();
                    onReloadStarted?.Invoke(weapon, controller);
                }
            }
        }

        /// <summary>
        /// Resets the weapon state.
        /// </summary>
        public void Clear()
        {
            this.fireTimeout.Clear();
            this.reloadTimeout.Clear();
            this.burstTimeout.Clear();
            this.ammoSpent = 0;
            // The fire timeout is reset after clearing, so refilled weapons still wait one shot
            // interval before firing.
            this.fireTimeout.Reset();
        }
    }
}
