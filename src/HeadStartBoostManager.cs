/*
 * Keeps a five-minute head-start boost alive across sessions by saving its activation time in
 * PlayerPrefs and judging it active by the seconds elapsed since then. A purchase, or a scene
 * Start with an unexpired boost, turns it on for the player and runs a coroutine that shows the
 * remaining mm:ss each second. When the time reaches zero, the expiry handler turns the boost off
 * for the player, tells GameManager and hides the timer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

class HeadStartBoostManager : MonoBehaviour
{

    public static HeadStartBoostManager Instance;

    const int HEAD_START_BOOST_DURATION = 300; // seconds

    public bool IsHeadStartBoostActivated
    {
        get
        {
            // With no saved time, the boost counts as never bought.
            if (!PlayerPrefs.HasKey("LAST_TIME_OF_HEAD_START_BOOST_ACTIVATION_KEY"))
                return false;

            return (DateTime.Now - LastTimeOfHeadStartBoostActivation).TotalSeconds < HEAD_START_BOOST_DURATION;
        }
    }

    DateTime LastTimeOfHeadStartBoostActivation
    {
        get
        {
            if (!PlayerPrefs.HasKey("LAST_TIME_OF_HEAD_START_BOOST_ACTIVATION_KEY"))
                return new DateTime();

            var savedValue = PlayerPrefs.GetString("LAST_TIME_OF_HEAD_START_BOOST_ACTIVATION_KEY");
            // The value is stored with ToString and read back with Parse, both using the current
            // culture.
            return DateTime.Parse(savedValue);
        }
    }

    public GameObject headStartBoostTimerUIParent;
    public Text headStartBoostTimerText;
    
    IEnumerator headStartBoostTrackerCoroutine;

    private void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        if (IsHeadStartBoostActivated)
        {
            headStartBoostTimerUIParent.SetActive(true);
            // Only the player is told here; the mountain gets its head start from
            // GameManager.InitializeWorld.
            PlayerController.instance.ActivateHeadStart();

            headStartBoostTrackerCoroutine = HeadStartBoostTrackerCoroutine();
            StartCoroutine(headStartBoostTrackerCoroutine);
        }

        else
        {
            headStartBoostTimerUIParent.SetActive(false);
        }
    }

    IEnumerator HeadStartBoostTrackerCoroutine()
    {
        var lastTimeOfHeadStartBoostActivation = LastTimeOfHeadStartBoostActivation;
        
        // Whole seconds left. For example, a boost activated 70 s ago gives 300 − 70 = 230, shown
        // as 03:50.
        TimeSpan timeLeftForTheBoostToExpire = new TimeSpan(0, 0, HEAD_START_BOOST_DURATION - (int)((DateTime.Now - lastTimeOfHeadStartBoostActivation).TotalSeconds));

        // If the app was away longer than the boost lasts, the value is zero or negative, and the
        // loop ends without a tick.
        while (timeLeftForTheBoostToExpire.TotalSeconds > 0)
        {
            headStartBoostTimerText.text = timeLeftForTheBoostToExpire.Minutes.ToString("D2") + ":" + timeLeftForTheBoostToExpire.Seconds.ToString("D2");

            yield return new WaitForSeconds(1);

            timeLeftForTheBoostToExpire = new TimeSpan(0, 0, HEAD_START_BOOST_DURATION - (int)((DateTime.Now - lastTimeOfHeadStartBoostActivation).TotalSeconds));
        }

        OnHeadStartBoostExpired();

        headStartBoostTrackerCoroutine = null;
    }

    void OnHeadStartBoostExpired()
    {
        GameManager.Instance.OnHeadStartBoostExpired();
        PlayerController.instance.DeactivateHeadStart();
        headStartBoostTimerUIParent.SetActive(false);
    }

    public void OnHeadStartBoostPurchased()
    {
        // A purchase while the boost is active leaves the start time and timer unchanged.
        if (!IsHeadStartBoostActivated)
        {
            PlayerPrefs.SetString("LAST_TIME_OF_HEAD_START_BOOST_ACTIVATION_KEY", DateTime.Now.ToString());

            PlayerController.instance.ActivateHeadStart();
            MountainGenerator.Instance.ActivateHeadStart();

            headStartBoostTrackerCoroutine = HeadStartBoostTrackerCoroutine();
            StartCoroutine(headStartBoostTrackerCoroutine);

            headStartBoostTimerUIParent.SetActive(true);
        }
    }
}
