/*
 * Drives whole rounds through the GameTest harness: each test clicks Play or calls StartRound,
 * hops with Jump or scripted presses timed by HoldTimeTo, then checks player state, UI text,
 * music, squash pitch and saved data. HopUntil keeps jumping two platform entries ahead, crossing
 * to the next mountain's start when the current one has no more, until its condition holds or the
 * bunny is lost. PlantsOn finds the decorations resting on a platform so a test can see them
 * squash. The waits are tied to the game's own delays, so changing a delay in the game means
 * retuning these waits.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using State = PlayerController.BunnyState;

/// <summary>Jobs 2 to 6: play a round, tutorial, jump, land and score, lose.</summary>
public class RoundTests : GameTest
{
    private static InGameUIController InGame => UIManager.Instance.inGameUI;
    /// <summary>
    /// Read from the Rigidbody2D on each access, so it gives the velocity at that moment, e.g. just
    /// after a release.
    /// </summary>
    private static Vector2 Velocity => Player.GetComponent<Rigidbody2D>().velocity;
    private static MountainGenerator Generator => MountainGenerator.Instance;
    /// <summary>
    /// Enumerable.Single throws unless exactly one entry has the id, so a duplicate or missing
    /// music entry fails the test.
    /// </summary>
    private static bool Music(MusicManager.MusicAudioId id) => MusicManager.Instance.musicList.Single(m => m.id == id).isPlaying;
    private static float SquashPitch => SfxManager.Instance.sfxList.Single(s => s.id == SfxManager.SfxAudioId.SQUASH).audioSource.pitch;

    /// <summary>Hops to the flat platform two entries ahead (after a mountain's last, the next one's start) until done.</summary>
    private static void HopUntil(Func<bool> done)
    {
        // The 40-hop cap keeps a condition that is never met from looping forever, and a loss
        // stops the loop early.
        for (int i = 0; i < 40 && !done() && !Player.Lost; i++)
        {
            // When PlatformAhead gives null at a mountain's end, the next mountain's starting
            // platform is the target, so that mountain must already be in Mountains.
            GameObject next = PlatformAhead(Standing, 2) ??
                Generator.Mountains[Generator.ArrayIndexOfCurrentMountainInPlay + 1].StartingPlatform;
            Jump(HoldTimeTo(next));
        }
        // Fails if the 40 hops ran out or the bunny was lost before the condition held.
        Assert.True(done());
    }

    /// <summary>
    /// Bushes and both grass kinds that lie horizontally on the platform, as Spans judges with a 0
    /// third argument, and between its top and 3 units above it.
    /// </summary>
    private static IEnumerable<Transform> PlantsOn(GameObject platform)
    {
        Mountain m = Generator.CurrentMountainInPlay;
        float top = Mountain.GetCornerOfPlatform(platform, PlatformCorner.UpperLeft).y;
        return m.Bushes.Concat(m.Grass1s).Concat(m.Grass2s).Select(d => d.transform)
            .Where(d => Spans(platform, d.position.x, 0f) && d.position.y > top && d.position.y < top + 3f);
    }

    [Fact]
    public void PlayRebuildsTheWorldJumpsOntoTheStartAndGivesControlAfterTheDelay()
    {
        // Captured before the click, so NotSame proves that Play built a new world.
        Mountain menuMountain = Generator.Mountains[0];
        int rounds = PlayerDataManager.Instance.RoundsPlayed;
        Play("click PlayButton");
        Assert.NotSame(menuMountain, Generator.Mountains[0]);
        Assert.Equal("0", InGame.scoreText.text);
        Assert.Equal("x 1", InGame.multiplierText.text);
        Assert.True(InGame.gameObject.activeSelf);
        Assert.Equal(rounds + 1, PlayerDataManager.Instance.RoundsPlayed);
        Assert.True(Music(MusicManager.MusicAudioId.GAMEMUSIC) && Music(MusicManager.MusicAudioId.AMBIENCE));
        Assert.False(Music(MusicManager.MusicAudioId.MENUMUSIC));
        Assert.Equal(State.JUMPING, Player.State);
        // At 0.6 s the start jump has landed, but control comes only after 0.75 s; the further 0.2
        // s (0.8 s in all) crosses that point.
        Play("wait 0.6"); // the first round's delay is 0.75 s
        Assert.Equal(State.IDLE, Player.State);
        Assert.Same(Generator.GetStartingPlatformOfMountain(0), Standing);
        Assert.False(Player.isControllable);
        Play("wait 0.2");
        Assert.True(Player.isControllable);
    }

    [Fact]
    public void TutorialStopsTimeAtTheChargeForTheNextPlatformAndStartsOverOnAnEarlyRelease()
    {
        // The 1 s wait lets the start jump and the control delay finish.
        Play("click PlayButton", "wait 1");
        TutorialUIController tutorial = UIManager.Instance.tutorialUI;
        GameObject target = PlatformAhead(Standing, 2);
        // A 0.2 s press only partly fills the indicator; releasing it this early must reset the
        // tutorial to IDLE with an empty fill and no jump.
        Play("press", "wait 0.2");
        float fill = tutorial.holdIndicatorFill.localScale.x;
        Assert.InRange(fill, 0.1f, 0.9f);
        Play("release", "wait 0.2");
        Assert.Equal(TutorialUIController.TutorialState.IDLE, tutorial.State);
        Assert.Equal(0f, tutorial.holdIndicatorFill.localScale.x);
        Assert.Equal(State.IDLE, Player.State);

        // Holding 0.5 s past the hold time for the target makes the tutorial freeze time during
        // the charge and show the release indicator; the release restarts time and lands the bunny
        // on the target.
        Play("press", Wait(HoldTimeTo(target) + 0.5f));
        Assert.Equal(0f, Time.timeScale);
        Assert.True(tutorial.releaseIndicator.gameObject.activeInHierarchy);
        Assert.Equal(State.SQUASHING, Player.State);
        Play("release", "wait 1.5");
        Assert.Equal(1f, Time.timeScale);
        Assert.Same(target, Standing);
        Assert.Equal("1", InGame.scoreText.text);
        Assert.False(tutorial.gameObject.activeSelf);
    }

    [Fact]
    public void HoldTimeClampedToTheSquashTimesScalesTheLaunchAndAHoldPastTheCancelWindowUnsquashes()
    {
        StartRound();
        // The plants on the standing platform show the squash as they are pushed down.
        HopUntil(() => PlantsOn(Standing).Any());
        Transform plant = PlantsOn(Standing).First();
        float plantY = plant.position.y;
        Vector3 at = Player.transform.position;

        Play("press", "wait 0.1");
        // Pitch sampled after 0.1 s; after 0.5 s of holding it must be higher, because the squash
        // sound rises as the hold lengthens.
        float pitch = SquashPitch;
        Play("wait 0.4");
        Assert.Equal(State.SQUASHING, Player.State);
        Assert.True(SquashPitch > pitch);
        Assert.True(plant.position.y < plantY - 0.01f);
        Play("wait 2", "release", "wait 0.5"); // past max (1 s) + cancel window (1.133 s)
        // A hold past the cancel window unsquashes in place: no jump, the same position, and the
        // pitch back at 1.
        Assert.Equal(State.IDLE, Player.State);
        Assert.Equal(at, Player.transform.position);
        Assert.Equal(1f, SquashPitch);

        // Launch velocity per second of effective hold; velocity is v times the hold clamped
        // between minSquashTime and maxSquashTime.
        Vector2 v = Player.BASE_JUMP_VELOCITY * PlayerController.JUMP_CHARGE_SCALE;
        Play("press", "release"); // shorter than the minimum squash time
        // An instant release is clamped up to minSquashTime.
        Assert.Equal(v * Player.minSquashTime, Velocity);
        Play("wait 1");
        float hold = HoldTimeTo(PlatformAhead(Standing, 2));
        Play("press", Wait(hold), "release"); // the game adds 0.1 s to every hold
        // Velocity.x / v.x recovers the effective hold, which must equal hold + 0.1 or be up to
        // 2.5 frames at 60 Hz later, never earlier.
        Assert.InRange(Velocity.x / v.x - (hold + 0.1f), 0f, 2.5f / 60f);
        // The launch always rises 3 per unit of run, so the hold scales only the speed and not the
        // angle.
        Assert.Equal(3f, Velocity.y / Velocity.x, 3);
        Play("wait 1.5");
        Assert.Equal(State.IDLE, Player.State);
        // 1.5 s is past maxSquashTime but still inside the cancel window, so the launch is clamped
        // to the maximum.
        Play("press", "wait 1.5", "release");
        Assert.Equal(v * Player.maxSquashTime, Velocity);
    }

    [Fact]
    public void NewFlatPlatformsScorePlatformsTravelledTimesTheMountainMultiplierAndTheHighscoreIsKept()
    {
        StartRound();
        // One hop two entries ahead scores 1; Jump(0f) lands back on the same platform and adds
        // nothing.
        Jump(HoldTimeTo(PlatformAhead(Standing, 2)));
        Assert.Equal("1", InGame.scoreText.text);
        Jump(0f); // back onto the same platform: nothing new
        Assert.Equal("1", InGame.scoreText.text);

        Mountain first = Generator.Mountains[0];
        HopUntil(() => Standing == first.EndingPlatform);
        Assert.Equal(2, Generator.Mountains.Count); // the next one was generated once past the peak
        // Its gap is 3 plus a fifth of the room above 3: two thirds of the camera's minimum width less
        // the ending platform, the downhill offset and a 2.5 margin.
        float room = (CameraController.Instance.MinimumWidth - (Mountain.GetLengthOfPlatform(first.EndingPlatform) + CameraController.DefaultDownhillOffsetFromBunny.x + 2.5f)) * 0.67f;
        // Example: if room were 18, the gap would be 3 + 15 × 0.2 = 6, compared to 3 decimals.
        Assert.Equal(3f + (room - 3f) * 0.2f, Generator.Mountains[1].LeftAnchor.x - first.RightAnchor.x, 3);
        Assert.Equal("x 1", InGame.multiplierText.text);
        int score = Player.Score;
        Jump(HoldTimeTo(Generator.Mountains[1].StartingPlatform));
        // Landing on the second mountain's start raises the multiplier to x 2, so that one
        // platform travelled adds 1 × 2.
        Assert.Equal("x 2", InGame.multiplierText.text);
        Assert.Equal((score + 2).ToString(), InGame.scoreText.text);

        // Copied now so the check compares against the objects the first mountain holds at this
        // point.
        List<GameObject> firstPlatforms = first.Platforms.ToList();
        HopUntil(() => Generator.Mountains.Count == 3);
        // Some platform object of the first mountain must reappear in the third.
        Assert.Contains(Generator.Mountains[2].Platforms, firstPlatforms.Contains); // recycled into the new one

        int best = Player.Score;
        Assert.Equal(best, PlayerDataManager.Instance.Highscore);
        // Relaunch must keep the saved highscore.
        Relaunch();
        Assert.Equal(best, PlayerDataManager.Instance.Highscore);
    }

    [Fact]
    public void AShortHopIntoASlopeSmacksSlidesAndEndsTheRoundOnTheGameOverScreen()
    {
        StartRound();
        // Aiming at the slope only one entry ahead makes the hop fall short into it.
        Jump(HoldTimeTo(PlatformAhead(Standing, 1)), 0f);
        Assert.True(RunUntil(() => Player.State == State.SMACKING, 1f));
        Assert.Equal("slope", Player.causeOfDeath);
        Assert.True(RunUntil(() => Player.State == State.TUMBLING, 1f));
        Play("wait 0.1");
        // Tumbling carries the bunny back down, so its x velocity is negative.
        Assert.True(Velocity.x < 0); // back down the slope
        Assert.True(UIManager.Instance.gameOverUI.gameObject.activeSelf);
        // A score of 0 is below the point where a continue is offered, so the game over screen
        // appears directly.
        Assert.Equal("0", UIManager.Instance.gameOverUI.scoreText.text);
    }

    [Fact]
    public void NearASlopesUpperCornerTheBunnyReboundsAndLandingPastAnEdgeTipsItOver()
    {
        StartRound();
        GameObject slope = PlatformAhead(Standing, 1);
        // Converted to radians for Mathf.Cos and Mathf.Sin.
        float angle = Mountain.GetCorrectedAngleOfSegment(slope) * Mathf.Deg2Rad;
        // The bunny's lower right corner (0.75, -0.82) meets the slope 0.25 from its upper left corner.
        Vector3 touch = Mountain.GetCornerOfPlatform(slope, PlatformCorner.UpperLeft) + new Vector3(Mathf.Cos(angle), Mathf.Sin(angle)) * 0.25f;
        // Subtracting the corner's offset aims the bunny's centre so that its lower right corner
        // lands on touch; this close to the upper corner it bounces back (negative x while
        // JUMPING) instead of smacking.
        Play("press", Wait(HoldTimeToPoint(touch + new Vector3(-0.75f, 0.82f))), "release");
        Assert.True(RunUntil(() => Velocity.x < 0 && Player.State == State.JUMPING, 1f));
        Play("wait 1");
        Assert.Equal(State.IDLE, Player.State);

        // Aim 0.3 short of the upper left edge of the flat two ahead, past an uphill slope. The fixed
        // physics step flies lower than the parabola, so the bunny must come down steeply (rise at
        // most 3/4 of the run) or it meets the cliff under the edge: hop on until such a flat is ahead.
        Vector3 Aim() => Mountain.GetCornerOfPlatform(PlatformAhead(Standing, 2), PlatformCorner.UpperLeft) +
            new Vector3(-0.3f, PlayerController.Y_OFFSET_BETWEEN_BUNNY_AND_TERRAIN_CENTERS - Mountain.DEFAULT_PLATFORM_WIDTH / 2) - Player.transform.position;
        // Needs a flat two ahead, a rising slope in between (angle above 0), and a steep enough
        // descent; an aim of (4, 3) passes, (4, 3.2) does not.
        HopUntil(() => PlatformAhead(Standing, 2) != null && Mountain.GetCorrectedAngleOfSegment(PlatformAhead(Standing, 1)) > 0 && Aim().y <= 0.75f * Aim().x);
        Play("press", Wait(HoldTimeToPoint(Player.transform.position + Aim())), "release");
        // Landing 0.3 short of the edge leaves the bunny past the edge, so it tips over.
        Assert.True(RunUntil(() => Player.State == State.TIPPINGOVER, 1.5f));
        Assert.Equal("corner", Player.causeOfDeath);
        Assert.True(RunUntil(() => UIManager.Instance.gameOverUI.gameObject.activeSelf, 2f));
    }

    [Fact]
    public void AFallIntoTheWaterfallDrownsTheBunnyAndEndsTheRoundASecondLater()
    {
        StartRound();
        Mountain first = Generator.Mountains[0];
        HopUntil(() => Standing == first.EndingPlatform);
        // The midpoint of the two mountains' anchors lies over the waterfall gap.
        Vector3 gap = (first.RightAnchor + Generator.Mountains[1].LeftAnchor) / 2;
        Play("press", Wait(HoldTimeToPoint(gap)), "release");
        Assert.True(RunUntil(() => Player.State == State.DROWNING, 2f));
        Assert.Equal("waterfall", Player.causeOfDeath);
        Play("wait 0.9");
        // At 0.9 s the round has not yet ended; by 1.1 s the continue popup is up.
        Assert.True(Player.isControllable);
        Play("wait 0.2");
        Assert.True(InGame.continuePopup.gameObject.activeInHierarchy); // ended: the first death past 2 points offers to continue
        Play("click CancelContinueButton", "wait 0.5");
        Assert.True(UIManager.Instance.gameOverUI.gameObject.activeSelf);
        Assert.Equal(Player.Score.ToString(), UIManager.Instance.gameOverUI.scoreText.text);
    }
}
