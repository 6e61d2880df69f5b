/*
 * Reports gameplay and purchase events to two analytics services: Unity Analytics, as a dictionary
 * of named values, and Firebase Analytics, as typed parameters. Each public method builds its
 * payload from its arguments. Some also add the player's saved totals, read from PlayerDataManager
 * when the call is made. Every method except FirstRun sends the same data to both services under
 * matching keys. Other scripts reach the class through the static Instance, which is set only once
 * Awake has run. The methods keep no state between calls, so they can be called in any order and
 * any number of times.
 */
using UnityEngine;
using UnityEngine.Analytics;
using System.Collections.Generic;

using VelveZo;

public class AnalyticsManager : MonoBehaviour
{
	/// <summary>
	/// Assigned in Awake. If a scene holds more than one AnalyticsManager, callers reach the one
	/// whose Awake ran last.
	/// </summary>
	public static AnalyticsManager Instance;

	public void Awake()
	{
		Instance = this;
	}

    /// <summary>
    /// Sent only to Unity Analytics. It describes the device rather than gameplay.
    /// </summary>
    public void FirstRun()
    {
        const string eventName = "First Run";
        AnalyticsResult result;
        // Dictionary.Add throws on a repeated key, so every key added in these methods must stay
        // distinct.
        Dictionary<string, object> eventData = new Dictionary<string, object>();
        // The platform, OS family and device type go in as enum values, while the OS and model go
        // in as strings.
        eventData.Add("Platform", Application.platform);
        eventData.Add("OS", SystemInfo.operatingSystem);
        eventData.Add("OS Family", SystemInfo.operatingSystemFamily);
        eventData.Add("Device Type", SystemInfo.deviceType);
        eventData.Add("Device Model", SystemInfo.deviceModel);
        result = Analytics.CustomEvent(eventName, eventData);
    }

    public void RoundPlayed(
        int score,
        int carrotsCollected,
        float roundLength,
        string causeOfDeath,
        bool usedContinue,
        bool usedHeadStart,
        bool usedTrajectory,
        float trajectoryDuration,
        string bunny
    )
    {
        const string eventName = "Round Played";
        AnalyticsResult result;
        Dictionary<string, object> eventData = new Dictionary<string, object>();
        eventData.Add("Score", score);
        eventData.Add("Carrots Collected", carrotsCollected);
        eventData.Add("Length", roundLength);
        eventData.Add("Cause of Death", causeOfDeath);
        eventData.Add("Used Continue", usedContinue);
        eventData.Add("Used Headstart", usedHeadStart);
        eventData.Add("Used Trajectory", usedTrajectory);
        eventData.Add("Trajectory Duration", trajectoryDuration);
        eventData.Add("Bunny", bunny);
        // Read from the singleton at send time. Whether this count already includes the current
        // round depends on when the caller updates it.
        eventData.Add("Rounds Played", PlayerDataManager.Instance.RoundsPlayed);
        result = Analytics.CustomEvent(eventName, eventData);


        // Firebase Parameter has constructors for string, long and double values only. Ints and
        // floats therefore go in as numbers, and each bool below is turned into the string "true"
        // or "false". The Firebase event name is RoundPlayed, while the Unity event name is Round
        // Played.
        Firebase.Analytics.FirebaseAnalytics.LogEvent(
            "RoundPlayed",
            new Firebase.Analytics.Parameter("Score", score),
            new Firebase.Analytics.Parameter("Carrots Collected", carrotsCollected),
            new Firebase.Analytics.Parameter("Length", roundLength),
            new Firebase.Analytics.Parameter("Cause of Death", causeOfDeath),
            new Firebase.Analytics.Parameter("Used Continue", usedContinue ? "true" : "false"),
            new Firebase.Analytics.Parameter("Used Headstart", usedHeadStart ? "true" : "false"),
            new Firebase.Analytics.Parameter("Used Trajectory", usedTrajectory ? "true" : "false"),
            new Firebase.Analytics.Parameter("Trajectory Duration", trajectoryDuration),
            new Firebase.Analytics.Parameter("Bunny", bunny),
            new Firebase.Analytics.Parameter("Rounds Played", PlayerDataManager.Instance.RoundsPlayed)
        );
    }

