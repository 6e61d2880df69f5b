using UnityEngine;

/// <summary>
/// One bunny skin: its id and display name, its jump sound, and the animator that plays its
/// poses. The player holds one per bunny as children and BunniesManager enables the selected one;
/// the peak reward and tease bunnies are skins too.
/// </summary>
public class Bunny : MonoBehaviour
{
    [Header("References")]
    public Animator animator;
    public BunnyAudio jumpAudio;

    [Header("Parameters")]
    public BunniesManager.BunnyId bunnyId;
    public string bunnyName;

    /// <summary>
    /// Ownership is kept by PlayerDataManager under the id's name.
    /// </summary>
    public bool IsOwned
    {
        get { return PlayerDataManager.Instance.GetBunnyOwnership(bunnyId); }
    }

    /// <summary>
    /// Plays a pose: Idle, Squash, Jump, Land, Unsquash, Wiggle, Smack or Drown.
    /// </summary>
    public void Animate(string trigger)
    {
        // Clears pending triggers so one not yet consumed cannot fire after the new pose.
        ResetTriggers();
        animator.SetTrigger(trigger);
    }

    public void Smack()
    {
        Animate("Smack");
    }

    public void Drown(bool isDrowning)
    {
        Animate(isDrowning ? "Drown" : "Idle");
    }

    /// <summary>
    /// Back to the idle pose with no landing speed, as at the start of a round or on revive.
    /// </summary>
    public void ResetBunny()
    {
        SetLandingSpeed(0f);
        Drown(false);
    }

    /// <summary>
    /// The speed of the last landing, which the Land pose reads.
    /// </summary>
    public void SetLandingSpeed(float landingSpeed)
    {
        animator.SetFloat("LandingSpeed", landingSpeed);
    }

    public void Enable()
    {
        gameObject.SetActive(true);
    }

    public void Disable()
    {
        gameObject.SetActive(false);
    }

    private void ResetTriggers()
    {
        animator.ResetTrigger("Idle");
        animator.ResetTrigger("Squash");
        animator.ResetTrigger("Jump");
        animator.ResetTrigger("Land");
        animator.ResetTrigger("Unsquash");
        animator.ResetTrigger("Wiggle");
        animator.ResetTrigger("Smack");
        animator.ResetTrigger("Drown");
    }
}
