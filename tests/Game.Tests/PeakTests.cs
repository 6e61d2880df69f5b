/*
 * Checks the rewards for reaching a mountain's peak: the tease bunny that runs ahead on mountain
 * one, and the reward bunny on mountain four, which is shown in slow motion and then owned.
 * PlayToPeakOf climbs a round by aiming every jump at the next flat platform with HoldTimeTo.
 * Optionally it starts from the peak that a head start springs onto. The tests then read player
 * data, the bunny's controllability, UI visibility, time scale and camera size as each reward
 * sequence runs.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PeakTests : GameTest
{
    /// <summary>
    /// Starts a round past the tutorial (with a head start, onto the first mountain's peak past
    /// the first) and hops flat platform to flat platform up to the peak of the mountain numbered
    /// n; returns 0.3 s or so after landing there.
    /// </summary>
    private static Mountain PlayToPeakOf(int n, bool headStart = false)
    {
        PlayerDataManager.Instance.TutorialCompleted = true;
        Play("click PlayButton", headStart ? "wait 4" : "wait 1.5");
        MountainGenerator generator = MountainGenerator.Instance;
        // A head start lands on the peak of Mountains[1], so the climb begins from there instead
        // of from the starting platform.
        int a = headStart ? 1 : 0;
        GameObject on = headStart ? generator.Mountains[1].PeakPlatform : generator.Mountains[0].StartingPlatform;
        Assert.True(Mathf.Abs(on.transform.position.x - Player.transform.position.x) < 1, "not where the round starts");
        while (true)
        {
            Mountain m = generator.Mountains[a];
            int i = m.Platforms.IndexOf(on);
            // Flat and slope platforms alternate, so +2 is the next flat platform. Past Count - 2
            // the climb moves on to the next mountain's starting platform. For example, with 9
            // platforms, i = 5 gives index 7, while i = 7 switches mountains.
            on = i + 2 <= m.Platforms.Count - 2 ? m.Platforms[i + 2] : generator.Mountains[++a].StartingPlatform;
            bool last = on == m.PeakPlatform && m.MountainIndex == n;
            // A shorter wait on the last jump returns soon after landing, before the peak sequence
            // has gone far.
            Jump(HoldTimeTo(on), last ? 0.7f : 1f);
            if (last) return m;
            Assert.True(Mathf.Abs(on.transform.position.x - Player.transform.position.x) < 1, "missed a platform");
        }
    }

    /// <summary>
    /// Positive offsets count platforms past the peak and negative ones count platforms before it.
    /// </summary>
    private static float XOfPlatform(Mountain m, int fromPeak) => m.Platforms[m.IndexOfPeakPlatform + fromPeak].transform.position.x;

    [Fact]
    public void TeaseBunnyOnMountainOneHopsAwayAndMovesOnByOne()
    {
        Mountain mountain = PlayToPeakOf(1);
        GameObject tease = mountain.SkinReward.gameObject;
        Assert.Equal(1, PlayerDataManager.Instance.HighestPeakReached);
        // Landing on the peak takes away control and hides the in-game UI until the sequence ends.
        Assert.False(Player.isControllable);
        Assert.False(UIManager.Instance.inGameUI.gameObject.activeSelf);

        Assert.True(RunUntil(() => Player.isControllable, 3f), "control never came back");
        Assert.True(UIManager.Instance.inGameUI.gameObject.activeSelf);
        // The tease bunny first waits two platforms past the peak and records location 1.
        Assert.Equal(XOfPlatform(mountain, 2), tease.transform.position.x, 0.5f);
        Assert.Equal(1, PlayerDataManager.Instance.TeaseBunnyLocation);

        Assert.True(RunUntil(() => !tease.activeSelf, 3f), "the tease bunny never left");
        // It then moves on to four platforms past the peak and records location 2, and the reward
        // bunny is still not owned.
        Assert.Equal(XOfPlatform(mountain, 4), tease.transform.position.x, 0.5f);
        Assert.Equal(2, PlayerDataManager.Instance.TeaseBunnyLocation);
        Assert.False(PlayerDataManager.Instance.GetBunnyOwnership(MainScene.REWARD_BUNNY_ID));
    }

    [Fact]
    public void RewardBunnyOnMountainFourIsShownInSlowMotionAndOwned()
    {
        // Best peak 3 and a head start bought a moment ago: the round springs onto mountain 3's peak.
        PlayerDataManager.Instance.TeaseBunnyLocation = 4;
        // With a best peak of 3 and a head start activated just now, the reloaded round springs
        // straight onto mountain 3's peak.
        PlayerDataManager.Instance.HighestPeakReached = 3;
        PlayerPrefs.SetString("LAST_TIME_OF_HEAD_START_BOOST_ACTIVATION_KEY", System.DateTime.Now.ToString());
        Play("click ReloadButton", "wait 1", "click ShopButton", "wait 1");
        string rewardName = BunniesManager.Instance.GetBunny(MainScene.REWARD_BUNNY_ID).bunnyName;
        // The shop label's name is the bunny's name with spaces removed, followed by "Name"; it
        // reads ??? while the bunny is unowned.
        Text shopName = GameObject.Find(rewardName.Replace(" ", "") + "Name").GetComponent<Text>();
        Assert.Equal("???", shopName.text);
        Play("click ShopBackButton", "wait 1");
        // This is the normal camera size, used later to check the zoom and its restoration.
        float size = Camera.main.orthographicSize;

        Mountain mountain = PlayToPeakOf(4, true);
        PeakSkin reward = mountain.SkinReward;
        // Mountain 3, where the climb began, has no reward of its own.
        Assert.Null(MountainGenerator.Instance.Mountains[1].SkinReward);
        Assert.Equal(4, PlayerDataManager.Instance.HighestPeakReached);
        Assert.False(Player.isControllable);

        Assert.True(RunUntil(() => UIManager.Instance.peakRewardUI.gameObject.activeSelf, 3f), "no reward screen");
        Assert.Equal(rewardName, UIManager.Instance.peakRewardUI.bunnyNameText.text);
        // The reward screen runs at under a tenth of normal speed with the camera zoomed to less
        // than half its size.
        Assert.True(Time.timeScale < 0.1f && Camera.main.orthographicSize < size / 2);
        Assert.Single(reward.GetComponentsInChildren<PeakRewardStarController>());

        Assert.True(RunUntil(() => PlayerDataManager.Instance.GetBunnyOwnership(MainScene.REWARD_BUNNY_ID), 6f), "never owned");
        // The reward bunny stands four platforms before the peak.
        Assert.Equal(XOfPlatform(mountain, -4), reward.transform.position.x, 0.5f);
        Assert.True(Player.isControllable && UIManager.Instance.inGameUI.gameObject.activeSelf);
        Assert.Equal(1f, Time.timeScale);
        // Along with the time scale, the fixed time step returns to 0.02 s.
        Assert.Equal(0.02f, Time.fixedDeltaTime, 0.0001f);
        Assert.Equal(size, Camera.main.orthographicSize);

        // After a reload the shop shows the owned bunny's real name.
        Play("click ReloadButton", "wait 1", "click ShopButton", "wait 1");
        shopName = GameObject.Find(rewardName.Replace(" ", "") + "Name").GetComponent<Text>();
        Assert.Equal(rewardName, shopName.text);
    }
}
