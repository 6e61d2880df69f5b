/*
 * Builds an endless left-to-right chain of mountains, tracks which one the player is on, and
 * scores jumps with a per-mountain multiplier. FixedUpdate watches the player's x position. Once
 * the player passes the newest mountain's peak, it recycles the second-to-last mountain and
 * generates another. Once the player passes the current mountain's right anchor plus 1.5, it
 * advances the current index, and the index setter refreshes the multiplier text. Each new
 * mountain is anchored to the previous one's right anchor plus a gap that widens as more mountains
 * exist, and one shared waterfall is moved into the gap between the newest two.
 */
using UnityEngine;
using System.Collections.Generic;

public class MountainGenerator : MonoBehaviour {

    /// <summary>
    /// Floor of the gap formula in CalculateNextMountainAnchor; each gap is this plus a fraction of
    /// (maxOffset minus this).
    /// </summary>
    private const float MIN_OFFSET_BETWEEN_MOUNTAINS = 3f;

    public GameObject platformPrefab;
    public GameObject terrainContainer;
    public GameObject terrainContainerPrefab;
    public Camera camera;
    private const float FIRST_MOUNTAIN_ELEVATION = 7.5f;
    private const float MOUNTAIN_ELEVATION_INCREMENT = 15f;    

    public GameObject smallCarrotPrefab;
    public GameObject bigCarrotPrefab;
    public GameObject bigCarrotBase;
    public GameObject waterfallPrefab;
    public GameObject bushPrefab;  
    public GameObject grass1Prefab;
    public GameObject grass2Prefab;
    public GameObject instructionsSignPrefab;
    public GameObject springPrefab;
    public GameObject bigDirtPatchPrefab;
    public GameObject smallDirtPatchPrefab;

    public static MountainGenerator Instance { get; private set; }

    /// <summary>
    /// Lets ActivateHeadStart take effect only once until Reset clears it.
    /// </summary>
    private bool IsHeadStartActivated = false;
    /// <summary>
    /// Added to the mountain index for the displayed multiplier and for scoring, and to the number
    /// given to each new Mountain; a head start sets it to the highest peak reached minus one.
    /// </summary>
    private int multiplierOffset = 0;

    private List<Mountain> mountains = new List<Mountain>();
    public int ArrayIndexOfCurrentMountainInPlay {
        get {
            return _arrayIndexOfCurrentMountainInPlay;
        }
        // Assign through this property rather than the field so the label stays in sync; for
        // example index 2 with offset 0 shows "x 3".
        set {
            _arrayIndexOfCurrentMountainInPlay = value;                 
            UIManager.Instance.inGameUI.multiplierText.text = "x " + (value + multiplierOffset + 1).ToString();
        }
    }
    private int _arrayIndexOfCurrentMountainInPlay = 0;

    /// <summary>
    /// Null until the first mountain is generated, which makes FixedUpdate do nothing.
    /// </summary>
    public Mountain CurrentMountainInPlay {
        get {
            return mountains.Count == 0 ? null : mountains[ArrayIndexOfCurrentMountainInPlay];
        }
    }

    public List<Mountain> Mountains {
        get {
            return mountains;
        }        
    }

    private GameObject waterfall;
    /// <summary>
    /// The single waterfall is created lazily under the current container. After Reset destroys
    /// that container, Unity's null check on the destroyed object succeeds, so the next access
    /// builds a fresh waterfall under the new container.
    /// </summary>
    private GameObject Waterfall {
        get {
            if (waterfall == null) {
                waterfall = Instantiate(waterfallPrefab, terrainContainer.transform);
            }
            return waterfall;
        }
    }

    private PoolManager poolManager;

    #region public functions

    void Awake() {
        Instance = this;
        poolManager = new PoolManager();
    }

    /// <summary>
    /// The order matters: TerrainIllustrator is handed the new container before it initializes its
    /// illustration. The index is assigned through the property after the offset is zeroed, so the
    /// label reads "x 1".
    /// </summary>
    public void Reset() {
        StopAllCoroutines();
        poolManager.Reset();
        DestroyImmediate(terrainContainer);
        terrainContainer = Instantiate(terrainContainerPrefab);
        terrainContainer.name = "TerrainContainer";
        TerrainIllustrator.Instance.terrainContainer = terrainContainer;
        TerrainIllustrator.Instance.InitializeIllustration();        
        ConfigureColors();        
        mountains.Clear();
        multiplierOffset = 0;
        ArrayIndexOfCurrentMountainInPlay = 0;
        IsHeadStartActivated = false; 
    }

