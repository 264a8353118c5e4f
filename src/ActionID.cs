namespace quicken {
    /// <summary>
    /// Rewired action ids, cast to int when passed to Rewired; each value must equal the id in
    /// RewiredConsts.Action.
    /// </summary>
    public enum ActionID {
        LookHorizontal = 0,
        LookVertical = 1,
        Strafe = 5,
        Hover = 20,
        Walk = 4,
        Jump = 3,
        Shoot = 2,
        Alt = 7,
        Weapon_Next = 8,
        Weapon_Previous = 9,
        /// <summary>
        /// Numbered from 1, one above the Rewired names: Weapon_1 is Rewired's Weapon_0 (id 10).
        /// The ids skip 14 and 16.
        /// </summary>
        Weapon_1 = 10,
        Weapon_2 = 11,
        Weapon_3 = 12,
        Weapon_4 = 13,
        Weapon_5 = 15,
        Weapon_6 = 17,
        Weapon_7 = 18,
        /// <summary>
        /// Missing from RewiredConsts; takes the next id after the highest one there.
        /// </summary>
        Sprint = 21
    }
}
