/*
 * Button whose submit closes the options scene through the navigator.
 */
namespace quicken {
	public class OptionsCloseButton : GenericButton {
		protected override void Submit() {
			AppNavigator.Close(SceneID.Options);
		}
	}
}
