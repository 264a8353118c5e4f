using System.Collections.Generic;
using UnityEngine;

namespace quicken
{
    /// <summary>
    /// Weapon memory.
    /// </summary>
    public class WeaponMemory : WeaponControllerModule
    {
        /// <summary>
        /// Holds the states for all weapons.
        /// </summary>
        Dictionary<WeaponConfig, WeaponState> states;
        
        /// <summary>
        /// Initializes a new instance of the <see cref="WeaponMemory"/> class.
        /// </summary>
        /// <param name="controller">Controller.</param>
        public WeaponMemory(WeaponController controller) : base(controller)
        {
            states = new Dictionary<WeaponConfig, WeaponState>();
            DebugCommandManager.onReloadAll += OnReloadAll;
        }

        /// <summary>
        /// Raises the destroy event.
        /// </summary>
        public void OnDestroy()
        {
            DebugCommandManager.onReloadAll -= OnReloadAll;
        }

        /// <summary>
        /// Gets a state by weapon. Automatically registers it if not found.
        /// </summary>
        /// <returns>The state.</returns>
        /// <param name="weapon">Weapon.</param>
        public WeaponState GetState(WeaponConfig weapon)
        {
            // A state is created lazily for each WeaponConfig. Switching back to a weapon
            // therefore restores its ammo and timers.
            if (!states.ContainsKey(weapon))
            {
                var state = new WeaponState(weapon);
                states.Add(weapon, state);
            }
            return states[weapon];
        }

        /// <summary>
        /// Update this instance.
        /// </summary>
        public void Update()
        {
            // Every remembered weapon is updated, not only the equipped one, so holstered weapons
            // still reload and regenerate ammo.
            foreach (var kvp in states)
            {
                kvp.Value.Update(controller);
            }
        }

        /// <summary>
        /// Raises the reload all event.
        /// </summary>
        void OnReloadAll()
        {
            // Only weapons whose state already exists are refilled.
            foreach (var kvp in states)
            {
                kvp.Value.Clear();
            }
        }
    }
}
