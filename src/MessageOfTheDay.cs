/*
 * Copies the title and message text from the assigned config asset into the two text fields once,
 * on Awake.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace quicken
{
    /// <summary>
    /// Shows the message of the day
    /// </summary>
    public class MessageOfTheDay : MonoBehaviour
    {
        public MessageOfTheDayConfig config;

        public TextMeshProUGUI title;
        public TextMeshProUGUI message;

        void Awake()
        {
            title.text = config.title;
            message.text = config.message;
        }
    }
}
