// Stand-in for TextMeshPro (TMPro text components), written to run the game's scripts without the real package.
using UnityEngine;

namespace TMPro
{
    public class TMP_Text : MonoBehaviour
    {
        public virtual string text { get; set; } = string.Empty;
        public virtual Color color { get; set; } = Color.white;
    }

    public class TextMeshProUGUI : TMP_Text { }
}
