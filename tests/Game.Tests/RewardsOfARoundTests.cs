using System;
using System.Linq;
using Firebase.Analytics;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.Advertisements;
using Xunit;

/// <summary>Jobs 7, 8, 9 and 24: continue, game over screen, carrots and analytics.</summary>
public class RewardsOfARoundTests : GameTest
{
    private static InGameUIController InGame => UIManager.Instance.inGameUI;
    private static GameOverUIController GameOver => UIManager.Instance.gameOverUI;
    private static bool PopupShown => InGame.continuePopup.gameObject.activeInHierarchy;

    /// <summary>Clicks Play (or Replay) with the tutorial done and the balance given.</summary>
    private static void StartRound(int carrots, string button = "PlayButton")
    {
        PlayerDataManager.Instance.Carrots = carrots;
        Analytics.recordedEvents.Clear();
        FirebaseAnalytics.recordedEvents.Clear();
        StartRound(button);
    }

    private static void ClimbToScore3()
    {
        while (Player.Score < 3) Hop();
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

        // With an ad, the video revives.
        StartRound(0, "ReplayButton");
        ClimbToScore3();
        Die();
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

        // No ad here: no revive, and the disabled button covers the video's; Cancel ends the round at once.
        Advertisement.SetResultForTests(null);
        StartRound(0, "ReplayButton");
        ClimbToScore3();
        Die();
        Play("click WatchVideoButton", "wait 4");
        Assert.True(InGame.videoAdDisabledButton.activeSelf);
        Assert.True(Player.Lost);
        Assert.False(Player.isControllable);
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
        GameObject landedOn = Standing;

        // A small carrot where the bunny lands on the next platform.
        GameObject target = PlatformAhead(landedOn, 2);
        GameObject carrot = UnityEngine.Object.Instantiate(MountainGenerator.Instance.smallCarrotPrefab);
        carrot.transform.position = target.transform.position + new Vector3(0f, PlayerController.Y_OFFSET_BETWEEN_BUNNY_AND_TERRAIN_CENTERS, 0f);
        Play("press", Wait(HoldTimeTo(target)), "release");
        Assert.True(RunUntil(() => PlayerDataManager.Instance.Carrots == start + 1, 1.5f));
        Assert.Equal(start.ToString(), InGame.carrotsText.text);
        Assert.True(RunUntil(() => InGame.carrotsText.text == (start + 1).ToString(), 2f));
        landedOn = target;

        // The big carrot on the peak: 5 at once, then 5 small ones fly to the counter.
        while (landedOn != mountain.PeakPlatform)
        {
            GameObject next = PlatformAhead(landedOn, 2);
            Play("press", Wait(HoldTimeTo(next)), "release");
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
                    // A carrot planted on the platform (at its centre's x), and the carrot 2 before
                    // the landing is on this jump (left of it), not on the next one.
                    if (!mountain.SmallCarrots.Any(c => c.transform.position.x == platforms[i].transform.position.x)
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
}
