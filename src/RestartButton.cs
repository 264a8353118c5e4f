/*
 * Button whose submit has the navigator force the game scene to reload.
 */
namespace quicken {
	public class RestartButton : GenericButton {
		protected override void Submit() {
			AppNavigator.ForceReload(SceneID.Game);
		}
	}
}
