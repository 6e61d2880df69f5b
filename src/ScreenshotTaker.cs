/*
 * While C is held, saves a screenshot into a Screenshots folder, named by the current date and a
 * 12-hour time with an AM/PM suffix.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using Random = UnityEngine.Random;

public class ScreenshotTaker : MonoBehaviour {

    private void Update() {
        // Unlike GetKeyDown, GetKey is true on every frame the key is held.
        if (Input.GetKey(KeyCode.C)) {
            CaptureScreenshot();
        }
    }

    private void CaptureScreenshot() {
        Application.CaptureScreenshot("Screenshots/Screenshot_" + DateTime.Now.ToString("yyyy-MM-dd_hh-mm-sstt") + ".png");
        Debug.Log("Screenshot captured at " + DateTime.Now.ToString("T"));
    }
}
