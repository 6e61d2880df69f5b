/*
 * Drives the player character: it turns a held and released Fire1 input into a charged jump, runs
 * the jump and the head-start arc in physics steps, and sorts terrain hits into landings, close
 * calls and failures. The State setter is where most effects happen: it plays animations and
 * sounds, ends the game and resets stateTime. Update reads input, FixedUpdate moves the body for
 * each state, and LateUpdate then picks which collider is enabled. Collision and trigger handlers
 * record the last flat and sloped segments, and later snapping, scoring, sliding back and reviving
 * all read those shared fields. The failure paths go from smacking or tipping over, to a slide
 * down the slope, to tumbling.
 */
using System.Collections;
using System.Collections.Generic;
using LibraMage;
using LibraMage.Renderers;
using UnityEngine;
 
 /// <summary>
 /// Unity adds a Rigidbody2D when this component is attached. CacheComponents also looks up
 /// BoxCollider2D, CircleCollider2D and TrailRenderer, which are not required here, so those must
 /// be on the same object too.
 /// </summary>
 [RequireComponent(typeof(Rigidbody2D))]
 public class PlayerController : MonoBehaviour {
     /// <summary>
     /// Set in Awake, so it refers to whichever PlayerController woke last.
     /// </summary>
     public static PlayerController instance;
 
     /// <summary>
     /// The four states after SMACKING count as lost in Lost. Terrain collisions and carrot pickups
     /// are ignored in those states.
     /// </summary>
     public enum BunnyState
     {
         IDLE,
         SQUASHING,
         JUMPING,
         SMACKING,
         TUMBLING,
         TIPPINGOVER,
         HEADSTARTING,
         DROWNING
     }
     
     /// <summary>
     /// Chosen just before State is set to IDLE, so the IDLE branch of the setter knows which
     /// animation to play. The setter then resets it to NONE.
     /// </summary>
     public enum IdleTransition
     {
         NONE,
         UNSQUASH,
         LAND
     }
     
     /// <summary>
     /// Each assignment also raises the stored high score when it is beaten and refreshes the
     /// in-game score label. Writing 0 in ResetPlayer therefore updates the display as well.
     /// </summary>
     public int Score
     {
         get { return _score; }
         set
         {
             _score = value;
 
             if (_score > PlayerDataManager.Instance.Highscore)
             {
                 PlayerDataManager.Instance.Highscore = _score;
             }
             
             UIManager.Instance.inGameUI.scoreText.text = _score.ToString();
         }
     }
 
     /// <summary>
     /// Holds no local value: both reads and writes go straight to PlayerDataManager, so collected
     /// carrots persist through that manager.
     /// </summary>
     public int Carrots
     {
         get { return PlayerDataManager.Instance.Carrots; }
         set { PlayerDataManager.Instance.Carrots = value; }
     }
 
     public Bunny SelectedBunny => BunniesManager.Instance.SelectedBunny;
 
     /// <summary>
     /// Every state change should go through this setter. Assigning _state directly skips the
     /// animations, sounds, physics resets and the stateTime reset.
     /// </summary>
     public BunnyState State
     {
         get { return _state; }
         set
         {
             // Setting the current state again does nothing, so stateTime is not reset and no
             // animation restarts.
             if (value == _state)
             {
                 return;
             }
 
             switch (value)
             {
                 case BunnyState.IDLE:
                     // Land sets LAND and Unsquash sets UNSQUASH before switching to IDLE. Every
                     // other route into IDLE reaches here with NONE and plays the plain idle
                     // animation.
                     switch (idleTransition)
                     {
                         case IdleTransition.NONE:
                         default:
                             SelectedBunny.Animate("Idle");
                             break;
                         case IdleTransition.UNSQUASH:
                             SelectedBunny.Animate("Unsquash");
                             break;
                         case IdleTransition.LAND:
                             SfxManager.Instance.PlaySfx(SfxManager.SfxAudioId.LAND, 0f);
                             SelectedBunny.Animate("Land");
                             break;
                     }
                     
                     // Entering IDLE clears all per-jump bookkeeping: no squash in progress (-1),
                     // no wiggle played, squash pitch back to 1, the body stopped and levelled,
                     // and no cause of death.
                     idleTransition = IdleTransition.NONE;
                     squashStartTime = -1f;
                     fallSpeed = 0f;
                     didUnsquash = false;
                     playedWiggle = false;
                     SfxManager.SetSfxPitch(SfxManager.SfxAudioId.SQUASH, 1f);
                     ResetVelocity();
                     ResetAngularVelocity();
                     ResetRotation();
                     causeOfDeath = string.Empty;
                     break;
                 
                 case BunnyState.SQUASHING:
                     SelectedBunny.Animate("Squash");
                     GameManager.SfxManager.PlaySfx(SfxManager.SfxAudioId.SQUASH, 0f);
                     break;
 
                 case BunnyState.JUMPING:
                     SelectedBunny.Animate("Jump");
                     GameManager.SfxManager.StopSfx(SfxManager.SfxAudioId.SQUASH);
                     GameManager.SfxManager.PlayJumpSfx();
                     break;
 
                 // The body is frozen at the snapped slope position. FixedUpdate then waits
                 // DELAY_BETWEEN_SNAPPING_AND_SLIDING_BACK of stateTime before sliding it down.
                 case BunnyState.SMACKING:
                     ResetVelocity();
                     ResetAngularVelocity();
                     GameManager.SfxManager.PlaySfx(SfxManager.SfxAudioId.SMACK, 0f);
 
                     SelectedBunny.Smack();
                     causeOfDeath = "slope";
                     break;
                 
                 case BunnyState.TIPPINGOVER:
                     SelectedBunny.Smack();
                     GameManager.SfxManager.PlaySfx(SfxManager.SfxAudioId.SMACK, 0f);
                     causeOfDeath = "corner";
                     break;
 
                 // TUMBLING ends the game at once. Both SMACKING and TIPPINGOVER lead here through
                 // SlideDownSlope.
                 case BunnyState.TUMBLING:
                     trailRenderer.enabled = false;
                     EndGame(true);
                     break;
 
                 case BunnyState.HEADSTARTING:
                     GameManager.SfxManager.PlaySfx(SfxManager.SfxAudioId.HEADSTART, 0f);
                     break;
                 
                 case BunnyState.DROWNING:
                     // When control is already off, for example during a peak skin unlock, the
                     // splash and drown animation still play but no game over is triggered.
                     if (isControllable)
                     {                
                         EndGame(false);
                     }
                     
                     var splash = Instantiate(splashPrefab, MountainGenerator.Instance.terrainContainer.transform);
                     splash.transform.position = transform.position;
 
                     SelectedBunny.Drown(true);
                     GameManager.SfxManager.PlaySfx(SfxManager.SfxAudioId.SPLASH, 0f);
                     causeOfDeath = "waterfall";
                     break;
 
                 default:
                     SelectedBunny.Animate("Idle");
                     break;
             }
             
             // _state only changes after the switch, so code called from within a case, such as
             // EndGame, still sees the previous state through State.
             _state = value;
             stateTime = 0f;
         }
     }
 
     /// <summary>
     /// Compares the bunny's x plus 1 with the camera's right edge, which is the camera x plus half
     /// the view width (orthographicSize times aspect). With the camera at x 10, size 5 and aspect
     /// 1.6, the edge is 18, so a bunny at x 17 counts as offscreen.
     /// </summary>
     public bool IsOffscreen
     {
         get
         {
             var cam = cameraController.Camera;
             var camTransform = cameraController.Transform;
             return transform.position.x + 1f >= camTransform.position.x + cam.orthographicSize * cam.aspect;
         }
     }
 
     #region Position and ending constants
 
     /// <summary>
     /// Scaled by the clamped squash time and JUMP_CHARGE_SCALE. A squash time of 0.5 gives
     /// 20·0.5·1.2 = 12 across and 60·0.5·1.2 = 36 up.
     /// </summary>
     public readonly Vector2 BASE_JUMP_VELOCITY = new Vector2(20, 60);
     public const float JUMP_CHARGE_SCALE = 1.2f;
     private readonly Vector3 INITIAL_POSITION;
     /// <summary>
     /// Vertical distance from a flat platform's centre to the bunny's centre, used by
     /// SnapToFlatPlatform and Revive.
     /// </summary>
     public const float Y_OFFSET_BETWEEN_BUNNY_AND_TERRAIN_CENTERS = 0.971f;
     public const float BUNNY_BOTTOM_WIDTH = 1.5f;
     /// <summary>
     /// The bunny's bottom corners in local space. Their x of ±0.75 is half of BUNNY_BOTTOM_WIDTH.
     /// </summary>
     private readonly Vector3 LOWER_RIGHT_CORNER_POSITION = new Vector3(0.75f, -0.82f, 0);
     private readonly Vector3 LOWER_LEFT_CORNER_POSITION = new Vector3(-0.75f, -0.82f, 0);
     /// <summary>
     /// Used by HandleCloseCallWithSlopedSegment. The x is mirrored by the slope's sign, so a
     /// positive slope throws the bunny back left at (-5, 15).
     /// </summary>
     private readonly Vector2 REBOUND_VELOCITY = new Vector2(-5, 15);
 
     /// <summary>
     /// Measured with stateTime, which does not advance while smacking and the camera is moving, so
     /// the 0.33 s only starts once the camera settles.
     /// </summary>
     private const float DELAY_BETWEEN_SNAPPING_AND_SLIDING_BACK = 0.33f;
     private const float SLIDE_BACK_SPEED = 30;
     private const float WATERFALL_SLIDE_BACK_SPEED = 15;
     private const float MIN_DISTANCE_FROM_LEFT_EDGE_OF_SCREEN = 1.55f;
 
     /// <summary>
     /// Length of the tip-over rotation in TipOverAndSlideCoroutine. The cosine ease runs half a
     /// period within it.
     /// </summary>
     private const float TIPPING_OVER_DURATION = 0.15f;
     private const float DELAY_BETWEEN_TIPPING_OVER_AND_SLIDING_BACK = 0.33f;
 
     #endregion
 
     #region Boost Constants
 
     /// <summary>
     /// Flight time used by DoInitialJump to solve for the velocity that lands exactly on the first
     /// platform.
     /// </summary>
     private const float INITIAL_JUMP_DURATION = 0.25f;
     /// <summary>
     /// Starting vertical speed for a head start. It rises by the increment for each peak beyond
     /// the first that was ever reached.
     /// </summary>
     private const float HEAD_START_BASE_VERTICAL_SPEED = 133f;
     private const float HEAD_START_VERTICAL_SPEED_INCREMENT = 40f;
     /// <summary>
     /// Degrees per second added to the z rotation during the head-start arc, which is 24 degrees
     /// per step at a 0.02 s fixed step.
     /// </summary>
     private const float HEAD_START_ANGULAR_VELOCITY = 1200f;
 
     #endregion
     
     #region Game Parameters
 
     /// <summary>
     /// Applied by hand in FixedUpdate while jumping and during the head start. It is also handed
     /// to the trajectory renderer so the preview follows the same arc.
     /// </summary>
     public readonly Vector2 GRAVITY = new Vector2(0, -240);
     /// <summary>
     /// The weaker pull used while tumbling or drowning, so failures fall more slowly than jumps.
     /// </summary>
     private readonly Vector2 LOW_GRAVITY = new Vector2(0, -60);
     /// <summary>
     /// Public and inspector-editable. It is the radius around a slope's near upper corner within
     /// which a hit counts as a close call and bounces back instead of smacking.
     /// </summary>
     public float SAFE_ZONE_WIDTH = 0.5f;
     /// <summary>
     /// Public and inspector-editable. At 0.5 a flat landing is poor once the bunny's centre is
     /// past a platform corner. At 1.0 it is poor only once the whole 1.5-wide bottom is past it.
     /// </summary>
     public float BUNNY_FLOAT_THRESHOLD = 0.5f;
 
     private const int SMALL_CARROT_VALUE = 1;
     private const int BIG_CARROT_VALUE = 5;
     private const float PEAK_SKIN_UNLOCK_START_DELAY = 1f;
     /// <summary>
     /// Extra hold time after maxSquashTime before a held squash gives up and returns to idle.
     /// </summary>
     private const float UNSQUASH_DELAY = 1.133f;
     private const float DELAY_TO_END_GAME = 1f;
 
     #endregion
 
     #region References
 
     /// <summary>
     /// When false, Update ignores input entirely. FixedUpdate and collisions keep running.
     /// </summary>
     public bool isControllable;
     [Header("References")] 
     public CameraController cameraController;
     public LayerMask ground;
     public SpriteRenderer spriteRenderer;
     public GameObject splashPrefab;
 
     #endregion
 
     #region Environment
 
     [Header("Parameters")]
     public float minimumVelocity;
     public float minimumAngularVelocity;
     public float minSquashTime;
     public float maxSquashTime;
     public float maxStandingTime;
     public float maxTumblingTime;
     /// <summary>
     /// Overwritten with the impact speed on every flat-segment hit while jumping, and passed on to
     /// the bunny.
     /// </summary>
     public float landingSpeed;
     private bool headStarted;
 
     #endregion
 
     #region Particles
 
     public ParticleSystem leftParticleSystem;
     public ParticleSystem rightParticleSystem;
 
     #endregion
 
     #region Collider
 
     private BoxCollider2D boxCollider;
     private CircleCollider2D circleCollider;
 
     #endregion
 
     #region Renderers
 
     private TrailRenderer trailRenderer;
     private SpriteRenderer[] spriteRenderersOfOutlinedParts;
 
     #endregion
 
     /// <summary>
     /// Set to a short tag by each failure state and cleared on entering IDLE.
     /// </summary>
     [HideInInspector] public string causeOfDeath;
     
     private int _score;
     private int _numCarrots;
     private Rigidbody2D rigidBody;
     /// <summary>
     /// Public, but writing it directly bypasses the State setter's side effects.
     /// </summary>
     public BunnyState _state;
     private IdleTransition idleTransition;
 
     /// <summary>
     /// Latches a press so that holding Fire1 starts only one squash. After an automatic unsquash
     /// the button must be released before a new squash can begin.
     /// </summary>
     private bool gotButtonDown;
     private bool didUnsquash;
     private bool playedWiggle;
 
     /// <summary>
     /// Time spent in the current state. The State setter resets it and Update advances it.
     /// </summary>
     private float stateTime;
     private float squashLevel;
     private float jumpSpeed;
     private float fallSpeed;
     private float tumbleSpeed;
     /// <summary>
     /// -1 means no squash is in progress. Squash and Jump both check it before using Time.time.
     /// </summary>
     private float squashStartTime;
     private float standingStartTime;
     private float tumblingStartTime;
 
     /// <summary>
     /// These four fields are shared by landing, snapping, scoring, tipping and reviving.
     /// ResetPlayer clears the first three, and numCreditedSegments is reset to 0 there as well.
     /// </summary>
     private GameObject lastFlatSegmentLandedOn;
     private GameObject lastSlopedSegmentLandedOn;
     private GameObject lastCreditedSegment;
     private int numCreditedSegments;
     
     #region Trajectory
 
     public Sprite pelletSprite;
     public TrajectoryRenderer trajectoryRenderer;
     public bool IsTrajectoryActivated = false;
 
     #endregion
 
     #region Head Start
 
     /// <summary>
     /// Stays set across landings until DeactivateHeadStartCoroutine sees a loss. headStarted
     /// limits it to one launch per run.
     /// </summary>
     private bool IsHeadStartActivated = false;
     private Vector2 headStartVelocity;
     private float totalHeadStartTime;
     private float elapsedHeadStartTime;
 
     #endregion
 
     /// <summary>
     /// Recorded on each landing. Revive puts the bunny back here.
     /// </summary>
     private Vector3 furthestPositionReached;
 
     #region State monitors >
 
     public bool Lost
     {
         get { return State == BunnyState.SMACKING || State == BunnyState.TUMBLING || State == BunnyState.TIPPINGOVER || State == BunnyState.DROWNING; }
     }
 
     #endregion
 
     #region Shortcuts to Game Manager Singleton accessors
 
     private GameManager GameManager => GameManager.Instance;
     private MusicManager MusicManager => GameManager.MusicManager;
     private SfxManager SfxManager => GameManager.SfxManager;
 
     #endregion
 
     #region Main routines >
 
     /// <summary>
     /// Caches components before any Start runs, so other objects can use instance and its
     /// references from their own Start.
     /// </summary>
     private void Awake()
     {
         instance = this;
         CacheComponents();
     }
 
     private void CacheComponents()
     {
         boxCollider = GetComponent<BoxCollider2D>();
         circleCollider = GetComponent<CircleCollider2D>();
         trailRenderer = GetComponent<TrailRenderer>();
         rigidBody = GetComponent<Rigidbody2D>();
     }
 
 	/// <summary>
 	/// Entering IDLE from the default enum value runs the IDLE reset. The trajectory renderer is
 	/// then created and configured with the same GRAVITY that jumps use, so the preview matches
 	/// real flight.
 	/// </summary>
 	private void Start () 
     {
         State = BunnyState.IDLE;
 
         trajectoryRenderer = LibraMageUtils.CreateTrajectoryRenderer(this.gameObject).GetComponent<TrajectoryRenderer>();
         trajectoryRenderer.TimeStep = 0.03f;
         trajectoryRenderer.LineOfSight = 2.75f;
         trajectoryRenderer.LineOfSightConstraint = TrajectoryRenderer.DistanceMeasure.Local;
         trajectoryRenderer.LineOfSightFadeType = TrajectoryRenderer.FadeType.Frontal;
         trajectoryRenderer.Gravity = GRAVITY;
         trajectoryRenderer.Sprite = pelletSprite;
         trajectoryRenderer.Opacity = 1.0f;
     }
     
     /// <summary>
     /// Prepares a new run: bunny visuals, IDLE state, start position, zero score and count,
     /// cleared segment history and head-start flag, the box collider active and the trail
     /// restarted. lastFlatSegmentLandedOn is null afterwards, so a landing must happen before any
     /// code that snaps to it.
     /// </summary>
     public void ResetPlayer()
     {
         SelectedBunny.ResetBunny();
         State = BunnyState.IDLE;
         transform.position = GameManager.Instance.playerStartPosition;
 
         Score = 0;
         numCreditedSegments = 0;
 
         trajectoryRenderer.Opacity = 1;
         headStarted = false;
         
         lastFlatSegmentLandedOn = null;
         lastSlopedSegmentLandedOn = null;
         lastCreditedSegment = null;
 
         boxCollider.enabled = true;
         circleCollider.enabled = false;
         spriteRenderer.enabled = true;
         SelectedBunny.gameObject.SetActive(true);
         trailRenderer.Clear();
         trailRenderer.enabled = true;
     }
 
     private void Update()
     {
         if (!isControllable)
         {
             return;
         }
 
         // Freezing stateTime while smacking and the camera is moving delays the slide-back until
         // the camera has stopped panning or shaking.
         if (State != BunnyState.SMACKING || !cameraController.IsInMotion)
         {
             stateTime += Time.deltaTime;
         }
         
         switch (State)
         {
             case BunnyState.IDLE:
                 // Fire1 is held, not just pressed, so a button already down when the bunny lands
                 // starts a squash on the next frame, unless the latch is still set from an
                 // earlier squash.
                 if (Input.GetButton("Fire1") && !gotButtonDown)
                 {
                     gotButtonDown = true;
                     PrepareJump();
                 }
                 else if (Input.GetButtonUp("Fire1"))
                 {
                     gotButtonDown = false;
                 }
                 break;
 
             case BunnyState.SQUASHING:
                 // Holding keeps the charge going. Releasing launches the jump and clears the
                 // latch, so the next press can squash again.
                 if (Input.GetButton("Fire1"))
                 {
                     Squash();
                 }
                 else if (Input.GetButtonUp("Fire1"))
                 {
                     Jump();
                     gotButtonDown = false;
                 }
                 break;
         }
     }
 
     /// <summary>
     /// Runs even when control is off, so flights and slides in progress finish regardless of
     /// input.
     /// </summary>
     public void FixedUpdate()
     {
         switch (State)
         {
             case BunnyState.IDLE:
                 // Any leftover tilt while idle, for example after a slope hit before squashing,
                 // snaps the bunny back level onto the last flat segment.
                 if (transform.rotation.eulerAngles.z != 0) // Snap back to a level platform upon landing on a slant
                 { 
                     SnapToFlatPlatform(lastFlatSegmentLandedOn);
                     ResetVelocity();
                     ResetRotation();
                     ResetAngularVelocity();
                 }
                 break;
             
             case BunnyState.SQUASHING:
                 break;
 
             case BunnyState.JUMPING:
                 // Jumps use full GRAVITY each step. Tumbling and drowning use LOW_GRAVITY.
                 ApplyCustomGravity(false);
 
                 // Once the body has fallen below y -1000, its velocity and spin are set to zero.
                 if (transform.position.y < -1000)
                 {
                     ApplyCustomGravity(false);
                     rigidBody.velocity = Vector2.zero;
                     rigidBody.angularVelocity = 0;
                 }
                 break;
 
             case BunnyState.DROWNING:
                 ApplyCustomGravity(true);
                 if (transform.position.y < -1000)
                 {
                     ApplyCustomGravity(false);
                     rigidBody.velocity = Vector2.zero;
                     rigidBody.angularVelocity = 0;
                 }
                 break;
             
             case BunnyState.TUMBLING:
                 ApplyCustomGravity(true);
 
                 if (transform.position.y < -1000)
                 {
                     ApplyCustomGravity(false);
                     rigidBody.velocity = Vector2.zero;
                     rigidBody.angularVelocity = 0;
                 }
                 break;
 
             case BunnyState.SMACKING:                
                 // Starts the slide only after the frozen-then-resumed stateTime passes the delay.
                 // SlideDownSlope then switches to TUMBLING, so this runs once.
                 if (stateTime >= DELAY_BETWEEN_SNAPPING_AND_SLIDING_BACK)
                 {
                     SlideDownSlope(lastSlopedSegmentLandedOn); 
                 }
                 break;
                 
             case BunnyState.HEADSTARTING:
                 // The head start moves the transform directly with its own integrated velocity
                 // rather than the rigidbody, and spins it each step.
                 elapsedHeadStartTime += Time.fixedDeltaTime;
 
                 if (elapsedHeadStartTime >= totalHeadStartTime)
                 {
                     // When the precomputed flight time is used up, the bunny is placed on the
                     // peak platform of mountain 1, centred on it, and landed. That platform also
                     // becomes the last flat and last credited segment, so the head start earns no
                     // score.
                     GameObject platform = MountainGenerator.Instance.GetPeakPlatformOfMountain(1);
                     SnapToFlatPlatform(platform);
                     Vector3 pos = transform.position;
                     pos.x = platform.transform.position.x;
                     transform.position = pos;
                     Land();
                     cameraController.EndHeadStartMode();
                     cameraController.PanToPlatform(platform, true);
                     lastFlatSegmentLandedOn = platform;
                     lastCreditedSegment = platform;
                 }
                 else
                 {
                     headStartVelocity += GRAVITY * Time.fixedDeltaTime;
                     transform.Translate(headStartVelocity * Time.fixedDeltaTime, Space.World);   
                     float currentAngle = transform.rotation.eulerAngles.z;
                     transform.rotation = Quaternion.Euler(new Vector3(0, 0, currentAngle + HEAD_START_ANGULAR_VELOCITY * Time.fixedDeltaTime));
                 }
                 break;
         }
     }
 
     /// <summary>
     /// Runs after the state changes of the frame, so the colliders always match the final state.
     /// In IDLE and TIPPINGOVER both colliders are off. TUMBLING uses the circle so the body can
     /// roll. DROWNING is not listed, so it keeps whatever colliders were last enabled.
     /// </summary>
     private void LateUpdate()
     {
         switch (_state)
         {
             case BunnyState.IDLE:
                 boxCollider.enabled = false;
                 circleCollider.enabled = false;
                 break;
 
             case BunnyState.TIPPINGOVER:
                 boxCollider.enabled = false;
                 circleCollider.enabled = false;
                 break;
                 
             case BunnyState.TUMBLING:
                 boxCollider.enabled = false;
                 circleCollider.enabled = true;
                 break;
 
             case BunnyState.SQUASHING:
                 boxCollider.enabled = true;
                 circleCollider.enabled = false;
                 break;
 
             case BunnyState.HEADSTARTING:
                 boxCollider.enabled = true;
                 circleCollider.enabled = false;
                 break;
 
             case BunnyState.SMACKING:
                 boxCollider.enabled = true;
                 circleCollider.enabled = false;
                 break;
 
             case BunnyState.JUMPING:
                 boxCollider.enabled = true;
                 circleCollider.enabled = false;
                 break;
         }
     }
 
     #endregion
 
     #region Physics / Movement >
     
     private void ResetVelocity()
     {
         rigidBody.velocity = Vector2.zero;
     }
 
     private void ResetAngularVelocity()
     {
         rigidBody.angularVelocity = 0;
     }
 
     private void ResetRotation()
     {
         transform.rotation = Quaternion.Euler(Vector3.zero);
     }
     
     /// <summary>
     /// Adds one fixed step of the chosen gravity to the rigidbody velocity. It is only called from
     /// FixedUpdate, where Time.fixedDeltaTime is the step.
     /// </summary>
     private void ApplyCustomGravity(bool low)
     {
         rigidBody.velocity += (low ? LOW_GRAVITY : GRAVITY) * Time.fixedDeltaTime;
     }
 
     #endregion
 
     #region Mechanics / Collision Management >
 
     /// <summary>
     /// Terrain hits are ignored once lost, so a smacking, tipping, tumbling or drowning bunny does
     /// not re-enter the landing logic.
     /// </summary>
     private void OnCollisionEnter2D(Collision2D collision)
     {
         if (collision.gameObject.CompareTag("SlopedTerrain") && !Lost)
         {
             HandleCollisionWithSlopedSegment(collision);
         }
         else if (collision.gameObject.CompareTag("FlatTerrain") && !Lost)
         {
             HandleCollisionWithFlatSegment(collision);
         }
     }
     
      private void OnTriggerEnter2D(Collider2D collider)
      {
          if (collider.gameObject.CompareTag("Carrot") && !Lost)
          {
              CollectCarrot(collider.gameObject);
          }
          
          // Unlike carrots, a waterfall is not gated on Lost, so a bunny already smacked or
          // tumbling can still drown. The DROWNING check stops repeats.
          if (collider.gameObject.CompareTag("Waterfall") && State != BunnyState.DROWNING) 
          {
              Drowned();
          }
      }
 
      /// <summary>
      /// The camera pans to the bunny only when the waterfall caused the loss. The trajectory and
      /// trail are hidden either way.
      /// </summary>
      private void Drowned()
      {
          if (!Lost)
          {
              CameraController.Instance.PanToBunny(CameraBunnyOffset.None, false);
          }
          State = BunnyState.DROWNING;
          trajectoryRenderer.Hide();
          trailRenderer.Clear();
          trailRenderer.enabled = false;
      }
      
      /// <summary>
      /// The carrot's own Value is added, and it goes to persistent storage through Carrots.
      /// </summary>
      private void CollectCarrot(GameObject carrot)
      {
         var carrotController = carrot.GetComponent<Carrot>();
         carrotController.OnCollected();
         
          Carrots += carrotController.Value;
 
          GameManager.SfxManager.PlaySfx(SfxManager.SfxAudioId.CARROT, 0f);
      }
 
      private void HandleCollisionWithSlopedSegment(Collision2D collision)
      {
         UpdateLastSlopedSegmentLandedOn(collision.gameObject);
 
         float angleOfTerrain = Mountain.GetCorrectedAngleOfSegment(lastSlopedSegmentLandedOn);
         // The corner checked is the upper right for a positive angle and the upper left
         // otherwise. A contact almost exactly there means the side of a segment was hit, so the
         // hit is ignored.
         Vector3 collisionCorner = Mountain.GetCornerOfPlatform(lastSlopedSegmentLandedOn, angleOfTerrain > 0 ? PlatformCorner.UpperRight : PlatformCorner.UpperLeft);
 
         // Workaround when colliding with the sides of a sloped or flat platform
         if (MathUtils.ArePointsAlmostEqual(collisionCorner, collision.contacts[0].point))
         {
             return;
         }
         
         // Only an airborne bunny can smack or bounce. An idle one is just put back on its flat
         // segment.
         if (State == BunnyState.JUMPING)
         {
             // A hit near the slope's near upper corner bounces the bunny back. Any other hit
             // snaps it onto the slope and starts the smack.
             if (IsCloseCallWithSlopedSegment(collision.contacts[0].point))
             {
                 HandleCloseCallWithSlopedSegment();
             }
             else
             {
                 SnapToSlope(collision.contacts[0].point);
                 
                 // An offscreen impact pans the camera to the bunny. A visible one shakes the
                 // camera instead.
                 if (IsOffscreen)
                 {
                     cameraController.PanToBunny(CameraBunnyOffset.None, true);
                 }
                 else
                 {
                     cameraController.Shake();
                 }
             }
 
             trajectoryRenderer.Hide();
         }
         else if (State == BunnyState.IDLE) // Snap back to the last known flat platform if colliding with a sloped platform prior to squashing
         {
             SnapToFlatPlatform(lastFlatSegmentLandedOn);
         }
      }
 
      /// <summary>
      /// The corner chosen is the opposite one from the side-hit check: the upper left for a
      /// positive angle. The result is true within SAFE_ZONE_WIDTH of it, so with 0.5 a contact 0.4
      /// away is a close call and 0.6 away is a smack.
      /// </summary>
      private bool IsCloseCallWithSlopedSegment(Vector3 collisionPoint)
      {
         float angleOfTerrain = Mountain.GetCorrectedAngleOfSegment(lastSlopedSegmentLandedOn);
         Vector3 leftCornerOfSlope = Mountain.GetCornerOfPlatform(lastSlopedSegmentLandedOn, angleOfTerrain > 0 ? PlatformCorner.UpperLeft : PlatformCorner.UpperRight);
         return Vector3.Distance(leftCornerOfSlope, collisionPoint) <= SAFE_ZONE_WIDTH;
      }
      
      private bool LandedPoorlyOnFlatSegment()
      {
         Vector3 upperLeftCorner = Mountain.GetCornerOfPlatform(
             lastFlatSegmentLandedOn, PlatformCorner.UpperLeft);
         Vector3 upperRightCorner = Mountain.GetCornerOfPlatform(
             lastFlatSegmentLandedOn, PlatformCorner.UpperRight);
         // The platform corners are widened or narrowed by (threshold − 0.5) × 1.5. With threshold
         // 1.0 and an upper-left corner at x 4, the landing is poor only when the centre is below
         // 3.25, meaning the whole bottom misses.
         return transform.position.x + (BUNNY_FLOAT_THRESHOLD - 0.5f) * BUNNY_BOTTOM_WIDTH < upperLeftCorner.x ||
                transform.position.x - (BUNNY_FLOAT_THRESHOLD - 0.5f) * BUNNY_BOTTOM_WIDTH > upperRightCorner.x;
      }
      
      /// <summary>
      /// Stops the body and starts the tip-over coroutine, which sets TIPPINGOVER itself. The
      /// camera either follows an offscreen bunny or stops and shakes.
      /// </summary>
      private void HandlePoorLandingOnFlatSegment()
      {
         ResetVelocity();
         ResetAngularVelocity();
         ResetRotation();
         StartCoroutine(TipOverAndSlideCoroutine());
 
         if (IsOffscreen)
         {
             cameraController.PanToBunny(CameraBunnyOffset.None, true);
         }
         else
         {
             cameraController.MakeIdle();
             cameraController.Shake();
         }
      }
      
      /// <summary>
      /// Picks the sloped segment on the side the bunny fell off, places the bunny against it,
      /// eases its rotation to the slope angle over TIPPING_OVER_DURATION, waits for the camera and
      /// a short delay, and then slides it down.
      /// </summary>
      private IEnumerator TipOverAndSlideCoroutine()
      {
          State = BunnyState.TIPPINGOVER;
          ResetAngularVelocity();
          ResetRotation();
          ResetVelocity();
          
          // Left of the platform centre tips backwards onto the previous segment (-1). Otherwise
          // it tips onto the next one (+1).
          bool isTippingBackwards = transform.position.x < lastFlatSegmentLandedOn.transform.position.x;
          GameObject adjacentSlopedSegment =
              MountainGenerator.Instance.GetPlatformRelativeToThisPlatform(
                  lastFlatSegmentLandedOn, isTippingBackwards ? -1 : 1);
          
          int startRotation = 0;
          float trueEndRotation = Mountain.GetCorrectedAngleOfSegment(adjacentSlopedSegment);
          // The visible tilt is limited to ±62.5 degrees. The unclamped angle is still used for
          // the placement maths.
          float clampedEndRotation = Mathf.Clamp(Mountain.GetCorrectedAngleOfSegment(adjacentSlopedSegment), -62.5f, 62.5f);
          
         // range is the start angle 0 minus the end angle, so with an end of 40 degrees the range
         // is -40.
         var range = startRotation - clampedEndRotation;
         // This equals π / 0.15, so the sine argument moves by π across the tip-over duration.
         var sinusoidFactor = Mathf.PI * 2 / (TIPPING_OVER_DURATION * 2);
         
         var timeElapsed = 0.0f;
 
         Vector3 upperLeftCorner = Mountain.GetCornerOfPlatform(adjacentSlopedSegment, PlatformCorner.UpperLeft);
         Vector3 upperRightCorner = Mountain.GetCornerOfPlatform(adjacentSlopedSegment, PlatformCorner.UpperRight);
         // Rise over run from the two upper corners. Its sign is flipped when needed to agree with
         // the segment's corrected angle.
         float slope = (upperLeftCorner.y - upperRightCorner.y) / (upperLeftCorner.x - upperRightCorner.x);
         if (slope * Mountain.GetCorrectedAngleOfSegment(adjacentSlopedSegment) < 0)
         {
             slope *= -1;
         }
         // Solves the line through the upper-right corner for the x at the bunny's current height.
         float abscissaOfParallelProjection = (transform.position.y - upperRightCorner.y) / slope +
                                              upperRightCorner.x;
         // The bunny is moved back from that point by this distance along x, derived from its
         // centre offset, half the platform width and the true slope angle.
         float parallelDistanceFromProjection =
             (Y_OFFSET_BETWEEN_BUNNY_AND_TERRAIN_CENTERS - Mountain.DEFAULT_PLATFORM_WIDTH / 2) / 
             Mathf.Sin(trueEndRotation * Mathf.Deg2Rad);
 
         Vector3 position = transform.position;
         position.x = abscissaOfParallelProjection - parallelDistanceFromProjection;
         
         // Waterfall edge case
         bool isSlidingDownWaterfall = false;
         // For a slope steeper than a rise of 63.5 per unit run, the bunny is placed at a fixed
         // offset from the matching upper corner, and the slide later uses the slower waterfall
         // speed.
         if (Mathf.Abs(slope) > 63.5f)
         {
             position = slope < 0 ? upperLeftCorner : upperRightCorner;
             position.x += slope < 0 ? 0.41217f : -0.41217f;
             position.y += 0.5733269f;
 
             isSlidingDownWaterfall = true;
         }
 
         transform.position = position;
         
         while (timeElapsed <= TIPPING_OVER_DURATION)
         {
             // sin(ωt + π/2) is cos(ωt), so the angle is cos(ωt)·range/2 + end + range/2. This
             // gives 0 at t = 0 and the end angle at t = 0.15. With an end of 40 it is 20 at t =
             // 0.075.
             var currentRotation = Mathf.Sin(sinusoidFactor * timeElapsed + Mathf.PI / 2) * (range / 2) + (clampedEndRotation + range / 2) ;
             transform.rotation = Quaternion.Euler(new Vector3(0, 0, currentRotation));
             timeElapsed += Time.fixedDeltaTime;
             yield return new WaitForFixedUpdate();
         }
         // Holds the bunny in place until the camera stops, then waits
         // DELAY_BETWEEN_TIPPING_OVER_AND_SLIDING_BACK in scaled time.
         while (cameraController.IsInMotion)
         {
             yield return new WaitForFixedUpdate();
         }        
         yield return new WaitForSeconds(DELAY_BETWEEN_TIPPING_OVER_AND_SLIDING_BACK);
         
         SlideDownSlope(adjacentSlopedSegment, isSlidingDownWaterfall);
      }
      
      private void HandleCloseCallWithSlopedSegment()
      {
         ResetVelocity();
         ResetAngularVelocity();
         ResetRotation();
         
         float angleOfTerrain = Mountain.GetCorrectedAngleOfSegment(lastSlopedSegmentLandedOn);
         // Replaces the zeroed velocity with the rebound. The state stays JUMPING, so the bunny
         // keeps flying and can still land or hit again.
         rigidBody.velocity = new Vector2(Mathf.Sign(angleOfTerrain) * REBOUND_VELOCITY.x, REBOUND_VELOCITY.y);
         GameManager.SfxManager.PlaySfx(SfxManager.SfxAudioId.BOUNCEBACK, 0f);
      }
      
      private void HandleCollisionWithFlatSegment(Collision2D collision)
      {
         UpdateLastFlatSegmentLandedOn(collision.gameObject);
 
         if (State == BunnyState.JUMPING)
         {
             // The impact speed is read before SnapToFlatPlatform and Land reset the body.
             landingSpeed = rigidBody.velocity.magnitude;
             SelectedBunny.SetLandingSpeed(landingSpeed);
             
             // A poor landing starts tipping over. Only a good landing snaps, lands, can trigger
             // the head start, earns score and can unlock a peak reward.
             if (LandedPoorlyOnFlatSegment())
             {
                 HandlePoorLandingOnFlatSegment();
             }
             else
             {
                 SnapToFlatPlatform(lastFlatSegmentLandedOn);
                 Land();
                 
                 // Head Start
                 if (IsHeadStartActivated && !headStarted)
                 {
                     // headStarted makes the launch happen at most once per run. It is reset in
                     // ResetPlayer.
                     headStarted = true;
                     DoHeadStartJump();
                     cameraController.BeginHeadStartMode(totalHeadStartTime);
                     MountainGenerator.Instance.LowerSpring();
                 }
 
                 // Credit if landed on a new segment
                 if (lastFlatSegmentLandedOn != lastCreditedSegment)
                 {
                     // Landing again on the same segment earns nothing. Only a move to a new flat
                     // segment is scored.
                     CreditSegment();
                 }
 
                 // Unlock skins at highest platform of every mountain     
                 var mountainLanded = MountainGenerator.Instance.CurrentMountainInPlay;
                 // Landing on the current mountain's peak stores its index as the highest peak if
                 // it is higher, and starts the skin unlock when that mountain has one.
                 if (mountainLanded.PeakPlatform == lastFlatSegmentLandedOn)
                 {
                     // Record the highest peak reached
                     var index = mountainLanded.MountainIndex;
                     if (index > PlayerDataManager.Instance.HighestPeakReached)
                     {
                         PlayerDataManager.Instance.HighestPeakReached = index;
                     }
 
                     if (mountainLanded.SkinReward != null)
                     {
                         StartCoroutine(OnPeakSkinUnlockedCoroutine(mountainLanded.SkinReward));                        
                     }
                 }
             }
             
             trajectoryRenderer.Hide();
         }
      }
 
      /// <summary>
      /// The first credited segment only becomes the reference and earns nothing. After that, each
      /// new segment adds CalculateScore from the previous credited segment to this one and counts
      /// one more.
      /// </summary>
      private void CreditSegment()
      {
         if (lastCreditedSegment != null)
         {
             Score += MountainGenerator.Instance.CalculateScore(lastCreditedSegment, lastFlatSegmentLandedOn);
             
             numCreditedSegments += 1;
         }
         lastCreditedSegment = lastFlatSegmentLandedOn;
      }
 
      /// <summary>
      /// Clears all motion, computes where on the slope to rest, and tilts the bunny to the slope.
      /// It then offsets the position by the rotated lower corner, the right one for a positive
      /// incline, so that corner sits on the snap point.
      /// </summary>
      private void SnapToSlope(Vector3 collisionPoint)
      {
          ResetAngularVelocity();
          ResetRotation();
          ResetVelocity();
 
          var correctedPosition = CalculateSnapPointToSlope(lastSlopedSegmentLandedOn, collisionPoint);
          
          var angleOfIncline = Mountain.GetCorrectedAngleOfSegment(lastSlopedSegmentLandedOn);
 
          transform.rotation = Quaternion.Euler(0, 0, angleOfIncline);
          transform.position = correctedPosition - MathUtils.RotateVectorIn2D(
              (angleOfIncline > 0 ? LOWER_RIGHT_CORNER_POSITION : LOWER_LEFT_CORNER_POSITION),
              angleOfIncline * Mathf.Deg2Rad);
          
          State = BunnyState.SMACKING;
      }
 
      // Avoid having the bunny stick out from the slope when snapping at a convex corner
      private Vector3 CalculateSnapPointToSlope(GameObject slope, Vector3 collisionPoint)
      {
         Vector3 snapPoint;
 
         float slantAngle = Mountain.GetCorrectedAngleOfSegment(slope);
         Vector3 platformCorner = Mountain.GetCornerOfPlatform(slope, slantAngle > 0 ? PlatformCorner.UpperLeft : PlatformCorner.UpperRight);
         float distanceBetweenPoints = Vector2.Distance(platformCorner, collisionPoint);
         // Within one bottom width (1.5) of the near upper corner, the snap point is moved to 1.5
         // along the slope from that corner, so the bunny rests fully on the slope and does not
         // overhang the corner.
         if (distanceBetweenPoints < BUNNY_BOTTOM_WIDTH)
         {
             Vector3 expectedSnapPointToPlatformCorner = new Vector3(BUNNY_BOTTOM_WIDTH, 0, 0);
             // Adding 180 degrees for a negative slant makes the 1.5 offset point leftwards along
             // the segment.
             float offsetAngle = slantAngle > 0 ? slantAngle : slantAngle + 180;
             expectedSnapPointToPlatformCorner = MathUtils.RotateVectorIn2D(expectedSnapPointToPlatformCorner, offsetAngle * Mathf.Deg2Rad);
             snapPoint = platformCorner + expectedSnapPointToPlatformCorner;
         }
         else
         {
             snapPoint = collisionPoint;
         }
 
         return snapPoint;
      }
 
      private void UpdateLastFlatSegmentLandedOn(GameObject flatSegment)
      {
          // The camera pans only when an airborne bunny reaches a different flat segment, not on
          // repeat contacts with the current one.
          if (lastFlatSegmentLandedOn != flatSegment && State == BunnyState.JUMPING)
          {
              cameraController.PanToPlatform(flatSegment, false);
          }
          
          lastFlatSegmentLandedOn = flatSegment;
      }
 
      private void UpdateLastSlopedSegmentLandedOn(GameObject slopedSegment)
      {
          lastSlopedSegmentLandedOn = slopedSegment;
      }
      
      /// <summary>
      /// Sets y to the platform height plus the centre offset and keeps x, unless that leaves the
      /// bunny off the right end.
      /// </summary>
      private void SnapToFlatPlatform(GameObject flatPlatform)
      {
          Vector3 snappedPosition = transform.position;
 
          snappedPosition.y = flatPlatform.gameObject.transform.position.y + Y_OFFSET_BETWEEN_BUNNY_AND_TERRAIN_CENTERS;
 
          Vector3 furthestCornerToTravel = Mountain.GetCornerOfPlatform(
              flatPlatform,
              PlatformCorner.UpperRight);
          // When the bunny's left bottom edge is at or past the platform's upper-right corner, it
          // is pulled back so its right bottom edge meets that corner. With a corner at x 10 and
          // the bunny at x 11, x becomes 9.25.
          if (snappedPosition.x + LOWER_LEFT_CORNER_POSITION.x >= furthestCornerToTravel.x)
          {
              snappedPosition.x = furthestCornerToTravel.x - LOWER_RIGHT_CORNER_POSITION.x;
          }
          transform.position = snappedPosition;
      }
 
      #endregion
 
      #region Basic Jumping (Squash & Jump) >
 
      /// <summary>
      /// Records the squash start before switching state, because Squash and Jump read
      /// squashStartTime. It also squashes the decorations of the platform being stood on.
      /// </summary>
      private void PrepareJump()
      {
          squashStartTime = Time.time;
          State = BunnyState.SQUASHING;
 
          if (IsTrajectoryActivated)
          {
              // The preview is attached to the bunny while charging. Jump detaches it so the drawn
              // arc stays in the world during flight.
              trajectoryRenderer.transform.parent = transform;
              trajectoryRenderer.transform.position = transform.position;
              trajectoryRenderer.Hide();
              trajectoryRenderer.Show();
          }
          
          MountainGenerator.Instance.CurrentMountainInPlay.SquashDecorationsOfPlatform(lastFlatSegmentLandedOn);
      }
 
      private void Squash()
      {
          if (State != BunnyState.SQUASHING)
          {
              return;
          }
          
          // squashStartTime is -1 whenever no squash has been started through PrepareJump.
          if (squashStartTime < 0)
          {
              return;
          }
 
          // The 0.1 s added means a 0.4 s hold counts as 0.5. This matches CalculateSquashTime, so
          // the preview and the real jump agree.
          var squashTime = Time.time - squashStartTime + 0.1f;
          var clampedSquashTime = Mathf.Clamp(squashTime, minSquashTime, maxSquashTime);
          // The hold mapped to 0..1 of maxSquashTime is converted to the squash sound's pitch,
          // between 0.85 and 1.15.
          var normalizedSquashTime = Mathf.Clamp(squashTime, 0, maxSquashTime) / maxSquashTime;
          var clampedPitch = VelveZo.Range.Convert(normalizedSquashTime, 0, 1, 0.85f, 1.15f);
          GameManager.SfxManager.SetSfxPitch(SfxManager.SfxAudioId.SQUASH, clampedPitch);
 
          // Past full charge the wiggle animation plays, once per squash because playedWiggle only
          // resets on entering IDLE.
          if (squashTime > maxSquashTime)
          {
              Wiggle();
          }
          
          // Holding longer than full charge plus UNSQUASH_DELAY cancels the squash back to idle.
          // Until then the preview is refreshed with the same velocity formula as Jump.
          if (squashTime > maxSquashTime + UNSQUASH_DELAY)
          {
              Unsquash();
          }
          else if (IsTrajectoryActivated)
          {
              trajectoryRenderer.OnForceUpdate(BASE_JUMP_VELOCITY * clampedSquashTime * JUMP_CHARGE_SCALE);
          }
      }
      
      private void Wiggle()
      {
          if (!playedWiggle)
          {
              playedWiggle = true;
              SelectedBunny.Animate("Wiggle");
          }
      }
      
      /// <summary>
      /// Sets the idle transition before the state so the IDLE branch plays the unsquash animation.
      /// </summary>
      private void Unsquash()
      {
          idleTransition = IdleTransition.UNSQUASH;
          State = BunnyState.IDLE;
 
          trajectoryRenderer.Hide();
 
          MountainGenerator.Instance.CurrentMountainInPlay.StopDecorationSquashes();
      }
      
      /// <summary>
      /// Returns the hold plus 0.1 s, clamped to the min and max squash times. Once the hold
      /// reaches maxSquashTime plus UNSQUASH_DELAY, it returns -1 instead.
      /// </summary>
      private float CalculateSquashTime()
      {
          var squashTimeCorrection = 0.1f;

          var squashTime = Time.time - squashStartTime + squashTimeCorrection;
          
          if (squashTime < maxSquashTime + UNSQUASH_DELAY)
          {
              return Mathf.Clamp(squashTime, minSquashTime, maxSquashTime);
          }
          else
          {
              return -1f;
          }
      }
      
      /// <summary>
      /// The slide runs against the incline's sign, at 30 or at the waterfall speed of 15. It is
      /// turned through the incline angle before becoming the rigidbody velocity, and the bunny
      /// then enters TUMBLING.
      /// </summary>
      private void SlideDownSlope(GameObject slope, bool isSlidingDownWaterfall = false)
      {
          float incline = Mountain.GetCorrectedAngleOfSegment(slope);
 
          Vector3 slideVelocity = new Vector3(-1 * Mathf.Sign(incline), 0, 0);
          slideVelocity *= isSlidingDownWaterfall ? WATERFALL_SLIDE_BACK_SPEED : SLIDE_BACK_SPEED;
          slideVelocity = MathUtils.RotateVectorIn2D(slideVelocity, incline * Mathf.Deg2Rad);
          rigidBody.velocity = slideVelocity;
 
          State = BunnyState.TUMBLING;
 
          GameManager.SfxManager.PlaySfx(SfxManager.SfxAudioId.GAMEOVER, 0f);
      }
 
 #endregion
 
 #region Jump Stage Helpers >
      
      /// <summary>
      /// Enters JUMPING and clears motion first. With no squash recorded it stays there with zero
      /// velocity.
      /// </summary>
      private void Jump()
      {
         State = BunnyState.JUMPING;
         ResetVelocity();
         ResetAngularVelocity();
         ResetRotation();
 
         if (squashStartTime < 0)
         {
             return;
         }
         
         var squash = CalculateSquashTime();
         // Same formula as the preview in Squash. With a squash of 0.5 the bunny leaves at (12,
         // 36).
         rigidBody.velocity = BASE_JUMP_VELOCITY * squash * JUMP_CHARGE_SCALE;
         squashStartTime = -1f;
         trajectoryRenderer.transform.parent = null;
         
         MountainGenerator.Instance.CurrentMountainInPlay.StopDecorationSquashes();
      }
      
      /// <summary>
      /// Records the landing spot for Revive and restarts both dust particle systems by stopping
      /// and playing them.
      /// </summary>
      private void Land()
      {
          idleTransition = IdleTransition.LAND;
          State = BunnyState.IDLE;
          furthestPositionReached = transform.position;
 
          rightParticleSystem.Stop();
          leftParticleSystem.Stop();
 
          rightParticleSystem.Play();
          leftParticleSystem.Play();
      }
 
      /// <summary>
      /// Launches from the current position onto the starting platform of mountain 0 in exactly
      /// INITIAL_JUMP_DURATION, solving y = vy·t + g·t²/2 with GRAVITY as the only pull.
      /// </summary>
      public void DoInitialJump()
      {         
         // Physics
         var initialPlatform = MountainGenerator.Instance.GetStartingPlatformOfMountain(0);
         var bunnyPosition = transform.position;
         var initialPlatformPosition = initialPlatform.transform.position;
          initialPlatformPosition.y += 0.961f;
         var initialVelocity = new Vector2();
         initialVelocity.x = (initialPlatformPosition.x - bunnyPosition.x) / INITIAL_JUMP_DURATION;
         // With T = 0.25 and g = -240, g·T²/2 is -7.5, so vy = 4·dy + 30. A target at the same
         // height needs vy = 30, and vx = 4·dx.
         initialVelocity.y = ((initialPlatformPosition.y - bunnyPosition.y) - GRAVITY.y * INITIAL_JUMP_DURATION * INITIAL_JUMP_DURATION / 2) / INITIAL_JUMP_DURATION;
         
         rigidBody.velocity = initialVelocity;
         State = BunnyState.JUMPING;
      }
 
      #endregion
      
      #region Head Start >
      
      /// <summary>
      /// Plans a ballistic flight to the peak platform of mountain 1 and stores the velocity and
      /// flight time. FixedUpdate's HEADSTARTING branch then flies it.
      /// </summary>
      private void DoHeadStartJump()
      {
         var targetPlatform = MountainGenerator.Instance.GetPeakPlatformOfMountain(1);
         var bunnyPosition = transform.position;
         var targetPlatformPosition = targetPlatform.transform.position;
          targetPlatformPosition.y += 0.961f;
 
          var highestPeakReached = PlayerDataManager.Instance.HighestPeakReached;
          // With a highest peak of 3 this gives 133 + 40·2 = 213.
          var initVerticalVelocity = HEAD_START_BASE_VERTICAL_SPEED + HEAD_START_VERTICAL_SPEED_INCREMENT * (highestPeakReached - 1);
          // The speed needed to rise to the target height, √(2·|g|·Δy), plus 10. For a target 50
          // higher this is √24000 + 10 ≈ 164.9, which keeps the square root below non-negative.
          var minVerticalVelocity = (Mathf.Pow(Mathf.Abs(2 * GRAVITY.y * (bunnyPosition.y - targetPlatformPosition.y)), 0.5f) + 10);
          if (initVerticalVelocity < minVerticalVelocity) {
            initVerticalVelocity = minVerticalVelocity;
          }
         // The later root of y0 + v·t + g·t²/2 = yt, so the bunny arrives on the way down. With v
         // = 213 and a rise of 50: (−213 − √21369) / −240 ≈ 1.50 s.
         var timeToReachTargetPlatform = (-initVerticalVelocity - Mathf.Pow(initVerticalVelocity * initVerticalVelocity - 2 * (bunnyPosition.y - targetPlatformPosition.y) * GRAVITY.y, 0.5f)) / GRAVITY.y;
         // A constant horizontal speed covers the x distance in that same time.
         var initHorizontalVelocity = (targetPlatformPosition.x - bunnyPosition.x) / timeToReachTargetPlatform;
         
         headStartVelocity = new Vector2(initHorizontalVelocity, initVerticalVelocity);
         totalHeadStartTime = timeToReachTargetPlatform;
         elapsedHeadStartTime = 0f;
         
         State = BunnyState.HEADSTARTING;
      }
 
      public void ActivateHeadStart()
      {
         IsHeadStartActivated = true;
      }
 
      /// <summary>
      /// The flag is not cleared at once. The coroutine waits for a loss, so an active head start
      /// stays available for the rest of the current run.
      /// </summary>
      public void DeactivateHeadStart()
      {
         StartCoroutine(DeactivateHeadStartCoroutine());
      }
 
      private IEnumerator DeactivateHeadStartCoroutine()
      {
          while (!Lost)
          {
              yield return new WaitForFixedUpdate();
          }
          IsHeadStartActivated = false;
      }
      
      #endregion
      
      #region Trajectory Boost >
 
      public void ActivateTrajectoryBoost()
      {
          IsTrajectoryActivated = true;
      }
 
      /// <summary>
      /// Turns off the preview and hides any arc already drawn.
      /// </summary>
      public void DeactivateTrajectoryBoost()
      {
          IsTrajectoryActivated = false;
          trajectoryRenderer.Hide();
      }
 
      public void OnTutorialCompleted()
      {
          DeactivateTrajectoryBoost();
      }
 
      #endregion
      
      #region Peak Skin Reward >
 
      /// <summary>
      /// Removes control and hides the UI right away. It waits PEAK_SKIN_UNLOCK_START_DELAY in real
      /// time, unaffected by time scale, before the skin's unlock runs.
      /// </summary>
      private IEnumerator OnPeakSkinUnlockedCoroutine(PeakSkin peakSkin)
      {
          isControllable = false;
          UIManager.Instance.HideAllUI(false);
 
          yield return new WaitForSecondsRealtime(PEAK_SKIN_UNLOCK_START_DELAY);
 
          peakSkin.OnUnlocked();
      }
 
      #endregion
      
      #region Post Game >
      
      /// <summary>
      /// The game-over sound always plays. Tumbling ends the game at once, while drowning waits
      /// DELAY_TO_END_GAME in scaled time.
      /// </summary>
      private void EndGame(bool immediately = true)
      {
         GameManager.SfxManager.PlaySfx(SfxManager.SfxAudioId.GAMEOVER, 0f);
         
          if (immediately)
          {
              GameManager.OnGameOver();
          }
          else
          {
              StartCoroutine(EndGameCoroutine());
          }
      }
      
      private IEnumerator EndGameCoroutine()
      {
          yield return new WaitForSeconds(DELAY_TO_END_GAME);
          GameManager.OnGameOver();
      }
      #endregion
      
      #region Revive>
      
      public void Revive()
      {
          // Does nothing unless some segment has been credited in this run.
          if (lastCreditedSegment != null)
          {
              State = BunnyState.IDLE;

              var lastPosition = lastCreditedSegment.transform.position;
              lastPosition.y += Y_OFFSET_BETWEEN_BUNNY_AND_TERRAIN_CENTERS;

              transform.position = lastPosition;

                  // The bunny ends up at the position of its last landing. Entering IDLE above has
                  // already cleared its motion, tilt and cause of death.
                  transform.position = furthestPositionReached;
       
              SelectedBunny.ResetBunny();
              isControllable = true;
              
              // The camera and mountain generator are told the revive happened at the last
              // credited segment, and the trail is turned back on.
              cameraController.PanToPlatform(lastCreditedSegment, false);
              MountainGenerator.Instance.OnBunnyRevived(lastCreditedSegment);
              trailRenderer.enabled = true;
          }
      }
      
      #endregion
 }
