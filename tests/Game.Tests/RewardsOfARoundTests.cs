using System;
using System.Globalization;
using System.Linq;
using Firebase.Analytics;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.Advertisements;
using Xunit;

/// <summary>Jobs 7, 8, 9 and 24: continue, game over screen, carrots and analytics.</summary>
public class RewardsOfARoundTests : GameTest
{
    private GameObject landedOn;
    private static InGameUIController InGame => UIManager.Instance.inGameUI;
    private static GameOverUIController GameOver => UIManager.Instance.gameOverUI;
    private static bool PopupShown => InGame.continuePopup.gameObject.activeInHierarchy;

    /// <summary>Clicks Play (or Replay) with the tutorial done and the balance given.</summary>
    private void StartRound(int carrots, string button = "PlayButton")
    {
        PlayerDataManager.Instance.TutorialCompleted = true;
        PlayerDataManager.Instance.Carrots = carrots;
        Analytics.recordedEvents.Clear();
        FirebaseAnalytics.recordedEvents.Clear();
        Play("click " + button, "wait 1");
        landedOn = MountainGenerator.Instance.GetStartingPlatformOfMountain(0);
    }

    /// <summary>Jumps onto the next flat platform (each one scores 1 on the first mountain).</summary>
    private void Hop()
    {
        GameObject target = PlatformAhead(landedOn, 2);
        Jump(HoldTimeTo(target));
        Assert.Equal(PlayerController.BunnyState.IDLE, Player.State);
        landedOn = target;
    }

    private void ClimbToScore3()
    {
        while (Player.Score < 3) Hop();
    }

    /// <summary>Jumps into the slope ahead and waits for the popup or the game over screen.</summary>
    private void Die()
    {
        Jump(HoldTimeTo(PlatformAhead(landedOn, 1)), 0.2f);
        Assert.True(RunUntil(() => PopupShown || GameOver.gameObject.activeSelf, 3f), "the bunny did not die");
    }

    public override void Dispose()
    {
        Advertisement.SetResultForTests(null);
        base.Dispose();
    }

    [Fact]
    public void PayingForAContinueRevivesWhereTheBunnyLandedAndTheNextDeathEndsTheRound()
    {
        StartRound(150);
        ClimbToScore3();
        Vector3 landing = Player.transform.position;
        Die();
        Assert.True(PopupShown);
        Assert.Equal("5", InGame.continueTimer.text);

        int balance = PlayerDataManager.Instance.Carrots;
        Play("click BuyContinueButton", "wait 0.5");
        Assert.Equal(balance - 100, PlayerDataManager.Instance.Carrots);
        Assert.Equal((balance - 100).ToString(), InGame.carrotsText.text);
        Assert.False(PopupShown);
        Assert.True(Player.isControllable);
        Assert.Equal(landing, Player.transform.position);
        int score = Player.Score;
        Hop();
        Assert.Equal(score + 1, Player.Score);

        Die();
        Assert.False(PopupShown);
        Assert.True(GameOver.gameObject.activeSelf);
        Assert.Equal((PlayerDataManager.Instance.Carrots - 150 + 100).ToString(), GameOver.carrotsText.text);
    }

