using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Keeps a 300-second trajectory boost, the twin of HeadStartBoostManager. The activation time is
/// persisted in PlayerPrefs so the boost keeps running across restarts.
/// </summary>
public class TrajectoryBoostManager : MonoBehaviour
{
    public static TrajectoryBoostManager Instance;

    const int TRAJECTORY_BOOST_DURATION = 300; // seconds

    public bool IsTrajectoryBoostActivated
    {
        get
        {
            if (!PlayerPrefs.HasKey(Constants.LAST_TIME_OF_TRAJECTORY_BOOST_ACTIVATION_KEY))
                return false;

            return (DateTime.Now - LastTimeOfTrajectoryBoostActivation).TotalSeconds < TRAJECTORY_BOOST_DURATION;
        }
    }

    DateTime LastTimeOfTrajectoryBoostActivation
    {
        get
        {
            // With no saved key the default DateTime makes the boost read as expired.
            if (!PlayerPrefs.HasKey(Constants.LAST_TIME_OF_TRAJECTORY_BOOST_ACTIVATION_KEY))
                return new DateTime();

            // Stored with DateTime.ToString and read back with Parse, both in the current culture.
            return DateTime.Parse(PlayerPrefs.GetString(Constants.LAST_TIME_OF_TRAJECTORY_BOOST_ACTIVATION_KEY));
        }
    }

    public GameObject trajectoryBoostTimerUIParent;
    public Text trajectoryBoostTimerText;

    IEnumerator trajectoryBoostTrackerCoroutine;

    private void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        // Resumes a boost still active from an earlier session, with its countdown UI.
        if (IsTrajectoryBoostActivated)
        {
            trajectoryBoostTimerUIParent.SetActive(true);
            PlayerController.instance.ActivateTrajectoryBoost();

            trajectoryBoostTrackerCoroutine = TrajectoryBoostTrackerCoroutine();
            StartCoroutine(trajectoryBoostTrackerCoroutine);
        }
        else
        {
            trajectoryBoostTimerUIParent.SetActive(false);
        }
    }

    IEnumerator TrajectoryBoostTrackerCoroutine()
    {
        var lastTimeOfTrajectoryBoostActivation = LastTimeOfTrajectoryBoostActivation;

        // Remaining whole seconds, shown as mm:ss; polled once per second of scaled time while the
        // remaining time itself comes from the wall clock.
        TimeSpan timeLeftForTheBoostToExpire = new TimeSpan(0, 0, TRAJECTORY_BOOST_DURATION - (int)((DateTime.Now - lastTimeOfTrajectoryBoostActivation).TotalSeconds));

        while (timeLeftForTheBoostToExpire.TotalSeconds > 0)
        {
            trajectoryBoostTimerText.text = timeLeftForTheBoostToExpire.Minutes.ToString("D2") + ":" + timeLeftForTheBoostToExpire.Seconds.ToString("D2");

            yield return new WaitForSeconds(1);

            timeLeftForTheBoostToExpire = new TimeSpan(0, 0, TRAJECTORY_BOOST_DURATION - (int)((DateTime.Now - lastTimeOfTrajectoryBoostActivation).TotalSeconds));
        }

        OnTrajectoryBoostExpired();

        trajectoryBoostTrackerCoroutine = null;
    }

    void OnTrajectoryBoostExpired()
    {
        GameManager.Instance.OnTrajectoryBoostExpired();
        PlayerController.instance.DeactivateTrajectoryBoost();
        trajectoryBoostTimerUIParent.SetActive(false);
    }

    public void OnTrajectoryBoostPurchased()
    {
        // A purchase (or gift) while the boost is active does nothing, so time is never stacked.
        if (!IsTrajectoryBoostActivated)
        {
            PlayerPrefs.SetString(Constants.LAST_TIME_OF_TRAJECTORY_BOOST_ACTIVATION_KEY, DateTime.Now.ToString());

            PlayerController.instance.ActivateTrajectoryBoost();

            trajectoryBoostTrackerCoroutine = TrajectoryBoostTrackerCoroutine();
            StartCoroutine(trajectoryBoostTrackerCoroutine);

            trajectoryBoostTimerUIParent.SetActive(true);
        }
    }
}
