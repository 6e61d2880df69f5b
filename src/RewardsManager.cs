/*
 * Grants the one-time gift guarded by CollectedBetaGift: it adds 500 carrots, logs them to
 * analytics, and marks the gift collected so a second call does nothing. It then refreshes the
 * carrot text and hides the rewards button.
 */
using UnityEngine;

public class RewardsManager : MonoBehaviour
{
    public void GiveBetaReward()
    {
        if (!PlayerDataManager.Instance.CollectedBetaGift)
        {
            // give alittle more carrots
            PlayerDataManager.Instance.Carrots += 500;

            // analytics
            AnalyticsManager.Instance.CarrotsEarned(500, "beta2");

            // mark as received
            PlayerDataManager.Instance.CollectedBetaGift = true;
            UIManager.Instance.mainMenuUI.UpdateCarrotsText(true);

            // hide button
            UIManager.Instance.mainMenuUI.rewardsButton.SetActive(false);
        }
    }
}
