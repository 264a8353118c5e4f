namespace quicken {
    /// <summary>
    /// Base for the plain-class parts a WeaponController creates and drives (switching, firing,
    /// memory).
    /// </summary>
    public abstract class WeaponControllerModule {
        /// <summary>
        /// The controller that owns this module.
        /// </summary>
        public WeaponController controller { get; }

        protected WeaponControllerModule(WeaponController controller) {
            this.controller = controller;
        }
    }
}
