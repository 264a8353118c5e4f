/*
 * Button whose label comes from the parent message-of-the-day's config on Awake and whose submit
 * opens that config's link.
 */
using TMPro;
using UnityEngine;

namespace quicken
{
    /// <summary>
    /// Call-to-action button of the message of the day
    /// </summary>
    public class MessageOfTheDayCTA : GenericButton
    {
        TextMeshProUGUI label;

        MessageOfTheDayConfig config;

        void Awake()
        {
            // Needs a MessageOfTheDay on this object or an ancestor, since its config supplies
            // both label and link.
            config = GetComponentInParent<MessageOfTheDay>().config;
            label = GetComponentInChildren<TextMeshProUGUI>();
            label.text = config.callToActionLabel;
        }

        protected override void Submit()
        {
            Application.OpenURL(config.callToActionURL);
        }
    }
}
