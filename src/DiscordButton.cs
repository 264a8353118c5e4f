using UnityEngine;
using UnityEngine.EventSystems;

namespace quicken {
	public class DiscordButton : GenericButton {
		/// <summary>
		/// Button that opens a fixed invite link through Application.OpenURL on submit.
		/// </summary>
		private const string url_discord = "https://discord.gg/example-invite";

		protected override void Submit() {
			Application.OpenURL(url_discord);
		}
	}
}
