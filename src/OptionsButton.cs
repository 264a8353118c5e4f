/*
 * Button whose submit opens the options scene through the navigator.
 */
namespace quicken {
	public class OptionsButton : GenericButton {
		protected override void Submit() {
			AppNavigator.Open(SceneID.Options);
		}
	}
}
