/*
 * Checks what a player sees on the very first launch, using the fresh PlayerPrefs file that
 * GameTest's constructor sets up: a non-empty user id, the FATBUNNY selection, a First Run
 * analytics event, and the main menu showing 0 carrots with menu music playing over a first
 * mountain that already has platforms and meshes.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Analytics;
using Xunit;

public class LaunchTests : GameTest
{
    [Fact]
    public void FirstLaunchResetsPlayerDataAndShowsTheMenuOverANewWorld()
    {
        Assert.False(string.IsNullOrEmpty(PlayerDataManager.Instance.UserID));
        Assert.Equal(BunniesManager.BunnyId.FATBUNNY, BunniesManager.Instance.SelectedBunnyId);
        Assert.Contains(Analytics.recordedEvents, e => e.name == "First Run");
        Assert.True(UIManager.Instance.mainMenuUI.gameObject.activeSelf);
        Assert.Equal("0", UIManager.Instance.mainMenuUI.carrotsText.text);
        Mountain first = MountainGenerator.Instance.Mountains[0];
        Assert.NotEmpty(first.Platforms);
        Assert.NotEmpty(first.Meshes);
        Assert.True(MusicManager.Instance.musicList.Single(m => m.id == MusicManager.MusicAudioId.MENUMUSIC).isPlaying);
    }
}
