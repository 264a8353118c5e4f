/*
 * Button whose submit closes the pause scene through the navigator.
 */
namespace quicken {
	public class ResumeButton : GenericButton {
		protected override void Submit() {
			AppNavigator.Close(SceneID.Pause);
		}
	}
}
