using UnityEngine;
using static quicken.Example.Wiring;

namespace quicken.Example {
    /// <summary>
    /// A run: monsters that think, gadgets, encounters, the goal and the end screens.
    /// </summary>
    public static class Course {
        /// <summary>What the Game scene holds for a run.</summary>
        public static void GameSystems() {
        }

        /// <summary>What Map01 holds beside its movement course.</summary>
        public static void Map01() {
        }

        /// <summary>The gadget and encounter map.</summary>
        public static void DebugMap() {
            World.MapGeometry();
        }

        public static void Victory() {
        }

        public static void Defeat() {
        }
    }
}
