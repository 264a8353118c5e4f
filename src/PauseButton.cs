namespace quicken {
	public class PauseButton : GenericButton {
		/// <summary>
		/// Opens the pause scene over the game.
		/// </summary>
		protected override void Submit() {
			AppNavigator.Open(SceneID.Pause);
		}
	}
}
