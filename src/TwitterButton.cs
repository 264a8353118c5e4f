/*
 * Button that opens a fixed social profile link through Application.OpenURL on submit.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace quicken {
	public class TwitterButton : GenericButton {
		private const string url_twitter = "https://twitter.com/example_studio";

		protected override void Submit() {
			Application.OpenURL(url_twitter);
		}
	}

}
