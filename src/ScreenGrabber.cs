using System;
using UnityEngine;

namespace quicken {
    public class ScreenGrabber : MonoBehaviour { 
        private void Update() {
            if (Input.GetKeyUp(KeyCode.F11)) {
                OnScreengrab();
            }
        }

        private void OnScreengrab() {
            var scene = AppNavigator.currentScene;
            var now = DateTime.Now;
            // Zero padded down to the second, so each second of a day gives its own file name.
            var stamp = $"{now:yyyyMMddHHmmss}";
            var path = $"bin/screenshots/screenshot_{scene}_{stamp}.png";
            Debug.Log("screen capture: " + path);
            ScreenCapture.CaptureScreenshot(path);
        }
    }
}
