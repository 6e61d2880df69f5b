using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.UI;
using Xunit;

/// <summary>Jobs 13-15: the trajectory and head-start boosts, and the main menu's rewards.</summary>
public class BoostTests : GameTest
{
    static MainMenuUIController Menu => UIManager.Instance.mainMenuUI;
    static int Carrots => PlayerDataManager.Instance.Carrots;

    static bool Shown(string name) =>
        UnityEngine.Object.FindObjectsOfType<Button>().Any(b => b.name == name && b.gameObject.activeInHierarchy);

    static List<Transform> Pellets() =>
        Player.trajectoryRenderer.GetComponentsInChildren<Transform>(true)
            .Where(t => t.name == "Pellet" && t.gameObject.activeSelf).ToList();

    /// <summary>Reloads the scene (settings' ReloadButton), which shows the main menu from the saved data.</summary>
    static void Reload() => Play("click ReloadButton", "wait 0.5");

    /// <summary>Runs frames for that long in wall-clock time, which the boosts' timers count.</summary>
    static void RunRealSeconds(double seconds)
    {
        DateTime end = DateTime.Now.AddSeconds(seconds);
        while (DateTime.Now < end) { Engine.Frame(); System.Threading.Thread.Sleep(5); }
    }

    static float DistanceToPath(Vector3 point, List<Vector3> path) =>
        Enumerable.Range(1, path.Count - 1).Min(i =>
        {
            Vector2 a = path[i - 1], ab = (Vector2)path[i] - a;
            float t = Mathf.Clamp01(Vector2.Dot((Vector2)point - a, ab) / Mathf.Max(ab.sqrMagnitude, 1e-6f));
            return Vector2.Distance(point, a + ab * t);
        });

    [Fact]
    public void TrajectoryBoostIsBoughtAfterARoundDrawsTheJumpsPathAndExpires()
    {
        PlayerDataManager.Instance.TutorialCompleted = true;
        PlayerDataManager.Instance.Carrots = 250;
        Reload();
        Assert.False(Shown("TrajectoryBoostButton"));
        Play("click PlayButton", "wait 1");
        Die();
        Play("wait 0.5", "click HomeButton", "wait 0.5");

        Play("click TrajectoryBoostButton", "click BuyTrajectoryButton");
        Assert.Equal(50, Carrots);
        Assert.Equal("50", Menu.carrotsText.text);
        Assert.Equal("05:00", TrajectoryBoostManager.Instance.trajectoryBoostTimerText.text);
        Assert.True(TrajectoryBoostManager.Instance.trajectoryBoostTimerUIParent.activeInHierarchy);
        var bought = Analytics.recordedEvents.Single(e => e.name == "Boost Purchased").parameters;
        Assert.Equal(new object[] { "trajectory", 50, 1 }, new[] { bought["Boost"], bought["Total Carrots"], bought["Rounds Played"] });
        // While it runs, the disabled button covers Buy: a second click buys nothing.
        Play("click TrajectoryBoostButton", "click BuyTrajectoryButton");
        Assert.Equal(50, Carrots);
        Assert.Equal("05:00", TrajectoryBoostManager.Instance.trajectoryBoostTimerText.text);

        // Squashing lays pellets along the path the jump then takes; landing clears them.
        Play("wait 1", "click PlayButton", "wait 1", "press", "wait 0.3");
        List<Vector3> pellets = Pellets().Select(p => p.position).ToList();
        Assert.NotEmpty(pellets);
        var path = new List<Vector3>();
        Play("release");
        while (Player.State == PlayerController.BunnyState.JUMPING) { path.Add(Player.transform.position); Engine.Frame(); }
        // Pellets past the landing point lie on the path's continuation, which the bunny does not fly.
        pellets = pellets.Where(p => p.x <= path.Last().x).ToList();
        Assert.True(pellets.Count >= 4);
        Assert.All(pellets, p => Assert.True(DistanceToPath(p, path) < 0.2f, "pellet off the path at " + p));
        Assert.Empty(Pellets());

        // 298 s ago: the boost, resumed with the reloaded scene, expires a second or two into the round.
        PlayerPrefs.SetString(Constants.LAST_TIME_OF_TRAJECTORY_BOOST_ACTIVATION_KEY, DateTime.Now.AddSeconds(-298).ToString());
        Reload();
        Assert.True(TrajectoryBoostManager.Instance.trajectoryBoostTimerUIParent.activeInHierarchy);
        Play("click PlayButton", "wait 1");
        RunRealSeconds(2.5);
        Assert.False(TrajectoryBoostManager.Instance.trajectoryBoostTimerUIParent.activeInHierarchy);
        Play("press", "wait 0.3");
        Assert.Empty(Pellets());
        Play("release", "wait 1.5");
        Analytics.recordedEvents.Clear();
        Die();
        var round = Analytics.recordedEvents.Last(e => e.name == "Round Played").parameters;
        Assert.Equal(true, round["Used Trajectory"]);
        // Recorded at expiry, in minutes since the round started as the length is (without expiry: the round's length).
        float length = Convert.ToSingle(round["Length"]), duration = Convert.ToSingle(round["Trajectory Duration"]);
        Assert.InRange(duration, 0.01f, length * 0.99f);
    }

