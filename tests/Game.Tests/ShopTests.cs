/*
 * Exercises the shop and bunny choice through scripted clicks and key presses: entry names and
 * prices, buying with carrots, the get-carrots, mountain-unlock, channel and store-warning popups,
 * the rewards from a video or a carrots pack, and cycling bunnies with arrow keys. EventsFromNow
 * records the current count of analytics events, so an assertion compares only the names added
 * afterwards. Tests set the ad and store results themselves, and Dispose restores no ad and an
 * unpaid store for the tests that follow. Relaunch checks that purchases and the selected bunny
 * are saved.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Analytics;
using UnityEngine.Purchasing;
using Xunit;
using Id = BunniesManager.BunnyId;

public class ShopTests : GameTest
{
    static ShopUIController Shop => UIManager.Instance.shopUI;
    /// <summary>
    /// Single throws unless exactly one shop entry has the id.
    /// </summary>
    static ShopBunnyController Entry(Id id) => Shop.shopBunnies.Single(b => b.bunnyId == id);
    static bool Shown(Component c) => c.gameObject.activeInHierarchy;
    static int Carrots => PlayerDataManager.Instance.Carrots;
    static Id Selected => BunniesManager.Instance.SelectedBunnyId;

    /// <summary>The names of the analytics events recorded from now on.</summary>
    static Func<string[]> EventsFromNow()
    {
        // The count is taken once; each call of the returned function skips that many, so it sees
        // only events appended later.
        int count = Analytics.recordedEvents.Count;
        return () => Analytics.recordedEvents.Skip(count).Select(e => e.name).ToArray();
    }

    [Fact]
    public void ShopShowsEachStateSellsForCarrotsAndKeepsTheChoice()
    {
        Play("click ShopButton", "wait 1");
        Assert.False(UIManager.Instance.mainMenuUI.gameObject.activeSelf);
        Assert.Equal("Fat Bunny", Entry(Id.FATBUNNY).nameText.text);
        Assert.Equal("250", Entry(Id.MANIACBUNNY).priceText.text);
        Assert.Equal("6", Entry(Id.BONYBUNNY).priceText.text);
        Assert.Equal("???", Entry(Id.FROSTYBUNNY).nameText.text);
        Assert.Equal("???", Entry(Id.BOSSBUNNY).priceText.text);

        // Too few carrots: the get-carrots popup, whose button leads to the carrots tab.
        Play("click ManiacBunnyButton", "wait 1");
        // An unaffordable bunny opens the get-carrots popup instead of a purchase.
        Assert.True(Shown(Shop.getCarrotsPopup));
        Play("click GetCarrotsButton", "wait 1");
        Assert.True(Shown(Shop.shopPanels[1]));
        Assert.False(Shown(Shop.shopPopups));

        // Exactly the price is enough.
        PlayerDataManager.Instance.Carrots = 250;
        Play("click BunniesTabButton", "click ManiacBunnyButton", "wait 1");
        // Taken after the bunny popup opens, so only the purchase's events are compared.
        Func<string[]> events = EventsFromNow();
        Play("click BuyBunnyButton", "wait 1");
        // A balance exactly equal to the 250 price is enough and leaves 0.
        Assert.Equal(0, Carrots);
        Assert.Equal("0", Shop.carrotsText.text);
        Assert.True(Entry(Id.MANIACBUNNY).IsOwned);
        Assert.Equal(Id.MANIACBUNNY, Selected);
        // Spending is recorded before the purchase itself.
        Assert.Equal(new[] { "Carrots Spent", "Bunny Purchased" }, events());

        // Owned bunnies are selected by a click, and the choice outlives the run.
        Play("click FatBunnyButton");
        // An owned bunny is selected by a single click, with no popup.
        Assert.Equal(Id.FATBUNNY, Selected);
        Play("click ManiacBunnyButton", "wait 1");
        Assert.False(Shown(Shop.shopPopups));
        // The selection and the active model must survive a relaunch.
        Relaunch();
        Assert.Equal(Id.MANIACBUNNY, Selected);
        Assert.True(BunniesManager.Instance.SelectedBunny.gameObject.activeSelf);
    }

    [Fact]
    public void MountainBunnyShowsItsMountainAndTheChannelBunnyIsOwnedByAVisit()
    {
        Play("click ShopButton", "click BonyBunnyButton", "wait 1");
        Assert.True(Shown(Shop.unlockAtMountainPopup));
        // The locked entry's price text and this popup both show the mountain number 6.
        Assert.Equal("6", Shop.unlockAtMountainNumber.text);

        // The carrots pack's warning, opened over the channel popup, shows alone.
        Play("click ShopPopupCloseButton", "wait 1", "click GamerBunnyButton", "wait 1", "click CarrotsTabButton", "click CarrotsPackButton", "wait 1");
        // Opened over the channel popup, the store warning replaces it.
        Assert.True(Shown(Shop.IAPWarningPopup));
        Assert.False(Shown(Shop.saudiGamerPopup));

        Play("click ShopPopupCloseButton", "wait 1", "click BunniesTabButton", "click GamerBunnyButton", "wait 1", "click VisitChannelButton", "wait 1");
        // Only the visit button's link was opened, and that visit alone grants the bunny.
        Assert.Equal(new[] { "https://youtube.com/user/ExampleChannel" }, Application.OpenedUrls);
        Assert.True(Entry(Id.SAUDIGAMERBUNNY).IsOwned);
        Assert.Equal(Id.SAUDIGAMERBUNNY, Selected);
        Assert.False(Shown(Shop.shopPopups));

        // The channel popup is gone for good: the carrots pack's warning opens alone.
        Play("click CarrotsTabButton", "click CarrotsPackButton", "wait 1");
        // Once the bunny is owned, the channel popup no longer opens, even with its button clicked
        // before.
        Assert.True(Shown(Shop.IAPWarningPopup));
        Assert.False(Shown(Shop.saudiGamerPopup));
    }

    [Fact]
    public void VideoAndCarrotsPackGrantOnlyWhenTheAdIsWatchedAndThePackPaid()
    {
        Play("click ShopButton", "click CarrotsTabButton");
        Assert.False(Shop.videoAdDisabledButton.activeSelf);
        // With no ad result set, the video button becomes disabled, and the unpaid pack leaves the
        // warning open.
        Play("click WatchVideoForCarrotsButton", "wait 4", "click CarrotsPackButton", "click IAPWarningContinueButton", "wait 1");
        Assert.True(Shop.videoAdDisabledButton.activeSelf);
        Assert.True(Shown(Shop.IAPWarningPopup));
        Assert.Equal(0, Carrots);

        Func<string[]> events = EventsFromNow();
        // From here the ad finishes and the store pays.
        Advertisement.SetResultForTests(ShowResult.Finished);
        StoreStandIn.SetPaidForTests(true);
        // The disabled button covers the video's until the carrots tab opens again.
        Play("click IAPWarningContinueButton", "wait 1", "click WatchVideoForCarrotsButton", "click BunniesTabButton", "click CarrotsTabButton", "click WatchVideoForCarrotsButton", "wait 1");
        // The pack and the second video click grant carrots; the first video click falls on the
        // disabled button, which stays until the tab reopens.
        Assert.Equal(1100, Carrots);
        Assert.Equal("1100", Shop.carrotsText.text);
        Assert.False(Shown(Shop.shopPopups));
        Assert.Equal(new[] { "Carrots Earned", "In App Purchase", "Carrots Earned", "Video Ad Watched" }, events());
    }

    [Fact]
    public void UpAndDownKeysCycleTheBunnyWhichShowsAloneJumpsWithItsSoundAndIsKept()
    {
        Bunny[] bunnies = BunniesManager.Instance.bunnies;
        Play("key UpArrow", "key DownArrow");
        Assert.Equal(Id.BONYBUNNY, Selected);
        // Only the selected bunny's object is active.
        Assert.Equal(new[] { Id.BONYBUNNY }, bunnies.Where(b => b.gameObject.activeSelf).Select(b => b.bunnyId));
        Play(Enumerable.Repeat("key UpArrow", bunnies.Length - 1).ToArray());
        Assert.Equal(Id.MANIACBUNNY, Selected);

        // Heard captures the log; every jump sound in it must be the selected bunny's.
        string[] jumpSounds = Heard(() => Play("click PlayButton", "wait 2")).Split('\n').Where(l => l.StartsWith("[sound] ") && l.Contains("Bunny Jump")).ToArray();
        Assert.NotEmpty(jumpSounds);
        Assert.All(jumpSounds, l => Assert.StartsWith("[sound] Maniac Bunny Jump", l));

        Relaunch();
        Assert.Equal(Id.MANIACBUNNY, Selected);
    }

    public override void Dispose()
    {
        // Resets the ad and store results before the harness cleans up.
        Advertisement.SetResultForTests(null);
        StoreStandIn.SetPaidForTests(false);
        base.Dispose();
    }
}
