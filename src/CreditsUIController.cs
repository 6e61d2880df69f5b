/*
 * Shows and hides a credits panel by firing Animator triggers, and gates input by toggling a
 * blocking overlay.
 */
using UnityEngine;
using UnityEngine.UI;

public class CreditsUIController : MonoBehaviour, IUIController
{
    public Animator animator;

	public RectTransform inputBlocker;

	public void Show()
    {
        gameObject.SetActive(true);

		// Clearing all three triggers first stops a stale queued trigger, such as a pending Hide,
		// from firing after Show.
		ResetTriggers();

        animator.SetTrigger("Show");
	}

    public void Hide(bool immediately = false)
	{
        // An inactive panel is already hidden, so both paths are skipped.
        if (!gameObject.activeSelf)
        {
            return;
        }

        if (immediately)
        {
            gameObject.SetActive(false);
        }
        else
        {
            ResetTriggers();

            // This only starts the Hide animation, and the object stays active until Disable or an
            // immediate Hide runs.
            animator.SetTrigger("Hide");
        }
    }

	public void EnableInput()
	{
		// Input is allowed when the blocker overlay is inactive, and DisableInput reactivates it.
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

    private void ResetTriggers()
    {
        animator.ResetTrigger("Idle");
        animator.ResetTrigger("Show");
        animator.ResetTrigger("Hide");
    }
}
