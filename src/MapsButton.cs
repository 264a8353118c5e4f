/*
 * Button whose submit switches the app to the maps scene.
 */
namespace quicken {
	public class MapsButton : GenericButton {
		protected override void Submit() {
			AppNavigator.GoTo(SceneID.Maps);
		}
	}
}