    /// <summary>
    /// Same shape as RoundPlayed, without carrots and bunny, with the score sent under the
    /// Highscore key. Both services use the name New Highscore.
    /// </summary>
    public void NewHighscore(
        int highscore,
        float roundLength,
        string causeOfDeath,
        bool usedContinue,
        bool usedHeadStart,
        bool usedTrajectory,
        float trajectoryDuration
    )
    {
        const string eventName = "New Highscore";
        AnalyticsResult result;
        Dictionary<string, object> eventData = new Dictionary<string, object>();
        eventData.Add("Highscore", highscore);
        eventData.Add("Length", roundLength);
        eventData.Add("Cause of Death", causeOfDeath);
        eventData.Add("Used Continue", usedContinue);
        eventData.Add("Used Headstart", usedHeadStart);
        eventData.Add("Used Trajectory", usedTrajectory);
        eventData.Add("Trajectory Duration", trajectoryDuration);
        eventData.Add("Rounds Played", PlayerDataManager.Instance.RoundsPlayed);
        result = Analytics.CustomEvent(eventName, eventData);


        Firebase.Analytics.FirebaseAnalytics.LogEvent(
            "New Highscore",
            new Firebase.Analytics.Parameter("Highscore", highscore),
            new Firebase.Analytics.Parameter("Length", roundLength),
            new Firebase.Analytics.Parameter("Cause of Death", causeOfDeath),
            new Firebase.Analytics.Parameter("Used Continue", usedContinue ? "true" : "false"),
            new Firebase.Analytics.Parameter("Used Headstart", usedHeadStart ? "true" : "false"),
            new Firebase.Analytics.Parameter("Used Trajectory", usedTrajectory ? "true" : "false"),
            new Firebase.Analytics.Parameter("Trajectory Duration", trajectoryDuration),
            new Firebase.Analytics.Parameter("Rounds Played", PlayerDataManager.Instance.RoundsPlayed)
        );
    }

    /// <summary>
    /// Amount and reason are passed through unchecked, so a zero or negative amount is sent as
    /// given.
    /// </summary>
    public void CarrotsSpent(int amount, string reason)
    {
        const string eventName = "Carrots Spent";
        AnalyticsResult result;
        Dictionary<string, object> eventData = new Dictionary<string, object>();
        eventData.Add("Amount", amount);
        eventData.Add("Reason", reason);
        result = Analytics.CustomEvent(eventName, eventData);


        Firebase.Analytics.FirebaseAnalytics.LogEvent(
            "Carrots Spent",
            new Firebase.Analytics.Parameter("Amount", amount),
            new Firebase.Analytics.Parameter("Reason", reason)
        );

        // Also emits Firebase's predefined spend-virtual-currency event. The reason maps to
        // item_name, the fixed name Carrots to virtual_currency_name, and the amount to value, so
        // the spend is recorded under that predefined event as well as the custom one above.
        Firebase.Analytics.FirebaseAnalytics.LogEvent(
            Firebase.Analytics.FirebaseAnalytics.EventSpendVirtualCurrency,
            new Firebase.Analytics.Parameter("item_name", reason),
            new Firebase.Analytics.Parameter("virtual_currency_name", "Carrots"),
            new Firebase.Analytics.Parameter("value", amount)
        );
    }

    /// <summary>
    /// Unlike CarrotsSpent, earnings go only to the custom event on each service, with no
    /// predefined Firebase currency event.
    /// </summary>
    public void CarrotsEarned(int amount, string reason)
    {
        const string eventName = "Carrots Earned";
        AnalyticsResult result;
        Dictionary<string, object> eventData = new Dictionary<string, object>();
        eventData.Add("Amount", amount);
        eventData.Add("Reason", reason);
        result = Analytics.CustomEvent(eventName, eventData);


        Firebase.Analytics.FirebaseAnalytics.LogEvent(
            "Carrots Earned",
            new Firebase.Analytics.Parameter("Amount", amount),
            new Firebase.Analytics.Parameter("Reason", reason)
        );
    }

