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
            // Minutes are left out and fields are not zero padded, so different times can produce
            // the same name and overwrite a file.
            var stamp = $"{now.Year}{now.Month}{now.Day}{now.Hour}{now.Second}";
            var path = $"bin/screenshots/screenshot_{scene}_{stamp}.png";
            Debug.Log("screen capture: " + path);
            ScreenCapture.CaptureScreenshot(path);
        }
    }
}