    /// <summary>
    /// Recolors the referenced prefabs and the carrot base themselves, so objects instantiated from
    /// those prefabs afterwards take the scheme colors; copies made earlier keep their old colors.
    /// </summary>
    public void ConfigureColors() {
        ColorScheme colorScheme = ColorSchemeManager.Instance.ColorScheme;
        bushPrefab.GetComponent<SpriteRenderer>().color = colorScheme.TerrainSecondColor;
        grass1Prefab.GetComponent<SpriteRenderer>().color = colorScheme.TerrainSecondColor;
        grass2Prefab.GetComponent<SpriteRenderer>().color = colorScheme.TerrainSecondColor;
        bigCarrotBase.GetComponent<SpriteRenderer>().color = colorScheme.TerrainSecondColor;
        bigDirtPatchPrefab.GetComponent<SpriteRenderer>().color = colorScheme.TerrainFourthColor;
        smallDirtPatchPrefab.GetComponent<SpriteRenderer>().color = colorScheme.TerrainFourthColor;

    }

    /// <summary>
    /// Inserts a waterfall underneath two mountains
    /// </summary>
    private void InsertWaterfall(Mountain leftMountain, Mountain rightMountain) {
        // Example: a left mountain's right anchor at x 10 and a right mountain's left anchor at x
        // 16 put the waterfall at x 13 with a collider 4.8 wide.
        float middleOfTwoMountains = (leftMountain.RightAnchor.x + rightMountain.LeftAnchor.x) * 0.5f;
        Waterfall.transform.position = new Vector3(middleOfTwoMountains, leftMountain.RightAnchor.y - 4.2f, waterfallPrefab.transform.position.z);
        Waterfall.GetComponent<BoxCollider2D>().size = new Vector2((rightMountain.LeftAnchor.x - leftMountain.RightAnchor.x) * 0.8f, 10.7f);
    }

    /// <summary>
    /// Generates the mountains. Use 'generateImmediately=true' only when it is the first time. In subsequent calls to this function, pass false
    /// so that the terrain generated is queued on the model side and the peaks are smoothed out on a frame-by-frame basis.
    /// </summary>
    public void GenerateMountain(bool generateImmediately = false) {
        // Read before Add, since afterwards the count is never zero.
        bool isFirstMountain = mountains.Count == 0;
        // The anchor is computed before the new mountain is added, so it chains off the current
        // last mountain.
        Mountain mountain = new Mountain(mountains.Count + multiplierOffset, CalculateNextMountainAnchor());
        mountain.Generate(generateImmediately);
        mountains.Add(mountain);
        // With only one waterfall, each new pair takes it from the previous gap.
        if (!isFirstMountain) {
            InsertWaterfall(mountains[mountains.Count - 2], mountains[mountains.Count - 1]);
        }
    }

    #endregion

    #region prebuild functions    

    /// <summary>
    /// The first mountain sits at (-2, 0, 0). Later ones keep the previous right anchor's y and
    /// shift x by 3 + (maxOffset - 3) * f. Here maxOffset is 0.67 of the camera's minimum width
    /// left after the ending platform, the downhill offset and 2.5, and f steps through 0.2, 0.33,
    /// 0.67 and 0.8 as the count grows. Example: a count of 1 with maxOffset 9 gives 3 + 6 * 0.2 =
    /// 4.2.
    /// </summary>
    private Vector3 CalculateNextMountainAnchor() {
        if (mountains.Count == 0) {
            return new Vector3(-2f, 0, 0);
        } else {
            Vector3 anchor = mountains[mountains.Count - 1].RightAnchor;
            float maxOffset = (CameraController.Instance.MinimumWidth - (Mountain.GetLengthOfPlatform(mountains[mountains.Count - 1].EndingPlatform) + CameraController.DefaultDownhillOffsetFromBunny.x + 2.5f)) * 0.67f;
            if (mountains.Count == 1) {
                anchor.x += MIN_OFFSET_BETWEEN_MOUNTAINS + (maxOffset - MIN_OFFSET_BETWEEN_MOUNTAINS) * 0.2f;               
            }
            else if (mountains.Count <= 4) {               
                anchor.x += MIN_OFFSET_BETWEEN_MOUNTAINS + (maxOffset - MIN_OFFSET_BETWEEN_MOUNTAINS) * 0.33f;
            }
            else if (mountains.Count <= 7) {
                anchor.x += MIN_OFFSET_BETWEEN_MOUNTAINS + (maxOffset - MIN_OFFSET_BETWEEN_MOUNTAINS) * 0.67f;
            }
            else {
                anchor.x += MIN_OFFSET_BETWEEN_MOUNTAINS + (maxOffset - MIN_OFFSET_BETWEEN_MOUNTAINS) * 0.8f;
            }
            return anchor;
        }
    }

