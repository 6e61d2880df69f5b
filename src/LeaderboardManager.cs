using UnityEngine;

public class LeaderboardManager : MonoBehaviour
{
    public ProfileManager profileManager;

    // Start is called before the first frame update
    void Start()
    {
        // Runs once, when this object starts.
        profileManager.DisplayLeaderboard();
    }
}
