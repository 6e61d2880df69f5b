/*
 * Pressing Up or Down, or calling ToggleBunny directly, switches the bunny through
 * BunniesManager's shared Instance.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Random = UnityEngine.Random;

public class BunnyChanger : MonoBehaviour {
    private void Update() {
        if (Input.GetKeyDown(KeyCode.UpArrow) || Input.GetKeyDown(KeyCode.DownArrow)) {
            ToggleBunny();
        }
    }

    public void ToggleBunny() {
        BunniesManager.Instance.ToggleBunny();
    }
}
