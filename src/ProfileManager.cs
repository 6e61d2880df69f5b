/*
 * Scene-side front end for profiles: it passes UI actions through to the shared ProfileInstance
 * and writes the leaderboard and game-over text. The static ProfileInstance field outlives scene
 * loads, so Awake instantiates the prefab only the first time. After that it just re-points the
 * instance at the current manager, so SetProfile reads this scene's input field.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class ProfileManager : MonoBehaviour
{
    public InputField profileNameField;
    public Button submitButton;
    public GameObject profileInstancePrefab;
    public Text leaderboardText;
    public Text gameOverText;

    public static ProfileManager Instance;
    public static ProfileInstance ProfileInstance;
    /// <summary>
    /// Both properties keep their value on ProfileInstance, so the value persists across scenes
    /// along with it.
    /// </summary>
    public KeyValuePair<string, int> CurrentPlayer{get {return ProfileInstance.Instance.CurrentPlayer;} set {ProfileInstance.Instance.CurrentPlayer = value;}}
    public KeyValuePair<string, int> TopPlayer{get {return ProfileInstance.Instance.TopPlayer;} set {ProfileInstance.Instance.TopPlayer = value;}}

    void Awake()
    {
        Instance = this;

        if (ProfileInstance == null)
        {
            ProfileInstance = GameObject.Instantiate(profileInstancePrefab).GetComponent<ProfileInstance>();
            ProfileInstance.gameObject.name = "ProfileInstance";
        }

        ProfileInstance.Instance.profileManager = this;
    }

    public void SetProfile() {
        ProfileInstance.Instance.SetProfile();
    }

    public KeyValuePair<string, int> GetCurrentPlayer()
    {
        return ProfileInstance.Instance.CurrentPlayer;
    }

    public void SetCurrentPlayerScore(int score)
    {
        ProfileInstance.Instance.SetCurrentPlayerScore(score);
    }

    public Dictionary<string, int> GetScores()
    {
        return ProfileInstance.Instance.GetScores();
    }

    public void LoadScene(string scene)
    {
        SceneManager.LoadScene(scene);
    }

    public void DisplayLeaderboard()
    {
        foreach (KeyValuePair<string, int> p in GetScores())
        {
            // TopPlayer is kept between calls, so it only ever rises. The strict comparison keeps
            // the earlier entry on a tie and never replaces the default entry (null name, 0) with
            // a score of 0.
            if (p.Value > TopPlayer.Value)
            {
                TopPlayer = p;
            }
        }

        // Shows only the single best entry, as rank 1 with its score in metres.
        string text = string.Format("1. {0} - {1}m", TopPlayer.Key, TopPlayer.Value);
        leaderboardText.text = text;
    }

    public void DisplayGameOver()
    {
        int highScore = 0;

        // Reads the stored best for the current name, not the latest score. Dictionary keys are
        // unique, so at most one entry matches, and an unknown name shows 0.
        foreach (KeyValuePair<string, int> p in GetScores())
        {
            if (p.Key == CurrentPlayer.Key)
            {
                if(p.Value > highScore)
                {
                    highScore = p.Value;
                }
            }
        }

        string text = string.Format("1. {0}'s Best: {1}m", CurrentPlayer.Key, highScore);
        gameOverText.text = text;
    }
}