    [Fact]
    public void ContinuePopupCountsDownToGameOverAndItsVideoAndCancelButtonsWork()
    {
        // Nobody answers: 5, 4, ... 0, then the game over screen.
        StartRound(0);
        ClimbToScore3();
        Die();
        string shown = "";
        Assert.True(RunUntil(() =>
        {
            if (!shown.EndsWith(InGame.continueTimer.text)) shown += InGame.continueTimer.text;
            return GameOver.gameObject.activeSelf;
        }, 7f));
        Assert.Equal("543210", shown);

        // The video: no ad here, so no revive and the disabled button shows; with an ad, a revive.
        StartRound(0, "ReplayButton");
        ClimbToScore3();
        Die();
        Play("click WatchVideoButton", "wait 4");
        Assert.True(InGame.videoAdDisabledButton.activeSelf);
        Assert.True(Player.Lost);
        Assert.False(Player.isControllable);
        Advertisement.SetResultForTests(ShowResult.Finished);
        Play("click WatchVideoButton", "wait 1");
        Assert.False(Player.Lost);
        Assert.True(Player.isControllable);
        Assert.False(PopupShown);
        Assert.Contains(Analytics.recordedEvents, e => e.name == "Video Ad Watched" && (string)e.parameters["Reason"] == "continue");
        Assert.Contains(FirebaseAnalytics.recordedEvents, e => e.name == "Video Ad Watched");
        Hop();
        Die();
        Assert.True(GameOver.gameObject.activeSelf);

        // Cancel ends the round at once.
        StartRound(0, "ReplayButton");
        ClimbToScore3();
        Die();
        Play("click CancelContinueButton", "wait 0.1");
        Assert.True(GameOver.gameObject.activeSelf);
        Assert.False(PopupShown);
        Assert.Single(Analytics.recordedEvents, e => e.name == "Round Played");
    }

    [Fact]
    public void GameOverScreenShowsTheRoundAndSendsItsEvents()
    {
        StartRound(20);
        ClimbToScore3();
        Die();
        Play("click CancelContinueButton", "wait 0.5");
        int score = Player.Score;
        Assert.Equal(score.ToString(), GameOver.scoreText.text);
        Assert.Equal((PlayerDataManager.Instance.Carrots - 20).ToString(), GameOver.carrotsText.text);
        Assert.Equal(score.ToString(), GameOver.highscoreText.text);
        Assert.True(GameOver.newHighscoreImage.gameObject.activeSelf);

        var round = Analytics.recordedEvents.Single(e => e.name == "Round Played").parameters;
        Assert.Equal(score, round["Score"]);
        Assert.Equal(PlayerDataManager.Instance.Carrots - 20, round["Carrots Collected"]);
        Assert.Equal(Player.causeOfDeath, round["Cause of Death"]);
        Assert.NotEqual("", round["Cause of Death"]);
        Assert.Equal(false, round["Used Continue"]);
        Assert.Equal("Fat Bunny", round["Bunny"]);
        Assert.Equal(1, round["Rounds Played"]);
        Assert.Equal((long)score, FirebaseAnalytics.recordedEvents.Single(e => e.name == "RoundPlayed").parameters.Single(p => p.name == "Score").value);
        Assert.Equal(score, Analytics.recordedEvents.Single(e => e.name == "New Highscore").parameters["Highscore"]);
        Assert.Single(FirebaseAnalytics.recordedEvents, e => e.name == "New Highscore");

        // A round that does not beat it: no badge, no "New Highscore", the highscore stays.
        StartRound(0, "ReplayButton");
        Die();
        Play("wait 0.5");
        Assert.Equal("0", GameOver.scoreText.text);
        Assert.Equal(score.ToString(), GameOver.highscoreText.text);
        Assert.False(GameOver.newHighscoreImage.gameObject.activeSelf);
        Assert.Single(Analytics.recordedEvents, e => e.name == "Round Played");
        Assert.DoesNotContain(Analytics.recordedEvents, e => e.name == "New Highscore");
    }

