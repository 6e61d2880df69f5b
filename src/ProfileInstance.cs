/*
 * Holds the in-memory table of best scores per profile name, along with the current and top
 * player, and keeps it across scene loads through DontDestroyOnLoad. ProfileManager points
 * profileManager at itself, and SetProfile reads the name from that manager's input field.
 */
using System.Collections.Generic;
using UnityEngine;

public class ProfileInstance : MonoBehaviour
{
    public Dictionary<string, int> scores = new Dictionary<string, int>();

    public ProfileManager profileManager;
    public KeyValuePair<string, int> CurrentPlayer = new KeyValuePair<string, int>();
    public KeyValuePair<string, int> TopPlayer = new KeyValuePair<string, int>();

    public static ProfileInstance Instance;

    void Awake()
    {
        Instance = this;
        DontDestroyOnLoad(this);
    }

     public void SetProfile()
    {
        string name = profileManager.profileNameField.text;
        if (!scores.ContainsKey(name))
        {
            scores.Add(name, 0);
        }
        // A new name starts at 0, and a stored negative score is reported as 0.
        int score = scores[name] < 0 ? 0 : scores[name];
        CurrentPlayer = new KeyValuePair<string, int>(name, score);
    }

    public void SetCurrentPlayerScore(int score)
    {
        string key = CurrentPlayer.Key;
        if (!scores.ContainsKey(key))
        {
            // A first score for an unknown key is stored directly, so the comparison below is then
            // false.
            scores.Add(key, score);
        }
        // Stores the new score only if it beats the stored best; CurrentPlayer takes the latest
        // score.
        if (scores.ContainsKey(key) && score > scores[key])
        {
            scores.Remove(key);
            scores.Add(key, score);
        }
        CurrentPlayer = new KeyValuePair<string, int>(key, score);
    }

    public Dictionary<string, int> GetScores()
    {
        return scores;
    }
}
