/*
 * Drives a popup that shows a bunny's name: Show activates it and fires the Show animator trigger,
 * while Hide either deactivates it at once or fires Hide for an animated exit. Awake must cache
 * the Animator before Show or Hide runs.
 */
using UnityEngine;
using UnityEngine.UI;

public class PeakRewardUIController : MonoBehaviour, IUIController
{
    public RectTransform inputBlocker;

    public Text bunnyNameText;

    private Animator animator;

    private void Awake()
    {
        CacheComponents();
    }

    private void CacheComponents()
    {
        animator = GetComponent<Animator>();
    }

    public void SetBunnyName(string bunnyName)
    {
        bunnyNameText.text = bunnyName;
    }

    public void Show()
    {
        gameObject.SetActive(true);
        animator.SetTrigger("Show");
    }

    public void Hide(bool immediately = false)
    {
        // An inactive popup returns early, so repeated Hide calls fire no trigger.
        if (!gameObject.activeSelf)
        {
            return;
        }

        if (immediately)
        {
            Disable();
        } 
        else
        {
            // Clears queued triggers, such as an unconsumed Show, so they cannot fire after Hide.
            ResetTriggers();
            animator.SetTrigger("Hide");
        }
    }

    public void EnableInput()
    {
        // Input is enabled by deactivating the blocker, so each method sets the blocker to the
        // opposite of its name.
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
