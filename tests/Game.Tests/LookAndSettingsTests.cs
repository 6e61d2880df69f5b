/*
 * Checks the presentation and settings features through console commands, starting from the main
 * menu that GameTest's constructor leaves. Theme and background tests read generated meshes,
 * sprites and transforms directly. Audio tests capture console output with Heard, because sounds
 * print "[sound] NAME" lines. Persistence tests go through Relaunch, which saves PlayerPrefs and
 * boots the game again, or through the settings' ReloadButton. Rounds are driven with GameTest's
 * StartRound, Hop, Die and HoldTimeTo helpers, which aim each jump at a chosen platform.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>Jobs 16 to 23: themes, background, audio, camera and pause, profiles, screenshot,
/// debug text, reload and settings.</summary>
public class LookAndSettingsTests : GameTest
{
    /// <summary>
    /// If no object with that name is found, or it has no Text, reading .text fails, so the test
    /// errors instead of comparing against empty text.
    /// </summary>
    private static string TextOf(string name) => GameObject.Find(name).GetComponent<Text>().text;

    [Fact]
    public void ArrowKeysCycleSevenThemesInOrderAndRecolourEverythingGenerated()
    {
        ColorSchemeManager themes = ColorSchemeManager.Instance;
        List<ColorScheme> seen = new List<ColorScheme> { themes.ColorScheme };
        for (int i = 0; i < 7; i++)
        {
            // Right and Left alternate here, yet the next assertion expects seven distinct themes.
            // So both keys must step the cycle in the same direction; if Left stepped back, only
            // two themes would ever appear.
            Play(i % 2 == 0 ? "key RightArrow" : "key LeftArrow");
            seen.Add(themes.ColorScheme);
        }
        // The first seven readings are all different and the eighth equals the first, which pins
        // the cycle length at exactly seven.
        Assert.Equal(7, seen.Take(7).Distinct().Count());
        Assert.Same(seen[0], seen[7]);

        // One more change after the world was built means every colour checked below had to be
        // reapplied to objects that already exist.
        Play("key RightArrow");
        ColorScheme s = themes.ColorScheme;
        // Index i here must match mesh i in each set: each set is expected to hold at least five
        // meshes in band order, with every vertex colour equal to its band.
        Color[] bands = { s.TerrainFirstColor, s.TerrainSecondColor, s.TerrainThirdColor, s.TerrainFourthColor, s.TerrainFifthColor };
        // The starting platform's meshes are checked alongside every mountain's own set.
        IEnumerable<Mesh[]> meshSets = MountainGenerator.Instance.Mountains.Select(m => m.Meshes.ToArray())
            .Append(TerrainIllustrator.Instance.StartingPlatformMeshes.ToArray());
        foreach (Mesh[] meshes in meshSets)
            for (int i = 0; i < bands.Length; i++)
            {
                Assert.NotEmpty(meshes[i].colors);
                Assert.All(meshes[i].colors, c => Assert.Equal(bands[i], c));
            }
        Assert.Equal(s.TerrainSecondColor, themes.startingPlatformBaseRenderer.color);
        foreach (Mountain m in MountainGenerator.Instance.Mountains)
        {
            Assert.All(m.Bushes.Concat(m.Grass1s).Concat(m.Grass2s), d => Assert.Equal(s.TerrainSecondColor, d.GetComponent<SpriteRenderer>().color));
            Assert.All(m.BigDirtPatches.Concat(m.SmallDirtPatches), d => Assert.Equal(s.TerrainFourthColor, d.GetComponent<SpriteRenderer>().color));
            // Not every mountain has a big carrot, so its base colour is checked only where one
            // exists.
            if (m.BigCarrot != null)
                Assert.Equal(s.TerrainSecondColor, m.BigCarrot.transform.Find("Base").GetComponent<SpriteRenderer>().color);
        }
        // Background bunnies take the colour halfway between the two far-mountain colours.
        Color bunnyColor = Color.Lerp(s.FarMountainPrimaryColor, s.FarMountainSecondaryColor, 0.5f);
        Assert.All(Object.FindObjectsOfType<BackgroundBunny>(), b => Assert.Equal(bunnyColor, b.GetComponent<SpriteRenderer>().color));
    }

    [Fact]
    public void BackgroundBunniesHopToTheNextMountainLayersWrapAndCloudsWaftToTheirEnd()
    {
        BackgroundBunny[] bunnies = Object.FindObjectsOfType<BackgroundBunny>();
        // The scene is expected to hold exactly three background bunnies.
        Assert.Equal(3, bunnies.Length);
        // A bunny that hops on to the next mountain changes parent, so the starting parents are
        // kept for comparison.
        Transform[] homes = bunnies.Select(b => b.transform.parent).ToArray();
        float startScale = bunnies[0].transform.localScale.y;
        ParallaxLayer layer = GameObject.Find("NearMountainsC").GetComponent<ParallaxLayer>();
        Transform first = layer.spriteRenderers[0].transform;
        CloudEmitter emitter = Object.FindObjectsOfType<CloudEmitter>().Single();
        CloudController cloud = emitter.cloudPool[0];

        // After 2 s the first pooled cloud should already be moving.
        Play("wait 2");
        Assert.True(cloud.isWafting);
        float squashed = startScale;
        // The condition runs every frame for up to 60 s, so it both tracks the smallest y scale
        // seen and tests whether any parent has changed.
        bool moved = RunUntil(() =>
        {
            squashed = Math.Min(squashed, bunnies[0].transform.localScale.y);
            return Enumerable.Range(0, 3).Any(i => bunnies[i].transform.parent != homes[i]);
        }, 60f);
        Assert.True(moved, "no background bunny moved on to the next mountain");
        // The hop must squash the bunny's y scale below 70% of its starting value.
        Assert.True(squashed < startScale * 0.7f, "the bunny did not squash");

        // 60 units at 0.7 to 1.3 units a second.
        Assert.True(RunUntil(() => !cloud.isWafting, 90f), "the cloud did not reach its end");
        // When wafting stops, the cloud has not gone past the emitter's average end x.
        Assert.True(cloud.transform.localPosition.x <= emitter.averageEndPosition.x);
        // The sprite that started left-most now lies right of the third sprite, so it was moved
        // ahead.
        Assert.True(first.position.x > layer.spriteRenderers[2].transform.position.x, "the left-most sprite did not wrap");
    }

    [Fact]
    public void MusicFollowsTheScreenEffectsPlayAndTheMuteChoiceIsKeptAcrossRuns()
    {
        // Both mute choices are stored, so they must still apply to every music and effect source
        // after Relaunch reloads the saved prefs.
        Play("click MuteMusicButton", "click MuteSfxButton");
        Relaunch();
        Assert.All(MusicManager.Instance.musicList, m => Assert.True(m.audioSource.mute));
        Assert.All(SfxManager.Instance.sfxList, s => Assert.True(s.audioSource.mute));
        Play("click UnmuteMusicButton", "click UnmuteSfxButton");
        Relaunch();
        // Concat<GameAudio> joins the two lists through the GameAudio type that both element types
        // convert to.
        Assert.All(MusicManager.Instance.musicList.Concat<GameAudio>(SfxManager.Instance.sfxList), a => Assert.False(a.audioSource.mute));

        // The second after Play already includes a jump and a landing, as the JUMP and LAND checks
        // below show.
        string heard = Heard(() => StartRound());
        Assert.Contains("[sound] Game Music", heard);
        Assert.Contains("[sound] Ambience", heard);
        Assert.False(MusicManager.Instance.musicList.Single(m => m.id == MusicManager.MusicAudioId.MENUMUSIC).isPlaying);
        Assert.Contains("[sound] JUMP", heard);
        Assert.Contains("[sound] LAND", heard);

        AudioSource squash = SfxManager.Instance.sfxList.Single(s => s.id == SfxManager.SfxAudioId.SQUASH).audioSource;
        // One platform ahead is the slope that Die also aims at, so this jump ends in a smack and
        // a game over.
        float hold = HoldTimeTo(PlatformAhead(Standing, 1));
        // The pitch is sampled 0.1 s into the press, so it can be compared with its value at
        // release.
        heard = Heard(() => Play("press", "wait 0.1"));
        float early = squash.pitch;
        // hold - 0.1 makes the total press equal hold (for example 0.1 + 0.4 for a hold of 0.5 s);
        // the 3 s afterwards let the death and game over play out.
        heard += Heard(() => Play(Wait(hold - 0.1f), "release", "wait 3"));
        // The squash pitch starts at 0.85 or more and rises the longer the press is held.
        Assert.True(squash.pitch > early && early >= 0.85f, "the squash pitch did not rise");
        foreach (string effect in new[] { "SQUASH", "JUMP", "SMACK", "GAMEOVER" })
            Assert.Contains("[sound] " + effect, heard);
    }

    [Fact]
    public void CameraKeepsItsMinimumWidthPansToLandingsShakesOnASmackAndPauseToggles()
    {
        Camera camera = Camera.main;
        // The test screen is narrower than the reference aspect, which is the case where the
        // camera has to widen its view.
        Assert.True(camera.aspect < CameraController.REFERENCE_ASPECT_RATIO);
        // Visible width is orthographicSize × 2 × aspect, and it must equal the reference width.
        // For example, with a reference aspect of 2 and a screen aspect of 1, the size must be
        // twice CAMERA_SIZE.
        Assert.Equal(MainScene.CAMERA_SIZE * 2f * CameraController.REFERENCE_ASPECT_RATIO, camera.orthographicSize * 2f * camera.aspect, 3);

        StartRound();
        float before = camera.transform.position.x;
        GameObject landed = Hop();
        // After the hop, the camera must have covered more than half of the distance to the
        // landing platform.
        Assert.True(camera.transform.position.x - before > (landed.transform.position.x - before) * 0.5f, "the camera did not pan");

        // Pause is a toggle: the first click freezes time and the second restores normal speed.
        Play("click PauseButton");
        Assert.Equal(0f, Time.timeScale);
        Play("click PauseButton");
        Assert.Equal(1f, Time.timeScale);

        // This is the camera's resting height before the fatal jump, used to measure the shake.
        float rest = camera.transform.position.y;
        float hold = HoldTimeTo(PlatformAhead(landed, 1));
        Play("press", Wait(hold), "release");
        float furthest = 0f;
        // The condition always returns false, so RunUntil runs the full second (60 frames) while
        // recording the largest vertical offset.
        RunUntil(() => { furthest = Math.Max(furthest, Math.Abs(camera.transform.position.y - rest)); return false; }, 1f);
        Assert.Contains(Player.causeOfDeath, new[] { "slope", "corner" });
        // The shake must move the camera at least 0.2 and no more than 0.51 units.
        Assert.InRange(furthest, 0.2f, 0.51f);
    }

    [Fact]
    public void NamedPlayersKeepTheirBestScoreOnTheGameOverAndLeaderboardLinesAcrossHome()
    {
        // With no profiles yet, the leaderboard shows one numbered line with a blank name and 0m.
        Assert.Equal("1.  - 0m", TextOf("LeaderboardText"));
        // The last name submitted becomes the current player.
        Play("type ProfileNameField alice", "click SubmitProfileButton", "type ProfileNameField bob", "click SubmitProfileButton");
        Assert.Equal("bob", ProfileManager.Instance.CurrentPlayer.Key);
        StartRound();
        Hop();
        Hop();
        Die();
        // Two hops give a best of 2m, shown in the "bob's Best" format.
        Assert.Equal("1. bob's Best: 2m", TextOf("ProfileGameOverText"));

        // Home loads the scene again: the names and their best scores stay, and a lower round keeps the best.
        Play("click HomeButton", "wait 1");
        Assert.Equal("1. bob - 2m", TextOf("LeaderboardText"));
        StartRound();
        // Dying straight away is a lower round, and the stored best of 2 must survive it.
        Die();
        Assert.Equal("1. bob's Best: 2m", TextOf("ProfileGameOverText"));
        // alice never played, so her score stays 0.
        Assert.Equal(new Dictionary<string, int> { ["alice"] = 0, ["bob"] = 2 }, ProfileManager.Instance.GetScores());
    }

    [Fact]
    public void KeyCWritesABlankScreenshotAndLogsIt()
    {
        // The screenshot path is relative to the current directory, so pointing that directory at
        // a temporary folder makes the file easy to find and remove.
        string folder = Directory.CreateTempSubdirectory("screenshot-test").FullName;
        string current = Directory.GetCurrentDirectory();
        Directory.SetCurrentDirectory(folder);
        try
        {
            string heard = Heard(() => Play("key C"));
            string shot = Assert.Single(Directory.GetFiles(Path.Combine(folder, "Screenshots")));
            // The file name holds the date, a hyphenated time and an AM or PM suffix.
            Assert.Matches(@"Screenshot_\d{4}-\d\d-\d\d_\d\d-\d\d-\d\d(AM|PM)\.png$", shot);
            Assert.Contains("Screenshot captured at", heard);
        }
        finally
        {
            // The directory is restored first, because the folder about to be deleted is still the
            // current directory.
            Directory.SetCurrentDirectory(current);
            Directory.Delete(folder, true);
        }
    }

    [Fact]
    public void DebugTextPrintsAppendsAndClearsTimeStampedLines()
    {
        // Each stamp is hours, minutes and seconds of one or two digits each, followed by "> ".
        const string stamp = @"\d{1,2}:\d{1,2}:\d{1,2}> ";
        Play("click DebugPrintButton");
        Assert.Matches("^" + stamp + "Print$", TextOf("DebugText"));
        Play("click DebugAppendButton", "click DebugAppendButton");
        // Each append adds a new stamped line after a newline, keeping the earlier text.
        Assert.Matches("^" + stamp + "Print\n" + stamp + "Append\n" + stamp + "Append$", TextOf("DebugText"));
        Play("click DebugClearButton");
        // Clearing leaves a bare prompt rather than an empty string.
        Assert.Equal(">", TextOf("DebugText"));
    }

    [Fact]
    public void ReloadRebuildsTheSceneKeepingTheMusicAndHighscoreResets()
    {
        MusicManager music = MusicManager.Instance;
        GameManager game = GameManager.Instance;
        Play("click ReloadButton", "wait 1");
        // The old GameManager compares equal to null once it has been destroyed, which is how
        // UnityEngine.Object equality treats destroyed objects; this shows the scene was rebuilt.
        Assert.True(game == null, "the scene was not rebuilt");
        Assert.True(GameManager.Instance != null && UIManager.Instance.mainMenuUI.gameObject.activeSelf);
        // The music manager survives the reload as the same instance, and its menu track keeps
        // playing.
        Assert.Same(music, MusicManager.Instance);
        Assert.True(music.musicList.Single(m => m.id == MusicManager.MusicAudioId.MENUMUSIC).isPlaying);

        PlayerDataManager.Instance.Highscore = 7;
        Play("click ResetHighscoreButton");
        Assert.Equal(0, PlayerDataManager.Instance.Highscore);
    }
}
