/*
 * Runs a singleton orthographic camera through a small state machine in LateUpdate. PANNING eases
 * the camera toward a target offset from the player, HEADSTARTING locks onto the player while the
 * view zooms out and back, and REWARDSKINNING leaves control to a coroutine that zooms, tilts and
 * slows time around a peak skin. Awake caches the main camera, widens it to a minimum width, and
 * records the position and orthographic size that resets and zooms return to. Panning and
 * head-start moves also shift the parallax layers by the opposite displacement, scaled per layer.
 * The State setter zeroes stateTime, which LateUpdate advances every frame.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CameraController : MonoBehaviour
{

    public static CameraController Instance;

    /// <summary>
    /// Width over height of a portrait screen (0.625), used by ConfigureCamera to work out the
    /// narrowest view it allows.
    /// </summary>
    public const float REFERENCE_ASPECT_RATIO = 10f / 16f;

    /// <summary>
    /// These are Vector2 values widened to Vector3, so z is 0 and adding an offset to the player's
    /// position never changes depth.
    /// </summary>
    private static readonly Vector3 DEFAULT_UPHILL_OFFSET_FROM_BUNNY = new Vector2(4.6f, 5.45f);
    private static readonly Vector3 DEFAULT_DOWNHILL_OFFSET_FROM_BUNNY = new Vector2(4.6f, -2.5f);
    private static readonly Vector3 DEFAULT_WATERFALL_OFFSET_FROM_BUNNY = new Vector2(4.6f, 0f);

    /// <summary>
    /// These are one quarter of the defaults, for example an uphill offset of (1.15, 1.3625), and
    /// they are used when centerCamera is set.
    /// </summary>
    private static readonly Vector3 DAMPED_UPHILL_OFFSET_FROM_BUNNY = DEFAULT_UPHILL_OFFSET_FROM_BUNNY / 4f;
    private static readonly Vector3 DAMPED_DOWNHILL_OFFSET_FROM_BUNNY = DEFAULT_DOWNHILL_OFFSET_FROM_BUNNY / 4f;
    private static readonly Vector3 DAMPED_WATERFALL_OFFSET_FROM_BUNNY = DEFAULT_WATERFALL_OFFSET_FROM_BUNNY / 4f;
    public static Vector3 DefaultDownhillOffsetFromBunny { get { return DEFAULT_DOWNHILL_OFFSET_FROM_BUNNY; } }

    /// <summary>
    /// ConfigureCamera assigns these once, after it corrects the aspect. Head-start zooms, the skin
    /// animation and ResetCamera all return to these values.
    /// </summary>
    private float INITIAL_ORTHOGRAPHIC_SIZE;
    private Vector3 INITIAL_POSITION;

    /// <summary>
    /// Filled in Awake with the offset getters, so the entries keep whatever centerCamera was at
    /// that moment.
    /// </summary>
    private Dictionary<CameraBunnyOffset, Vector3> bunnyOffsetsDictionary;

    /// <summary>
    /// centerCamera is read on each access, so toggling it at runtime changes the offsets used by
    /// later pans.
    /// </summary>
    private Vector3 UphillOffset { get { return centerCamera ? DAMPED_UPHILL_OFFSET_FROM_BUNNY : DEFAULT_UPHILL_OFFSET_FROM_BUNNY; } }
    private Vector3 DownhillOffset { get { return centerCamera ? DAMPED_DOWNHILL_OFFSET_FROM_BUNNY : DEFAULT_DOWNHILL_OFFSET_FROM_BUNNY; } }
    private Vector3 WaterfallOffset { get { return centerCamera ? DAMPED_WATERFALL_OFFSET_FROM_BUNNY : DEFAULT_WATERFALL_OFFSET_FROM_BUNNY; } }

    private const float SHAKE_AMPLITUDE = 0.5f;         // vertical amplitude of shake
    private const float SHAKE_PERIOD = 0.1f;   // shake period, seconds

    private readonly Vector3 SKIN_ANIMATION_OFFSET_FROM_BUNNY = new Vector3(0f, 0.33f, 0f);
    private const float HEAD_START_MAX_ZOOM_ORTHOGRAPHIC_SIZE = 4f;
    private const float HEAD_START_MAX_ZOOM_DURATION = 0.5f;
    private const float SKIN_ANIMATION_DURATION_WHILE_ZOOMING_IN = 0.1f;
    private const float SKIN_ANIMATION_MAX_ZOOM_ORTHOGRAPHIC_SIZE = 3.2f;
    private const float SKIN_ANIMATION_DURATION_WHILE_FULLY_ZOOMED_IN = 1.5f;
    private const float SKIN_ANIMATION_CAMERA_ROTATION_WHILE_FULLY_ZOOMED_IN = 20f;
    private const float SKIN_ANIMATION_TIME_SCALE_WHILE_FULLY_ZOOMED_IN = 0.001f;

    private enum CameraState
    {
        IDLE,
        PANNING,
        HEADSTARTING,
        REWARDSKINNING
    };
    private CameraState state;
    /// <summary>
    /// Setting a state always restarts stateTime at zero, including when the new state is the same
    /// as the current one.
    /// </summary>
    private CameraState State
    {
        get { return state; }
        set { state = value; stateTime = 0; }
    }

    /// <summary>
    /// Only the head start uses this: it is the length of the zoom-out phase, which is also the
    /// length of the zoom-back phase.
    /// </summary>
    private float stateExpiryTime;
    private float stateTime;

    /// <summary>
    /// A squared distance, so the camera counts as arrived within about 0.224 units of the target.
    /// </summary>
    private const float PAN_SQUARE_DISTANCE_THRESHOLD = 0.05f;
    private const float QUICK_PAN_SPEED_MULTIPLIER = 2.5f;

    private Vector3 panTarget;
    /// <summary>
    /// The setter forces z to the starting depth so panning never moves the camera toward or away
    /// from the scene.
    /// </summary>
    private Vector3 PanTarget
    {
        get { return panTarget; }
        set
        {
            panTarget = value;
            panTarget.z = INITIAL_POSITION.z;
        }
    }
    private bool panQuickly;
    /// <summary>
    /// For example, a followSpeed of 2 gives a lerp rate of 5 when panning quickly.
    /// </summary>
    private float PanSpeed
    {
        get { return panQuickly ? followSpeed * QUICK_PAN_SPEED_MULTIPLIER : followSpeed; }
    }

    /// <summary>
    /// Hides the inherited component properties. CacheComponents fills both, and camera is
    /// Camera.main, which need not be on this object.
    /// </summary>
    [HideInInspector]
    private new Transform transform;
    public Transform Transform
    {
        get { return transform; }
    }
    [HideInInspector]
    private new Camera camera;
    public Camera Camera
    {
        get { return camera; }
    }

    /// <summary>
    /// Also true during the head start and the skin animation, not only while panning.
    /// </summary>
    public bool IsInMotion
    {
        get { return State != CameraState.IDLE; }
    }

    [Header("References")]
    public GameObject background;

    [Header("Parameters")]
    public float followSpeed;
    public GameObject bunny;
    public GameObject[] parallaxLayers;
    /// <summary>
    /// Read at the same index as parallaxLayers, so it needs at least as many entries.
    /// </summary>
    public float[] parallaxCoefficients;
    private Transform[] parallaxLayerTransforms;
    public bool centerCamera;

    private float minimumWidth;
    public float MinimumWidth
    {
        get { return minimumWidth; }
    }

    /// <summary>
    /// CacheComponents has to run before ConfigureCamera, which reads camera and transform and
    /// records the initial state. The last instance to wake becomes Instance.
    /// </summary>
    private void Awake()
    {
        Instance = this;

        CacheComponents();
        CacheParallaxLayerTransforms();

        InitializeOffsetsDictionary();

        ConfigureCamera();
    }

    private void CacheComponents()
    {
        camera = Camera.main;
        transform = GetComponent<Transform>();
    }

    private void CacheParallaxLayerTransforms()
    {
        parallaxLayerTransforms = new Transform[parallaxLayers.Length];
        for (int i = 0; i < parallaxLayers.Length; i++)
        {
            parallaxLayerTransforms[i] = parallaxLayers[i].transform;
        }
    }

    private void InitializeOffsetsDictionary()
    {
        bunnyOffsetsDictionary = new Dictionary<CameraBunnyOffset, Vector3>();
        bunnyOffsetsDictionary.Add(CameraBunnyOffset.Uphill, UphillOffset);
        bunnyOffsetsDictionary.Add(CameraBunnyOffset.Downhill, DownhillOffset);
        bunnyOffsetsDictionary.Add(CameraBunnyOffset.Waterfall, WaterfallOffset);
        bunnyOffsetsDictionary.Add(CameraBunnyOffset.None, Vector3.zero);
    }

    /// <summary>
    /// Runs after every Awake, so INITIAL_POSITION is already recorded and each ParallaxLayer can
    /// be reset.
    /// </summary>
    private void Start()
    {
        ResetCamera();
    }

    private void ConfigureCamera()
    {
        // This can only enlarge the view. Example: size 5 gives a minimum width of 6.25. On a
        // 9:19.5 screen the width is only about 4.62, so the size becomes 6.25 × 0.5 / 0.4615 ≈
        // 6.77.
        minimumWidth = camera.orthographicSize * 2f * REFERENCE_ASPECT_RATIO;
        float width = camera.orthographicSize * 2f * camera.aspect;
        if (width < minimumWidth)
        {
            camera.orthographicSize = minimumWidth * 0.5f / camera.aspect;
        }

        INITIAL_POSITION = transform.position;
        INITIAL_ORTHOGRAPHIC_SIZE = camera.orthographicSize;
    }

    /// <summary>
    /// The ground angle comes from the next platform, at index +1. The previous platform, at −1,
    /// may be null, and its angle then counts as 0. The case is chosen in this order: peak with a
    /// skin reward, plain peak, waterfall (steeper than 80°), then ordinary slope.
    /// </summary>
    public void PanToPlatform(GameObject flatPlatform, bool panQuickly = false)
    {
        float groundAngle = Mountain.GetCorrectedAngleOfSegment(MountainGenerator.Instance.GetPlatformRelativeToThisPlatform(flatPlatform, 1));
        GameObject previousPassablePlatform = MountainGenerator.Instance.GetPlatformRelativeToThisPlatform(flatPlatform, -1);
        float previousGroundAngle = previousPassablePlatform != null ? Mountain.GetCorrectedAngleOfSegment(previousPassablePlatform) : 0f;

        Mountain mountain = MountainGenerator.Instance.CurrentMountainInPlay;
        Vector3 panTarget = Vector3.zero;
        // peak platform
        if (flatPlatform == mountain.PeakPlatform && mountain.SkinReward != null)
        {
            // Uphill framing is used if either neighbouring segment rises. x is then replaced with
            // the reward's x, so the reward stays centred horizontally.
            panTarget = PlayerController.instance.transform.position + (groundAngle > 0 || previousGroundAngle > 0 ? UphillOffset : DownhillOffset);
            panTarget.x = mountain.SkinReward.transform.position.x;
        }
        else if (flatPlatform == mountain.PeakPlatform)
        {
            // This always uses the damped uphill height, whatever centerCamera is. z stays 0 until
            // the PanTarget setter fixes it.
            panTarget.y = PlayerController.instance.transform.position.y + DAMPED_UPHILL_OFFSET_FROM_BUNNY.y;
            panTarget.x = flatPlatform.transform.position.x;
        }

        // waterfall platform
        else if (Mathf.Abs(groundAngle) > 80f)
        {
            panTarget = PlayerController.instance.transform.position + WaterfallOffset;
        }

        // regular, non-flat platform
        else
        {
            // A flat segment with an angle of exactly 0 gets the downhill offset.
            panTarget = PlayerController.instance.transform.position + (groundAngle > 0 ? UphillOffset : DownhillOffset);
        }

        // start panning
        PanTarget = panTarget;
        State = CameraState.PANNING;
        this.panQuickly = panQuickly;
    }

    /// <summary>
    /// Quick panning is the default here. CameraBunnyOffset.None and any unlisted value fall
    /// through to a zero offset, which centres the camera on the player.
    /// </summary>
    public void PanToBunny(CameraBunnyOffset cameraBunnyOffset, bool panQuickly = true)
    {
        Vector3 offsetFromBunny;
        switch (cameraBunnyOffset)
        {
            case CameraBunnyOffset.Uphill:
                offsetFromBunny = UphillOffset;
                break;
            case CameraBunnyOffset.Downhill:
                offsetFromBunny = DownhillOffset;
                break;
            case CameraBunnyOffset.Waterfall:
                offsetFromBunny = WaterfallOffset;
                break;
            default:
                offsetFromBunny = Vector3.zero;
                break;
        }

        PanTarget = PlayerController.instance.transform.position + offsetFromBunny;
        this.panQuickly = panQuickly;
        State = CameraState.PANNING;
    }

    private void LateUpdate()
    {
        // Because this runs in LateUpdate, following reads the player position after that frame's
        // Update moves.
        switch (State)
        {
            case CameraState.PANNING:
                PanToTarget();

                // The arrival check runs after the step, so the state can become IDLE on the same
                // frame the camera gets close enough.
                if (ReachedPanTarget())
                {
                    State = CameraState.IDLE;
                }
                break;

            case CameraState.HEADSTARTING:
                Vector3 initialCameraPosition = transform.position;
                // The camera snaps to the player with no offset and no easing during the head
                // start.
                Vector3 newCameraPosition = PlayerController.instance.transform.position;
                newCameraPosition.z = INITIAL_POSITION.z;
                transform.position = newCameraPosition;
                // Old position minus new position, so layers move against the camera. Vertical
                // parallax uses 1.1 here instead of the default 0.67.
                Vector3 dpos = initialCameraPosition - transform.position;
                PanParallaxLayers(dpos, 1.1f);

                // zoom and unzoom during the head start so that it will always end in unzoomed state
                if (stateTime < stateExpiryTime)  // scaling up
                {
                    camera.orthographicSize = Mathf.Lerp(
                                                    INITIAL_ORTHOGRAPHIC_SIZE,
                                                    HEAD_START_MAX_ZOOM_ORTHOGRAPHIC_SIZE,
                                                    stateTime / stateExpiryTime
                                                  );
                }
                else if (stateTime >= stateExpiryTime + HEAD_START_MAX_ZOOM_DURATION)  // scaling down
                {
                    camera.orthographicSize = Mathf.Lerp(
                                                    HEAD_START_MAX_ZOOM_ORTHOGRAPHIC_SIZE,
                                                    INITIAL_ORTHOGRAPHIC_SIZE,
                                                    (stateTime - stateExpiryTime - HEAD_START_MAX_ZOOM_DURATION) / stateExpiryTime
                                                  );
                }
                break;

            default:
                break;
        }

        // Advances in every state, including IDLE, but the setter resets it whenever the state
        // changes.
        stateTime += Time.deltaTime;

    }

    private void PanToTarget()
    {
        // Guard for callers. LateUpdate only calls this from the PANNING branch.
        if (state != CameraState.PANNING)
        {
            throw new Exception("Exception in CameraController: Attempting to pan the camera in a wrong state.");
        }

        Vector3 initialCameraPosition = transform.position;
        // Each frame closes a fixed fraction of the remaining gap, so the camera eases in and
        // never exactly arrives, which is why ReachedPanTarget uses a threshold. Example: rate 2
        // at dt 0.016 closes 3.2% per frame. A t of 1 or more clamps straight to the target.
        transform.position = Vector3.Lerp(transform.position, panTarget, PanSpeed * Time.deltaTime);
        PanParallaxLayers(initialCameraPosition - transform.position);
    }

    // check if the square distance between panTarget and camera position vectors is below the designated threshold
    private bool ReachedPanTarget()
    {
        Vector3 position = transform.position;
        // Only x and y are compared. z is pinned by the PanTarget setter.
        float squareDistanceToPanTarget = Mathf.Pow(position.x - panTarget.x, 2) + Mathf.Pow(position.y - panTarget.y, 2);
        return squareDistanceToPanTarget <= PAN_SQUARE_DISTANCE_THRESHOLD;
    }

    /// <summary>
    /// Each layer moves by its coefficient times the displacement. Vertical movement is scaled down
    /// by 0.67 unless a caller passes another value.
    /// </summary>
    private void PanParallaxLayers(Vector3 distanceVector, float verticalPanningCoefficient=0.67f)
    {
        for (int i = 0; i < parallaxLayers.Length; i++)
        {
            parallaxLayerTransforms[i].Translate(
                distanceVector.x * parallaxCoefficients[i],
                distanceVector.y * parallaxCoefficients[i] * verticalPanningCoefficient,
                0f
            );
        }
    }

    /// <summary>
    /// Stops panning or the head start where the camera is, without snapping or restoring zoom.
    /// </summary>
    public void MakeIdle()
    {
        State = CameraState.IDLE;
    }

    /// <summary>
    /// Does not change State, and the coroutine writes the position directly at fixed steps.
    /// </summary>
    public void Shake()
    {
        StartCoroutine(ShakeCoroutine());
    }

    private IEnumerator ShakeCoroutine()
    {
        // One full sine period of 0.1 s and amplitude 0.5, sampled each fixed step. At a 0.02 s
        // step the y offsets are 0, 0.476, 0.294, −0.294 and −0.476, then the position returns to
        // the recorded equilibrium.
        Vector3 equilibriumPos = transform.position;

        float timeElapsed = 0;
        float sinusoidFactor = 2 * Mathf.PI / SHAKE_PERIOD;
        while (timeElapsed < SHAKE_PERIOD)
        {
            Vector3 deltaPos = new Vector3(0,
                Mathf.Sin(sinusoidFactor * timeElapsed) * SHAKE_AMPLITUDE,
                0);

            transform.position = equilibriumPos + deltaPos;

            timeElapsed += Time.fixedDeltaTime;
            yield return new WaitForFixedUpdate();
        }
        transform.position = equilibriumPos;
    }

    public void BeginHeadStartMode(float headStartDuration)
    {
        State = CameraState.HEADSTARTING;
        // Splits the total into two equal zoom phases around the 0.5 s hold: duration/2 − 0.25
        // each, so zoom out, hold and zoom back add up to headStartDuration.
        stateExpiryTime = headStartDuration / 2 - HEAD_START_MAX_ZOOM_DURATION / 2;
    }

    /// <summary>
    /// Restores the size exactly, because the last LateUpdate frame may not have reached t = 1.
    /// </summary>
    public void EndHeadStartMode()
    {
        State = CameraState.IDLE;
        camera.orthographicSize = INITIAL_ORTHOGRAPHIC_SIZE;
    }

    public void BeginPeakSkinAnimationMode(PeakSkin peakSkin)
    {
        // LateUpdate has no branch for this state, so the coroutine below alone moves the camera
        // until it sets IDLE.
        State = CameraState.REWARDSKINNING;
        StartCoroutine(PeakSkinAnimationCoroutine(peakSkin));
    }

    private IEnumerator PeakSkinAnimationCoroutine(PeakSkin peakSkin)
    {

        float timeElapsed = 0f;
        // Kept so the fixed step can be scaled with timeScale and then restored exactly at the
        // end.
        float initialFixedDeltaTime = Time.fixedDeltaTime;
        Vector3 position;

        // Zoom-in phase. elapsed grows by the scaled fixed step, which shrinks as timeScale falls
        // toward 0.001, so the phase takes more iterations than 0.1 divided by the original step.
        while (timeElapsed < SKIN_ANIMATION_DURATION_WHILE_ZOOMING_IN)
        {
            camera.orthographicSize = Mathf.Lerp(
                                            INITIAL_ORTHOGRAPHIC_SIZE,
                                            SKIN_ANIMATION_MAX_ZOOM_ORTHOGRAPHIC_SIZE,
                                            (timeElapsed / SKIN_ANIMATION_DURATION_WHILE_ZOOMING_IN));
            Time.timeScale = Mathf.Lerp(
                                            /*initial: */1f,
                                            /*final: */SKIN_ANIMATION_TIME_SCALE_WHILE_FULLY_ZOOMED_IN,
                                            /*t: */(timeElapsed / SKIN_ANIMATION_DURATION_WHILE_ZOOMING_IN));
            // Scaling the fixed step with timeScale keeps fixed updates, and these loop
            // iterations, at roughly the same real-time rate.
            Time.fixedDeltaTime = initialFixedDeltaTime * Time.timeScale;

            position = peakSkin.transform.position;
            position.z = (INITIAL_POSITION).z;
            // The camera centres slightly above the skin and keeps the starting depth.
            position += SKIN_ANIMATION_OFFSET_FROM_BUNNY;
            transform.position = position;

            // Tilts the camera from 0° to 20° about z as zooming progresses.
            transform.rotation = Quaternion.Euler(0f,
                                                  0f,
                                                  Mathf.Lerp(
                                                          /*initial: */0,
                                                          /*final: */SKIN_ANIMATION_CAMERA_ROTATION_WHILE_FULLY_ZOOMED_IN,
                                                          /*t: */(timeElapsed / SKIN_ANIMATION_DURATION_WHILE_ZOOMING_IN)));

            // Reset every step so the background keeps a zero world rotation while the camera
            // tilts.
            background.transform.rotation = Quaternion.identity;

            timeElapsed += Time.fixedDeltaTime;
            yield return new WaitForFixedUpdate();
        }

        timeElapsed = 0f;

        UIManager.Instance.ShowPeakRewardUI(peakSkin.GetComponent<Bunny>().bunnyName, false);

        // Parented to the skin and placed at its position, and hidden once the hold ends.
        GameObject peakRewardStar = Instantiate<GameObject>(PeakRewardsManager.Instance.peakRewardStarPrefab, peakSkin.transform);
        peakRewardStar.transform.position = peakSkin.transform.position;

        // The hold is timed with unscaled fixed steps, because at timeScale 0.001 scaled time
        // would hardly advance during the 1.5 s.
        while (timeElapsed < SKIN_ANIMATION_DURATION_WHILE_FULLY_ZOOMED_IN)
        {
            position = peakSkin.transform.position;
            position.z = (INITIAL_POSITION).z;
            position += SKIN_ANIMATION_OFFSET_FROM_BUNNY;
            transform.position = position;
        
            timeElapsed += Time.fixedUnscaledDeltaTime;
            yield return new WaitForFixedUpdate();
        }

        peakRewardStar.GetComponent<PeakRewardStarController>().Hide();

        UIManager.Instance.ShowInGameUI(false);

        timeElapsed = 0f;

        // Zoom-back phase. It runs the zoom-in lerps with t = 1 − progress, so size, time scale
        // and tilt return toward their starting values.
        while (timeElapsed < SKIN_ANIMATION_DURATION_WHILE_ZOOMING_IN)
        {
            camera.orthographicSize = Mathf.Lerp(
                                            INITIAL_ORTHOGRAPHIC_SIZE,
                                            SKIN_ANIMATION_MAX_ZOOM_ORTHOGRAPHIC_SIZE,
                                            (1 - (timeElapsed / SKIN_ANIMATION_DURATION_WHILE_ZOOMING_IN)));
            Time.timeScale = Mathf.Lerp(
                                            /*initial: */1f,
                                            /*final: */SKIN_ANIMATION_TIME_SCALE_WHILE_FULLY_ZOOMED_IN,
                                            /*t: */(1 - (timeElapsed / SKIN_ANIMATION_DURATION_WHILE_ZOOMING_IN)));
            Time.fixedDeltaTime = initialFixedDeltaTime * Time.timeScale;

            transform.rotation = Quaternion.Euler(0f,
                                                  0f,
                                                  Mathf.Lerp(
                                                          /*initial: */0,
                                                          /*final: */SKIN_ANIMATION_CAMERA_ROTATION_WHILE_FULLY_ZOOMED_IN,
                                                          (1 - timeElapsed / SKIN_ANIMATION_DURATION_WHILE_ZOOMING_IN)));

            background.transform.rotation = Quaternion.identity;

            timeElapsed += Time.fixedDeltaTime;
            yield return new WaitForFixedUpdate();
        }

        // Sets exact final values, because the loop can stop just short of t = 0. Player control
        // is re-enabled only after the camera is idle again.
        Time.timeScale = 1f;
        Time.fixedDeltaTime = initialFixedDeltaTime * Time.timeScale;
        camera.orthographicSize = INITIAL_ORTHOGRAPHIC_SIZE;
        transform.rotation = Quaternion.Euler(0f, 0f, 0f);
        background.transform.rotation = Quaternion.identity;

        State = CameraState.IDLE;

        PlayerController.instance.isControllable = true;
    }

    /// <summary>
    /// Puts the camera at its recorded start position and resets every parallax layer. Zoom and
    /// rotation are not touched here.
    /// </summary>
    public void ResetCamera()
    {
        State = CameraState.IDLE;

        transform.position = INITIAL_POSITION;

        // reset parallax layers so their position will be consistent with the new position of the camera
        for (int i = 0; i < parallaxLayers.Length; i++)
        {
            parallaxLayers[i].GetComponent<ParallaxLayer>().Reset();
        }
    }

}
