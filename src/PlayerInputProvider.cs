/*
 * Service that reads the Rewired system player each frame into an FPSInputState. It counts scenes
 * opened and closed through AppNavigator so the cursor is locked only when none are open, and it
 * resets the input on every scene change and while paused so no button stays held.
 */
using UnityEngine;
namespace quicken
{
    public class PlayerInputProvider : MonoBehaviour, IService
    {
        public FPSInputState state;
        private Rewired.Player input;
        private int openSceneCount = 0;
        private UserSettings settings => ServiceLocator.Get<UserSettings>();
        /// <summary>
        /// Locked at zero open scenes: opening Pause makes it 1 and frees the cursor, and closing
        /// returns to 0 and locks again. A negative count also reads as locked.
        /// </summary>
        private bool cursorLocked => openSceneCount < 1;
        void Awake()
        {
            input = Rewired.ReInput.players.GetSystemPlayer();
            AppNavigator.onOpen += OnSceneOpen;
            AppNavigator.onClose += OnSceneClose;
        }
        private void Start()
        {
            ServiceLocator.Register<PlayerInputProvider>(this);

            SetCursorState(cursorLocked);
        }
        private void OnDestroy()
        {
            AppNavigator.onOpen -= OnSceneOpen;
            AppNavigator.onClose -= OnSceneClose;
            ServiceLocator.Unregister<PlayerInputProvider>();
        }
        private void OnSceneOpen(SceneID obj)
        {
            openSceneCount++;
            SetCursorState(cursorLocked);
            state = new FPSInputState();

        }

        private void OnSceneClose(SceneID obj)
        {
            openSceneCount--;
            SetCursorState(cursorLocked);
            state = new FPSInputState();
        }

        void Update()
        {
            // PauseManager is looked up every frame; while paused, inputs are zeroed and nothing
            // is read.
            if (ServiceLocator.Get<PauseManager>().isPaused)
            {
                state = new FPSInputState();
                return;
            }
            state.lookAxis = input.GetAxis2D((int)ActionID.LookHorizontal, (int)ActionID.LookVertical);
            if (settings.isMouseYInverted)
                state.lookAxis = new Vector2(state.lookAxis.x, -state.lookAxis.y);
            state.strafe = input.GetAxis((int)ActionID.Strafe);
            state.hover = input.GetAxis((int)ActionID.Hover);
            state.walk = input.GetAxis((int)ActionID.Walk);
            state.sprint = input.GetButton((int)ActionID.Sprint);
            state.jump = input.GetButton((int)ActionID.Jump);
            // jump is true while held, jumpDown only on the frame the button goes down.
            state.jumpDown = input.GetButtonDown((int)ActionID.Jump);
            state.shoot = input.GetButton((int)ActionID.Shoot);
            state.alt = input.GetButton((int)ActionID.Alt);
            state.weapon_next = input.GetButton((int)ActionID.Weapon_Next);
            state.weapon_prev = input.GetButton((int)ActionID.Weapon_Previous);
            state.weapon_1 = input.GetButton((int)ActionID.Weapon_1);
            state.weapon_2 = input.GetButton((int)ActionID.Weapon_2);
            state.weapon_3 = input.GetButton((int)ActionID.Weapon_3);
            state.weapon_4 = input.GetButton((int)ActionID.Weapon_4);
            state.weapon_5 = input.GetButton((int)ActionID.Weapon_5);
            state.weapon_6 = input.GetButton((int)ActionID.Weapon_6);
            state.weapon_7 = input.GetButton((int)ActionID.Weapon_7);
        }
        void OnApplicationFocus(bool hasFocus)
        {
            // Reapplies the lock mode whenever focus changes, using the current scene count.
            SetCursorState(cursorLocked);
        }

        void SetCursorState(bool newState)
        {
            Cursor.lockState = newState ? CursorLockMode.Locked : CursorLockMode.None;
        }
    }
}
