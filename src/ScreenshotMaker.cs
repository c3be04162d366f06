/*
 * Saves screenshots on demand: on desktop when keyCode is pressed, on mobile when exactly
 * touchesCount fingers are down and one of them has just touched. Files go to a Screenshots folder
 * beside the project's Assets folder in the editor, or beside the persistent data folder
 * elsewhere, which Start creates if it is missing.
 */
using System.IO;
using UnityEngine;

namespace CyreLor
{
    public class ScreenshotMaker : StaticBehaviour, IScreenshotMaker
    {
        [SerializeField] private KeyCode keyCode = KeyCode.F3;
        [SerializeField] private int touchesCount = 5;

        private string path = string.Empty;
        public override StaticType StaticType => StaticType.ScreenshotMaker;

        private void Start()
        {
            path = (Application.isEditor ? Application.dataPath : Application.persistentDataPath) + "/../Screenshots/";
            if (!Directory.Exists(path))
                Directory.CreateDirectory(path);
        }

        private void Update()
        {
            if (!Application.isMobilePlatform)
            {
                if (Input.GetKeyDown(keyCode))
                    MakeScreen();
            }
            else
            {
                if (Input.touchCount == touchesCount)
                    foreach (Touch item in Input.touches)
                    {
                        if (item.phase == TouchPhase.Began)
                        {
                            MakeScreen();
                            // Stops after the first new touch so that only one capture is taken
                            // per frame, even if several touches begin together.
                            break;
                        }
                    }
            }
        }

        private void MakeScreen()
        {
            var namePath = path + "Screen_" + ExtensionsBase.CurrentTime() + ".png";
            // A superSize of 1 captures at the screen's own resolution.
            ScreenCapture.CaptureScreenshot(namePath, 1);
            Debug.LogFormat("Screenshot saved: {0}", namePath);
        }
    }
}