    public void BoostPurchased(string boost)
    {
        const string eventName = "Boost Purchased";
        AnalyticsResult result;
        Dictionary<string, object> eventData = new Dictionary<string, object>();
        eventData.Add("Boost", boost);
        // The carrot balance is read when this runs. Whether it reflects this boost's price
        // depends on whether the caller deducted it first.
        eventData.Add("Total Carrots", PlayerDataManager.Instance.Carrots);
        eventData.Add("Rounds Played", PlayerDataManager.Instance.RoundsPlayed);
        result = Analytics.CustomEvent(eventName, eventData);


        Firebase.Analytics.FirebaseAnalytics.LogEvent(
            "Boost Purchased",
            new Firebase.Analytics.Parameter("Boost", boost),
            new Firebase.Analytics.Parameter("Total Carrots", PlayerDataManager.Instance.Carrots),
            new Firebase.Analytics.Parameter("Rounds Played", PlayerDataManager.Instance.RoundsPlayed)
        );
    }

    public void BunnyPurchased(string bunny)
    {
        const string eventName = "Bunny Purchased";
        AnalyticsResult result;
        Dictionary<string, object> eventData = new Dictionary<string, object>();
        eventData.Add("Bunny", bunny);
        // Same timing as in BoostPurchased: the balance is whatever PlayerDataManager holds at the
        // moment of the call.
        eventData.Add("Total Carrots", PlayerDataManager.Instance.Carrots);
        eventData.Add("Rounds Played", PlayerDataManager.Instance.RoundsPlayed);
        result = Analytics.CustomEvent(eventName, eventData);


        Firebase.Analytics.FirebaseAnalytics.LogEvent(
            "Bunny Purchased",
            new Firebase.Analytics.Parameter("Bunny", bunny),
            new Firebase.Analytics.Parameter("Total Carrots", PlayerDataManager.Instance.Carrots),
            new Firebase.Analytics.Parameter("Rounds Played", PlayerDataManager.Instance.RoundsPlayed)
        );
    }

    /// <summary>
    /// Provider is always the fixed string Unity Ads. The eventName constant names the event on
    /// both services.
    /// </summary>
    public void VideoAdWatched(string reason)
    {
        const string eventName = "Video Ad Watched";
        AnalyticsResult result;
        Dictionary<string, object> eventData = new Dictionary<string, object>();
        eventData.Add("Reason", reason);
        eventData.Add("Provider", "Unity Ads");
        eventData.Add("Platform", Application.platform);
        result = Analytics.CustomEvent(eventName, eventData);


        // The platform goes to Unity Analytics as the enum and to Firebase as its name via
        // ToString, since Parameter has no enum overload.
        Firebase.Analytics.FirebaseAnalytics.LogEvent(
            eventName,
            new Firebase.Analytics.Parameter("Reason", reason),
            new Firebase.Analytics.Parameter("Provider", "Unity Ads"),
            new Firebase.Analytics.Parameter("Platform", Application.platform.ToString())
        );
    }

    /// <summary>
    /// Records only which product was bought and on which platform; no price or currency is sent.
    /// </summary>
    public void InAppPurchase(string product)
    {
        const string eventName = "In App Purchase";
        AnalyticsResult result;
        Dictionary<string, object> eventData = new Dictionary<string, object>();
        eventData.Add("Product", product);
        eventData.Add("Platform", Application.platform);
        result = Analytics.CustomEvent(eventName, eventData);

        Firebase.Analytics.FirebaseAnalytics.LogEvent(
            "In App Purchase",
            new Firebase.Analytics.Parameter("Product", product),
            new Firebase.Analytics.Parameter("Platform", Application.platform.ToString())
        );
    }
}
