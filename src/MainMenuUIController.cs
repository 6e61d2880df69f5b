using UnityEngine;
using UnityEngine.UI;

public class MainMenuUIController : MonoBehaviour, IUIController
{
    [Header("References")]
    public Animator animator;
    public RectTransform inputBlocker;
    public Text carrotsText;
    public Animator carrotIcon;
    public RectTransform mainMenuPopups;
    public RectTransform[] popups;
    public RectTransform trajectoryPopup;
    public GameObject trajectoryDisabledButton;
    public RectTransform headstartPopup;
    public GameObject headstartDisabledButton;
    public RectTransform getCarrotsPopup;
    public GameObject trajectoryBoost;
    public GameObject headstartBoost;
    public GameObject rewardsButton;
    public GameObject feedbackButton;
    public GameObject giftButton;

    public void Show()
    {
        PrepareToShow();
        animator.SetTrigger("Show");
    }
    public void ShowSlide()
    {
        PrepareToShow();
        animator.SetTrigger("ShowSlide");
    }

    void PrepareToShow()
    {
        gameObject.SetActive(true);
        DisablePopups();
        carrotsText.text = PlayerDataManager.Instance.Carrots.ToString();

        trajectoryBoost.SetActive(PlayerDataManager.Instance.UnlockedTrajectoryBoost);
        headstartBoost.SetActive(PlayerDataManager.Instance.UnlockedHeadstartBoost);
        rewardsButton.SetActive(!PlayerDataManager.Instance.CollectedBetaGift);
        feedbackButton.SetActive(PlayerDataManager.Instance.UnlockedFeedbackReward && !PlayerDataManager.Instance.CollectedFeedbackReward && PlayerDataManager.Instance.CollectedBetaGift);
        giftButton.SetActive(PlayerDataManager.Instance.IsGiftBoxAvailable);
        trajectoryBoost.GetComponent<Animator>().enabled = PlayerDataManager.Instance.UnlockedTrajectoryBoost && PlayerDataManager.Instance.RoundsPlayed == 1;
        headstartBoost.GetComponent<Animator>().enabled = PlayerDataManager.Instance.UnlockedHeadstartBoost && !PlayerDataManager.Instance.UnlockedFeedbackReward;

        ResetTriggers();
    }

    public void Hide(bool immediately = false)
    {
        if (!gameObject.activeSelf) return;

        if (immediately)
        {
            Disable();
            return;
        }

        ResetTriggers();
        animator.SetTrigger("Hide");
    }

    public void HideSlide()
    {
        if (!gameObject.activeSelf) return;

        ResetTriggers();
        animator.SetTrigger("HideSlide");
    }

    public void ShowPopup(GameObject popup)
    {
        foreach (RectTransform popup_ in popups)
        {
            popup_.gameObject.SetActive(false);
        }
        trajectoryDisabledButton.SetActive(TrajectoryBoostManager.Instance.IsTrajectoryBoostActivated);
        headstartDisabledButton.SetActive(HeadStartBoostManager.Instance.IsHeadStartBoostActivated);
        popup.gameObject.SetActive(true);
        mainMenuPopups.gameObject.SetActive(true);

        ResetTriggers();
        animator.SetTrigger("ShowPopup");
    }

    public void HidePopup()
    {
        ResetTriggers();
        animator.SetTrigger("HidePopup");
    }

    public void OnBuyBoostClick(GameObject popup)
    {
        switch (popup.name)
        {
            case "TrajectoryPopup":
                GameManager.Instance.OnTrajectoryBoostPurchased();
                break;

            case "HeadstartPopup":
                GameManager.Instance.OnHeadStartBoostPurchased();
                break;
        }
        HidePopup();
    }

    public void EnableInput()
    {
        inputBlocker.gameObject.SetActive(false);
    }

    public void DisableInput()
    {
        inputBlocker.gameObject.SetActive(true);
    }

    public void Disable()
    {
        gameObject.SetActive(false);
    }

    public void DisablePopups()
    {
        mainMenuPopups.gameObject.SetActive(false);
        foreach (RectTransform popup in popups)
        {
            popup.gameObject.SetActive(false);
        }
    }

    public void OnFeedbackButtonClicked()
    {
        PlayerDataManager.Instance.Carrots += 50;
        #if !UNITY_EDITOR
        AnalyticsManager.Instance.CarrotsEarned(50, "feedback");
        #endif
        PlayerDataManager.Instance.CollectedFeedbackReward = true;
        UpdateCarrotsText(true);

        Application.OpenURL("mailto:feedback@studio.example?subject=%5BFat%20Bunny%20Feedback%5D");
        feedbackButton.gameObject.SetActive(false);
    }

    public void OnGiftCollect()
    {
        PlayerDataManager.Instance.Carrots += 100;
        #if !UNITY_EDITOR
        AnalyticsManager.Instance.CarrotsEarned(100, "gift");
        #endif
        PlayerDataManager.Instance.NumberOfGiftBoxesClaimed++;
        PlayerDataManager.Instance.LastTimeGiftBoxWasClaimed = System.DateTime.Now;
        UpdateCarrotsText(true);

        TrajectoryBoostManager.Instance.OnTrajectoryBoostPurchased();
        giftButton.SetActive(false);
    }

    public void UpdateCarrotsText(bool animate = false)
    {
        carrotsText.text = PlayerDataManager.Instance.Carrots.ToString();

        if (animate)
        {
            carrotIcon.SetTrigger("Animate");
        }
    }

    void ResetTriggers()
    {
        animator.ResetTrigger("Idle");
        animator.ResetTrigger("Show");
        animator.ResetTrigger("ShowSlide");
        animator.ResetTrigger("Hide");
        animator.ResetTrigger("HideSlide");
        animator.ResetTrigger("ShowPopup");
        animator.ResetTrigger("HidePopup");
    }
}
