/*
 * Stores the player's progress in PlayerPrefs behind typed properties: carrots, high score, user
 * ID, tutorial and gift flags, rounds played, peak, bunny selection and per-bunny ownership. Most
 * setters write the key and call PlayerPrefs.Save at once, so a value is on disk right after it
 * changes. The unlock flags are not stored; they are computed on each read from rounds played,
 * highest peak and collected gifts. Gift-box availability combines a stored claim count and claim
 * time with a waiting-time table built in Awake. ResetPlayerData deletes every key, then restores
 * a fresh ID and the default bunny.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerDataManager : MonoBehaviour
{
    /// <summary>
    /// Backing field for Instance. Awake sets it, or the getter fills it on demand if Instance is
    /// read first.
    /// </summary>
    static PlayerDataManager _instance;

    public static PlayerDataManager Instance
    {
        get
        {
            // Falls back to finding a scene object named exactly "PlayerDataManager", so a caller
            // that runs before this Awake still gets the component. Renaming that object breaks
            // the fallback.
            if (_instance == null)
                _instance = GameObject.Find("PlayerDataManager").GetComponent<PlayerDataManager>();

            return _instance;
        }

        private set { _instance = value; }
    }

    /// <summary>
    /// Seconds to wait before the next gift box, indexed by how many boxes have already been
    /// claimed. IsGiftBoxAvailable clamps the index to the last entry.
    /// </summary>
    List<float> giftBoxWaitingTimes;

    private void Awake()
    {
        Instance = this;

        // Preload
        giftBoxWaitingTimes = new List<float>();

        // Entries in seconds: 0, 5, 10, 30, 60 and 180 minutes. The first box is free at once, and
        // from the sixth claim on the wait stays at 180 minutes (10800 seconds).
        giftBoxWaitingTimes.Add(0);
        giftBoxWaitingTimes.Add(5 * 60);
        giftBoxWaitingTimes.Add(10 * 60);
        giftBoxWaitingTimes.Add(30 * 60);
        giftBoxWaitingTimes.Add(60 * 60);
        giftBoxWaitingTimes.Add(180 * 60);
    }

    public int Carrots
    {
        get
        {
            // Creates the key with 0 on first read, so later reads and the setter's comparison see
            // a stored value.
            if (!PlayerPrefs.HasKey("Carrots"))
            {
                PlayerPrefs.SetInt("Carrots", 0);
                PlayerPrefs.Save();
            }

            return PlayerPrefs.GetInt("Carrots");
        }
        set
        {
            // save only when needed
            if (value < PlayerPrefs.GetInt("Carrots"))
            {
                // Any decrease is saved to disk at once.
                PlayerPrefs.SetInt("Carrots", value);
                PlayerPrefs.Save();
            }
            else
            {
                // A rise is saved to disk only when the new total is a multiple of 10. For
                // example, 120 is saved, while 123 is only set in memory and reaches disk at the
                // next PlayerPrefs.Save from any caller.
                if (value % 10 == 0)
                {
                    PlayerPrefs.SetInt("Carrots", value);
                    PlayerPrefs.Save();
                }
                else
                {
                    PlayerPrefs.SetInt("Carrots", value);
                }
            }
        }
    }

    public bool IsFirstRun
    {
        // PlayerPrefs.GetString returns an empty string for a missing key, so this stays true
        // until GenerateUserID has stored an ID.
        get { return string.IsNullOrEmpty(UserID); }
    }

    public string UserID
    {
        get
        {
            return PlayerPrefs.GetString("UserID");
        }
    }

    public void GenerateUserID(bool force = false)
    {
        // Without force, an existing ID is kept, so repeated calls leave it unchanged.
        // ResetPlayerData passes force to replace it.
        if (!force && PlayerPrefs.HasKey("UserID"))
            return;

        string id = System.Guid.NewGuid().ToString();
        // The new ID is registered with Unity Analytics before it is stored, so analytics and the
        // saved ID match.
        UnityEngine.Analytics.Analytics.SetUserId(id);

        PlayerPrefs.SetString("UserID", id);
        PlayerPrefs.Save();
    }

    public int Highscore
    {
        get
        {
            return PlayerPrefs.GetInt("Highscore");
        }
        set
        {
            // Only a higher value is stored. A missing key reads as 0, so zero or negative scores
            // are never written. Example: with 250 stored, setting 200 leaves 250, and setting 300
            // saves 300.
            if (value > Highscore)
            {
                PlayerPrefs.SetInt("Highscore", value);
                PlayerPrefs.Save();
            }
        }
    }

    public bool TutorialCompleted
    {
        get
        {
            // Booleans are stored as 1 or 0, and a missing key reads as 0, which means false.
            return PlayerPrefs.GetInt("TutorialCompleted") > 0;
        }

        set
        {
            PlayerPrefs.SetInt("TutorialCompleted", value == true ? 1 : 0);
            PlayerPrefs.Save();
        }
    }

    public bool CollectedBetaGift
    {
        get
        {
            // Backed by the key "ReceivedBetaGift", which differs from the property name.
            return PlayerPrefs.GetInt("ReceivedBetaGift") > 0;
        }

        set
        {
            PlayerPrefs.SetInt("ReceivedBetaGift", value == true ? 1 : 0);
            PlayerPrefs.Save();
        }
    }

    public int RoundsPlayed
    {
        get
        {
            if (!PlayerPrefs.HasKey("RoundsPlayed"))
            {
                PlayerPrefs.SetInt("RoundsPlayed", 0);
                PlayerPrefs.Save();
            }

            return PlayerPrefs.GetInt("RoundsPlayed");
        }

        set
        {
            Mathf.Clamp(value, 0, int.MaxValue);
            PlayerPrefs.SetInt("RoundsPlayed", value);
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// Each unlock tier builds on the previous one: the trajectory boost after 1 round; the
    /// headstart after 2 rounds with a peak above 0; the feedback reward after 3 rounds, plus the
    /// beta gift and the headstart.
    /// </summary>
    public bool UnlockedTrajectoryBoost
    {
        get
        {
            return RoundsPlayed >= 1;
        }
    }

    public bool UnlockedHeadstartBoost
    {
        get
        {
            return HighestPeakReached > 0 && RoundsPlayed >= 2;
        }
    }

    public bool UnlockedFeedbackReward
    {
        get
        {
            return CollectedBetaGift && UnlockedHeadstartBoost && RoundsPlayed >= 3;
        }
    }

    public bool CollectedFeedbackReward
    {
        get
        {
            return PlayerPrefs.GetInt("ReceivedFeedbackReward") > 0;
        }

        set
        {
            PlayerPrefs.SetInt("ReceivedFeedbackReward", value == true ? 1 : 0);
            PlayerPrefs.Save();
        }
    }

  
    public int NumberOfGiftBoxesClaimed
    {
        get
        {
            return PlayerPrefs.GetInt("NumberOfGiftBoxesClaimed", 0);
        }
        set
        {
            PlayerPrefs.SetInt("NumberOfGiftBoxesClaimed", value);
            PlayerPrefs.Save();
        }
    }

    public System.DateTime LastTimeGiftBoxWasClaimed
    {
        get
        {

            if (!PlayerPrefs.HasKey("LastTimeGiftBoxWasClaimed"))
            {
                // With no claim recorded, this returns DateTime's default (its minimum value). The
                // elapsed time in IsGiftBoxAvailable is then huge, so the box counts as available.
                return new System.DateTime();
            }

            string dateString = PlayerPrefs.GetString("LastTimeGiftBoxWasClaimed");
            // Stored in the invariant culture's format, so a change of device culture between saves
            // reads it the same.
            return System.DateTime.Parse(dateString, System.Globalization.CultureInfo.InvariantCulture);
        }
        set
        {
            PlayerPrefs.SetString("LastTimeGiftBoxWasClaimed", value.ToString(System.Globalization.CultureInfo.InvariantCulture));
            PlayerPrefs.Save();
        }
    }

    public bool IsGiftBoxAvailable
    {
        get
        {
            // Gift boxes stay unavailable until both the beta gift and the feedback reward have
            // been collected.
            if(CollectedBetaGift && CollectedFeedbackReward)
            {
                int numberOfGiftBoxesClaimed = NumberOfGiftBoxesClaimed;
                System.TimeSpan difference = System.DateTime.Now - LastTimeGiftBoxWasClaimed;
                double diffInSeconds = difference.TotalSeconds;

                // Compares elapsed local time against the wait for the current claim count.
                // Example: with 2 boxes claimed, index 2 requires 600 seconds; with 8 claimed, the
                // index clamps to 5 and requires 10800 seconds.
                return diffInSeconds >= giftBoxWaitingTimes[Mathf.Clamp(numberOfGiftBoxesClaimed, 0, giftBoxWaitingTimes.Count - 1)];


            }
            else
            {
                return false;
            }
        }
    }

    public int HighestPeakReached
    {
        get
        {
            return PlayerPrefs.GetInt("HighestPeakReached");
        }

        set
        {
            PlayerPrefs.SetInt("HighestPeakReached", value);
            PlayerPrefs.Save();
        }
    }

    public int TeaseBunnyLocation
    {
        get
        {
            // Defaults to 1 when never set, unlike the other ints here, which default to 0.
            return PlayerPrefs.GetInt("TeaseBunnyLocation", 1);
        }

        set
        {
            PlayerPrefs.SetInt("TeaseBunnyLocation", value);
            PlayerPrefs.Save();
        }
    }

    public BunniesManager.BunnyId SelectedBunnyId
    {
        get
        {
            // With no stored selection, GetInt returns 0, which is cast to the enum's zero value.
            return (BunniesManager.BunnyId)PlayerPrefs.GetInt("SelectedBunny");
        }

        set
        {
            PlayerPrefs.SetInt("SelectedBunny", (int)value);
            PlayerPrefs.Save();
        }
    }

    public bool GetBunnyOwnership(BunniesManager.BunnyId bunnyId)
    {
        // This bunny counts as owned regardless of stored data, so it needs no key.
        if(bunnyId == BunniesManager.BunnyId.FATBUNNY)
        {
            return true;
        }
        // Ownership is keyed by the enum member's name, so renaming a member reads a different key
        // and loses that ownership.
        return PlayerPrefs.GetInt(bunnyId.ToString()) > 0;
    }

    public void SetBunnyOwnership(BunniesManager.BunnyId bunnyId, bool isOwned)
    {
        PlayerPrefs.SetInt(bunnyId.ToString(), isOwned == true ? 1 : 0);
        PlayerPrefs.Save();
    }

    public void ResetPlayerData()
    {
        // DeleteAll removes every PlayerPrefs key, including settings such as SfxMuted, so the ID
        // has to be regenerated after it, not before.
        PlayerPrefs.DeleteAll();
        GenerateUserID(true);
        // Re-selects the always-owned bunny and refreshes the shop tiles so the UI matches the
        // wiped data.
        BunniesManager.Instance.SelectBunny(BunniesManager.BunnyId.FATBUNNY);
        UIManager.Instance.shopUI.RefreshBunnyStates();
    }
}
