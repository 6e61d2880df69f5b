using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;
using Random = UnityEngine.Random;

public class InGameUIController : MonoBehaviour, IUIController
{
    public Animator animator;
    public RectTransform inGamePopups;
    public RectTransform[] popups;
    public RectTransform continuePopup;
    public Text multiplierText;
    public Text scoreText;
    public Text carrotsText;
    public Animator carrotIcon;
    public Text continueTimer;
    public Image videoAdButton;
    public GameObject videoAdDisabledButton;

    public RectTransform inputBlocker;

    public void Show()
    {
        gameObject.SetActive(true);
        DisablePopups();
        carrotsText.text = PlayerDataManager.Instance.Carrots.ToString();
        ResetTriggers();
        animator.SetTrigger("Show");
    }

    public void Hide(bool immediately = false)
    {
        if (!gameObject.activeSelf) return;

        if (immediately)
        {
            gameObject.SetActive(false);
            return;
        }

        ResetTriggers();
        animator.SetTrigger("Hide");
    }

    public void ShowPopup(int popupIndex)
    {
        foreach (RectTransform popup in popups)
        {
            popup.gameObject.SetActive(false);
        }
        videoAdDisabledButton.SetActive(false);
        popups[popupIndex].gameObject.SetActive(true);
        inGamePopups.gameObject.SetActive(true);
        StartCoroutine("ContinueTimer_Coroutine");

        ResetTriggers();
        animator.SetTrigger("ShowPopup");
    }

    public void HidePopup()
    {
        ResetTriggers();
        animator.SetTrigger("HidePopup");
    }

    public void OnBuyContinueClick()
    {
        StopCoroutine("ContinueTimer_Coroutine");
        continueTimer.text = string.Empty;
        int carrotCost = 100;
        GameManager.Instance.Continue();
        PlayerDataManager.Instance.Carrots -= carrotCost;
        #if !UNITY_EDITOR
        AnalyticsManager.Instance.CarrotsSpent(carrotCost, "continue");
        #endif
        UpdateCarrotsText(true);
        HidePopup();
    }

    public void OnWatchVideoClick()
    {
        StopCoroutine("ContinueTimer_Coroutine");
        continueTimer.text = string.Empty;
        MonetizationManager.Instance.ShowRewardedVideoAd(OnWatchedVideoCallback);
    }

    public void OnWatchedVideoCallback(ShowResult result)
    {
        videoAdDisabledButton.SetActive(true);
        switch (result)
        {
            case ShowResult.Finished:
                GameManager.Instance.Continue();
                HidePopup();
                #if !UNITY_EDITOR
                AnalyticsManager.Instance.VideoAdWatched("continue");
                #endif
                break;
            case ShowResult.Skipped:
                break;
            case ShowResult.Failed:
                break;
        }
    }

    IEnumerator ContinueTimer_Coroutine()
    {
        for (int i = 5; i >= 0; i--)
        {
            continueTimer.text = i.ToString();
            yield return new WaitForSeconds(1f);
        }
        GameManager.Instance.OnGameOver();
    }

    public void OnCancelContinue()
    {
        StopCoroutine("ContinueTimer_Coroutine");
        DisablePopups();
        GameManager.Instance.OnGameOver();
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
        inGamePopups.gameObject.SetActive(false);
        foreach (RectTransform popup in popups)
        {
            popup.gameObject.SetActive(false);
        }
    }

    public void UpdateCarrotsText(bool animate = false)
    {
        carrotsText.text = PlayerDataManager.Instance.Carrots.ToString();

        if (animate)
        {
            carrotIcon.SetTrigger("Animate");
        }
    }

    public void IncrementCarrotsText(bool animate = false, int incrementBy = 1)
    {
        int carrots = int.Parse(carrotsText.text);
        carrotsText.text = (carrots + incrementBy).ToString();

        if (animate)
        {
            carrotIcon.SetTrigger("Animate");
        }
    }

    void ResetTriggers()
    {
        animator.ResetTrigger("Idle");
        animator.ResetTrigger("Show");
        animator.ResetTrigger("Hide");
    }
}
