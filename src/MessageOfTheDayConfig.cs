/*
 * Asset holding the text and call-to-action link shown by the message-of-the-day panel and its
 * button.
 */
using UnityEngine;

namespace quicken
{
    [CreateAssetMenu]
    public class MessageOfTheDayConfig : ScriptableObject
    {
        public string title;

        [TextArea(8,32)]
        public string message;

        public string callToActionLabel;
        public string callToActionURL;
    }
}
