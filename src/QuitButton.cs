/*
 * Button whose submit has the navigator go to the quit scene.
 */
namespace quicken {
	public class QuitButton : GenericButton {
		protected override void Submit() {
			AppNavigator.GoTo(SceneID.Quit);
		}
	}
}