    [Fact]
    public void CarrotsCountAtOnceAndReachTheCounterOneByOne()
    {
        StartRound(0);
        Mountain mountain = MountainGenerator.Instance.CurrentMountainInPlay;
        foreach (GameObject planted in mountain.SmallCarrots) planted.SetActive(false);
        // The initial jump lands on the lowest carrot of an arc that starts on the starting platform.
        Assert.True(RunUntil(() => InGame.carrotsText.text == PlayerDataManager.Instance.Carrots.ToString(), 2f));
        int start = PlayerDataManager.Instance.Carrots;

        // A small carrot on the next platform, where the game plants one.
        GameObject target = PlatformAhead(landedOn, 2);
        GameObject carrot = UnityEngine.Object.Instantiate(MountainGenerator.Instance.smallCarrotPrefab);
        carrot.transform.position = target.transform.position + new Vector3(0f, 0.6745f, 0f);
        Play("press", "wait " + HoldTimeTo(target).ToString(CultureInfo.InvariantCulture), "release");
        Assert.True(RunUntil(() => PlayerDataManager.Instance.Carrots == start + 1, 1.5f));
        Assert.Equal(start.ToString(), InGame.carrotsText.text);
        Assert.True(RunUntil(() => InGame.carrotsText.text == (start + 1).ToString(), 2f));
        landedOn = target;

        // The big carrot on the peak: 5 at once, then 5 small ones fly to the counter.
        while (landedOn != mountain.PeakPlatform)
        {
            GameObject next = PlatformAhead(landedOn, 2);
            Play("press", "wait " + HoldTimeTo(next).ToString(CultureInfo.InvariantCulture), "release");
            landedOn = next;
            Assert.True(RunUntil(() => Player.State == PlayerController.BunnyState.IDLE, 2f));
        }
        Assert.Equal(start + 6, PlayerDataManager.Instance.Carrots);
        Assert.Equal((start + 1).ToString(), InGame.carrotsText.text);
        Play("wait 3");
        Assert.Equal((start + 6).ToString(), InGame.carrotsText.text);
    }

    [Fact]
    public void CarrotArcsLieAlongJumpPaths()
    {
        // An arc: 7 carrots, 2 apart, on the path of the jump from a flat platform to the one after next.
        int arcs = 0;
        for (int world = 0; world < 50 && arcs == 0; world++)
        {
            GameManager.Instance.InitializeWorld();
            foreach (Mountain mountain in MountainGenerator.Instance.Mountains)
            {
                var platforms = mountain.Platforms;
                for (int i = 2; i < platforms.Count; i++)
                {
                    Vector3 end = platforms[i].transform.position + new Vector3(0f, PlayerController.Y_OFFSET_BETWEEN_BUNNY_AND_TERRAIN_CENTERS, 0f);
                    Vector3 top = platforms[i].transform.position + new Vector3(0f, 0.6745f, 0f);
                    // The carrot 2 before the landing is on this jump (left of it), not on the next one.
                    if (!mountain.SmallCarrots.Any(c => c.transform.position == top)
                        || !mountain.SmallCarrots.Any(c => c.transform.position.x < end.x && Mathf.Abs(Vector3.Distance(c.transform.position, end) - 2f) < 0.05f)) continue;
                    Vector3 from = platforms[i - 2].transform.position + new Vector3(0f, PlayerController.Y_OFFSET_BETWEEN_BUNNY_AND_TERRAIN_CENTERS, 0f);
                    Vector2 v = Player.BASE_JUMP_VELOCITY;
                    float dx = end.x - from.x;
                    // The path y(x) through both ends at the jump's angle.
                    float k = Mathf.Sqrt(-Player.GRAVITY.y * dx * dx / (2 * v.x * v.x * (v.y / v.x * dx - (end.y - from.y))));
                    float PathY(float x) => from.y + v.y / v.x * x + Player.GRAVITY.y * Mathf.Pow(x / (v.x * k), 2) / 2;
                    // Only a path with room for 6 gaps of 2 (12) keeps the arc between the platforms;
                    // on a shorter one the game plants the last carrot before the take-off.
                    float length = 0f;
                    for (int s = 0; s < 100; s++)
                        length += Vector2.Distance(new Vector2(dx * s / 100f, PathY(dx * s / 100f)), new Vector2(dx * (s + 1) / 100f, PathY(dx * (s + 1) / 100f)));
                    if (length < 12.5f) continue;
                    arcs++;
                    var onArc = mountain.SmallCarrots.Where(c => c.transform.position.x > from.x && c.transform.position.x < end.x - 0.5f).ToList();
                    Assert.Equal(6, onArc.Count);
                    foreach (GameObject c in onArc)
                    {
                        float y = PathY(c.transform.position.x - from.x);
                        Assert.InRange(c.transform.position.y, y - 0.05f, y + 0.05f);
                    }
                }
            }
        }
        Assert.True(arcs > 0, "no carrot arc in 50 worlds");
    }

