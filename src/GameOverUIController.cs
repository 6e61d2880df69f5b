/*
 * Runs the game-over screen. Show saves PlayerPrefs and fills in the score, this round's carrot
 * gain and the highscore, then plays the "Show" animation. Hide either plays "Hide" or deactivates
 * the screen at once.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameOverUIController : MonoBehaviour, IUIController
{
    public ProfileManager profileManager;
    public Animator animator;
    public RectTransform inputBlocker;
    public Text scoreText;
    public Text carrotsText;
    public Text highscoreText;
    public Image newHighscoreImage;

    public void Show()
    {
        PlayerPrefs.Save();
        newHighscoreImage.gameObject.SetActive(false);
        gameObject.SetActive(true);
        ResetTriggers();
        animator.SetTrigger("Show");
        scoreText.text = GameManager.Instance.player.Score.ToString();
        // The 100 cancels out the carrots OnBuyContinueClick takes for a continue. For example,
        // starting with 40, paying 100 and ending on 10 gives 10 - 40 + 100 = 70.
        carrotsText.text = (PlayerDataManager.Instance.Carrots - GameManager.Instance.carrotsAtRoundStart + (GameManager.Instance.usedContinue ? 100 : 0)).ToString();
        // The old highscore is read back from the label, so the label must hold an integer before
        // the first Show, or int.Parse throws.
        int oldHighscore = int.Parse(highscoreText.text);
        int highscore = GameManager.Instance.Highscore;
        highscoreText.text = highscore.ToString();
        newHighscoreImage.gameObject.SetActive(highscore > oldHighscore);
    }

    public void Hide(bool immediately = false)
    {
        // An inactive screen is left alone.
        if (!gameObject.activeSelf) return;

        if (immediately)
        {
            Disable();
            return;
        }

        ResetTriggers();
        animator.SetTrigger("Hide");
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

    /// <summary>
    /// Clears triggers still pending so they cannot fire after the new one.
    /// </summary>
    void ResetTriggers()
    {
        animator.ResetTrigger("Idle");
        animator.ResetTrigger("Show");
        animator.ResetTrigger("Hide");
    }
}
