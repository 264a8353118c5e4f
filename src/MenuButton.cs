/*
 * Button whose submit switches the app to the menu scene.
 */
namespace quicken {
	public class MenuButton : GenericButton {
		protected override void Submit() {
			AppNavigator.GoTo(SceneID.Menu);
		}
	}
}
