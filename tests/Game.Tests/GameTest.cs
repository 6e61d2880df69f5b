using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The engine stand-in keeps static state, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the game as Program does, from the splash scene into the main scene, with its
/// own PlayerPrefs file, and fails if a script threw along the way.
/// </summary>
public abstract class GameTest : IDisposable
{
    private readonly string prefsFile = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N") + ".prefs");

    protected GameTest()
    {
        Engine.Reset();
        PlayerPrefs.FilePath = prefsFile;
        Start();
    }

    /// <summary>Launches the game from the splash scene, as Program.Main does.</summary>
    protected static void Start()
    {
        Program.RegisterScenes();
        SceneManager.LoadScene(0);
        Assert.True(RunUntil(() => SceneManager.GetActiveScene().buildIndex == 1, 5f), "the main scene did not load");
        Engine.Run(0.5f);
    }

    /// <summary>Runs console player commands, one a line.</summary>
    protected static void Play(params string[] commands)
    {
        ConsolePlayer.Run(new StringReader(string.Join("\n", commands)));
    }

    protected static bool RunUntil(Func<bool> condition, float maxSeconds)
    {
        for (float t = 0; t < maxSeconds; t += 1f / 60f)
        {
            if (condition()) return true;
            Engine.Frame();
        }
        return condition();
    }

    protected static PlayerController Player => GameManager.Instance.player;

    public virtual void Dispose()
    {
        Exception[] thrown = Engine.Exceptions.ToArray();
        Engine.Reset();
        File.Delete(prefsFile);
        Assert.Empty(thrown);
    }
}
