// Stand-in for Unity UI's RectTransform, written to run the game's scripts without the real package.
namespace UnityEngine
{
    public class RectTransform : Transform
    {
        public RectTransform() { }
        public Vector2 sizeDelta { get; set; }
    }
}
