/*
 * Combinable bit flags; None is zero and every other member sets one distinct bit.
 */
namespace quicken {

[System.Flags]
public enum BlastModifier {
    None                = 0,
    InvokeFuelDrop      = 1 << 0,
    InvokeHealthDrop    = 1 << 1
}

}