    [Fact]
    public void HeadStartBoostLaunchesTheBunnyToTheNextPeakAndResumesAfterARestart()
    {
        PlayerDataManager.Instance.TutorialCompleted = true;
        PlayerDataManager.Instance.Carrots = 250;
        PlayerDataManager.Instance.HighestPeakReached = 3;
        PlayerDataManager.Instance.RoundsPlayed = 1;
        Reload();
        Assert.False(Shown("HeadstartBoostButton"));
        PlayerDataManager.Instance.RoundsPlayed = 2;
        Reload();
        Play("click HeadstartBoostButton");
        // The activation time is saved in whole seconds, and the purchase lays the next mountain before
        // the timer reads the clock: bought late in a second, it would show 04:59 at once.
        while (DateTime.Now.Millisecond > 100) System.Threading.Thread.Sleep(1);
        Play("click BuyHeadstartButton");
        Assert.Equal("50", Menu.carrotsText.text);
        Assert.Equal("05:00", HeadStartBoostManager.Instance.headStartBoostTimerText.text);
        Play("click HeadstartBoostButton", "click BuyHeadstartButton");
        Assert.Equal("50", Menu.carrotsText.text);
        Assert.Equal("05:00", HeadStartBoostManager.Instance.headStartBoostTimerText.text);

        Play("wait 1", "click PlayButton");
        var mountains = MountainGenerator.Instance.Mountains;
        Assert.Equal(2, mountains.Count);
        Assert.Equal(3, mountains[1].MountainIndex);
        Assert.Null(mountains[1].BigCarrot);
        Transform spring = MountainGenerator.Instance.terrainContainer.GetComponentsInChildren<Transform>().Single(t => t.name == "Spring(Clone)");
        Assert.Equal(mountains[0].StartingPlatform.transform.position.x, spring.position.x, 3);

        Camera camera = Camera.main;
        float size = camera.orthographicSize;
        var sizes = new List<float>();
        var flight = new List<float>();
        GameObject peak = mountains[1].PeakPlatform;
        Assert.True(RunUntil(() => Player.State == PlayerController.BunnyState.HEADSTARTING, 3f));
        while (Player.State == PlayerController.BunnyState.HEADSTARTING) { sizes.Add(camera.orthographicSize); flight.Add(Player.transform.position.x); Engine.Frame(); }
        // The spinning bunny still flies straight on towards the peak.
        Assert.All(flight.Zip(flight.Skip(1)), p => Assert.True(p.Second >= p.First));
        Assert.InRange(flight.Last(), peak.transform.position.x - 1f, peak.transform.position.x + 1f);
        // The camera zooms to the head start's size (4: in, with this scene's camera) and back.
        Assert.True(sizes.Max(s => Mathf.Abs(s - size)) > 3f);
        Play("wait 1");
        Assert.Equal(peak.transform.position.x, Player.transform.position.x, 2);
        // Revived there, it stands where it landed.
        GameManager.Instance.Continue();
        Assert.Same(peak, Standing);
        Assert.Equal(size, camera.orthographicSize);
        Assert.Equal("x 4", UIManager.Instance.inGameUI.multiplierText.text);
        Jump(HoldTimeTo(PlatformAhead(peak, 2)));
        Assert.Equal("4", UIManager.Instance.inGameUI.scoreText.text);

        Relaunch();
        Assert.True(HeadStartBoostManager.Instance.headStartBoostTimerUIParent.activeInHierarchy);
        Assert.Matches("^0(5:00|4:[45][0-9])$", HeadStartBoostManager.Instance.headStartBoostTimerText.text);
        Assert.Equal(3, MountainGenerator.Instance.Mountains[1].MountainIndex);

        // Once it has run out during a round, the next round counts from x 1 again.
        PlayerPrefs.SetString("LAST_TIME_OF_HEAD_START_BOOST_ACTIVATION_KEY", DateTime.Now.AddSeconds(-298).ToString());
        Reload();
        StartRound();
        Assert.True(RunUntil(() => Player.State == PlayerController.BunnyState.IDLE, 5f));
        Die();
        RunRealSeconds(2.5);
        Assert.False(HeadStartBoostManager.Instance.headStartBoostTimerUIParent.activeInHierarchy);
        Play("click ReplayButton", "wait 1");
        Assert.Equal("x 1", UIManager.Instance.inGameUI.multiplierText.text);
    }

