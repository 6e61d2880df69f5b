/*
 * Builds one generated mountain as a chain of pooled platform GameObjects, then decorates it,
 * draws its outline and later returns the pieces to their pools. Generate starts GenerateCoroutine
 * on MountainGenerator. That coroutine lays platforms left to right in a fixed order: a head (a
 * long deck on mountain 0, a hanging wall on later ones), then alternating uphill slopes and
 * flats, a three-piece peak, the mirrored downhill part and a tail ending in a second wall. Each
 * platform after the first is anchored at the upper-right corner of the one before it, so list
 * order matches left-to-right placement. The mountain index fixes difficulty and elevation in the
 * constructor, and these set slope angles, flat and waterfall lengths and the number of steps.
 * Carrots, bushes, grass and dirt patches are kept in per-kind lists for Recycle, and each
 * platform's bushes and grass are recorded so SquashDecorationsOfPlatform can animate them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LibraMage;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class Mountain
{
    #region Static Fields

    /// <summary>
    /// Read from the platform prefab's BoxCollider2D in the static constructor; a platform's
    /// localScale.x is its length divided by DEFAULT_PLATFORM_LENGTH, so a scale of 1 means one
    /// default length.
    /// </summary>
    public static readonly float DEFAULT_PLATFORM_LENGTH;
    public static readonly float DEFAULT_PLATFORM_WIDTH;
    /// <summary>
    /// Reciprocals of the defaults, computed once so GeneratePlatform can turn a length into a
    /// scale by multiplying instead of dividing.
    /// </summary>
    public static readonly float INVERSE_DEFAULT_PLATFORM_LENGTH;
    public static readonly float INVERSE_DEFAULT_PLATFORM_WIDTH;

    public const float MIN_FLAT_PLATFORM_LENGTH = 2.5f;
    public const float MAX_FLAT_PLATFORM_LENGTH = 6.5f;

    /// <summary>
    /// Bounds for GetRandomSlopeAngle, in degrees; with its default multiplier every uphill and
    /// downhill step slope falls between 40 and 62.5.
    /// </summary>
    public const float MIN_SLOPED_PLATFORM_ANGLE = 40f;
    public const float MAX_SLOPED_PLATFORM_ANGLE = 62.5f;

    #endregion Static Fields

    #region Private Constants

    #region Peak Platform Structure Constants

    /// <summary>
    /// Fixed peak shape used for every difficulty: a 2.75-long slope rising at 42 degrees, a 6-long
    /// flat peak platform, then the same slope mirrored downward.
    /// </summary>
    private const float PEAK_SLOPE_LENGTH = 2.75f;
    private const float PEAK_SLOPE_ANGLE = 42f;
    private const float PEAK_PLATFORM_LENGTH = 6f;

    #endregion Peak Platform Structure Constants

    // the width of the wet patch on the top of a waterfall before it starts falling down
    private const float WATERFALL_PIT_SIDE_PLATFORM_LENGTH = 20f;

    // the width of the solid ground that we put the instructions sign on
    private const float INSTRUCTIONS_SIGN_PLATFORM_LENGTH = 6f;

    /// <summary>
    /// Elevation used for mountain 0; the uphill loop runs elevation - 2 times, so this gives two
    /// slope-and-flat steps on each side of the peak.
    /// </summary>
    private const int FIRST_MOUNTAIN_ELEVATION = 4;

    /// <summary>
    /// Height above the peak's upper-right corner from which dirt-patch rays are cast downward; the
    /// peak is the highest point, so every ray starts above the terrain it must hit.
    /// </summary>
    private const float PEAK_SLOPE_PLATFORM_MIN_OFFSET_FROM_BOTTOM = 2f;

    /// <summary>
    /// Sprite bounds of the decoration prefabs, filled in by the static constructor; used to space
    /// decorations along a platform and to lift each one by half its height onto the surface.
    /// </summary>
    private static readonly float BUSH_WIDTH;
    private static readonly float BUSH_HEIGHT;

    private static readonly float GRASS1_WIDTH;
    private static readonly float GRASS1_HEIGHT;

    private static readonly float GRASS2_WIDTH;
    private static readonly float GRASS2_HEIGHT;

    /// <summary>
    /// Vertical corrections added to half the sprite height: the first three give each decoration
    /// type's resting height above the platform top, and the SQUASHED ones give the lower height it
    /// is pushed to while squashed.
    /// </summary>
    private const float BUSH_Y_OFFSET = -0.271795f;
    private const float GRASS1_Y_OFFSET = -0.143246f;
    private const float GRASS2_Y_OFFSET = -0.153998f;
    private const float BUSH_SQUASHED_Y_OFFSET = -0.596711f;
    private const float GRASS1_SQUASHED_Y_OFFSET = -0.310711f;
    private const float GRASS2_SQUASHED_Y_OFFSET = -0.384711f;

    /// <summary>
    /// Gap kept between the first or last decoration and the platform's left or right edge.
    /// </summary>
    private const float DECORATION_OFFSET_FROM_EDGES = .2f;

    /// <summary>
    /// Padding added after each decoration slot; both bounds are equal, so Random.Range gives 0.01
    /// every time.
    /// </summary>
    private const float MIN_DECORATION_PADDING = .01f;
    private const float MAX_DECORATION_PADDING = .01f;

    /// <summary>
    /// Dirt-patch pair geometry: the pair's axis takes a random angle in this range, and the two
    /// members sit half of a 0.5 to 1 distance on either side of a shared centre.
    /// </summary>
    private const float MIN_DIRT_PATCH_PAIR_ANGLE = 0f;
    private const float MAX_DIRT_PATCH_PAIR_ANGLE = 360f;

    private const float MIN_DIRT_PATCH_PAIR_DISTANCE = .5f;
    private const float MAX_DIRT_PATCH_PAIR_DISTANCE = 1f;

    /// <summary>
    /// Step between dirt-patch sites, drawn fresh for each site between 2 and 6; it is horizontal
    /// on the slopes and vertical on the waterfall walls.
    /// </summary>
    private const float MIN_DIRT_PATCH_OFFSET = 2f;
    private const float MAX_DIRT_PATCH_OFFSET = 6f;

    /// <summary>
    /// Slope dirt patches stop this far short of the peak platform's corners; the two pairs beside
    /// the peak are placed PEAK_DIRT_PATCH_PADDING left and right of its centre instead.
    /// </summary>
    private const float PEAK_DIRT_PATCH_MARGIN = 2.5f; 
    private const float PEAK_DIRT_PATCH_PADDING = 1.5f; 

    /// <summary>
    /// Wall pairs use an axis of 70 to 90 degrees with a random sign, so the two members stack
    /// nearly vertically along the wall.
    /// </summary>
    private const float MIN_WATERFALL_SIDE_DIRT_PATCH_ANGLE = 70f;
    private const float MAX_WATERFALL_SIDE_DIRT_PATCH_ANGLE = 90f;

    /// <summary>
    /// Chance that a dirt-patch site gets a big-and-small pair instead of a single patch of random
    /// size.
    /// </summary>
    private const float CHANCE_OF_DIRT_PATCH_PAIR = 0.5f;

    /// <summary>
    /// Each eligible flat gets a carrot with probability 0.33, and given that, an arc with
    /// probability 0.2; so about 6.6% of eligible flats get an arc and 26.4% a single carrot.
    /// </summary>
    private const float CHANCE_OF_CARROT = 0.33f;

    private const float CHANCE_OF_CARROT_ARC = 0.2f;
    /// <summary>
    /// Search settings for PlantCarrotArc: carrots are spaced 2 ± 0.01 apart along the jump path,
    /// the time step starts at 0.01 and shrinks toward 0.001 with each reversal, and after 10
    /// reversals the current point is accepted.
    /// </summary>
    private const float DISTANCE_BETWEEN_CARROTS_IN_ARC = 2f;
    private const float CARROT_ARC_MARGIN_OF_ERROR = 0.01f;
    private const float CARROT_ARC_MAX_TIME_STEP = 0.01f;
    private const float CARROT_ARC_MIN_TIMESTEP = 0.001f;
    private const float CARROT_ARC_MAX_FLIP_FLOP_TIMES = 10f;

    /// <summary>
    /// When generation is spread across frames, structure and decoration loops yield after this
    /// many iterations, and the dirt-patch pass yields after covering this much horizontal
    /// distance.
    /// </summary>
    private const int PLATFORM_OPTIMIZATION_YIELD = 10;
    private const float DIRT_PATCH_OPTIMIZATION_YIELD = 40f;

    #endregion Private Constants

    #region Private Fields

    // list of platform and terrain etc GameObjects that are generated
    [SerializeField] private List<GameObject> platforms;
    /// <summary>
    /// Each list holds the pooled objects of one kind that this mountain took from PoolManager, so
    /// Recycle can return each object under the matching pool id.
    /// </summary>
    [SerializeField] private List<GameObject> bushes;
    [SerializeField] private List<GameObject> grass1s;
    [SerializeField] private List<GameObject> grass2s;
    [SerializeField] private List<GameObject> smallDirtPatches;
    [SerializeField] private List<GameObject> bigDirtPatches;
    [SerializeField] private List<GameObject> smallCarrots;
    /// <summary>
    /// The single big carrot is instantiated rather than pooled, and it is removed by
    /// UprootBigCarrot instead of Recycle.
    /// </summary>
    [SerializeField] private GameObject bigCarrot;

    [SerializeField] private List<Mesh> meshes;

    /// <summary>
    /// Maps each decorated platform to the bushes and grass placed on it;
    /// DecorateWithBushesAndGrass fills it and DecorationSquashCoroutine reads it.
    /// </summary>
    [SerializeField] 
    private Dictionary<GameObject, GameObject[]> decorationsOnPlatform 
        = new Dictionary<GameObject, GameObject[]>();

    /// <summary>
    /// The squash coroutine now running, if any, so that a new squash can stop it first;
    /// decorationSquashEnded tells it to leave the pressed phase.
    /// </summary>
    private IEnumerator decorationSquashCoroutine;
    private bool decorationSquashEnded;

    /// <summary>
    /// Rebound shape after a squash: the amplitude decays as e^(-7t) and oscillates with a 0.1 s
    /// period, stopping after 5 half-lives; one half-life is ln 2 / 7 ≈ 0.099 s, so the rebound
    /// lasts about 0.5 s.
    /// </summary>
    private const float DECORATION_SQUASH_DECAY_CONSTANT = 7f;
    private const float DECORATION_SQUASH_DECAY_PERIOD = 0.1f;
    private const float DECORATION_SQUASH_DECAY_END_AFTER_N_HALF_LIVES = 5;

    /// <summary>
    /// Position of this mountain in the sequence, with 0 the first; it selects difficulty,
    /// elevation, flat lengths, the head layout and the peak reward.
    /// </summary>
    private int mountainIndex;

    /// <summary>
    /// Created on first use by PlantSpring, centred over the starting platform.
    /// </summary>
    private GameObject spring;

    // altitude of the top of the mountain
    private int elevation;

    // the Vector3 where to anchor the left base corner of the mountain
    // points where we will build
    private Vector3 leftAnchor;

    // this platform will figure in the tutorial, and indicate where the peak of the mountain is...
    private GameObject peakPlatform;

    // the Skin that the player gets after bouncing on this mountain's peak platform
    private PeakSkin skinReward;

    // how hard it is to traverse this mountain...
    private Difficulty difficulty;

    #endregion Private Fields

    #region Types

    /// <summary>
    /// Ordered from easiest to hardest; ConfigureDifficulty picks one, and it sets the slope bias
    /// and the waterfall platform lengths.
    /// </summary>
    private enum Difficulty
    {
        VeryEasy, Easy, Medium, Hard, VeryHard, Impossible
    }

    #endregion Types

    #region Properties

    #region Public

    public int MountainIndex
    {
        get { return mountainIndex; }
    }

    // returns the point anchoring the left corner of the mountain
    public Vector3 LeftAnchor
    {
        get { return leftAnchor; }
    }

    // returns the last point where the mountain has built, necesarry for MountainGenerator
    public Vector3 RightAnchor
    {
        // Upper-right corner of the ending platform at Count - 2, the last flat before the hanging
        // wall; gives Vector3.zero before any platform exists.
        get { return IsGenerated ? GetCornerOfPlatform(platforms[platforms.Count - 2], PlatformCorner.UpperRight) : Vector3.zero; }
    }

    /// <summary>
    /// Index 1 is the first flat the player stands on: it follows the wall on later mountains and
    /// the long starting deck on mountain 0.
    /// </summary>
    public GameObject StartingPlatform
    {
        get
        {
            if (!IsGenerated)
            {
                throw new Exception("Generate the mountain first ya stoop.");
            }
            return platforms[1];
        }
    }

    public GameObject PeakPlatform
    {
        get
        {
            if (!IsGenerated)
            {
                throw new Exception("Generate the mountain first ya stoop.");
            }
            return peakPlatform;
        }
    }

    /// <summary>
    /// Found by searching the list, so each call is a linear scan; for elevation e the index is 2e
    /// - 1, for example 7 when e is 4.
    /// </summary>
    public int IndexOfPeakPlatform
    {
        get
        {
            if (!IsGenerated)
            {
                throw new Exception("Generate the mountain first ya stoop.");
            }

            return platforms.IndexOf(peakPlatform);
        }
    }

    /// <summary>
    /// Count - 2 skips the wall that GenerateTail adds last, giving the flat at the top of the
    /// drop.
    /// </summary>
    public GameObject EndingPlatform
    {
        get
        {
            if (!IsGenerated)
            {
                throw new Exception("Generate the mountain first ya stoop.");
            }
            return platforms[platforms.Count - 2];
        }
    }

    public List<GameObject> Platforms
    {
        get { return platforms; }
    }

    public List<GameObject> Bushes
    {
        get { return bushes; }
    }

    public List<GameObject> Grass1s
    {
        get { return grass1s; }
    }

    public List<GameObject> Grass2s
    {
        get { return grass2s; }
    }

    public List<GameObject> SmallDirtPatches
    {
        get { return smallDirtPatches; }
    }

    public List<GameObject> BigDirtPatches
    {
        get { return bigDirtPatches; }
    }

    public List<GameObject> SmallCarrots
    {
        get { return smallCarrots; }
    }

    public GameObject BigCarrot
    {
        get { return bigCarrot; }
    }

    public List<Mesh> Meshes
    {
        get
        {
            return meshes;
        }

        set
        {
            meshes = value;
        }
    }
    #endregion

    #region Private

    private bool IsFirstMountain
    {
        get { return mountainIndex == 0; }
    }

    /// <summary>
    /// True as soon as the first platform is added, so the guarded getters already work during
    /// generation; GenerateUphillPartCoroutine relies on this when it reads StartingPlatform.
    /// </summary>
    private bool IsGenerated
    {
        get { return platforms.Count != 0; }
    }

    /// <summary>
    /// Each new platform is anchored to this platform's upper-right corner.
    /// </summary>
    private GameObject LastGeneratedPlatform
    {
        get { return IsGenerated ? platforms[platforms.Count - 1] : null; }
    }

    public PeakSkin SkinReward
    {
        get { return skinReward; }
    }

    /// <summary>
    /// Exponent applied to Random.value in GetRandomSlopeAngle: values above 1 push slopes toward
    /// 40 degrees and values below 1 toward 62.5; any unlisted value falls back to 1.
    /// </summary>
    private float SlopeAngleBiasFactor
    {
        get
        {
            switch (difficulty)
            {
                case Difficulty.VeryEasy:
                    return 2.5f;
                case Difficulty.Easy:
                    return 1.5f;
                case Difficulty.Medium:
                    return 1f;
                case Difficulty.Hard:
                    return .75f;
                case Difficulty.VeryHard:
                    return .5f;
                case Difficulty.Impossible:
                    return .01f;
            }
            return 1f;
        }
    }

    #endregion

    #endregion Properties

    #region Constructors

    /// <summary>
    /// Only sets up empty collections and configuration, and nothing is built until Generate runs;
    /// ConfigureDifficulty and ConfigureElevation read only mountainIndex, so it must be assigned
    /// before them.
    /// </summary>
    public Mountain(int mountainIndex, Vector3 leftAnchor)
    {
        platforms = new List<GameObject>();
        bushes = new List<GameObject>();
        grass1s = new List<GameObject>();
        grass2s = new List<GameObject>();
        smallDirtPatches = new List<GameObject>();
        bigDirtPatches = new List<GameObject>();
        smallCarrots = new List<GameObject>();
        meshes = new List<Mesh>();

        this.leftAnchor = leftAnchor;
        this.mountainIndex = mountainIndex;

        ConfigureDifficulty();
        ConfigureElevation();
    }

    /// <summary>
    /// Runs once, the first time Mountain is used, and reads prefab sizes from
    /// MountainGenerator.Instance, so that instance and its prefabs must exist by then.
    /// </summary>
    static Mountain()
    {
        GameObject bushPrefab = MountainGenerator.Instance.bushPrefab;
        GameObject grass1Prefab = MountainGenerator.Instance.grass1Prefab;
        GameObject grass2Prefab = MountainGenerator.Instance.grass2Prefab;

        Sprite bushSprite = bushPrefab.GetComponent<SpriteRenderer>().sprite;
        Sprite grass1Sprite = grass1Prefab.GetComponent<SpriteRenderer>().sprite;
        Sprite grass2Sprite = grass2Prefab.GetComponent<SpriteRenderer>().sprite;

        // note that both prefabs have some transparency at the bottom of the GameObject, so I could not find their width and height in editor.
        BUSH_WIDTH = bushSprite.bounds.size.x;
        BUSH_HEIGHT = bushSprite.bounds.size.y;

        GRASS1_WIDTH = grass1Sprite.bounds.size.x;
        GRASS1_HEIGHT = grass1Sprite.bounds.size.y;

        GRASS2_WIDTH = grass2Sprite.bounds.size.x;
        GRASS2_HEIGHT = grass2Sprite.bounds.size.y;

        GameObject terrainPrefab = MountainGenerator.Instance.platformPrefab;
        BoxCollider2D terrainPrefabCollider = terrainPrefab.GetComponent<BoxCollider2D>();

        // The collider's size, not the sprite's, defines the unscaled platform: x is the length
        // along the surface and y is the thickness.
        DEFAULT_PLATFORM_LENGTH = terrainPrefabCollider.size.x;
        DEFAULT_PLATFORM_WIDTH = terrainPrefabCollider.size.y;
        INVERSE_DEFAULT_PLATFORM_LENGTH = 1f / DEFAULT_PLATFORM_LENGTH;
        INVERSE_DEFAULT_PLATFORM_WIDTH = 1f / DEFAULT_PLATFORM_WIDTH;
    }

    #endregion Constructors

    #region Public Methods
    #region Main Functions

    /// <summary>
    /// Returns at once; with generateImmediately true the whole mountain is built before this call
    /// returns, and otherwise it is built over later frames.
    /// </summary>
    public void Generate(bool generateImmediately)
    {
        MountainGenerator.Instance.StartCoroutine(GenerateCoroutine(generateImmediately));
    }

    #endregion Main Functions

    #region Generation

    #region Structure Generation

    /// <summary>
    /// Clearing platforms first makes IsGenerated false until GenerateHead adds the first platform.
    /// </summary>
    private IEnumerator GenerateCoroutine(bool generateImmediately)
    {
        platforms.Clear();

        // Each helper started here with false finishes its work before any yield, and Unity runs a
        // started coroutine up to its first yield immediately, so everything is built within this
        // call.
        if (generateImmediately)
        {
            GenerateHead();
            MountainGenerator.Instance.StartCoroutine(GenerateUphillPartCoroutine(false));
            GeneratePeak();
            MountainGenerator.Instance.StartCoroutine(GenerateDownhillPartCoroutine(false));
            GenerateTail();
            Illustrate();

            MountainGenerator.Instance.StartCoroutine(PlantCarrotsIntoMountain(false));
            MountainGenerator.Instance.StartCoroutine(DecorateWithBushesAndGrassCoroutine(false));
            MountainGenerator.Instance.StartCoroutine(InsertDirtPatchesCoroutine(false));
        }
        else
        {
            // Across frames the same steps run in the same order, and each yield return waits for
            // the nested coroutine to finish, so the peak is built only after the uphill part is
            // complete.
            GenerateHead();
            yield return GenerateUphillPartCoroutine();
            GeneratePeak();
            yield return GenerateDownhillPartCoroutine();
            GenerateTail();
            Illustrate();

            // Carrots, decorations and dirt patches come after the structure and need the full
            // platform list: the dirt-patch pass raycasts against the placed platforms, and the
            // decoration pass compares against EndingPlatform.
            yield return PlantCarrotsIntoMountain();
            yield return DecorateWithBushesAndGrassCoroutine(true);

            yield return InsertDirtPatchesCoroutine();
        }

        // The two outer platforms (the deck or left wall at index 0, and the right wall at the
        // end) lose the FlatTerrain or SlopedTerrain tag that GeneratePlatform gave them.
        platforms[0].tag = "Untagged";
        platforms[platforms.Count - 1].tag = "Untagged";
    }

    /// <summary>
    /// Walks only flats, which sit at odd indices before the peak and at peak + 2, peak + 4 and so
    /// on after it; for elevation 4 that is indices 3 and 5, then 9, 11 and 13. The starting
    /// platform and the peak are skipped, but the ending platform is included.
    /// </summary>
    private IEnumerator PlantCarrotsIntoMountain(bool executeAcrossMultipleFrames = true)
    {
        for (int i = 3; i < IndexOfPeakPlatform; i += 2)
        {
            GameObject platform = platforms[i];

            if (UnityEngine.Random.value < CHANCE_OF_CARROT)
            {
                if (UnityEngine.Random.value < CHANCE_OF_CARROT_ARC)
                {
                    if (executeAcrossMultipleFrames)
                    {
                        // An arc runs from the flat two indices back to this one, so its carrots
                        // trace a jump over the slope between them.
                        yield return PlantCarrotArc(GetPlatformRelativeToThisPlatform(platform, -2), platform);
                    }
                    else
                    {
                        // Started separately so that it plants all its carrots now; its only yield
                        // comes after the last carrot.
                        MountainGenerator.Instance.StartCoroutine(PlantCarrotArc(GetPlatformRelativeToThisPlatform(platform, -2), platform, false));
                    }
                }
                else
                {
                    PlantCarrot(platform, true);
                }
            }
        }

        // Starts just past the downhill slope and stops before Count - 1, so the hanging wall
        // never gets a carrot.
        for (int i = IndexOfPeakPlatform + 2; i < platforms.Count - 1; i += 2)
        {
            GameObject platform = platforms[i];

            if (UnityEngine.Random.value < CHANCE_OF_CARROT)
            {
                if (UnityEngine.Random.value < CHANCE_OF_CARROT_ARC)
                {
                    if (executeAcrossMultipleFrames)
                    {
                        yield return PlantCarrotArc(GetPlatformRelativeToThisPlatform(platform, -2), platform);
                    }
                    else
                    {
                        MountainGenerator.Instance.StartCoroutine(PlantCarrotArc(GetPlatformRelativeToThisPlatform(platform, -2), platform, false));
                    }
                }
                else
                {
                    PlantCarrot(platform, true);
                }
            }
        }
    }

    /// <summary>
    /// Mountain 0 gets a 30-long flat deck ending at leftAnchor, with two bushes on it, then a
    /// 4.5-long starting platform; later mountains get a 20-long wall hanging down from leftAnchor,
    /// then a starting platform whose length depends on difficulty.
    /// </summary>
    private void GenerateHead()
    {
        if (IsFirstMountain)
        {
            GameObject bunnyStartingPlatform = GeneratePlatform(30f, 0f, leftAnchor, PlatformCorner.UpperRight);
            DecorateBunnyStartingPlatform(bunnyStartingPlatform);
            // Anchoring this platform's upper-left corner at leftAnchor joins it to the deck's
            // upper-right corner.
            GeneratePlatform(4.5f, 0f, leftAnchor, PlatformCorner.UpperLeft);
        }
        else
        {
            // Rotated 90 degrees and anchored by its upper-right corner, this platform runs
            // downward from leftAnchor and forms the left side of the pit.
            GeneratePlatform(WATERFALL_PIT_SIDE_PLATFORM_LENGTH, MAX_WATERFALL_SIDE_DIRT_PATCH_ANGLE, leftAnchor, PlatformCorner.UpperRight);
            GeneratePlatform(GetRandomWaterfallPlatformLength(), 0f, GetCornerOfPlatform(LastGeneratedPlatform, PlatformCorner.UpperRight), PlatformCorner.UpperLeft);
        }

    }

    /// <summary>
    /// Adds elevation - 2 steps, each a slope followed by a flat; elevation 11 gives 9 steps, and
    /// an elevation of 2 or less adds none.
    /// </summary>
    private IEnumerator GenerateUphillPartCoroutine(bool executeAcrossMultipleFrames = true)
    {
        int numPlatformsGeneratedSinceYielded = 0;
        float groundHeight = GetCornerOfPlatform(StartingPlatform, PlatformCorner.UpperRight).y;

        int currentElevation = 1;

        while (currentElevation < elevation - 1)
        {
            float angle = GetRandomSlopeAngle();
            // Chooses the slope length so that the previous flat plus the slope's horizontal run
            // equals half the camera's minimum width. For example, with a half-width of 10, a
            // previous flat of 4 and a 60 degree slope, the slope is 6 / 0.5 = 12 long and runs 6
            // horizontally.
            float length = (CameraController.Instance.MinimumWidth * 0.5f - LastGeneratedPlatform.transform.localScale.x * Mountain.DEFAULT_PLATFORM_LENGTH) / Mathf.Cos(angle * Mathf.Deg2Rad);

            GeneratePlatform(length, angle, GetCornerOfPlatform(LastGeneratedPlatform, PlatformCorner.UpperRight), PlatformCorner.UpperLeft);

            GeneratePlatform(GetRandomFlatPlatformLength(), 0f, GetCornerOfPlatform(LastGeneratedPlatform, PlatformCorner.UpperRight), PlatformCorner.UpperLeft);

            currentElevation++;

            numPlatformsGeneratedSinceYielded += 1;

            // Counts steps rather than platforms; each step adds two platforms, so the loop yields
            // after 10 steps, or 20 platforms.
            if (numPlatformsGeneratedSinceYielded >= PLATFORM_OPTIMIZATION_YIELD && executeAcrossMultipleFrames)
            {
                numPlatformsGeneratedSinceYielded = 0;
                yield return null;
            }
        }
    }

    /// <summary>
    /// Order matters here: peakPlatform must be set before PlantPeakReward, which may plant the big
    /// carrot on PeakPlatform.
    /// </summary>
    private void GeneratePeak()
    {
        GeneratePlatform(PEAK_SLOPE_LENGTH, PEAK_SLOPE_ANGLE, GetCornerOfPlatform(LastGeneratedPlatform, PlatformCorner.UpperRight), PlatformCorner.UpperLeft);
        peakPlatform = GeneratePlatform(PEAK_PLATFORM_LENGTH, 0f, GetCornerOfPlatform(LastGeneratedPlatform, PlatformCorner.UpperRight), PlatformCorner.UpperLeft);
        PlantPeakReward();
        GeneratePlatform(PEAK_SLOPE_LENGTH, -PEAK_SLOPE_ANGLE, GetCornerOfPlatform(LastGeneratedPlatform, PlatformCorner.UpperRight), PlatformCorner.UpperLeft);
    }

    private void PlantPeakReward()
    {
        // Mountains 1 to 3 show the tease bunny when the saved tease location is this mountain and
        // the reward bunny is not yet owned; under the same conditions mountain 4 gets the reward
        // bunny itself. Both go under the terrain container with a PeakSkin tied to this mountain.
        if (mountainIndex >= 1 && mountainIndex <= 3 && !PeakRewardsManager.Instance.rewardBunny.IsOwned && PlayerDataManager.Instance.TeaseBunnyLocation == mountainIndex)
        {
            GameObject spawnedTeaseBunny = UnityEngine.Object.Instantiate(PeakRewardsManager.Instance.teaseBunny.gameObject, MountainGenerator.Instance.terrainContainer.transform);
            spawnedTeaseBunny.SetActive(true);
            skinReward = spawnedTeaseBunny.AddComponent<PeakSkin>();
            skinReward.Initialize(this, true);
        }
        else if (mountainIndex == 4 && !PeakRewardsManager.Instance.rewardBunny.IsOwned && PlayerDataManager.Instance.TeaseBunnyLocation == mountainIndex)
        {
            GameObject spawnedReward = UnityEngine.Object.Instantiate(PeakRewardsManager.Instance.rewardBunny.gameObject, MountainGenerator.Instance.terrainContainer.transform);
            spawnedReward.SetActive(true);
            skinReward = spawnedReward.AddComponent<PeakSkin>();
            skinReward.Initialize(this, false);
        }
        else
        {
            // In every other case the peak holds the single big carrot.
            PlantCarrot(PeakPlatform, false);
        }
    }

    /// <summary>
    /// Mirrors the uphill loop, but each step adds the flat first, so the slope length is computed
    /// against that new flat, and the slope uses a negative angle.
    /// </summary>
    private IEnumerator GenerateDownhillPartCoroutine(bool executeAcrossMultipleFrames = true)
    {
        int numPlatformsGeneratedSinceYielded = 0;

        float peakHeight = GetCornerOfPlatform(LastGeneratedPlatform, PlatformCorner.UpperRight).y;

        int currentElevation = 1;

        while (currentElevation < elevation - 1)
        {
            GeneratePlatform(GetRandomFlatPlatformLength(), 0f, GetCornerOfPlatform(LastGeneratedPlatform, PlatformCorner.UpperRight), PlatformCorner.UpperLeft);

            float angle = -GetRandomSlopeAngle();
            float length = (CameraController.Instance.MinimumWidth * 0.5f - LastGeneratedPlatform.transform.localScale.x * Mountain.DEFAULT_PLATFORM_LENGTH) / Mathf.Cos(angle * Mathf.Deg2Rad);

            GeneratePlatform(length, angle, GetCornerOfPlatform(LastGeneratedPlatform, PlatformCorner.UpperRight), PlatformCorner.UpperLeft);

            currentElevation++;

            numPlatformsGeneratedSinceYielded += 1;

            if (numPlatformsGeneratedSinceYielded >= PLATFORM_OPTIMIZATION_YIELD && executeAcrossMultipleFrames)
            {
                numPlatformsGeneratedSinceYielded = 0;
                yield return null;
            }
        }
    }

    /// <summary>
    /// Adds a flat of waterfall length, then a 20-long platform rotated -90 degrees that hangs down
    /// from the flat's upper-right corner and forms the right wall of the pit.
    /// </summary>
    private void GenerateTail()
    {
        GeneratePlatform(GetRandomWaterfallPlatformLength(), 0f, GetCornerOfPlatform(LastGeneratedPlatform, PlatformCorner.UpperRight), PlatformCorner.UpperLeft);
        GeneratePlatform(WATERFALL_PIT_SIDE_PLATFORM_LENGTH, -90f, GetCornerOfPlatform(LastGeneratedPlatform, PlatformCorner.UpperRight), PlatformCorner.UpperLeft);
    }

    #endregion Structure Generation

    #region Geometry

    /// <summary>
    /// Takes a pooled platform and sets its rotation, scale and position so the chosen corner lands
    /// exactly on anchor. The offset from that corner to the centre is ±length/2 in x and ±width/2
    /// in y, rotated by the angle; a 6-long flat anchored by its upper-left at (0, 0) gets its
    /// centre at (3, -width/2). Every platform is appended to platforms, so call order defines list
    /// order.
    /// </summary>
    private GameObject GeneratePlatform(float length, float angle, Vector3 anchor, PlatformCorner anchoredCorner = PlatformCorner.UpperLeft)
    {
        GameObject terrain = PoolManager.instance.GetPoolableObject(PoolableObjectId.Platform);

        // Only an exact angle of 0 counts as flat; the step and peak slopes and both walls are
        // tagged SlopedTerrain until GenerateCoroutine untags the two ends.
        terrain.tag = (angle == 0) ? "FlatTerrain" : "SlopedTerrain";

        terrain.transform.rotation = Quaternion.Euler(0, 0, angle);
        // Only x is scaled; y stays 1, so the thickness is always the prefab width, and
        // GetCornerOfPlatform relies on that.
        terrain.transform.localScale = new Vector3(length * Mountain.INVERSE_DEFAULT_PLATFORM_LENGTH, 1, 1);

        Vector3 displacement = new Vector3();
        displacement.x = length / 2 * (anchoredCorner == PlatformCorner.UpperLeft || anchoredCorner == PlatformCorner.LowerLeft ? 1 : -1);
        displacement.y = Mountain.DEFAULT_PLATFORM_WIDTH / 2 * (anchoredCorner == PlatformCorner.LowerLeft || anchoredCorner == PlatformCorner.LowerRight ? 1 : -1);
        displacement = MathUtils.RotateVectorIn2D(displacement, angle * Mathf.Deg2Rad);

        terrain.transform.position = anchor + displacement;

        platforms.Add(terrain);

        return terrain;
    }

    /// <summary>
    /// Reverses GeneratePlatform's placement: half the scaled length and width give the corner's
    /// offset from the centre, which is rotated by the platform's z angle and added to its
    /// position. Throws on a null platform, and LastGeneratedPlatform returns null before any
    /// platform exists.
    /// </summary>
    public static Vector3 GetCornerOfPlatform(GameObject platform, PlatformCorner corner)
    {
        if (platform == null)
        {
            throw new Exception("Can't pass a null platform to GetCornerOfPlatform().");
        }

        Vector3 scale = platform.transform.localScale;

        Vector3 displacement = new Vector3();
        displacement.x = scale.x * Mountain.DEFAULT_PLATFORM_LENGTH / 2;
        displacement.x *= (corner == PlatformCorner.UpperLeft || corner == PlatformCorner.LowerLeft) ? -1 : 1;
        displacement.y = scale.y * Mountain.DEFAULT_PLATFORM_WIDTH / 2;
        displacement.y *= (corner == PlatformCorner.LowerLeft || corner == PlatformCorner.LowerRight) ? -1 : 1;

        float angle = platform.transform.rotation.eulerAngles.z * Mathf.Deg2Rad;
        displacement = MathUtils.RotateVectorIn2D(displacement, angle);

        return platform.transform.position + displacement;
    }

    public static float GetLengthOfPlatform(GameObject platform)
    {
        return platform.transform.localScale.x * Mountain.DEFAULT_PLATFORM_LENGTH;
    }

    /// <summary>
    /// eulerAngles.z comes back in [0, 360), so a -42 degree slope reads as 318; above 180 the code
    /// subtracts 360 (the value of MAX_DIRT_PATCH_PAIR_ANGLE), giving -42 again.
    /// </summary>
    public static float GetCorrectedAngleOfSegment(GameObject segment)
    {
        float angle = segment.transform.rotation.eulerAngles.z;

        if (angle > 180)
        {
            angle -= MAX_DIRT_PATCH_PAIR_ANGLE;
        }

        return angle;
    }

    #endregion Geometry

    #region Decorating

    /// <summary>
    /// Places two bushes on the starting deck, 3.5 and 6.125 units left of the player's start x,
    /// resting on the deck's top. They go into bushes for recycling but not into
    /// decorationsOnPlatform, so they are never squashed.
    /// </summary>
    private void DecorateBunnyStartingPlatform(GameObject bunnyStartingPlatform)
    {
        Vector3 upperLeftCornerOfPlatform = GetCornerOfPlatform(bunnyStartingPlatform, PlatformCorner.UpperLeft);
        Vector3 deckPosition = GameManager.Instance.playerStartPosition;
        float distanceFromCenter = 3.5f;

        GameObject bush = PoolManager.instance.GetPoolableObject(PoolableObjectId.Bush);
        bushes.Add(bush);

        Vector3 bushPosition = new Vector3(deckPosition.x - distanceFromCenter * 1.75f, upperLeftCornerOfPlatform.y + Mountain.BUSH_HEIGHT / 2 + BUSH_Y_OFFSET, MountainGenerator.Instance.terrainContainer.transform.position.z);
        bush.transform.position = bushPosition;

        bush = PoolManager.instance.GetPoolableObject(PoolableObjectId.Bush);

        bushes.Add(bush);

        bushPosition = new Vector3(deckPosition.x - distanceFromCenter, upperLeftCornerOfPlatform.y + Mountain.BUSH_HEIGHT / 2 + BUSH_Y_OFFSET, MountainGenerator.Instance.terrainContainer.transform.position.z);
        bush.transform.position = bushPosition;
    }

    /// <summary>
    /// Decorates the starting platform and the same flats that carrots use, and skips the peak and
    /// the slopes; when spread across frames, it yields after more than 10 platforms.
    /// </summary>
    private IEnumerator DecorateWithBushesAndGrassCoroutine(bool executeAcrossMultipleFrames = true)
    {
        int numPlatformsDecoratedSinceYield = 0;

        for (int i = 1; i < platforms.IndexOf(PeakPlatform); i += 2)
        {
            DecorateWithBushesAndGrass(platforms[i]);

            numPlatformsDecoratedSinceYield++;

            if (numPlatformsDecoratedSinceYield > PLATFORM_OPTIMIZATION_YIELD && executeAcrossMultipleFrames)
            {
                numPlatformsDecoratedSinceYield = 0;
                yield return null;
            }
        }

        for (int i = platforms.IndexOf(PeakPlatform) + 2; i < platforms.Count; i += 2)
        {
            DecorateWithBushesAndGrass(platforms[i]);

            numPlatformsDecoratedSinceYield++;

            if (numPlatformsDecoratedSinceYield > PLATFORM_OPTIMIZATION_YIELD && executeAcrossMultipleFrames)
            {
                numPlatformsDecoratedSinceYield = 0;
                yield return null;
            }
        }
    }

    /// <summary>
    /// Fills the platform in two passes, from its left edge to its centre and from its centre to
    /// its right edge, keeping 0.75 clear on each side of the centre, where carrots and the spring
    /// are placed. Each slot has a 50% chance of holding something. The code then tries a bush at
    /// 20%, otherwise grass1 at 50%, otherwise grass2, each only if it fits before the end of the
    /// pass.
    /// </summary>
    private void DecorateWithBushesAndGrass(GameObject platformToDecorate)
    {
        List<GameObject> decorations = new List<GameObject>();

        Vector3 upperLeftCornerOfPlatform = GetCornerOfPlatform(platformToDecorate, PlatformCorner.UpperLeft);
        Vector3 upperRightCornerOfPlatform = GetCornerOfPlatform(platformToDecorate, PlatformCorner.UpperRight);

        float startX = upperLeftCornerOfPlatform.x + Mountain.DECORATION_OFFSET_FROM_EDGES;

        // On later mountains the starting platform's left edge is the top of the left wall, so
        // decorations start 0.5 further in.
        if (!IsFirstMountain && platformToDecorate == StartingPlatform)
        {
            startX += .5f;
        }

        // The first pass ends at the platform's centre x.
        float endX = platformToDecorate.transform.position.x;
        float offsetFromEdges = .75f;

        bool decoratingToTheLeft = true;

        // Only flats are decorated, so every decoration can use the y of the upper-left corner and
        // advance along x alone.
        while (startX < endX - offsetFromEdges)
        {
            if (UnityEngine.Random.Range(0f, 1f) <= 0.5f) // there is a chance not to plant a decoration there
            {


                if (UnityEngine.Random.Range(0f, 1f) <= 0.2f && startX + Mountain.BUSH_WIDTH + offsetFromEdges < endX)
                {
                    GameObject bush = PoolManager.instance.GetPoolableObject(PoolableObjectId.Bush);
                    bushes.Add(bush);
                    Vector3 bushPosition = new Vector3(startX + Mountain.BUSH_WIDTH / 2, upperLeftCornerOfPlatform.y + Mountain.BUSH_HEIGHT / 2 + BUSH_Y_OFFSET, MountainGenerator.Instance.terrainContainer.transform.position.z);
                    bush.transform.position = bushPosition;
                    decorations.Add(bush);
                    startX += Mountain.BUSH_WIDTH;
                }
                else if (UnityEngine.Random.Range(0f, 1f) <= 0.5f && startX + Mountain.GRASS1_WIDTH + offsetFromEdges < endX)
                {
                    GameObject grass1 = PoolManager.instance.GetPoolableObject(PoolableObjectId.Grass1);
                    grass1s.Add(grass1);
                    Vector3 grass1Position = new Vector3(startX + Mountain.GRASS1_WIDTH / 2, upperLeftCornerOfPlatform.y + Mountain.GRASS1_HEIGHT / 2 + GRASS1_Y_OFFSET, MountainGenerator.Instance.terrainContainer.transform.position.z);
                    grass1.transform.position = grass1Position;

                    bool flip = UnityEngine.Random.Range(0f, 1f) <= 0.5f;

                    if (flip)
                    {
                        // Turning 180 degrees about Y mirrors the sprite but also reverses the
                        // local z axis in world space; forcing the outline's local z negative puts
                        // it at a world z offset of +|z|.
                        grass1.transform.rotation = Quaternion.Euler(0, 180, 0);
                        GameObject outline = grass1.GetComponent<Decoration>().decorationOutline;
                        Vector3 outlinePosition = outline.transform.localPosition;
                        outlinePosition.z = Mathf.Abs(outlinePosition.z) * -1f;
                        outline.transform.localPosition = outlinePosition;
                    }

                    decorations.Add(grass1);
                    startX += Mountain.GRASS1_WIDTH;
                }
                else if (startX + Mountain.GRASS2_WIDTH + offsetFromEdges < endX)
                {
                    GameObject grass2 = PoolManager.instance.GetPoolableObject(PoolableObjectId.Grass2);
                    grass2s.Add(grass2);
                    Vector3 grass2Position = new Vector3(startX + Mountain.GRASS2_WIDTH / 2, upperLeftCornerOfPlatform.y + Mountain.GRASS2_HEIGHT / 2 + GRASS2_Y_OFFSET, MountainGenerator.Instance.terrainContainer.transform.position.z);
                    grass2.transform.position = grass2Position;

                    bool flip = UnityEngine.Random.Range(0f, 1f) <= 0.5f;

                    if (flip)
                    {
                        grass2.transform.rotation = Quaternion.Euler(0, 180, 0);
                        GameObject outline = grass2.GetComponent<Decoration>().decorationOutline;
                        Vector3 outlinePosition = outline.transform.localPosition;
                        outlinePosition.z = Mathf.Abs(outlinePosition.z) * -1f;
                        outline.transform.localPosition = outlinePosition;
                    }

                    decorations.Add(grass2);
                    startX += Mountain.GRASS2_WIDTH;
                }

            }
            // Added whether or not something was placed, so empty slots still advance the position
            // and the loop always ends.
            startX += UnityEngine.Random.Range(Mountain.MIN_DECORATION_PADDING, Mountain.MAX_DECORATION_PADDING);

            // Switches once to the right half, starting 0.75 right of the centre and ending
            // DECORATION_OFFSET_FROM_EDGES before the right edge; on the ending platform beside
            // the right wall it ends 0.7 before that edge.
            if (startX >= endX - offsetFromEdges && decoratingToTheLeft)
            {
                startX = endX + offsetFromEdges;
                endX = upperRightCornerOfPlatform.x;
                offsetFromEdges = Mountain.DECORATION_OFFSET_FROM_EDGES;

                if (platformToDecorate == EndingPlatform)
                {
                    offsetFromEdges += 0.5f;
                }

                decoratingToTheLeft = false;
            }
        }

        // Dictionary.Add throws if this platform is already a key, so each platform can be
        // decorated only once per mountain.
        decorationsOnPlatform.Add(platformToDecorate, decorations.ToArray());
    }

    /// <summary>
    /// Places the carrot above the platform's centre, raising small and big carrots by different
    /// amounts.
    /// </summary>
    private void PlantCarrot(GameObject platform, bool isSmallCarrot)
    {
        Vector3 carrotPosition = platform.transform.position;
        carrotPosition.y += isSmallCarrot ? 0.6745f : 0.806137f;
        PlantCarrot(carrotPosition, isSmallCarrot);
    }

    /// <summary>
    /// Small carrots come from the pool and are tracked for Recycle, while a big carrot is a new
    /// instance that replaces the bigCarrot reference; both are parented to the terrain container
    /// and take its z.
    /// </summary>
    private void PlantCarrot(Vector3 position, bool isSmallCarrot)
    {
        GameObject carrot = isSmallCarrot ? PoolManager.instance.GetPoolableObject(PoolableObjectId.SmallCarrot) :
              UnityEngine.Object.Instantiate(MountainGenerator.Instance.bigCarrotPrefab);

        carrot.transform.parent = MountainGenerator.Instance.terrainContainer.transform;
        position.z = MountainGenerator.Instance.terrainContainer.transform.position.z;
        carrot.transform.position = position;

        if (isSmallCarrot)
        {
            smallCarrots.Add(carrot);
        }
        else
        {
            bigCarrot = carrot;
        }
    }

    /// <summary>
    /// Plants 7 carrots along the parabola the bunny would follow from fromPlatform to toPlatform:
    /// the first at toPlatform, then six more found by stepping time backward from the landing.
    /// Each point follows p(t) = g·t²/2 + v·t + start and is placed 2 units from the one before.
    /// </summary>
    private IEnumerator PlantCarrotArc(GameObject fromPlatform, GameObject toPlatform, bool executeAcrossMultipleFrames = true)
    {
        float durationOfJump;

        Vector3 bunnyVelocity = CalculateBunnyVelocityBetweenPlatforms(fromPlatform, toPlatform, out durationOfJump);

        int numCarrotsPlanted = 0;
        int numCarrotsToPlant = 7;
        int numTimeIntervals = numCarrotsToPlant + 1;

        float timeInterval = durationOfJump / numTimeIntervals;

        Vector3 startingPosition = fromPlatform.transform.position;
        startingPosition.y += PlayerController.Y_OFFSET_BETWEEN_BUNNY_AND_TERRAIN_CENTERS; // this is the height of the player bunny (0.635 width 1 * 1.528 Local scale Y(1.5)) + unique offsets from peak platform (0.24) + 0.086137
        Vector3 endPosition = toPlatform.transform.position;
        endPosition.y += PlayerController.Y_OFFSET_BETWEEN_BUNNY_AND_TERRAIN_CENTERS;

        Vector3 gravity = PlayerController.instance.GRAVITY;

        // no need to calculate for time = 0
        PlantCarrot(toPlatform, true);
        numCarrotsPlanted++;

        Vector3 lastPositionPlantedIn = endPosition;
        Vector3 currentPosition = endPosition;

        // Time is not reset between carrots, so each search continues backward from the point
        // where the previous carrot was found.
        float elapsedTime = durationOfJump;
        bool isDecreasingTimeStep = true;
        int numTimesFlipFlopped = 0;
        float timeStep = CARROT_ARC_MAX_TIME_STEP;

        // we start at time = duration, and as soon as we land enough distance away from the previous position,
        // we stop and move to the next time step,
        // until we reach time = 0

        while (numCarrotsPlanted != numCarrotsToPlant)
        {
            // Searches for the time whose point lies 2 ± 0.01 from the last carrot: it steps
            // backward until the distance passes 1.99, then forward until it drops under 2.01, and
            // so on, with each reversal shrinking the step.
            float currentDistance = Vector3.Distance(currentPosition, lastPositionPlantedIn);

            while (true)
            {
                if (currentDistance > DISTANCE_BETWEEN_CARROTS_IN_ARC - CARROT_ARC_MARGIN_OF_ERROR && isDecreasingTimeStep)
                {
                    isDecreasingTimeStep = false;
                    numTimesFlipFlopped++;
                    // After the first reversal the step is Lerp(0.01, 0.001, 0.2) = 0.0082, and
                    // after the ninth it reaches 0.001; at the tenth reversal the current point is
                    // accepted.
                    timeStep = Mathf.Lerp(CARROT_ARC_MAX_TIME_STEP, CARROT_ARC_MIN_TIMESTEP, (numTimesFlipFlopped + 1f) / CARROT_ARC_MAX_FLIP_FLOP_TIMES);
                }
                else if (currentDistance < DISTANCE_BETWEEN_CARROTS_IN_ARC + CARROT_ARC_MARGIN_OF_ERROR && !isDecreasingTimeStep)
                {
                    isDecreasingTimeStep = true;
                    numTimesFlipFlopped++;
                    timeStep = Mathf.Lerp(CARROT_ARC_MAX_TIME_STEP, CARROT_ARC_MIN_TIMESTEP, (numTimesFlipFlopped + 1f) / CARROT_ARC_MAX_FLIP_FLOP_TIMES);
                }

                if (Mathf.Abs(currentDistance - DISTANCE_BETWEEN_CARROTS_IN_ARC) < CARROT_ARC_MARGIN_OF_ERROR || numTimesFlipFlopped == CARROT_ARC_MAX_FLIP_FLOP_TIMES)
                {
                    break;
                }

                elapsedTime += timeStep * (isDecreasingTimeStep ? -1f : 1f);

                currentPosition = gravity * Mathf.Pow(elapsedTime, 2f) / 2f + bunnyVelocity * elapsedTime + startingPosition;

                currentDistance = Vector3.Distance(currentPosition, lastPositionPlantedIn);
            }

            PlantCarrot(currentPosition, true);

            lastPositionPlantedIn = currentPosition;
            numCarrotsPlanted++;

            // Each new carrot restarts the search walking backward, but the step size keeps its
            // last value until the next reversal changes it.
            isDecreasingTimeStep = true;
            numTimesFlipFlopped = 0;

            if (executeAcrossMultipleFrames)
            {
                yield return null;
            }
        }

        // With executeAcrossMultipleFrames false this is the only yield, so all carrots are
        // already planted by this point.
        yield return null;
    }

    /// <summary>
    /// Creates the spring only once and leaves an existing one in place; it sits 0.89 above the
    /// starting platform's centre.
    /// </summary>
    public void PlantSpring()
    {
        if (spring == null)
        {
            spring = UnityEngine.Object.Instantiate(MountainGenerator.Instance.springPrefab, MountainGenerator.Instance.terrainContainer.transform);
            Vector3 springPosition = StartingPlatform.transform.position;
            springPosition.y += 0.89f;
            spring.transform.position = springPosition;
        }
    }

    /// <summary>
    /// Moves the planted spring down to 0.36 above the starting platform's centre; PlantSpring must
    /// have run first.
    /// </summary>
    public void LowerSpring()
    {
        if (spring == null)
        {
            throw new Exception("Attempting to lower a null spring.");
        }

        Vector3 lowerPosition = StartingPlatform.transform.position;
        lowerPosition.y += 0.36f;
        spring.transform.position = lowerPosition;
    }

    #endregion Decorating

    #region Illustrating

    /// <summary>
    /// Sends the mountain's top outline to TerrainIllustrator as parallel x and y arrays: each
    /// platform's upper-left corner plus the last platform's upper-right corner. For the walls
    /// these corners are the bottom ends, so the outline runs down both sides. On mountain 0 the
    /// deck at index 0 is drawn separately and left out.
    /// </summary>
    private void Illustrate()
    {
        int startingPoint = 0;

        if (IsFirstMountain)
        {
            IllustrateBunnyStartingPlatform();

            startingPoint = 1;
        }

        List<float> xPositions = new List<float>();
        List<float> yPositions = new List<float>();

        for (int i = startingPoint; i < platforms.Count; i++)
        {
            Vector3 upperLeftCornerOfPlatform = GetCornerOfPlatform(platforms[i], PlatformCorner.UpperLeft);
            xPositions.Add(upperLeftCornerOfPlatform.x);
            yPositions.Add(upperLeftCornerOfPlatform.y);

            if (i == platforms.Count - 1)
            {
                Vector3 upperRightCornerOfPlatform = GetCornerOfPlatform(platforms[i], PlatformCorner.UpperRight);
                xPositions.Add(upperRightCornerOfPlatform.x);
                yPositions.Add(upperRightCornerOfPlatform.y);
            }
        }

        // the peak is always equal to the point where the peak platform starts
        float actualPeakHeight = GetCornerOfPlatform(PeakPlatform, PlatformCorner.UpperLeft).y;

        TerrainIllustrator.Instance.IllustrateMountain(this, xPositions.ToArray(), yPositions.ToArray(), actualPeakHeight, mountainIndex == 0);
    }

    private void IllustrateBunnyStartingPlatform()
    {
        Vector3 upperLeftCornerOfPlatform = GetCornerOfPlatform(platforms[0], PlatformCorner.UpperLeft);
        Vector3 upperRightCornerOfPlatform = GetCornerOfPlatform(platforms[0], PlatformCorner.UpperRight);

        TerrainIllustrator.Instance.IllustrateStartingPlatform
        (
            new float[] { upperLeftCornerOfPlatform.x, upperRightCornerOfPlatform.x },
            new float[] { upperLeftCornerOfPlatform.y, upperRightCornerOfPlatform.y }
        );
    }
    #endregion Illustrating

    #region Random Values

    /// <summary>
    /// Flat lengths narrow as the index rises up to 8, and index 9 onward uses 2.5 to 3; a negative
    /// index reaches the default case.
    /// </summary>
    private float GetRandomFlatPlatformLength()
    {
        if (mountainIndex < 9)
            switch (mountainIndex)
            {
                case 0:
                    return UnityEngine.Random.Range(5.5f, 6f);
                case 1:
                    return UnityEngine.Random.Range(4f, 5f);
                case 2:
                    return UnityEngine.Random.Range(3.65f, 4.9f);
                case 3:
                    return UnityEngine.Random.Range(3.50f, 4.8f);
                case 4:
                    return UnityEngine.Random.Range(3.35f, 4.7f);
                case 5:
                    return UnityEngine.Random.Range(3.20f, 4.6f);
                case 6:
                    return UnityEngine.Random.Range(2.50f, 3.50f);
                case 7:
                    return UnityEngine.Random.Range(2.50f, 3.35f);
                case 8:
                    return UnityEngine.Random.Range(2.50f, 3.20f);
                default:
                    return UnityEngine.Random.Range(3.40f, 5f);
            }

        return UnityEngine.Random.Range(2.5f, 3f);
    }

    /// <summary>
    /// Length of the flats beside each wall (the starting platform on later mountains, and the
    /// ending platform), which shrinks as difficulty rises; Impossible always gives 3.75.
    /// </summary>
    private float GetRandomWaterfallPlatformLength()
    {
        switch (difficulty)
        {
            case Difficulty.VeryEasy:
                return UnityEngine.Random.Range(5.6f, 6f);
            case Difficulty.Easy:
                return UnityEngine.Random.Range(5f, 5.75f);
            case Difficulty.Medium:
                return UnityEngine.Random.Range(3.75f, 5.5f);
            case Difficulty.Hard:
                return UnityEngine.Random.Range(3.75f, 4.5f);
            case Difficulty.VeryHard:
                return UnityEngine.Random.Range(3.75f, 4f);
            case Difficulty.Impossible:
                return 3.75f;
        }
        return UnityEngine.Random.Range(3.75f, 5.5f);
    }

    /// <summary>
    /// Maps Random.value r in [0, 1] to 40 + (62.5·m - 40)·r^bias. With bias 2.5 (VeryEasy), r =
    /// 0.5 gives 0.5^2.5 ≈ 0.177, about 44 degrees; with bias 0.5 (VeryHard), the same r gives
    /// about 55.9 degrees.
    /// </summary>
    private float GetRandomSlopeAngle(float maxSlopeAngleMultiplier = 1f)
    {
        return MIN_SLOPED_PLATFORM_ANGLE + (MAX_SLOPED_PLATFORM_ANGLE * maxSlopeAngleMultiplier - MIN_SLOPED_PLATFORM_ANGLE) * Mathf.Pow(UnityEngine.Random.value, SlopeAngleBiasFactor);
    }

    /// <summary>
    /// Buries dirt patches in three sweeps: left of the peak (ending with two fixed pairs beside
    /// the peak), right of the peak, then down the walls. Slope sites are found by raycasting
    /// straight down onto the Ground layer, so the platform colliders must already be in place.
    /// </summary>
    private IEnumerator InsertDirtPatchesCoroutine(bool executeAcrossMultipleFrames = true)
    {
        float xCoveredSinceYielded = 0;

        // first the easy part of the mountain
        float startX = GetCornerOfPlatform(platforms[0], PlatformCorner.UpperLeft).x + PEAK_DIRT_PATCH_MARGIN;
        float endX = GetCornerOfPlatform(PeakPlatform, PlatformCorner.UpperLeft).x - PEAK_DIRT_PATCH_MARGIN;
        // Rays start 2 above the peak, the highest point, so each one hits the top of whatever
        // platform lies below.
        float rayY = GetCornerOfPlatform(PeakPlatform, PlatformCorner.UpperRight).y + PEAK_SLOPE_PLATFORM_MIN_OFFSET_FROM_BOTTOM;
        // Patches are buried between 1.4 and 1.5 below the surface, and the same depth is used for
        // every site in one call.
        float dirtPatchDepth = 1.4000001f;

        dirtPatchDepth += UnityEngine.Random.Range(0, Mountain.DECORATION_SQUASH_DECAY_PERIOD);

        // A single-element buffer keeps only the first hit along each ray.
        RaycastHit2D[] raycastResults = new RaycastHit2D[1];
        LayerMask layerMask = LayerMask.GetMask("Ground");

        float currentX = startX;
        bool isDecoratingToTheLeftOfPeak = true;

        while (currentX < endX)
        {
            Physics2D.RaycastNonAlloc(new Vector2(currentX, rayY), Vector2.down, raycastResults, Mathf.Infinity, layerMask);

            // here, we'll take some measures to improve our changes of not hitting the seams of two contiguous platforms directly.
            // we'll do this the (suboptimal) way: incremementing the X position of the raycast by a small value if too close to the edge of any platform.
            // this guarantees that each dirt patch will keep in clear view throughout the whole game...
            while (Mathf.Abs(raycastResults[0].point.x - GetCornerOfPlatform(raycastResults[0].collider.gameObject, PlatformCorner.UpperLeft).x) <= 0.8333333f
                || Mathf.Abs(raycastResults[0].point.x - GetCornerOfPlatform(raycastResults[0].collider.gameObject, PlatformCorner.UpperRight).x) <= 0.8333333f)
            {
                // Each nudge moves 0.833 to the right and casts again, until the hit point is more
                // than 0.833 from both top corners of the platform it landed on.
                currentX += 0.8333333f;

                Physics2D.RaycastNonAlloc(new Vector2(currentX, rayY), Vector2.down, raycastResults, Mathf.Infinity, layerMask);
            }

            // Dividing the depth by the cosine of the surface angle gives a vertical drop whose
            // perpendicular distance below a slope equals the depth; on a 60 degree slope, 1.4 /
            // 0.5 = 2.8 straight down.
            Vector2 dirtPatchOffset = Vector2.down;
            dirtPatchOffset *= dirtPatchDepth;
            dirtPatchOffset /= Mathf.Cos(GetCorrectedAngleOfSegment(raycastResults[0].collider.gameObject) * Mathf.Deg2Rad);

            Vector3 dirtPatchCenter = raycastResults[0].point;
            dirtPatchCenter.x += dirtPatchOffset.x;
            dirtPatchCenter.y += dirtPatchOffset.y;
            dirtPatchCenter.z = MountainGenerator.Instance.smallDirtPatchPrefab.transform.position.z;

            // A pair shares one centre: one member sits at +offset and the other at -offset after
            // a half-turn, with one big and one small patch in random order; each patch is turned
            // by a random 0, 90, 180 or 270 degrees.
            if (UnityEngine.Random.value <= CHANCE_OF_DIRT_PATCH_PAIR)
            {
                float angleOfPair = UnityEngine.Random.Range(MIN_DIRT_PATCH_PAIR_ANGLE, MAX_DIRT_PATCH_PAIR_ANGLE);
                angleOfPair *= (UnityEngine.Random.value < .5) ? 1 : -1;
                float distanceBetweenPair = UnityEngine.Random.Range(MIN_DIRT_PATCH_PAIR_DISTANCE, MAX_DIRT_PATCH_PAIR_DISTANCE);
                bool isFirstMemberBig = UnityEngine.Random.value < .5f;

                Vector3 offsetOfPairMember = Vector3.right;
                offsetOfPairMember *= distanceBetweenPair / 2;
                offsetOfPairMember = MathUtils.RotateVectorIn2D(offsetOfPairMember, angleOfPair * Mathf.Deg2Rad);

                GameObject dirtPatch;

                if (isFirstMemberBig)
                {
                    dirtPatch = PoolManager.instance.GetPoolableObject(PoolableObjectId.BigDirtPatch);
                    bigDirtPatches.Add(dirtPatch);
                }
                else
                {
                    dirtPatch = PoolManager.instance.GetPoolableObject(PoolableObjectId.SmallDirtPatch);
                    smallDirtPatches.Add(dirtPatch);
                }

                dirtPatch.transform.position = dirtPatchCenter + offsetOfPairMember;
                dirtPatch.transform.rotation = Quaternion.Euler(0, 0, UnityEngine.Random.Range(0, 4) * 90);

                offsetOfPairMember = MathUtils.RotateVectorIn2D(offsetOfPairMember, Mathf.PI);

                if (isFirstMemberBig)
                {
                    dirtPatch = PoolManager.instance.GetPoolableObject(PoolableObjectId.SmallDirtPatch);
                    smallDirtPatches.Add(dirtPatch);
                }
                else
                {
                    dirtPatch = PoolManager.instance.GetPoolableObject(PoolableObjectId.BigDirtPatch);
                    bigDirtPatches.Add(dirtPatch);
                }

                dirtPatch.transform.position = dirtPatchCenter + offsetOfPairMember;
                dirtPatch.transform.rotation = Quaternion.Euler(0, 0, UnityEngine.Random.Range(0, 4) * 90);
            }
            else
            {
                GameObject dirtPatch;

                if (UnityEngine.Random.value < .5f)
                {
                    dirtPatch = PoolManager.instance.GetPoolableObject(PoolableObjectId.SmallDirtPatch);
                    smallDirtPatches.Add(dirtPatch);
                }
                else
                {
                    dirtPatch = PoolManager.instance.GetPoolableObject(PoolableObjectId.BigDirtPatch);
                    bigDirtPatches.Add(dirtPatch);
                }

                dirtPatch.transform.position = dirtPatchCenter;
                dirtPatch.transform.rotation = Quaternion.Euler(0, 0, UnityEngine.Random.Range(0, 4) * 90);
            }

            float randomOffset = UnityEngine.Random.Range(MIN_DIRT_PATCH_OFFSET, MAX_DIRT_PATCH_OFFSET);

            // When the next step would pass endX on the left side, the two peak pairs are placed
            // and the sweep jumps to the right side; on the right side the sweep ends there.
            if (currentX + randomOffset >= endX)
            {
                if (isDecoratingToTheLeftOfPeak)
                {
                    // Midpoint of the peak platform's top; the peak is flat, so the depth needs no
                    // cosine correction.
                    Vector3 peakCenter = (GetCornerOfPlatform(PeakPlatform, PlatformCorner.UpperLeft) + GetCornerOfPlatform(PeakPlatform, PlatformCorner.UpperRight)) / 2;
                    dirtPatchOffset = Vector2.down;
                    dirtPatchOffset *= dirtPatchDepth;

                    // first do the left pair
                    dirtPatchCenter = peakCenter;
                    dirtPatchCenter.x -= Mountain.PEAK_DIRT_PATCH_PADDING;
                    dirtPatchCenter.y += dirtPatchOffset.y;
                    dirtPatchCenter.z = MountainGenerator.Instance.smallDirtPatchPrefab.transform.position.z;

                    float angleOfPair = UnityEngine.Random.Range(MIN_DIRT_PATCH_PAIR_ANGLE, MAX_DIRT_PATCH_PAIR_ANGLE);
                    angleOfPair *= (UnityEngine.Random.value < .5) ? 1 : -1;
                    // The left peak pair's axis is set to -45 degrees here, and the right pair
                    // uses +45 after the sign flip below.
                    angleOfPair = -45f; // for reference

                    float distanceBetweenPair = UnityEngine.Random.Range(MIN_DIRT_PATCH_PAIR_DISTANCE, MAX_DIRT_PATCH_PAIR_DISTANCE);
                    bool isFirstMemberBig = UnityEngine.Random.value < .5f;

                    // Drawn once and shared by the big and small patches of both peak pairs.
                    int bigPatchRotationInDegrees = UnityEngine.Random.Range(0, 4) * 90;
                    int smallPatchRotationInDegrees = UnityEngine.Random.Range(0, 4) * 90;

                    Vector3 offsetOfPairMember = Vector3.right;
                    offsetOfPairMember *= distanceBetweenPair / 2;
                    offsetOfPairMember = MathUtils.RotateVectorIn2D(offsetOfPairMember, angleOfPair * Mathf.Deg2Rad);

                    GameObject dirtPatch;

                    if (isFirstMemberBig)
                    {
                        dirtPatch = PoolManager.instance.GetPoolableObject(PoolableObjectId.BigDirtPatch);
                        bigDirtPatches.Add(dirtPatch);
                    }
                    else
                    {
                        dirtPatch = PoolManager.instance.GetPoolableObject(PoolableObjectId.SmallDirtPatch);
                        smallDirtPatches.Add(dirtPatch);
                    }

                    dirtPatch.transform.position = dirtPatchCenter + offsetOfPairMember;
                    dirtPatch.transform.rotation = Quaternion.Euler(0, 0, isFirstMemberBig ? bigPatchRotationInDegrees : smallPatchRotationInDegrees);

                    offsetOfPairMember = MathUtils.RotateVectorIn2D(offsetOfPairMember, Mathf.PI);

                    if (isFirstMemberBig)
                    {
                        dirtPatch = PoolManager.instance.GetPoolableObject(PoolableObjectId.SmallDirtPatch);
                        smallDirtPatches.Add(dirtPatch);
                    }
                    else
                    {
                        dirtPatch = PoolManager.instance.GetPoolableObject(PoolableObjectId.BigDirtPatch);
                        bigDirtPatches.Add(dirtPatch);
                    }

                    dirtPatch.transform.position = dirtPatchCenter + offsetOfPairMember;
                    dirtPatch.transform.rotation = Quaternion.Euler(0, 0, isFirstMemberBig ? smallPatchRotationInDegrees : bigPatchRotationInDegrees);

                    // then do the right pair
                    dirtPatchCenter = peakCenter;
                    dirtPatchCenter.x += Mountain.PEAK_DIRT_PATCH_PADDING;
                    dirtPatchCenter.y += dirtPatchOffset.y;
                    dirtPatchCenter.z = MountainGenerator.Instance.smallDirtPatchPrefab.transform.position.z;

                    // The right pair mirrors the left pair's angle and swaps which member is
                    // the big one.
                    angleOfPair *= -1;
                    isFirstMemberBig = !isFirstMemberBig;

                    offsetOfPairMember = Vector3.right;
                    offsetOfPairMember *= distanceBetweenPair / 2;
                    offsetOfPairMember = MathUtils.RotateVectorIn2D(offsetOfPairMember, angleOfPair * Mathf.Deg2Rad);

                    if (isFirstMemberBig)
                    {
                        dirtPatch = PoolManager.instance.GetPoolableObject(PoolableObjectId.BigDirtPatch);
                        bigDirtPatches.Add(dirtPatch);
                    }
                    else
                    {
                        dirtPatch = PoolManager.instance.GetPoolableObject(PoolableObjectId.SmallDirtPatch);
                        smallDirtPatches.Add(dirtPatch);
                    }

                    dirtPatch.transform.position = dirtPatchCenter + offsetOfPairMember;
                    dirtPatch.transform.rotation = Quaternion.Euler(0, 0, isFirstMemberBig ? bigPatchRotationInDegrees : smallPatchRotationInDegrees + 123);

                    offsetOfPairMember = MathUtils.RotateVectorIn2D(offsetOfPairMember, Mathf.PI);

                    if (isFirstMemberBig)
                    {
                        dirtPatch = PoolManager.instance.GetPoolableObject(PoolableObjectId.SmallDirtPatch);
                        smallDirtPatches.Add(dirtPatch);
                    }
                    else
                    {
                        dirtPatch = PoolManager.instance.GetPoolableObject(PoolableObjectId.BigDirtPatch);
                        bigDirtPatches.Add(dirtPatch);
                    }

                    dirtPatch.transform.position = dirtPatchCenter + offsetOfPairMember;
                    dirtPatch.transform.rotation = Quaternion.Euler(0, 0, isFirstMemberBig ? smallPatchRotationInDegrees + 123 : bigPatchRotationInDegrees);

                    // and now we prepare to do the second part of the mountain
                    currentX = GetCornerOfPlatform(PeakPlatform, PlatformCorner.UpperRight).x + Mountain.PEAK_DIRT_PATCH_MARGIN;
                    endX = GetCornerOfPlatform(platforms[platforms.Count - 1], PlatformCorner.UpperRight).x - 1;

                    isDecoratingToTheLeftOfPeak = false;
                }
                else
                {
                    break;
                }
            }
            else
            {
                currentX += randomOffset;
                xCoveredSinceYielded += randomOffset;

                // Yields after more than 40 units of horizontal travel; the nudges away from seams
                // are not counted.
                if (xCoveredSinceYielded > DIRT_PATCH_OPTIMIZATION_YIELD && executeAcrossMultipleFrames)
                {
                    xCoveredSinceYielded = 0;
                    yield return null;
                }
            }
        }

        // now the waterfall parts

        Vector3 upperLeftCornerOfStartingPlatform = GetCornerOfPlatform(StartingPlatform, PlatformCorner.UpperLeft);
        Vector3 upperRightCornerOfEndingPlatform = GetCornerOfPlatform(EndingPlatform, PlatformCorner.UpperRight);

        // Mountain 0 has no left wall, so only its right wall gets patches.
        bool isDecoratingLeftWaterfallSide = IsFirstMountain ? false : true;
        // Wall patches start 4 to 6 below the top of the wall.
        float currentY = isDecoratingLeftWaterfallSide ? upperLeftCornerOfStartingPlatform.y - UnityEngine.Random.Range(4f, 6f) : upperRightCornerOfEndingPlatform.y - UnityEngine.Random.Range(4f, 6f);

        while (currentY > TerrainIllustrator.Instance.CAMERA_BOTTOM_LIMIT)
        {
            // Each patch sits inside the wall, set in horizontally by the burial depth from the
            // top corner's x, at a fixed z of -6.
            Vector3 dirtPatchPosition = new Vector3(isDecoratingLeftWaterfallSide ? upperLeftCornerOfStartingPlatform.x + dirtPatchDepth : upperRightCornerOfEndingPlatform.x - dirtPatchDepth, currentY, -6f);

            if (UnityEngine.Random.value < CHANCE_OF_DIRT_PATCH_PAIR)
            {
                float angleOfPair = UnityEngine.Random.Range(MIN_WATERFALL_SIDE_DIRT_PATCH_ANGLE, MAX_WATERFALL_SIDE_DIRT_PATCH_ANGLE);
                angleOfPair *= (UnityEngine.Random.value < .5) ? 1 : -1;
                float distanceBetweenPair = UnityEngine.Random.Range(MIN_DIRT_PATCH_PAIR_DISTANCE, MAX_DIRT_PATCH_PAIR_DISTANCE);
                bool isFirstMemberBig = UnityEngine.Random.value < .5f;

                Vector3 offsetOfPairMember = Vector3.right;
                offsetOfPairMember *= distanceBetweenPair / 2;
                offsetOfPairMember = MathUtils.RotateVectorIn2D(offsetOfPairMember, angleOfPair * Mathf.Deg2Rad);

                GameObject dirtPatch;

                if (isFirstMemberBig)
                {
                    dirtPatch = PoolManager.instance.GetPoolableObject(PoolableObjectId.BigDirtPatch);
                    bigDirtPatches.Add(dirtPatch);
                }
                else
                {
                    dirtPatch = PoolManager.instance.GetPoolableObject(PoolableObjectId.SmallDirtPatch);
                    smallDirtPatches.Add(dirtPatch);
                }

                dirtPatch.transform.position = dirtPatchPosition + offsetOfPairMember;
                dirtPatch.transform.rotation = Quaternion.Euler(0, 0, UnityEngine.Random.Range(0, 4) * 90);

                offsetOfPairMember = MathUtils.RotateVectorIn2D(offsetOfPairMember, Mathf.PI);

                if (isFirstMemberBig)
                {
                    dirtPatch = PoolManager.instance.GetPoolableObject(PoolableObjectId.SmallDirtPatch);
                    smallDirtPatches.Add(dirtPatch);
                }
                else
                {
                    dirtPatch = PoolManager.instance.GetPoolableObject(PoolableObjectId.BigDirtPatch);
                    bigDirtPatches.Add(dirtPatch);
                }

                dirtPatch.transform.position = dirtPatchPosition + offsetOfPairMember;
                dirtPatch.transform.rotation = Quaternion.Euler(0, 0, UnityEngine.Random.Range(0, 4) * 90);
            }
            else
            {
                GameObject dirtPatch;

                if (UnityEngine.Random.value < .5f)
                {
                    dirtPatch = PoolManager.instance.GetPoolableObject(PoolableObjectId.SmallDirtPatch);
                    smallDirtPatches.Add(dirtPatch);
                }
                else
                {
                    dirtPatch = PoolManager.instance.GetPoolableObject(PoolableObjectId.BigDirtPatch);
                    bigDirtPatches.Add(dirtPatch);
                }

                dirtPatch.transform.position = dirtPatchPosition;
                dirtPatch.transform.rotation = Quaternion.Euler(0, 0, UnityEngine.Random.Range(0, 4) * 90);
            }

            float randomOffset = UnityEngine.Random.Range(MIN_DIRT_PATCH_OFFSET, MAX_DIRT_PATCH_OFFSET);

            // Stepping stops before passing the camera's lower limit; at that point the left wall
            // hands over to the right wall, and the right wall ends the pass.
            if (currentY - randomOffset < TerrainIllustrator.Instance.CAMERA_BOTTOM_LIMIT)
            {
                if (isDecoratingLeftWaterfallSide)
                {
                    currentY = upperRightCornerOfEndingPlatform.y - UnityEngine.Random.Range(4f, 6f);
                    isDecoratingLeftWaterfallSide = false;
                }
                else
                {
                    break;
                }
            }
            else
            {
                currentY -= randomOffset;
            }
        }
    }

    /// <summary>
    /// Finds the reference by identity and returns the platform offset places away, or null when
    /// that index is out of range; if the reference is not in the list, FindIndex gives -1 and the
    /// offset is applied to that.
    /// </summary>
    public GameObject GetPlatformRelativeToThisPlatform(GameObject referencePlatform, int offset)
    {
        int referencePlatformIndex = platforms.FindIndex(platformToFind => platformToFind == referencePlatform);

        int workingIndex = referencePlatformIndex + offset;

        return workingIndex >= 0 && workingIndex < platforms.Count ? platforms[workingIndex] : null;
    }

    #endregion Random Values

    #region Peak

    /// <summary>
    /// Called when the peak skin is taken; SkinReward reads null afterwards.
    /// </summary>
    public void OnSkinClaimed()
    {
        skinReward = null;
    }

    #endregion

    #region Squashes

    /// <summary>
    /// Only one squash animation runs per mountain: starting a new one stops the previous coroutine
    /// and clears the end flag before the new one begins.
    /// </summary>
    public void SquashDecorationsOfPlatform(GameObject platform)
    {
        if (decorationSquashCoroutine != null)
        {
           MountainGenerator.Instance.StopCoroutine(decorationSquashCoroutine);
        }

        decorationSquashEnded = false;
        decorationSquashCoroutine = DecorationSquashCoroutine(platform);
        MountainGenerator.Instance.StartCoroutine(decorationSquashCoroutine);
    }

    /// <summary>
    /// The running squash leaves its pressed phase at its next fixed step and plays the rebound.
    /// </summary>
    public void StopDecorationSquashes()
    {
        decorationSquashEnded = true;
    }
    #endregion

    #endregion Generation

    #endregion Public Methods

    #region Private Methods

    #region Squashes

    /// <summary>
    /// Runs in two phases on fixed steps. While decorationSquashEnded is false, each decoration is
    /// lerped from its resting offset to its squashed offset over maxSquashTime, then held there
    /// because Lerp clamps at 1. Afterwards each one swings back around rest by
    /// offset·e^(-7t)·cos(2πt/0.1) for about 0.5 s, then snaps to rest. A platform with no recorded
    /// decorations gets no animation.
    /// </summary>
    private IEnumerator DecorationSquashCoroutine(GameObject platform)
    {
        if (decorationsOnPlatform.ContainsKey(platform))
        {
            float ordinateOfUpperCorner = GetCornerOfPlatform(platform, PlatformCorner.UpperLeft).y;
            GameObject[] decorations = decorationsOnPlatform[platform];
            Transform[] decorationTransforms = new Transform[decorations.Length];
            float[] maxDecorationOffsets = new float[decorations.Length];
            float[] minDecorationOffsets = new float[decorations.Length];
            float[] reachedOffsets = new float[decorations.Length];

            for (int i = 0; i < decorations.Length; i++)
            {
                decorationTransforms[i] = decorations[i].GetComponent<Transform>();

                switch (decorations[i].GetComponent<Decoration>().decorationType)
                {
                    case DecorationType.Bush:
                        maxDecorationOffsets[i] = Mountain.BUSH_HEIGHT * .5f + Mountain.BUSH_Y_OFFSET;
                        minDecorationOffsets[i] = Mountain.BUSH_HEIGHT * .5f + Mountain.BUSH_SQUASHED_Y_OFFSET;
                        break;

                    case DecorationType.Grass1:
                        maxDecorationOffsets[i] = Mountain.GRASS1_HEIGHT * .5f + Mountain.GRASS1_Y_OFFSET;
                        minDecorationOffsets[i] = Mountain.GRASS1_HEIGHT * .5f + Mountain.GRASS1_SQUASHED_Y_OFFSET;
                        break;

                    case DecorationType.Grass2:
                        maxDecorationOffsets[i] = Mountain.GRASS2_HEIGHT * .5f + Mountain.GRASS2_Y_OFFSET;
                        minDecorationOffsets[i] = Mountain.GRASS2_HEIGHT * .5f + Mountain.GRASS2_SQUASHED_Y_OFFSET;
                        break;
                }
            }
            float timeElapsed = 0f;

            while (!decorationSquashEnded)
            {
                for (int i = 0; i < decorationTransforms.Length; i++)
                {
                    Transform decorationToSquash = decorationTransforms[i];

                    Vector3 newPosition = decorationToSquash.position;
                    float reachedOffset = Mathf.Lerp(maxDecorationOffsets[i], minDecorationOffsets[i], timeElapsed / PlayerController.instance.maxSquashTime);
                    newPosition.y = ordinateOfUpperCorner + reachedOffset;
                    // Stored as the displacement from rest, zero or negative, which becomes the
                    // starting amplitude of the rebound.
                    reachedOffsets[i] = reachedOffset - maxDecorationOffsets[i];

                    decorationToSquash.position = newPosition;
                }

                timeElapsed += Time.fixedDeltaTime;

                yield return new WaitForFixedUpdate();
            }

            float decayHalfLife = Mathf.Log(2) / DECORATION_SQUASH_DECAY_CONSTANT;
            float angularFrequency = Mathf.PI * 2 / DECORATION_SQUASH_DECAY_PERIOD;

            timeElapsed = 0f;

            while (timeElapsed < DECORATION_SQUASH_DECAY_END_AFTER_N_HALF_LIVES * decayHalfLife)
            {
                for (int i = 0; i < decorationTransforms.Length; i++)
                {
                    // At t = 0 this equals the reached position; after one half-life, about 0.099
                    // s, the amplitude is halved, and after five it is 1/32 of the start.
                    float newReachOffset = reachedOffsets[i] * Mathf.Exp(-DECORATION_SQUASH_DECAY_CONSTANT * timeElapsed) * Mathf.Cos(angularFrequency * timeElapsed) + maxDecorationOffsets[i];

                    Transform decorationTransform = decorationTransforms[i];
                    Vector3 newPosition = decorationTransform.position;
                    newPosition.y = ordinateOfUpperCorner + newReachOffset;
                    decorationTransform.position = newPosition;
                }

                timeElapsed += Time.fixedDeltaTime;

                yield return new WaitForFixedUpdate();
            }

            // Sets exact rest positions after the loop, because the loop stops on whole fixed
            // steps and leaves a small remaining offset.
            for (int i = 0; i < decorationTransforms.Length; i++)
            {
                Transform decorationTransform = decorationTransforms[i];
                Vector3 newPosition = decorationTransform.position;
                newPosition.y = ordinateOfUpperCorner + maxDecorationOffsets[i];
                decorationTransform.position = newPosition;
            }

            // Cleared only when a squash runs to completion.
            decorationSquashCoroutine = null;
        }
    }

    /// <summary>
    /// Keeps the launch direction of BASE_JUMP_VELOCITY and solves for the speed and flight time
    /// that land on toPosition. With vx = dx/T and vy = tan·vx, the height equation gives T² = 2(dy
    /// - tan·dx)/g. For tan = 1, dx = 4, dy = 2 and g = -10, T² = 0.4, T ≈ 0.632 and the velocity
    /// is about (6.32, 6.32). With negative gravity the target must lie below the launch line,
    /// otherwise the square root is of a negative number and gives NaN.
    /// </summary>
    private Vector3 CalculateBunnyVelocityBetweenPlatforms(Vector3 fromPosition, Vector3 toPosition, out float durationOfJump)
    {
        float tanOfAngle = PlayerController.instance.BASE_JUMP_VELOCITY.y / PlayerController.instance.BASE_JUMP_VELOCITY.x;

        durationOfJump = 2 * (toPosition.y - tanOfAngle * (toPosition.x - fromPosition.x) - fromPosition.y);
        durationOfJump /= PlayerController.instance.GRAVITY.y;
        durationOfJump = Mathf.Sqrt(durationOfJump);

        float newXVelocity = (toPosition.x - fromPosition.x) / durationOfJump;
        float newYVelocity = newXVelocity * tanOfAngle;

        return new Vector3(newXVelocity, newYVelocity, 0);
    }

    /// <summary>
    /// Raises both platform centres by the bunny-to-terrain offset so the arc runs between bunny
    /// positions, then solves with the position overload.
    /// </summary>
    private Vector3 CalculateBunnyVelocityBetweenPlatforms(GameObject fromPlatform, GameObject toPlatform, out float durationOfJump)
    {
        Vector3 startingPosition = fromPlatform.transform.position;
        startingPosition.y += PlayerController.Y_OFFSET_BETWEEN_BUNNY_AND_TERRAIN_CENTERS; // this is the height of the player bunny (0.635 width 1 * 1.528 Local scale Y(1.5)) + unique offsets from peak platform (0.24) + 0.086137
        Vector3 endPosition = toPlatform.transform.position;
        endPosition.y += PlayerController.Y_OFFSET_BETWEEN_BUNNY_AND_TERRAIN_CENTERS;

        return CalculateBunnyVelocityBetweenPlatforms(startingPosition, endPosition, out durationOfJump);
    }

    #endregion Squashes

    #region Cleaning

    /// <summary>
    /// Returns every pooled object this mountain took to its matching pool; the big carrot and the
    /// spring are not pooled and are left alone here.
    /// </summary>
    public void Recycle()
    {
        for (int i = 0; i < platforms.Count; i++)
        {
            PoolManager.instance.PoolObject(platforms[i], PoolableObjectId.Platform);
        }

        for (int i = 0; i < bushes.Count; i++)
        {
            PoolManager.instance.PoolObject(bushes[i], PoolableObjectId.Bush);
        }

        for (int i = 0; i < grass1s.Count; i++)
        {
            PoolManager.instance.PoolObject(grass1s[i], PoolableObjectId.Grass1);
        }

        for (int i = 0; i < grass2s.Count; i++)
        {
            PoolManager.instance.PoolObject(grass2s[i], PoolableObjectId.Grass2);
        }

        for (int i = 0; i < smallDirtPatches.Count; i++)
        {
            PoolManager.instance.PoolObject(smallDirtPatches[i], PoolableObjectId.SmallDirtPatch);
        }

        for (int i = 0; i < bigDirtPatches.Count; i++)
        {
            PoolManager.instance.PoolObject(bigDirtPatches[i], PoolableObjectId.BigDirtPatch);
        }

        for (int i = 0; i < smallCarrots.Count; i++)
        {
            PoolManager.instance.PoolObject(smallCarrots[i], PoolableObjectId.SmallCarrot);
        }
    }

    /// <summary>
    /// Destroys the instantiated big carrot, if there is one, and clears the reference.
    /// </summary>
    public void UprootBigCarrot()
    {
        if (bigCarrot != null)
        {
            UnityEngine.Object.Destroy(bigCarrot);
            bigCarrot = null;
        }
    }

    #endregion Cleaning

    /// <summary>
    /// Index 0 is VeryEasy, 1 to 2 Easy, 3 to 4 Medium, 5 to 7 Hard, and everything from 8 up
    /// VeryHard.
    /// </summary>
    private void ConfigureDifficulty()
    {
        if (mountainIndex == 0)
        {
            difficulty = Difficulty.VeryEasy;
        }
        else if (mountainIndex <= 2)
        {
            difficulty = Difficulty.Easy;
        }
        else if (mountainIndex <= 4)
        {
            difficulty = Difficulty.Medium;
        }
        else if (mountainIndex <= 7)
        {
            difficulty = Difficulty.Hard;
        }
        else
        {
            difficulty = Difficulty.VeryHard;
        }
    }

    /// <summary>
    /// Elevation sets the number of steps on each side, elevation - 2. Indexes 0 to 8 use a fixed
    /// table, and from 9 on elevation is (index + 1) × 5; index 9 gives 50, which is 48 steps per
    /// side.
    /// </summary>
    private void ConfigureElevation()
    {
        if (mountainIndex < 9)
        {
            switch (mountainIndex)
            {
                case 0:
                    elevation = FIRST_MOUNTAIN_ELEVATION;
                    break;
                case 1:
                    elevation = 11;
                    break;
                case 2:
                    elevation = 18;
                    break;
                case 3:
                    elevation = 15;
                    break;
                case 4:
                    elevation = 24;
                    break;
                case 5:
                    elevation = 33;
                    break;
                case 6:
                    elevation = 21;
                    break;
                case 7:
                    elevation = 32;
                    break;
                case 8:
                    elevation = 43;
                    break;
            }
        }
        else
        {
            elevation = (mountainIndex + 1) * 5;
        }
    }

    #endregion Private Methods
}
