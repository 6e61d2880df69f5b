/*
 * Drives a round of the game: at startup it seeds randomness, saves gravity, shows the main menu
 * and builds the world. Play resets the camera and player, hands control back after a delay and
 * snapshots carrots, highscore and active boosts. OnGameOver either offers a single continue popup
 * or, on the final death, reports the round to analytics against those snapshots and shows the
 * game-over screen. Continue and the trajectory-expiry callback set flags and timings that
 * OnGameOver reads later, so Play must run first in each round. Boost purchases spend carrots and
 * pass activation to the boost managers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LibraMage;
using UnityEngine;
using UnityEngine.SceneManagement;
using Random = UnityEngine.Random;

public class GameManager : MonoBehaviour
{

    /// <summary>
    /// Assigned in Awake; other components, such as JumpButtonController, read it from their Start.
    /// </summary>
    public static GameManager Instance;
#region AUDIO_MANAGERS
    /// <summary>
    /// These forward to each manager's own static Instance, so they keep no reference and always
    /// see whichever instance is current.
    /// </summary>
    public UIManager UIManager { get { return UIManager.Instance;} }
    public MusicManager MusicManager { get { return MusicManager.Instance; } }
    public SfxManager SfxManager { get { return SfxManager.Instance; } }
#endregion
    public int Highscore
    {
        get { return PlayerDataManager.Instance.Highscore; }
    }

    /// <summary>
    /// Setting applies gravity on the Y axis only and saves it to PlayerPrefs; reading returns the
    /// saved value rather than Physics2D.gravity, and yields 0 if nothing was ever saved.
    /// </summary>
    public float Gravity
    {
        get
        {
            return PlayerPrefs.GetFloat("Gravity");
        }
        set
        {
            Physics2D.gravity = new Vector2(0.0f, value);
            PlayerPrefs.SetFloat("Gravity", value);
            PlayerPrefs.Save();
        }
    }

    [Header("References")]
    public CameraController camera;
    public TestingParameters testingParameters;
    public PhysicsMaterial2D slopeMaterial;
    public PhysicsMaterial2D platformMaterial;
    public PlayerController player;
    public Vector3 playerStartPosition;
    public RectTransform carrotUI;
    /// <summary>
    /// Screen-space point beside the carrot counter, filled in by Start from carrotUI shifted 70
    /// units left.
    /// </summary>
    public static Vector3 carrotUIPositionInScreenSpace;

    [HideInInspector] public int carrotsAtRoundStart;
    private bool usedHeadstart, usedTrajectory;
    private float trajectoryDuration;
    private bool showedContinuePopup;
    private int highscoreAtRoundStart;
    [HideInInspector] public bool usedContinue;

    /// <summary>
    /// Reset in Play; OnGameOver and OnTrajectoryBoostExpired measure minutes from it.
    /// </summary>
    private DateTime roundStartTime = DateTime.Now;

    private void Awake()
    {
        Instance = this;
        Application.targetFrameRate = 60;
        // Seeds Unity's random generator from a hash of the current time, so each launch differs.
        Random.InitState(System.DateTime.Now.GetHashCode());
        // Passes the physics default back through the setter, so the saved value is overwritten
        // with the project's gravity on every launch.
        Gravity = Physics2D.gravity.y;
    }

    private void Start()
    {
        if (PlayerDataManager.Instance.IsFirstRun){
            PlayerDataManager.Instance.ResetPlayerData();
            AnalyticsManager.Instance.FirstRun();
        }

        if (UnitySocialManager.Instance != null)
        {
            UnitySocialManager.Instance.InitializeUnitySocial();
        }

        //Start the game
        UIManager.HideAllUI(true);
        UIManager.ShowMainMenuUI(false);

        carrotUIPositionInScreenSpace = carrotUI.position;
        carrotUIPositionInScreenSpace.x -= 70.0f;

        InitializeWorld();

        MusicManager.StopMusic(MusicManager.MusicAudioId.AMBIENCE);
        MusicManager.StopMusic(MusicManager.MusicAudioId.GAMEMUSIC);
        MusicManager.PlayMusic(MusicManager.MusicAudioId.MENUMUSIC);
    }

    

    public void TogglePause()
    {
        // Approximately treats tiny scales as paused. Any other scale, including slow motion,
        // becomes 0, and unpausing restores 1 rather than the earlier scale.
        if (Mathf.Approximately(Time.timeScale, 0.0f))
        {
            Time.timeScale = 1.0f;
        }
        else
        {
            Time.timeScale = 0.0f;
        }
    }

    /// <summary>
    /// Builds a fresh mountain with a new color scheme. If a head start is still active, it is
    /// applied to the new mountain too, because the boost outlasts a single world.
    /// </summary>
    public void InitializeWorld()
    {
        AdjustPhysicsParameters();
        ColorSchemeManager.Instance.ChooseNewColorScheme(true);
        MountainGenerator.Instance.Reset();
        MountainGenerator.Instance.GenerateMountain(true);

        if (HeadStartBoostManager.Instance.IsHeadStartBoostActivated)
        {
            MountainGenerator.Instance.ActivateHeadStart();
        }
    }

    /// <summary>
    /// Pass false to replay on the world already generated.
    /// </summary>
    public void Play(bool initializeWorld)
    {
        if (initializeWorld)
        {
            InitializeWorld();
        }
        camera.ResetCamera();
        player.ResetPlayer();
        
        UIManager.ShowInGameUI(false);

        // The tutorial round waits 0.75 s before accepting input, against 0.3 s otherwise.
        // TutorialCompleted is set at once, so later rounds take the else branch.
        if (!PlayerDataManager.Instance.TutorialCompleted)
        {
            player.DoInitialJump();
            UIManager.ShowTutorialUI();
            EnablePlayerControl(0.75f);
            PlayerDataManager.Instance.TutorialCompleted = true;
        }
        else
        {
            player.DoInitialJump();
            EnablePlayerControl(0.3f);
        }

        // Snapshots that OnGameOver compares against: carrots earned is current carrots minus
        // carrotsAtRoundStart, and a new highscore needs the score to exceed
        // highscoreAtRoundStart.
        roundStartTime = DateTime.Now;
        carrotsAtRoundStart = PlayerDataManager.Instance.Carrots;
        highscoreAtRoundStart = PlayerDataManager.Instance.Highscore;
        usedTrajectory = TrajectoryBoostManager.Instance.IsTrajectoryBoostActivated;
        usedHeadstart = HeadStartBoostManager.Instance.IsHeadStartBoostActivated;
        // Stays 0 unless the trajectory boost expires during the round; if it does not, OnGameOver
        // reports the whole round length instead.
        trajectoryDuration = 0.0f;
        showedContinuePopup = false;
        usedContinue = false;

        PlayerDataManager.Instance.RoundsPlayed++;

        MusicManager.StopMusic(MusicManager.MusicAudioId.MENUMUSIC);
        MusicManager.PlayMusic(MusicManager.MusicAudioId.GAMEMUSIC);
        MusicManager.PlayMusic(MusicManager.MusicAudioId.AMBIENCE);
    }
    
    public void EnablePlayerControl(float delay = 0.0f)
    {
        // Zero, nearly zero and negative delays enable control at once. A positive delay waits in
        // scaled time, so while the game is paused at timeScale 0 the wait does not advance.
        if (Mathf.Approximately(delay, 0.0f) || delay < 0.0f)
        {
            player.isControllable = true;
        }
        else
        {
            StartCoroutine(EnablePlayerControl_Coroutine(delay));
        }
    }

    IEnumerator EnablePlayerControl_Coroutine(float delay)
    {
        yield return new WaitForSeconds(delay);

        player.isControllable = true;
    }

    public void AdjustPhysicsParameters()
    {
    }

    public void Continue()
    {
        player.Revive();
        usedContinue = true;
    }
    
    public void OnGameOver()
    {
        player.isControllable = false;

        // The continue offer appears at most once per round, and only when the score is above 2.
        // In that case nothing is reported and no game-over UI is shown, and the next call in the
        // same round takes the else branch.
        if (!showedContinuePopup && player.Score > 2) 
        {
            showedContinuePopup = true;
            // ShowPopup takes an index, so the continue popup is found by its position in the
            // popups array.
            UIManager.inGameUI.ShowPopup(Array.IndexOf(UIManager.inGameUI.popups, UIManager.inGameUI.continuePopup));
        } 
        else 
        {
            // Example: with 3.5 minutes elapsed and the trajectory boost active all round,
            // trajectoryDuration is still 0, so 3.5 is reported as the boost's duration.
            float durationMinutes = (float)(DateTime.Now - roundStartTime).TotalMinutes;
            int carrotsEarned = PlayerDataManager.Instance.Carrots - carrotsAtRoundStart;
            if (usedContinue) carrotsEarned += 100;
            AnalyticsManager.Instance.RoundPlayed(
                player.Score,
                carrotsEarned,
                durationMinutes,
                player.causeOfDeath,
                usedContinue,
                usedHeadstart,
                usedTrajectory,
                usedTrajectory && trajectoryDuration == 0.0f ? durationMinutes : trajectoryDuration,
                player.SelectedBunny.bunnyName
            );
            // Compared with the highscore at round start (the Score setter has already raised the
            // stored one), so the event fires only on a strict improvement.
            if (player.Score > highscoreAtRoundStart)
            {
                AnalyticsManager.Instance.NewHighscore(
                    player.Score,
                    durationMinutes,
                    player.causeOfDeath,
                    usedContinue,
                    usedHeadstart,
                    usedTrajectory,
                    usedTrajectory && trajectoryDuration == 0.0f ? durationMinutes : trajectoryDuration
                );
            }
            UIManager.ShowGameOverUI();
        }
    }

    public void LoadScene(string scene){
        SceneManager.LoadScene(scene);
    }

    public void ResetHighscore() {
        PlayerPrefs.SetInt("Highscore", 0);
    }

    public void ReloadLevel() {
        SceneManager.LoadScene(SceneManager.GetActiveScene ().buildIndex);
    }
    
    /// <summary>
    /// Charges a fixed 200 carrots. It stops the button's animator and resets its rotation so the
    /// button rests upright, then lets HeadStartBoostManager start the boost and logs the spend.
    /// </summary>
    public void OnHeadStartBoostPurchased()
    {
        var numCarrots = 200;

        UIManager.mainMenuUI.headstartBoost.GetComponent<Animator>().enabled = false;
        UIManager.mainMenuUI.headstartBoost.transform.localRotation = Quaternion.identity;
        HeadStartBoostManager.Instance.OnHeadStartBoostPurchased();
        PlayerDataManager.Instance.Carrots -= numCarrots;
        AnalyticsManager.Instance.CarrotsSpent(numCarrots, "headstart");
        AnalyticsManager.Instance.BoostPurchased("headstart");

        UIManager.mainMenuUI.UpdateCarrotsText(true);

        // don't change the shop UI since it's technically not open
    }
    
    public void OnTrajectoryBoostPurchased()
    {
        var numCarrots = 200;
        
        UIManager.mainMenuUI.trajectoryBoost.GetComponent<Animator>().enabled = false;
        UIManager.mainMenuUI.trajectoryBoost.transform.localRotation = Quaternion.identity;
        TrajectoryBoostManager.Instance.OnTrajectoryBoostPurchased();
        PlayerDataManager.Instance.Carrots -= numCarrots;
        AnalyticsManager.Instance.CarrotsSpent(numCarrots, "trajectory");
        AnalyticsManager.Instance.BoostPurchased("trajectory");

        UIManager.mainMenuUI.UpdateCarrotsText(true);

        // don't change the shop UI since it's technically not open
    }

    public void OnTrajectoryBoostExpired() {
        // Minutes from round start until expiry, as the round's length is. If the boost expires
        // outside a round, this is measured against the previous round's start.
        trajectoryDuration = (float)(DateTime.Now - roundStartTime).TotalMinutes;
    }

    public void OnHeadStartBoostExpired() {

    }
}
