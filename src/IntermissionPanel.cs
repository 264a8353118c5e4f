/*
 * Fills the end-of-level panel once, in Start, from the conclusion manager. It shows the kill
 * count; the run, par and best times as minutes, seconds and hundredths; and whether the
 * new-record label appears. Without a manager it logs an error and leaves every text as it was.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace quicken {
	public class IntermissionPanel : MonoBehaviour {
		[SerializeField]
		private TextMeshProUGUI killText;
		[SerializeField]
		private TextMeshProUGUI currentTimeText;
		[SerializeField]
		private TextMeshProUGUI parTimeText;
		[SerializeField]
		private TextMeshProUGUI bestTimeText;
		[SerializeField]
		private GameObject NewRecordLabel;

		private void Start() {
			if (!ServiceLocator.Available<ConclusionManager>()) {
				Debug.LogError("ConclusionManager not available!");
				return;
			}

			var cm = ServiceLocator.Get<ConclusionManager>();

			killText.text = cm.killCount.ToString();
			currentTimeText.text = TimeSpan.FromSeconds(cm.finishTime).ToString(@"mm\:ss\.ff");
			parTimeText.text = TimeSpan.FromSeconds(cm.parTime).ToString(@"mm\:ss\.ff");
			bestTimeText.text = TimeSpan.FromSeconds(cm.bestTime).ToString(@"mm\:ss\.ff");
			NewRecordLabel.SetActive(cm.isNewRecord);
		}
	}
}
