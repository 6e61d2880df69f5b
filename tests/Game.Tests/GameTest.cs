using System;
using System.Globalization;
using System.IO;
using System.Linq;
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

    static GameTest()
    {
        // GameManager seeds Random from the clock when its scene wakes; seeding it again before
        // the scene's Start builds the world makes every run of a test meet the same mountains.
        SceneManager.sceneLoaded += (scene, mode) => UnityEngine.Random.InitState(Seed);
    }

    protected GameTest()
    {
        Engine.Reset();
        PlayerPrefs.FilePath = prefsFile;
        UnityEngine.Analytics.Analytics.recordedEvents.Clear();
        Firebase.Analytics.FirebaseAnalytics.recordedEvents.Clear();
        UnityEngine.Advertisements.Advertisement.SetResultForTests(null);
        UnityEngine.Purchasing.StoreStandIn.SetPaidForTests(false);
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

    /// <summary>Quits and launches the game again on the same player data.</summary>
    protected static void Relaunch()
    {
        // Engine.Reset clears what the scripts threw, so it is checked here first.
        Assert.Empty(Engine.Exceptions);
        PlayerPrefs.Save();
        Engine.Reset();
        Start();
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

    private const int Seed = 1;

    protected static PlayerController Player => GameManager.Instance.player;

    /// <summary>
    /// Seconds to hold so that the jump from where the bunny stands lands on the platform's
    /// centre: x = vx k t, y = vy k t + g t^2 / 2, with k the charge times JUMP_CHARGE_SCALE and
    /// 0.1 s added to every hold by the game.
    /// </summary>
    protected static float HoldTimeTo(GameObject platform)
    {
        return HoldTimeToPoint(platform.transform.position + new Vector3(0f, PlayerController.Y_OFFSET_BETWEEN_BUNNY_AND_TERRAIN_CENTERS, 0f));
    }

    /// <summary>Seconds to hold so that the bunny's centre passes through the point.</summary>
    protected static float HoldTimeToPoint(Vector3 to)
    {
        Vector3 from = Player.transform.position;
        float dx = to.x - from.x;
        float dy = to.y - from.y;
        Vector2 v = Player.BASE_JUMP_VELOCITY;
        float k = Mathf.Sqrt(-Player.GRAVITY.y * dx * dx / (2 * v.x * v.x * (v.y / v.x * dx - dy)));
        return k / PlayerController.JUMP_CHARGE_SCALE - 0.1f;
    }

    /// <summary>The console command that runs the game for that long.</summary>
    protected static string Wait(float seconds) => "wait " + seconds.ToString(CultureInfo.InvariantCulture);

    /// <summary>Holds the screen for that long, releases it and lets the jump play out.</summary>
    protected static void Jump(float holdSeconds, float thenWait = 1.5f)
    {
        Play("press", Wait(holdSeconds), "release", Wait(thenWait));
    }

    /// <summary>A round of a returning player (tutorial done), once control is given.</summary>
    protected static void StartRound(string button = "PlayButton")
    {
        PlayerDataManager.Instance.TutorialCompleted = true;
        Play("click " + button, "wait 1");
    }

    protected static bool Spans(GameObject platform, float x, float margin) =>
        Mathf.Abs(platform.transform.position.x - x) <= Mountain.GetLengthOfPlatform(platform) / 2 + margin;

    /// <summary>The flat platform the bunny stands on.</summary>
    protected static GameObject Standing => MountainGenerator.Instance.Mountains.SelectMany(m => m.Platforms).First(p =>
        p.activeInHierarchy && p.CompareTag("FlatTerrain") && Spans(p, Player.transform.position.x, 0.8f) &&
        Mathf.Abs(p.transform.position.y + PlayerController.Y_OFFSET_BETWEEN_BUNNY_AND_TERRAIN_CENTERS - Player.transform.position.y) < 0.05f);

    /// <summary>Hops onto the next flat platform and returns it.</summary>
    protected static GameObject Hop()
    {
        GameObject target = PlatformAhead(Standing, 2);
        Jump(HoldTimeTo(target));
        Assert.Equal(PlayerController.BunnyState.IDLE, Player.State);
        return target;
    }

    /// <summary>Jumps into the slope ahead and waits for the continue popup or the game over screen.</summary>
    protected static void Die()
    {
        Jump(HoldTimeTo(PlatformAhead(Standing, 1)), 0.2f);
        Assert.True(RunUntil(() => UIManager.Instance.inGameUI.continuePopup.gameObject.activeInHierarchy
            || UIManager.Instance.gameOverUI.gameObject.activeSelf, 8f), "the bunny did not die");
    }

    /// <summary>What the game prints (sounds, logs) while the action runs.</summary>
    protected static string Heard(Action action)
    {
        TextWriter console = Console.Out;
        StringWriter heard = new StringWriter();
        Console.SetOut(heard);
        try { action(); }
        finally { Console.SetOut(console); }
        return heard.ToString();
    }

    /// <summary>The flat platform the given number of platforms ahead of the one landed on.</summary>
    protected static GameObject PlatformAhead(GameObject landedOn, int offset)
    {
        return MountainGenerator.Instance.GetPlatformRelativeToThisPlatform(landedOn, offset);
    }

    public virtual void Dispose()
    {
        Exception[] thrown = Engine.Exceptions.ToArray();
        Engine.Reset();
        File.Delete(prefsFile);
        Assert.Empty(thrown);
    }
}