    [Fact]
    public void EachAnalyticsMethodReachesItsServicesWithItsParameters()
    {
        AnalyticsManager analytics = AnalyticsManager.Instance;
        PlayerDataManager.Instance.Carrots = 321;
        PlayerDataManager.Instance.RoundsPlayed = 4;
        string platform = Application.platform.ToString();

        Sent(() => analytics.FirstRun(), "First Run", null, ("Platform", platform));
        Sent(() => analytics.RoundPlayed(7, 12, 1.5f, "slope", true, false, true, 0.25f, "Fat Bunny"), "Round Played", "RoundPlayed",
            ("Score", 7), ("Carrots Collected", 12), ("Length", 1.5f), ("Cause of Death", "slope"), ("Used Continue", true),
            ("Used Headstart", false), ("Used Trajectory", true), ("Trajectory Duration", 0.25f), ("Bunny", "Fat Bunny"), ("Rounds Played", 4));
        Sent(() => analytics.NewHighscore(9, 2.5f, "corner", false, true, false, 0f), "New Highscore", "New Highscore",
            ("Highscore", 9), ("Length", 2.5f), ("Cause of Death", "corner"), ("Used Continue", false), ("Used Headstart", true),
            ("Used Trajectory", false), ("Trajectory Duration", 0f), ("Rounds Played", 4));
        Sent(() => analytics.CarrotsSpent(100, "continue"), "Carrots Spent", "Carrots Spent", ("Amount", 100), ("Reason", "continue"));
        Assert.Contains(FirebaseAnalytics.recordedEvents, e => e.name == FirebaseAnalytics.EventSpendVirtualCurrency
            && e.parameters.Select(p => p.name + "=" + p.value).SequenceEqual(new[] { "item_name=continue", "virtual_currency_name=Carrots", "value=100" }));
        Sent(() => analytics.CarrotsEarned(1000, "iap"), "Carrots Earned", "Carrots Earned", ("Amount", 1000), ("Reason", "iap"));
        Sent(() => analytics.BoostPurchased("headstart"), "Boost Purchased", "Boost Purchased", ("Boost", "headstart"), ("Total Carrots", 321), ("Rounds Played", 4));
        Sent(() => analytics.BunnyPurchased("Poo Bunny"), "Bunny Purchased", "Bunny Purchased", ("Bunny", "Poo Bunny"), ("Total Carrots", 321), ("Rounds Played", 4));
        Sent(() => analytics.VideoAdWatched("carrots"), "Video Ad Watched", "Video Ad Watched", ("Reason", "carrots"), ("Provider", "Unity Ads"), ("Platform", platform));
        Sent(() => analytics.InAppPurchase("carrots_pack1"), "In App Purchase", "In App Purchase", ("Product", "carrots_pack1"), ("Platform", platform));
    }

    /// <summary>The call sends one Unity event and (unless null) one Firebase event, each with these parameters.</summary>
    private static void Sent(Action call, string unityName, string firebaseName, params (string name, object value)[] parameters)
    {
        Analytics.recordedEvents.Clear();
        FirebaseAnalytics.recordedEvents.Clear();
        call();
        static string S(object value) => Convert.ToString(value, CultureInfo.InvariantCulture).ToLowerInvariant();
        var unity = Analytics.recordedEvents.Single().parameters;
        Assert.Equal(unityName, Analytics.recordedEvents.Single().name);
        var firebase = FirebaseAnalytics.recordedEvents.FirstOrDefault();
        Assert.Equal(firebaseName, firebase?.name);
        foreach ((string name, object value) in parameters)
        {
            Assert.Equal(S(value), S(unity[name]));
            if (firebase != null) Assert.Equal(S(value), S(firebase.parameters.Single(p => p.name == name).value));
        }
        Assert.Equal(parameters.Length, firebase?.parameters.Length ?? parameters.Length);
    }
}
