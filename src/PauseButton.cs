namespace quicken {
	public class PauseButton : GenericButton {
		/// <summary>
		/// Empty body, so pressing this button has no effect.
		/// </summary>
		protected override void Submit() {
		}
	}
}