    [Fact]
    public void MainMenuGivesTheBetaGiftTheFeedbackRewardAndGiftBoxes()
    {
        Play("click RewardsButton");
        Assert.Equal("500", Menu.carrotsText.text);
        Assert.False(Shown("RewardsButton"));
        Assert.False(Shown("FeedbackButton"));

        PlayerDataManager.Instance.RoundsPlayed = 3;
        Reload();
        Assert.False(Shown("FeedbackButton"));
        PlayerDataManager.Instance.HighestPeakReached = 1;
        Reload();
        Assert.False(Shown("RewardsButton"));
        Assert.False(Shown("GiftButton"));
        Play("click FeedbackButton");
        Assert.Equal(550, Carrots);
        Assert.StartsWith("mailto:", Application.OpenedUrls.Single());
        Assert.False(Shown("FeedbackButton"));

        Reload();
        Assert.False(Shown("FeedbackButton"));
        Play("click GiftButton");
        Assert.Equal(650, Carrots);
        Assert.True(Player.IsTrajectoryActivated);
        Assert.Equal("05:00", TrajectoryBoostManager.Instance.trajectoryBoostTimerText.text);

        // The claim time reads back the same after the device's language has changed.
        CultureInfo culture = CultureInfo.CurrentCulture;
        CultureInfo.CurrentCulture = new CultureInfo("en-US");
        DateTime claimed = new DateTime(2026, 1, 13, 16, 0, 0);
        PlayerDataManager.Instance.LastTimeGiftBoxWasClaimed = claimed;
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        try { Assert.Equal(claimed, PlayerDataManager.Instance.LastTimeGiftBoxWasClaimed); }
        finally { CultureInfo.CurrentCulture = culture; }

        // The next box waits 5 minutes.
        PlayerDataManager.Instance.LastTimeGiftBoxWasClaimed = DateTime.Now.AddMinutes(-4);
        Reload();
        Assert.False(Shown("GiftButton"));
        PlayerDataManager.Instance.LastTimeGiftBoxWasClaimed = DateTime.Now.AddMinutes(-5);
        Reload();
        Play("click GiftButton");
        Assert.False(Shown("GiftButton"));
        Assert.Equal(750, Carrots);
    }
}
