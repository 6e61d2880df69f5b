/*
 * Drives a shop screen's visibility, tabs and purchase popups through an Animator and by switching
 * game objects on and off. Show resets the screen to the first tab with popups off, then plays the
 * show animation; Hide either deactivates at once or plays a hide animation. ShowPopup picks a
 * popup from the pressed bunny's ownership condition and, in some branches, remembers that bunny
 * in pressedShopBunny, which the buy and visit click handlers act on before HidePopup clears it.
 * The carrot balance lives in PlayerDataManager; purchases and rewarded video ads change it, and
 * UpdateCarrotsText copies it into the label. Each trigger is set right after ResetTriggers, so
 * only the latest requested transition stays pending.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;

public class ShopUIController : MonoBehaviour, IUIController
{
    [Header("References")]
    public Animator animator;

    public Text carrotsText;
    public Animator carrotIcon;
    public ShopBunnyController[] shopBunnies;
    /// <summary>
    /// Indexed in parallel with shopPanels: ShowPanel reads shopTabs_Enabled[i] and
    /// shopTabs_Disabled[i] for each panel index, so both arrays need at least as many entries as
    /// shopPanels.
    /// </summary>
    public RectTransform[] shopTabs_Enabled;
    public RectTransform[] shopTabs_Disabled;
    public RectTransform[] shopPanels;
    public GameObject videoAdDisabledButton;
    public RectTransform shopPopups;
    public RectTransform buyBunnyPopup;
    public RectTransform getCarrotsPopup;
    public RectTransform unlockAtMountainPopup;
    public RectTransform saudiGamerPopup;
    public Text unlockAtMountainNumber;
    public Text buyBunnyText;
    public Text buyBunnyPriceText;
    public Sprite hiddenSprite;
    public RectTransform inputBlocker;
    public RectTransform IAPWarningPopup;
    public RectTransform IAPWarningContinueButton;

    [Header("Parameters")]
    public Color32 disabledTabTint;

    /// <summary>
    /// Bunny whose popup is open; set only by the affordable CARROTS branch and the SAUDIGAMER
    /// branch of ShowPopup, and cleared by HidePopup.
    /// </summary>
    private ShopBunnyController pressedShopBunny;

    public void Show()
    {
		gameObject.SetActive(true);

        // Passing false refreshes the balance without playing the carrot icon animation on
        // opening.
        UpdateCarrotsText(false);
        DisablePopups();
        ShowPanel(0); // Default to the first one
        // The popup container stays inactive until ShowPopup or ShowIAPWarningPopup turns it on.
        shopPopups.gameObject.SetActive(false);
        ResetTriggers();
        animator.SetTrigger("Show");
    }

    public void Hide(bool immediately = false)
    {
        // Returns early when already inactive, so no Hide trigger is queued on an inactive object.
        if (!gameObject.activeSelf)
            return;
        if (immediately)
        {
            gameObject.SetActive(false);
        }
        else
        {
            ResetTriggers();
            animator.SetTrigger("Hide");
        }
    }

    public void ShowPanel(int panelIndex)
    {
        // Index 0 refreshes every bunny's displayed state before the tab becomes visible; index 1
        // hides videoAdDisabledButton, which VideoAdCallback turns back on.
        if (panelIndex == 0) // Special behaviour if bunny tab
        {
            RefreshBunnyStates();
        }
        else if (panelIndex == 1) // Special behaviour if carrots tab
        {
            videoAdDisabledButton.SetActive(false);
        }

        // Only the panel and enabled tab at panelIndex are active, and every other index shows its
        // disabled tab; an index outside the array leaves all panels hidden.
        for (int i = 0; i < shopPanels.Length; i++)
        {
            shopPanels[i].gameObject.SetActive(i == panelIndex);
            shopTabs_Enabled[i].gameObject.SetActive(i == panelIndex);
            shopTabs_Disabled[i].gameObject.SetActive(i != panelIndex);
        }
    }

    public void DeselectShopBunnies()
    {
        foreach (ShopBunnyController shopBunny in shopBunnies)
        {
            shopBunny.IsSelected = false;
        }
    }

    public void RefreshBunnyStates()
    {
        foreach (ShopBunnyController shopBunny in shopBunnies)
        {
            shopBunny.ShowState();
        }
    }

    public void ShowPopup(ShopBunnyController shopBunny)
    {
        IAPWarningPopup.gameObject.SetActive(false);

        // For CARROTS, a balance of 80 against a price of 100 shows getCarrotsPopup, while 100 or
        // more shows buyBunnyPopup with "Buy <name>?". Conditions not matched by these branches
        // still open the container and play ShowPopup, with the IAP warning already turned off.
        if (shopBunny.ownershipCondition == ShopBunnyController.OwnershipCondition.CARROTS)
        {
            if (PlayerDataManager.Instance.Carrots < shopBunny.carrotPrice)
            {
                unlockAtMountainPopup.gameObject.SetActive(false);
                getCarrotsPopup.gameObject.SetActive(true);
                buyBunnyPopup.gameObject.SetActive(false);
                saudiGamerPopup.gameObject.SetActive(false);

                buyBunnyPriceText.text = shopBunny.carrotPrice.ToString();
            }
            else
            {
                unlockAtMountainPopup.gameObject.SetActive(false);
                getCarrotsPopup.gameObject.SetActive(false);
                buyBunnyPopup.gameObject.SetActive(true);
                saudiGamerPopup.gameObject.SetActive(false);

                pressedShopBunny = shopBunny;
                buyBunnyText.text = "Buy " + pressedShopBunny.BunnyName + "?";
                buyBunnyPriceText.text = shopBunny.carrotPrice.ToString();
            }
        }
        else if (shopBunny.ownershipCondition == ShopBunnyController.OwnershipCondition.MOUNTAIN)
        {
            unlockAtMountainPopup.gameObject.SetActive(true);
            getCarrotsPopup.gameObject.SetActive(false);
            buyBunnyPopup.gameObject.SetActive(false);
            saudiGamerPopup.gameObject.SetActive(false);
            // The mountain number is written only for bunnies that are neither locked nor secret;
            // otherwise the text keeps its previous value.
            if (!shopBunny.locked && !shopBunny.secret)
                unlockAtMountainNumber.text = shopBunny.mountainUnlockedAt.ToString();
        }
        else if (shopBunny.ownershipCondition == ShopBunnyController.OwnershipCondition.SAUDIGAMER)
        {
            unlockAtMountainPopup.gameObject.SetActive(false);
            getCarrotsPopup.gameObject.SetActive(false);
            buyBunnyPopup.gameObject.SetActive(false);
            saudiGamerPopup.gameObject.SetActive(true);

            pressedShopBunny = shopBunny;
        }

        shopPopups.gameObject.SetActive(true);
        ResetTriggers();
        animator.SetTrigger("ShowPopup");
    }

    /// <summary>
    /// Hides the four bunny popups so only the IAP warning and its continue button show inside the
    /// container.
    /// </summary>
    public void ShowIAPWarningPopup() {
        unlockAtMountainPopup.gameObject.SetActive(false);
        getCarrotsPopup.gameObject.SetActive(false);
        buyBunnyPopup.gameObject.SetActive(false);
        saudiGamerPopup.gameObject.SetActive(false);

        IAPWarningPopup.gameObject.SetActive(true);
        IAPWarningContinueButton.gameObject.SetActive(true);
        shopPopups.gameObject.SetActive(true);

        ResetTriggers();
        animator.SetTrigger("ShowPopup");
    }

    public void HidePopup()
    {
        // Because the bunny is cleared here, the buy and visit handlers read pressedShopBunny
        // before calling HidePopup.
        pressedShopBunny = null;

        ResetTriggers();
        animator.SetTrigger("HidePopup");
    }

    public void OnBuyBunnyClick()
    {
        // The balance was compared in ShowPopup, which opens buyBunnyPopup only when Carrots was
        // at least carrotPrice.
        PlayerDataManager.Instance.Carrots -= pressedShopBunny.carrotPrice;
        AnalyticsManager.Instance.CarrotsSpent(pressedShopBunny.carrotPrice, "bunny");
        AnalyticsManager.Instance.BunnyPurchased(pressedShopBunny.BunnyName);

        // Ownership is saved before ShowState so the refreshed view shows the bunny as owned.
        PlayerDataManager.Instance.SetBunnyOwnership(pressedShopBunny.bunnyId, true);
        pressedShopBunny.ShowState();
        pressedShopBunny.SelectBunny();
        UpdateCarrotsText();

        HidePopup();
    }

    public void OnGetCarrotsClick()
    {
        // Switches to the carrots tab behind the popup as it hides.
        ShowPanel(1);

        HidePopup();
    }
    public void OnVisitSaudiGamerClick() {
        Application.OpenURL("https://youtube.com/user/ExampleChannel");
        // Grants the fixed SAUDIGAMERBUNNY id, then selects and refreshes the bunny stored when
        // the SAUDIGAMER popup opened.
        PlayerDataManager.Instance.SetBunnyOwnership(BunniesManager.BunnyId.SAUDIGAMERBUNNY, true);
        pressedShopBunny.SelectBunny();
        pressedShopBunny.ShowState();
        HidePopup();
    }

    public void OnWatchVideoAdClick() {
        // The outcome is delivered to VideoAdCallback rather than returned here.
        MonetizationManager.Instance.ShowRewardedVideoAd(VideoAdCallback);
    }

    /// <summary>
    /// Only a Finished result credits 100 carrots and logs analytics; Skipped, Failed and any other
    /// result change nothing but still refresh the label, animating the icon only on Finished.
    /// </summary>
    public void VideoAdCallback(ShowResult result) {
        // Special behaviour to re-enable button
        videoAdDisabledButton.SetActive(true);

        switch (result) {
            case ShowResult.Finished:
                PlayerDataManager.Instance.Carrots += 100;
                AnalyticsManager.Instance.CarrotsEarned(100, "unityad");
                AnalyticsManager.Instance.VideoAdWatched("carrots");
                break;
            case ShowResult.Skipped:
                break;
            case ShowResult.Failed:
                break;
            default:
                break;
        }

        UpdateCarrotsText(result == ShowResult.Finished);
    }
    
    public void LoadShopBunnies()
    {
        
    }

    /// <summary>
    /// Defaults to animating, so the call after a purchase plays the icon's "Animate" trigger.
    /// </summary>
    public void UpdateCarrotsText(bool animate = true)
    {
        carrotsText.text = PlayerDataManager.Instance.Carrots.ToString();

        if (animate)
            carrotIcon.SetTrigger("Animate");
    }

    /// <summary>
    /// An active inputBlocker blocks input, so disabling it lets input through and DisableInput
    /// below turns blocking back on.
    /// </summary>
    public void EnableInput()
    {
        inputBlocker.gameObject.SetActive(false);
    }

    public void DisableInput()
    {
        inputBlocker.gameObject.SetActive(true);
    }

    public void Disable() {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Turns off the container and all five popups inside it, including the IAP warning.
    /// </summary>
    public void DisablePopups()
    {
        shopPopups.gameObject.SetActive(false);
        unlockAtMountainPopup.gameObject.SetActive(false);
        getCarrotsPopup.gameObject.SetActive(false);
        buyBunnyPopup.gameObject.SetActive(false);
        saudiGamerPopup.gameObject.SetActive(false);
        IAPWarningPopup.gameObject.SetActive(false);
    }

    /// <summary>
    /// Clears all five triggers so one set earlier cannot fire after the trigger the caller sets
    /// next.
    /// </summary>
    private void ResetTriggers()
    {
        animator.ResetTrigger("Idle");
        animator.ResetTrigger("Show");
        animator.ResetTrigger("Hide");
        animator.ResetTrigger("ShowPopup");
        animator.ResetTrigger("HidePopup");
    }
}
