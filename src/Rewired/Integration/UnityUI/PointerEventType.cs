/*
 * Tells pointer events from a mouse apart from pointer events from touch input.
 */
namespace Rewired.Integration.UnityUI {
    public enum PointerEventType {
        Mouse,
        Touch
    }

}
