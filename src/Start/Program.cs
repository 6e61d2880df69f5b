using System;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The start: registers the game's two scenes with the engine stand-in and hands control to its
/// console player, which stands in for the device's screen and touch.
/// </summary>
public static class Program
{
    public const string SPLASH_SCENE_NAME = "SplashScene";

    public static void RegisterScenes()
    {
        SceneManager.RegisterScene(0, SPLASH_SCENE_NAME, SplashScene.Build);
        SceneManager.RegisterScene(1, MainScene.NAME, MainScene.Build);
    }

    public static void Main(string[] args)
    {
        RegisterScenes();
        SceneManager.LoadScene(0);
        ConsolePlayer.Run(Console.In);
    }
}
