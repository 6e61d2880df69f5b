/*
 * Checks each frame for the splash screen to finish, then shows the loading graphic and loads the
 * main scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Rendering;

public class SplashManager : MonoBehaviour
{
    public GameObject loadingGraphic;

    // Update is called once per frame
    void Update()
    {
        if (SplashScreen.isFinished)
        {
            loadingGraphic.SetActive(true);
            SceneManager.LoadScene("MainScene");
        }
    }
}
