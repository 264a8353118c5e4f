/*
 * State ids used as transition targets; the default value, zero, is Null.
 */
namespace quicken {
public enum SID {
    Null,
    Player,
    Startup,
    Idle,
    Chase,
    Attack,
    Stunned,
    Death
}

}
