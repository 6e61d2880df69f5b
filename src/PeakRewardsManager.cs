/*
 * Exposes a scene-wide instance holding the reward bunny, the tease bunny and the star prefab.
 */
using UnityEngine;

public class PeakRewardsManager : MonoBehaviour {
    public static PeakRewardsManager Instance;

    public Bunny rewardBunny;
    public Bunny teaseBunny;
    public GameObject peakRewardStarPrefab;

    void Awake() {
        Instance = this;
    }
}
