/*
 * Runs a hold-and-release tutorial. Update reads "Fire1" each frame and moves a state machine from
 * IDLE through HOLDING to TIMETORELEASE and FINISHED. The State setter carries out each
 * transition's side effects. While the button is held, the fill indicator grows toward a hold time
 * computed from jump physics. Reaching that time plays the Release animation and freezes game time
 * until the button is let go. Letting go too early resets the player and restarts from IDLE.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class TutorialUIController : MonoBehaviour, IUIController
{
    public enum TutorialState
    {
        NONE,
        IDLE,
        HOLDING,
        TIMETORELEASE,
        FINISHED
    }
    public Animator animator;
    public RectTransform holdIndicator;
    public RectTransform holdIndicatorFill;
    public RectTransform releaseIndicator;

    /// <summary>
    /// Time.time when a hold began; set to -1 in every other state.
    /// </summary>
    float holdStartTime;
    float holdTimeNeeded;
    float playerMaxSquashTime;
    /// <summary>
    /// Set when a hold starts and cleared on both release paths.
    /// </summary>
    bool gotButtonDown;
    public TutorialState _state;
    public TutorialState State
    {
        get
        {
            return _state;
        }
        set
        {
            // Assigning the current state again is ignored, so its side effects never run twice in
            // a row.
            if (_state == value) return;

            switch (value)
            {
                case TutorialState.IDLE:

                    holdStartTime = -1;
                    fillScale.Set(0,0,1);
                    holdIndicatorFill.transform.localScale = fillScale;
                    SfxManager.Instance.StopSfx(SfxManager.SfxAudioId.SQUASH);
                    break;

                case TutorialState.HOLDING:

                    holdStartTime = Time.time;
                    holdTimeNeeded = CalculateTimeNeeded();

                    break;

                case TutorialState.TIMETORELEASE:

                    holdStartTime = -1;

                    ResetTriggers();
                    animator.SetTrigger("Release");
                    SfxManager.Instance.StopSfx(SfxManager.SfxAudioId.SQUASH);
                    // Freezes game time until FINISHED restores a scale of 1. Update still runs,
                    // so the release press is still read.
                    Time.timeScale = 0;

                    break;
                case TutorialState.FINISHED:
                    Time.timeScale = 1f;
                    holdStartTime = -1;
                    break;
            }

            _state = value;
        }
    }

    Vector3 fillScale = new Vector3();

    void Update()
    {
        // Nothing happens while the player is not controllable or before PlayTutorial has run.
        if (!GameManager.Instance.player.isControllable || State == TutorialState.NONE) return;

        switch (State)
        {
            case TutorialState.IDLE:
                if (Input.GetButton("Fire1") && !gotButtonDown)
                {
                    gotButtonDown = true;
                    OnHoldStarted();
                }
                break;
            case TutorialState.HOLDING:

                if (Input.GetButton("Fire1"))
                {
                    float holdingDuration = Time.time - holdStartTime;

                    if (holdingDuration >= holdTimeNeeded)
                    {
                        // Player held for more than enough time, should release now!
                        OnTimeToRelease();

                    }

                    else if (holdingDuration < holdTimeNeeded)
                    {
                        // Did not hold for enough time, fill the hold indicator
                        fillScale.x = holdingDuration / holdTimeNeeded;
                        // For example, holding 0.5 s of a needed 2 s scales the fill to 0.25 on x
                        // and y.
                        fillScale.y = holdingDuration / holdTimeNeeded;
                        holdIndicatorFill.localScale = fillScale;
                    }

                    else
                    {
                        holdIndicatorFill.localScale = Vector3.one;
                    }
                }
                else
                {
                    gotButtonDown = false;
                    // The button went up before the needed time, so the tutorial restarts.
                    OnPrematureRelease();
                }
                break;

            // The release indicator is already visible, require regular input - release squish button
            case TutorialState.TIMETORELEASE:

                // True only in the frame the button is let go.
                if (Input.GetButtonUp("Fire1"))
                {
                    gotButtonDown = false;
                    OnCorrectRelease();
                }

                break;
        }
    }

    public void PlayTutorial()
    {
        gameObject.SetActive(true);
        State = TutorialState.IDLE;
    }

    public void OnHoldStarted()
    {
        State = TutorialState.HOLDING;
    }

    public void OnPrematureRelease()
    {
        // The bunny is put back to IDLE before the tutorial replays from its IDLE state.
        GameManager.Instance.player.State = PlayerController.BunnyState.IDLE;
        PlayTutorial();
    }

    public void OnTimeToRelease()
    {
        State = TutorialState.TIMETORELEASE;
    }

    public void OnCorrectRelease()
    {
        State = TutorialState.FINISHED;
        // FINISHED restores time scale before the hide animation is triggered.
        EndTutorial();
    }

    public void EndTutorial()
    {
        Hide();
    }

    private float CalculateTimeNeeded()
    {
        Vector3 playerPos = PlayerController.instance.transform.position;
        // The target is the platform two steps from mountain 0's starting platform.
        GameObject startingPlatform = MountainGenerator.Instance.GetStartingPlatformOfMountain(0);
        Vector3 secondPlatformPos = MountainGenerator.Instance.GetPlatformRelativeToThisPlatform(startingPlatform, 2).transform.position;
        // Raised by the bunny-to-terrain centre offset so the target is where the bunny's centre
        // would land.
        secondPlatformPos.y += PlayerController.Y_OFFSET_BETWEEN_BUNNY_AND_TERRAIN_CENTERS;

        // Solves ty = py + (vy/vx)·dx + g·t²/2 for t, launching along BASE_JUMP_VELOCITY's
        // direction. For example, vy/vx = 1, dx = 4, equal heights and g = -8 give t² = 2·(0 −
        // 4)/−8 = 1, so t = 1.
        float flightTime = 2 * (secondPlatformPos.y - (PlayerController.instance.BASE_JUMP_VELOCITY.y / PlayerController.instance.BASE_JUMP_VELOCITY.x * (secondPlatformPos.x - playerPos.x)) - playerPos.y);
        flightTime /= PlayerController.instance.GRAVITY.y;
        flightTime = Mathf.Sqrt(flightTime);

        float velocityX = (secondPlatformPos.x - playerPos.x) / flightTime;
        // Horizontal speed divided by the speed gained per second of charge, minus a fixed 0.1 s.
        // Continuing the example, velocityX is 4.
        float timeNeeded = velocityX / (PlayerController.JUMP_CHARGE_SCALE * PlayerController.instance.BASE_JUMP_VELOCITY.x) - 0.1f;

        return timeNeeded;
    }

    public void Show()
    {
        gameObject.SetActive(true);
        ResetTriggers();
        animator.SetTrigger("Show");
    }

    public void Hide(bool immediately = false)
    {
        // With immediately, the object is deactivated at once. Otherwise only the Hide trigger
        // fires.
        if (!gameObject.activeSelf) return;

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

    public void EnableInput()
    {

    }

    public void DisableInput()
    {

    }

    public void Disable()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Animator triggers stay set until consumed, so all four are cleared before a new one is set.
    /// </summary>
    private void ResetTriggers()
    {
        animator.ResetTrigger("Idle");
        animator.ResetTrigger("Show");
        animator.ResetTrigger("Hide");
        animator.ResetTrigger("Release");
    }
}
