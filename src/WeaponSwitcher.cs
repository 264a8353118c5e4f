using System;
using UnityEngine;

namespace quicken
{
    /// <summary>
    /// Weapon switcher.
    /// </summary>
    public class WeaponSwitcher : WeaponControllerModule
    {
        /// <summary>
        /// Occurs when on swap.
        /// </summary>
        public static event Action<WeaponSwitcher> onSwap;
        
        /// <summary>
        /// Gets the loadout.
        /// </summary>
        /// <value>The loadout.</value>
        WeaponLoadout loadout => controller.loadout;
        
        /// <summary>
        /// Gets the weapon list.
        /// </summary>
        /// <value>The weapons.</value>
        WeaponConfig[] weapons => loadout.weapons;
        
        /// <summary>
        /// Gets the input.
        /// </summary>
        /// <value>The input.</value>
        FPSInputState input => controller.owner.input;

        /// <summary>
        /// The weapon index.
        /// </summary>
        public int weaponIndex;

        /// <summary>
        /// This is the minimum gap between next and previous steps, so a scroll burst does not skip
        /// several weapons.
        /// </summary>
        const float cycleTimeoutDelay = 0.2f;
        Timeout cycleTimeout;

        /// <summary>
        /// Initializes a new instance of the <see cref="WeaponSwitcher"/> class.
        /// </summary>
        /// <param name="controller">Controller.</param>
        public WeaponSwitcher(WeaponController controller) : base(controller)
        {
            cycleTimeout = new Timeout(() => cycleTimeoutDelay);
        }

        /// <summary>
        /// Start this instance.
        /// </summary>
        public void Start()
        {
            // This is set to -1 so that SwitchTo(0) is not skipped as "already equipped".
            weaponIndex = -1;
            SwitchTo(0);
        }

        /// <summary>
        /// Raises the destroy event.
        /// </summary>
        public void OnDestroy()
        {
            
        }

        /// <summary>
        /// Update this instance.
        /// </summary>
        public void Update()
        {
            cycleTimeout.Burn();
            if (input.weapon_next)
            {
                Next();
            }
            if (input.weapon_prev)
            {
                Previous();
            }
            if (input.weapon_1)
            {
                SwitchTo(0);
            }
            if (input.weapon_2)
            {
                SwitchTo(1);
            }
            if (input.weapon_3)
            {
                SwitchTo(2);
            }
            if (input.weapon_4)
            {
                SwitchTo(3);
            }
            if (input.weapon_5)
            {
                SwitchTo(4);
            }
            if (input.weapon_6)
            {
                SwitchTo(5);
            }
            if (input.weapon_7)
            {
                SwitchTo(6);
            }
        }

        /// <summary>
        /// Switch to next weapon.
        /// </summary>
        void Next()
        {
            Cycle(1);
        }

        /// <summary>
        /// Switch to previous weapon.
        /// </summary>
        void Previous()
        {
            Cycle(-1);
        }

        /// <summary>
        /// Cycles the switch
        /// </summary>
        /// <param name="delta">Switching to previous or next weapon</param>
        void Cycle(int delta)
        {
            if (cycleTimeout.isCompleted)
            {
                cycleTimeout.Reset();
                // SwitchTo wraps the index, so going back from index 0 lands on the last weapon.
                SwitchTo(weaponIndex + delta);
            }
        }

        /// <summary>
        /// Switch to the weapon at the specified index.
        /// </summary>
        /// <param name="index">Index.</param>
        void SwitchTo(int index)
        {
            if (loadout == null)
            {
                return;
            }
            if (weapons.NullOrEmpty())
            {
                return;
            }
            // Mod wraps past either end, once a loadout with weapons is known: key 5 with 3
            // weapons selects index 1, and the already-equipped check runs on the wrapped index.
            index = NumericExtensions.Mod(index, weapons.Length);
            if (weaponIndex == index)
            {
                return;
            }
            weaponIndex = index;
            controller.weapon = weapons[weaponIndex];
            onSwap?.Invoke(this);
        }
    }
}
