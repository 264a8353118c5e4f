/*
 * Numeric ids for scenes and for collision layers.
 */
using UnityEngine;

namespace quicken {
public enum SceneID {
    Quit = -1,
    Menu = 0,
    Maps = 1,
    Game = 2,
    Pause = 3,
    Victory = 4,
    Defeat = 5,
    Options = 6
}

/// <summary>
/// These are layer numbers, not masks, since Default is 0; a mask for Monster alone is 1 &lt;&lt;
/// 11, which is 2048.
/// </summary>
public static class CollisionLayer {
    public const int Default = 0;
    public const int Pushable = 6;
    public const int Hero = 7;
    public const int Weapon = 8;
    public const int Projectile = 9;
    public const int Effector = 10;
    public const int Monster = 11;
    public const int Corpse = 12;
    public const int Collectible = 13;
}

}
