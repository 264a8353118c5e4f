using UnityEngine;
using static quicken.Example.Wiring;

namespace quicken.Example {
    /// <summary>
    /// Combat: the hero's weapons, the monsters, crates, killzones and gems (Map02).
    /// </summary>
    public static class Arena {
        /// <summary>What the Game scene holds for combat.</summary>
        public static void GameSystems() {
        }

        /// <summary>The combat map.</summary>
        public static void Map() {
            World.MapGeometry();
        }
    }
}