    #endregion

    #region model functions

    /// <summary>
    /// Get the platform that is at the specific translation left or right of the platform you pass in the parameter
    /// </summary>
    public GameObject GetPlatformRelativeToThisPlatform(GameObject basePlatform, int offset) {
        // Only the current mountain's platforms are searched; a target index outside the list
        // yields null.
        List<GameObject> platforms = CurrentMountainInPlay.Platforms;
        int indexOfBasePlatform = platforms.FindIndex((GameObject platformToFind) => platformToFind == basePlatform);
        int indexOfNewPlatform = indexOfBasePlatform + offset;
        return ((indexOfNewPlatform >= 0 && indexOfNewPlatform < platforms.Count) ? platforms[indexOfNewPlatform] : null);
    }

    public GameObject GetStartingPlatformOfMountain(int mountainIndex) {
        return mountains[mountainIndex].StartingPlatform;
    }

    public GameObject GetPeakPlatformOfMountain(int mountainIndex) {
        return mountains[mountainIndex].PeakPlatform;
    }

    /// <summary>
    /// Expects the first mountain to exist already, so the mountain generated here lands at index 1
    /// and takes its number from the new offset.
    /// </summary>
    public void ActivateHeadStart() {        
        int bunnyLocation = PlayerDataManager.Instance.HighestPeakReached;
        if (!IsHeadStartActivated) {
            multiplierOffset = bunnyLocation - 1;
            GenerateMountain(true);
            mountains[0].PlantSpring();
            mountains[1].UprootBigCarrot();
            IsHeadStartActivated = true;
        }
    }

    public void LowerSpring() {
        mountains[0].LowerSpring();
    }

    /// <summary>
    /// Platforms travelled is half the index distance, truncated toward zero, times the multiplier.
    /// When the credited platform lies on the previous mountain, its index minus that mountain's
    /// count gives a negative position that continues into the current list. Example: credited
    /// index 18 of 20 gives -2; landing at index 4 gives (4 + 2) / 2 = 3, times multiplier 2 = 6.
    /// </summary>
    public int CalculateScore(GameObject lastCreditedPlatform, GameObject lastPlatformLandedOn) {
        if (CurrentMountainInPlay.Platforms.Contains(lastCreditedPlatform)) {
            int platformsTravelled = (CurrentMountainInPlay.Platforms.IndexOf(lastPlatformLandedOn) - CurrentMountainInPlay.Platforms.IndexOf(lastCreditedPlatform)) / 2;
            return platformsTravelled * (ArrayIndexOfCurrentMountainInPlay + multiplierOffset + 1);
        }
        else {
            Mountain previousMountain = mountains[ArrayIndexOfCurrentMountainInPlay - 1];
            int platformsTravelled = (CurrentMountainInPlay.Platforms.IndexOf(lastPlatformLandedOn) - (previousMountain.Platforms.IndexOf(lastCreditedPlatform) - previousMountain.Platforms.Count)) / 2;
            return platformsTravelled * (ArrayIndexOfCurrentMountainInPlay + multiplierOffset + 1);
        }
    }

    public bool IsPlatformPeakOfCurrentMountain(GameObject platform) {
        return CurrentMountainInPlay.PeakPlatform == platform;
    }

    /// <summary>
    /// A revival on a platform outside the current mountain is treated as being on the previous
    /// one, so the index steps back by one.
    /// </summary>
    public void OnBunnyRevived(GameObject platformRevivedOn) {
        if (!CurrentMountainInPlay.Platforms.Contains(platformRevivedOn)) {
            ArrayIndexOfCurrentMountainInPlay--;
        }
    }

    #endregion

    void FixedUpdate() {       
        if (CurrentMountainInPlay != null && !PlayerController.instance.Lost) {
            // If I'm in the latest mountain:            
            if (mountains[mountains.Count - 1].PeakPlatform != null &&  PlayerController.instance.transform.position.x > Mountain.GetCornerOfPlatform(mountains[mountains.Count - 1].PeakPlatform, PlatformCorner.UpperRight).x) {
                // The recycled mountain stays in the list, so stored indices remain valid.
                if (mountains.Count > 1) {
                    mountains[mountains.Count - 2].Recycle();
                }
                GenerateMountain();                
            } else if (PlayerController.instance.transform.position.x > CurrentMountainInPlay.RightAnchor.x + 1.5f) {
                // The else means generating and advancing never happen in the same step.
                ArrayIndexOfCurrentMountainInPlay++;               
            }
        }
    }

}
