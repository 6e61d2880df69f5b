using UnityEngine;

/// <summary>
/// The splash scene (build index 0): a SplashManager with its loading graphic, which loads the
/// main scene once the splash screen has finished.
/// </summary>
public static class SplashScene
{
    public static void Build()
    {
        GameObject loadingGraphic = SceneKit.Obj("LoadingGraphic");
        loadingGraphic.AddComponent<SpriteRenderer>().sprite = SceneKit.BlankSprite(1f, 1f);
        loadingGraphic.SetActive(false);

        SplashManager splashManager = SceneKit.Obj("SplashManager").AddComponent<SplashManager>();
        splashManager.loadingGraphic = loadingGraphic;

        GameObject camera = SceneKit.Obj("Main Camera");
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>().orthographic = true;
    }
}
