/*
 * Handles the pause key each frame: with Pause open it closes Options if that is open too,
 * otherwise Pause itself, and with Pause closed it opens it, so one press backs out a single
 * level.
 */
using UnityEngine;

namespace quicken
{
    public class PlayerCommandManager : MonoBehaviour
    {
        [SerializeField]
        private KeyCode pauseMenu = KeyCode.Escape;

        void Update()
        {

            if (Input.GetKeyDown(pauseMenu))
            {
                if (AppNavigator.IsLoaded(SceneID.Pause))
                {
                    if (AppNavigator.IsLoaded(SceneID.Options))
                        AppNavigator.Close(SceneID.Options);
                    else
                        AppNavigator.Close(SceneID.Pause);
                }
                else AppNavigator.Open(SceneID.Pause);
            }
        }
    }
}
