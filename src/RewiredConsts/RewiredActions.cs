/*
 * Constant integer ids for input actions, action categories and players, for code that passes an
 * id rather than a name. Each action constant carries a Rewired attribute giving its category and
 * a friendly name. The values are fixed ids, not positions, so the order of declaration says
 * nothing about them.
 */
namespace RewiredConsts
{
    /// <summary>
    /// Action ids, all in the Default category, which matches Category.Default. The ids are not
    /// contiguous: 14 and 16 are unused, and Hover sits apart at 20.
    /// </summary>
    public static class Action
    {
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Default", friendlyName = "LookHorizontal")]
        public const int LookHorizontal = 0;
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Default", friendlyName = "LookVertical")]
        public const int LookVertical = 1;
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Default", friendlyName = "Strafe")]
        public const int Strafe = 5;
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Default", friendlyName = "Hover")]
        public const int Hover = 20;
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Default", friendlyName = "Walk")]
        public const int Walk = 4;
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Default", friendlyName = "Jump")]
        public const int Jump = 3;
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Default", friendlyName = "Crouch")]
        public const int Crouch = 6;
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Default", friendlyName = "Shoot")]
        public const int Shoot = 2;
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Default", friendlyName = "Alt")]
        public const int Alt = 7;
        /// <summary>
        /// A friendly name can differ from its field name; this one reads Next Weapon.
        /// </summary>
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Default", friendlyName = "Next Weapon")]
        public const int WeaponNext = 8;
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Default", friendlyName = "Previous Weapon")]
        public const int WeaponPrev = 9;
        /// <summary>
        /// A weapon slot cannot be reached by adding its index to Weapon_0: Weapon_0 + 4 gives 14,
        /// but Weapon_4 is 15, and from there the ids skip numbers.
        /// </summary>
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Default", friendlyName = "Weapon 0")]
        public const int Weapon_0 = 10;
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Default", friendlyName = "Weapon 1")]
        public const int Weapon_1 = 11;
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Default", friendlyName = "Weapon 2")]
        public const int Weapon_2 = 12;
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Default", friendlyName = "Weapon 3")]
        public const int Weapon_3 = 13;
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Default", friendlyName = "Weapon 4")]
        public const int Weapon_4 = 15;
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Default", friendlyName = "Weapon 5")]
        public const int Weapon_5 = 17;
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Default", friendlyName = "Weapon 6")]
        public const int Weapon_6 = 18;
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Default", friendlyName = "Weapon 7")]
        public const int Weapon_7 = 19;
    }

    /// <summary>
    /// Category ids; Default is 0, the category named in every action attribute above.
    /// </summary>
    public static class Category
    {

        public const int Default = 0;
    }

    public static class Player
    {
        /// <summary>
        /// Id for the player whose friendly name is System.
        /// </summary>
        [Rewired.Dev.PlayerIdFieldInfo(friendlyName = "System")]
        public const int System = 9999999;
    }
}
