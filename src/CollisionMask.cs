/*
 * Gives layer bitmasks for physics queries, one bit per layer index, plus composite masks built by
 * OR-ing those bits.
 */
using UnityEngine;

namespace quicken
{
    public static class CollisionMask
    {
        // Built-in layers
        // =======================
        public static int Default => 1 << 0;

        // User-defined layers
        // =======================
        public static int Pushable => 1 << 6;
        public static int Hero => 1 << 7;
        public static int Weapon => 1 << 8;
        public static int Projectile => 1 << 9;
        public static int Effector => 1 << 10;
        public static int Monster => 1 << 11;
        public static int Corpse => 1 << 12;
        public static int Collectible => 1 << 13;

        // Composite masks
        // =======================
        public static int Hitscan => Default | Monster | Hero | Pushable;
        public static int Ground => Default;
        public static int MonsterVision => Default | Hero;
        public static int MonsterFireBlocker => Default | Monster;
        public static int Critter => Monster | Hero;

        public static bool Contains(int mask, int layer)
        {
            // True when the layer's bit is already set in mask. For Critter (bits 7 and 11), layer
            // 7 leaves the mask unchanged and returns true, while layer 8 adds a bit and returns
            // false.
            return mask == (mask | (1 << layer));
        }
    }
}
