using System;
using System.Reflection;
using UnityEngine;

/// <summary>
/// The world part of the main scene: camera, terrain generation and its prefabs, the player with
/// its bunny skins, the peak rewards, the background and the audio.
/// </summary>
public static partial class MainScene
{
    /// <summary>The project's first user layer, which the platforms use and the game ray-casts.</summary>
    public const int GROUND_LAYER = 8;

    /// <summary>
    /// Orthographic size 11 gives a minimum width of 11 * 2 * 10/16 = 13.75: half of it (6.875) is
    /// longer than the longest flat platform (6.5), so every slope has a positive length, and the
    /// steepest step (a 2.5 flat then 62.5 degrees) still needs a charge of only about 0.9.
    /// </summary>
    public const float CAMERA_SIZE = 11f;

    /// <summary>
    /// The bunny's place on the deck: on the 30-long start platform (top at y 0, right end at
    /// x -2), 0.971 above its centre, 3 units short of its right end, so the two deck bushes
    /// (6.125 and 3.5 to the left) stand on it and the initial jump covers 5.25 in 0.25 s.
    /// </summary>
    public static Vector3 playerStartPosition = new Vector3(-5f, -0.15f + PlayerController.Y_OFFSET_BETWEEN_BUNNY_AND_TERRAIN_CENTERS, 0f);

    private static readonly SfxManager.SfxAudioId[] SfxIds = (SfxManager.SfxAudioId[])Enum.GetValues(typeof(SfxManager.SfxAudioId));
    // Clip lengths in SfxAudioId order: NONE, SQUASH (outlasts a full hold), JUMP, BOUNCEBACK, LAND,
    // SMACK, GAMEOVER, WATERFALL (looped), SPLASH, CARROT, HEADSTART, PURCHASE, UICLICK.
    private static readonly float[] SfxLengths = { 0f, 2.2f, 0.4f, 0.4f, 0.3f, 0.5f, 1.5f, 3f, 0.8f, 0.3f, 1.5f, 0.8f, 0.1f };

    static void BuildWorld()
    {
        LayerMask.DefineLayer(GROUND_LAYER, "Ground");

        BuildCamera();
        BuildTerrain();
        BuildPlayer();
        BuildPeakRewards();
        BuildAudio();

        SceneKit.Obj("ThemeChanger").AddComponent<ThemeChanger>();
        SceneKit.Obj("BunnyChanger").AddComponent<BunnyChanger>();
        SceneKit.Obj("ScreenshotTaker").AddComponent<ScreenshotTaker>();
    }

    #region Camera and background

    static void BuildCamera()
    {
        GameObject cameraObject = SceneKit.Obj("Main Camera");
        cameraObject.tag = "MainCamera";
        // Framed on the deck as the game frames an uphill view: the bunny plus (4.6, 5.45).
        cameraObject.transform.position = playerStartPosition + new Vector3(4.6f, 5.45f, -10f);
        mainCamera = cameraObject.AddComponent<Camera>();
        mainCamera.orthographic = true;
        mainCamera.orthographicSize = CAMERA_SIZE;

        // The background rides with the camera; the parallax layers are moved back against the
        // camera's motion by their coefficients, so they seem to scroll at their own depths.
        Transform background = SceneKit.Obj("Background", cameraObject.transform, new Vector3(0f, 0f, 60f)).transform;

        MeshRenderer sky = SceneKit.Obj("Sky", background, new Vector3(0f, 0f, 10f)).AddComponent<MeshRenderer>();
        sky.gameObject.AddComponent<MeshFilter>().mesh = Quad(60f, 40f);

        // Far mountains (the background bunnies hop on them) and three near ranges with fills.
        string[] layerNames = { "FarMountains", "NearMountainsA", "NearMountainsB", "NearMountainsC" };
        float[] coefficients = { 0.05f, 0.1f, 0.15f, 0.2f };
        float[] speeds = { -0.05f, -0.1f, -0.15f, -0.2f };
        GameObject[] layers = new GameObject[layerNames.Length];
        SpriteRenderer[][] mountains = new SpriteRenderer[layerNames.Length][];
        SpriteRenderer[][] fills = new SpriteRenderer[layerNames.Length][];
        for (int l = 0; l < layers.Length; l++)
        {
            layers[l] = SceneKit.Obj(layerNames[l], background, new Vector3(-20f, -4f - l, 5f - l));
            mountains[l] = new SpriteRenderer[3];
            fills[l] = new SpriteRenderer[3];
            for (int i = 0; i < 3; i++)
            {
                mountains[l][i] = SceneKit.SpriteObj(layerNames[l] + i, layers[l].transform, 20f, 8f);
                fills[l][i] = SceneKit.SpriteObj("Fill", mountains[l][i].transform, 20f, 4f);
                fills[l][i].transform.localPosition = new Vector3(0f, -4f, -0.1f);
            }
            ParallaxLayer parallaxLayer = layers[l].AddComponent<ParallaxLayer>();
            parallaxLayer.spriteRenderers = mountains[l];
            parallaxLayer.velocity = new Vector3(speeds[l], 0f, 0f);
        }

        CloudEmitter cloudEmitter = SceneKit.Obj("Clouds", background, new Vector3(0f, 0f, 2f)).AddComponent<CloudEmitter>();
        cloudEmitter.cloudPool = new CloudController[4];
        for (int i = 0; i < cloudEmitter.cloudPool.Length; i++)
        {
            SpriteRenderer cloud = SceneKit.SpriteObj("Cloud" + i, cloudEmitter.transform, 4f, 2f);
            cloud.transform.localPosition = new Vector3(40f, 7f, 0f);
            cloudEmitter.cloudPool[i] = cloud.gameObject.AddComponent<CloudController>();
        }
        // Clouds cross from right to left above the horizon at 0.02 units per physics step (1/s).
        cloudEmitter.averageEmissionPeriod = 8f;
        cloudEmitter.averageStartPosition = new Vector3(30f, 7f, 0f);
        cloudEmitter.averageEndPosition = new Vector3(-30f, 7f, 0f);
        cloudEmitter.averageScale = Vector3.one;
        cloudEmitter.averageCloudSpeed = 0.02f;
        cloudEmitter.emissionRandomFactor = 0.25f;
        cloudEmitter.positionRandomMargin = 3f;
        cloudEmitter.speedRandomFactor = 0.3f;
        cloudEmitter.scaleRandomFactor = 0.3f;

        // Background bunnies: one per far mountain, hopping along the shared jump targets (local
        // offsets from a mountain's position, up one side and down the other).
        BackgroundMountainsManager backgroundMountainsManager = SceneKit.Obj("BackgroundMountainsManager").AddComponent<BackgroundMountainsManager>();
        Vector3[] targets = { new Vector3(-4f, 1f, 0f), new Vector3(-2f, 2.5f, 0f), new Vector3(0f, 4f, 0f), new Vector3(2f, 2.5f, 0f), new Vector3(4f, 1f, 0f) };
        backgroundMountainsManager.jumpTargetTransforms = new Transform[targets.Length];
        for (int i = 0; i < targets.Length; i++)
        {
            backgroundMountainsManager.jumpTargetTransforms[i] = SceneKit.Obj("JumpTarget" + i, backgroundMountainsManager.transform, targets[i]).transform;
        }
        backgroundMountainsManager.backgroundMountains = Array.ConvertAll(mountains[0], r => r.gameObject);
        GameObject backgroundBunny = SceneKit.Obj("BackgroundBunny");
        backgroundBunny.AddComponent<SpriteRenderer>().sprite = SceneKit.BlankSprite(0.3f, 0.33f);
        backgroundBunny.AddComponent<BackgroundBunny>();
        backgroundMountainsManager.backgroundBunnyPrefab = SceneKit.Prefab(backgroundBunny);

        ColorSchemeManager colorSchemeManager = SceneKit.Obj("ColorSchemeManager").AddComponent<ColorSchemeManager>();
        colorSchemeManager.skyMeshRenderers = new[] { sky };
        colorSchemeManager.farMountainSpriteRenderers = mountains[0];
        colorSchemeManager.nearMountainASpriteRenderers = mountains[1];
        colorSchemeManager.nearMountainAFillSpriteRenderers = fills[1];
        colorSchemeManager.nearMountainBSpriteRenderers = mountains[2];
        colorSchemeManager.nearMountainBFillSpriteRenderers = fills[2];
        colorSchemeManager.nearMountainCSpriteRenderers = mountains[3];
        colorSchemeManager.nearMountainCFillSpriteRenderers = fills[3];
        colorSchemeManager.skyMaterial = new Material(Shader.Find("Custom/VerticalGradient"));
        colorSchemeManager.farMountainMaterial = new Material(Shader.Find("Custom/VerticalGradientSprite"));
        colorSchemeManager.nearMountainMaterial = new Material(Shader.Find("Custom/VerticalGradientSprite"));
        colorSchemeManager.nearMountainFillMaterial = new Material(Shader.Find("Custom/VerticalGradientSprite"));
        // The deck under the bunny's start: the 30-long start platform's look (top at y 0).
        Transform deck = SceneKit.Obj("StartingPlatform", null, new Vector3(-17f, -0.15f, 0f)).transform;
        colorSchemeManager.startingPlatformBaseRenderer = SceneKit.SpriteObj("Base", deck, 30f, 0.3f);
        colorSchemeManager.startingPlatformFillRenderer = SceneKit.SpriteObj("Fill", deck, 30f, 3f);
        colorSchemeManager.startingPlatformFillRenderer.transform.localPosition = new Vector3(0f, -1.65f, 0.1f);

        cameraController = cameraObject.AddComponent<CameraController>();
        cameraController.background = background.gameObject;
        cameraController.followSpeed = 3f;
        cameraController.parallaxLayers = layers;
        cameraController.parallaxCoefficients = coefficients;
        cameraController.centerCamera = false;
    }
    #endregion

    #region Terrain

    static void BuildTerrain()
    {
        GameObject terrainContainer = SceneKit.Obj("TerrainContainer");

        // Platforms collide as a 1 x 0.3 box on the Ground layer; the generator stretches x only.
        GameObject platform = SceneKit.Obj("Platform");
        platform.layer = GROUND_LAYER;
        platform.AddComponent<SpriteRenderer>().sprite = SceneKit.BlankSprite(1f, 0.3f);
        BoxCollider2D platformCollider = platform.AddComponent<BoxCollider2D>();
        platformCollider.size = new Vector2(1f, 0.3f);
        TerrainAttributes terrainAttributes = platform.AddComponent<TerrainAttributes>();
        terrainAttributes.collider = platformCollider;
        terrainAttributes.thickness = 0.3f;

        // Small carrot: root / holder / carrot, as PoolManager expects.
        GameObject smallCarrot = SceneKit.Obj("SmallCarrot");
        GameObject carrot = SceneKit.Obj("Carrot", SceneKit.Obj("Holder", smallCarrot.transform).transform);
        carrot.tag = "Carrot";
        carrot.AddComponent<SpriteRenderer>().sprite = SceneKit.BlankSprite(0.5f, 0.8f);
        carrot.AddComponent<CircleCollider2D>().isTrigger = true;
        carrot.GetComponent<CircleCollider2D>().radius = 0.4f;
        carrot.AddComponent<Animator>();
        SmallCarrotController smallCarrotController = carrot.AddComponent<SmallCarrotController>();
        SetSerialized(smallCarrotController, "value", 1);
        SetSerialized(smallCarrotController, "sparklyParticleSystem", Particles("Sparkles", carrot.transform, 6, 1f));

        // Big carrot on its base: worth 5, it bursts into 5 small carrots that fly to the counter
        // one every 0.1 s after 0.75 s; 2.5 s of life lets the last one arrive (about 0.3 s each).
        GameObject bigCarrot = SceneKit.Obj("BigCarrot");
        bigCarrot.tag = "Carrot";
        SpriteRenderer bigCarrotBase = SceneKit.SpriteObj("Base", bigCarrot.transform, 1.4f, 0.5f);
        bigCarrotBase.transform.localPosition = new Vector3(0f, -0.55f, 0.1f);
        SpriteRenderer bigCarrotBody = SceneKit.SpriteObj("Carrot", bigCarrot.transform, 0.8f, 1.2f);
        SpriteRenderer bigCarrotLeaves = SceneKit.SpriteObj("Leaves", bigCarrot.transform, 0.8f, 0.5f);
        bigCarrotLeaves.transform.localPosition = new Vector3(0f, 0.8f, 0f);
        bigCarrot.AddComponent<CircleCollider2D>().isTrigger = true;
        bigCarrot.GetComponent<CircleCollider2D>().radius = 0.7f;
        bigCarrot.AddComponent<Animator>();
        BigCarrotController bigCarrotController = bigCarrot.AddComponent<BigCarrotController>();
        SetSerialized(bigCarrotController, "value", 5);
        SetSerialized(bigCarrotController, "bigCarrotSprites", new[] { bigCarrotBody, bigCarrotLeaves });
        SetSerialized(bigCarrotController, "smallCarrotParticleSystem", Particles("SmallCarrots", bigCarrot.transform, 5, 2.5f));
        SetSerialized(bigCarrotController, "confettiParticleSystem", Particles("Confetti", bigCarrot.transform, 30, 1.2f));

        GameObject waterfall = SceneKit.Obj("Waterfall", null, new Vector3(0f, 0f, 0.5f));
        waterfall.tag = "Waterfall";
        waterfall.AddComponent<SpriteRenderer>().sprite = SceneKit.BlankSprite(1f, 10.7f);
        waterfall.AddComponent<BoxCollider2D>().isTrigger = true;
        waterfall.GetComponent<BoxCollider2D>().size = new Vector2(1f, 10.7f);

        // Decorations: sizes fit the code's resting and squashed offsets (about half the height).
        GameObject bush = Decoration("Bush", DecorationType.Bush, 1.5f, 1.3f);
        GameObject grass1 = Decoration("Grass1", DecorationType.Grass1, 0.6f, 0.7f);
        GameObject grass2 = Decoration("Grass2", DecorationType.Grass2, 0.8f, 0.85f);

        MountainGenerator mountainGenerator = SceneKit.Obj("MountainGenerator").AddComponent<MountainGenerator>();
        mountainGenerator.platformPrefab = SceneKit.Prefab(platform);
        mountainGenerator.terrainContainer = terrainContainer;
        mountainGenerator.terrainContainerPrefab = SceneKit.Prefab(SceneKit.Obj("TerrainContainer"));
        mountainGenerator.camera = mainCamera;
        mountainGenerator.smallCarrotPrefab = SceneKit.Prefab(smallCarrot);
        mountainGenerator.bigCarrotPrefab = SceneKit.Prefab(bigCarrot);
        // The base that the generator tints is the big carrot prefab's own "Base", so instances
        // made after a theme change pick up its colour.
        mountainGenerator.bigCarrotBase = bigCarrotBase.gameObject;
        mountainGenerator.waterfallPrefab = SceneKit.Prefab(waterfall);
        mountainGenerator.bushPrefab = SceneKit.Prefab(bush);
        mountainGenerator.grass1Prefab = SceneKit.Prefab(grass1);
        mountainGenerator.grass2Prefab = SceneKit.Prefab(grass2);
        mountainGenerator.instructionsSignPrefab = SceneKit.Prefab(SceneKit.SpriteObj("InstructionsSign", null, 1.5f, 1.5f).gameObject);
        mountainGenerator.springPrefab = SceneKit.Prefab(SceneKit.SpriteObj("Spring", null, 1f, 0.8f).gameObject);
        mountainGenerator.bigDirtPatchPrefab = SceneKit.Prefab(DirtPatch("BigDirtPatch", 0.8f));
        mountainGenerator.smallDirtPatchPrefab = SceneKit.Prefab(DirtPatch("SmallDirtPatch", 0.5f));

        // The illustrator adds the MeshFilter and MeshRenderer to each layer it instantiates.
        TerrainIllustrator terrainIllustrator = SceneKit.Obj("TerrainIllustrator").AddComponent<TerrainIllustrator>();
        terrainIllustrator.material = new Material(Shader.Find("Unlit/TerrainIllustratorShader"));
        terrainIllustrator.illustrationLayerPrefab = SceneKit.Prefab(SceneKit.Obj("IllustrationLayer"));
        terrainIllustrator.terrainContainer = terrainContainer;
        // Awake recomputes it from the camera's (aspect-corrected) size.
        terrainIllustrator.CAMERA_BOTTOM_LIMIT = -CAMERA_SIZE * 2f;
    }

    static GameObject Decoration(string name, DecorationType type, float width, float height)
    {
        GameObject gameObject = SceneKit.SpriteObj(name, null, width, height).gameObject;
        SpriteRenderer outline = SceneKit.SpriteObj("Outline", gameObject.transform, width, height);
        outline.transform.localPosition = new Vector3(0f, 0f, 0.1f);
        Decoration decoration = gameObject.AddComponent<Decoration>();
        decoration.decorationType = type;
        decoration.decorationOutline = outline.gameObject;
        return gameObject;
    }

    static GameObject DirtPatch(string name, float size)
    {
        GameObject gameObject = SceneKit.SpriteObj(name, null, size, size).gameObject;
        gameObject.transform.position = new Vector3(0f, 0f, -2.5f);
        return gameObject;
    }
    #endregion

    #region Player and bunnies

    static void BuildPlayer()
    {
        GameObject playerObject = SceneKit.Obj("Player");
        playerObject.transform.position = playerStartPosition;
        player = playerObject.AddComponent<PlayerController>();
        // The game applies its own gravity.
        playerObject.GetComponent<Rigidbody2D>().gravityScale = 0f;
        // Box corners at (+-0.75, -0.82); the circle rolls the bunny when it tumbles.
        playerObject.AddComponent<BoxCollider2D>().size = new Vector2(PlayerController.BUNNY_BOTTOM_WIDTH, 1.64f);
        CircleCollider2D circleCollider = playerObject.AddComponent<CircleCollider2D>();
        circleCollider.radius = 0.8f;
        circleCollider.enabled = false;
        TrailRenderer trail = playerObject.AddComponent<TrailRenderer>();
        trail.time = 0.3f;
        trail.startWidth = 0.5f;
        trail.endWidth = 0f;

        player.cameraController = cameraController;
        player.ground = LayerMask.GetMask("Ground");
        player.spriteRenderer = SceneKit.SpriteObj("Shadow", playerObject.transform, 1.5f, 0.3f);
        player.spriteRenderer.transform.localPosition = new Vector3(0f, -0.82f, 0.1f);
        player.splashPrefab = SceneKit.Prefab(SceneKit.SpriteObj("Splash", null, 2f, 2f).gameObject);
        player.pelletSprite = SceneKit.BlankSprite(0.2f, 0.2f);
        player.leftParticleSystem = Particles("LeftDust", playerObject.transform, 8, 0.4f);
        player.leftParticleSystem.transform.localPosition = new Vector3(-0.75f, -0.82f, 0f);
        player.rightParticleSystem = Particles("RightDust", playerObject.transform, 8, 0.4f);
        player.rightParticleSystem.transform.localPosition = new Vector3(0.75f, -0.82f, 0f);
        // A charge is the hold time + 0.1 s clamped to [min, max] and scales the (20, 60) x 1.2
        // jump. 1.0 s reaches the steepest step with room to spare (it needs about 0.9 at camera
        // size 11), and the first tutorial jump needs 0.75-0.8; 0.2 s is a short hop.
        player.minSquashTime = 0.2f;
        player.maxSquashTime = 1f;

        // One skin per bunny of the table, in id order; BunniesManager enables the selected one.
        BunniesManager bunniesManager = SceneKit.Obj("BunniesManager").AddComponent<BunniesManager>();
        bunniesManager.bunnies = new Bunny[Bunnies.Length];
        for (int i = 0; i < Bunnies.Length; i++)
        {
            Bunny bunny = BunnySkin(Bunnies[i], playerObject.transform);
            GameObject jumpAudioObject = SceneKit.Obj("JumpAudio", bunny.transform);
            AudioSource audioSource = jumpAudioObject.AddComponent<AudioSource>();
            bunny.jumpAudio = jumpAudioObject.AddComponent<BunnyAudio>();
            bunny.jumpAudio.audioSource = audioSource;
            bunny.jumpAudio.audioClips = new[] { SceneKit.Clip(Bunnies[i].name + " Jump", 0.5f) };
            bunny.jumpAudio.chanceToPlay = 1f;
            bunniesManager.bunnies[i] = bunny;
        }
    }

    static Bunny BunnySkin(BunnyData data, Transform parent)
    {
        GameObject skin = SceneKit.Obj(data.name, parent);
        SceneKit.SpriteObj("Body", skin.transform, 1.5f, 1.64f);
        SceneKit.SpriteObj("Ears", skin.transform, 0.8f, 0.6f).transform.localPosition = new Vector3(0f, 1.1f, 0f);
        Bunny bunny = skin.AddComponent<Bunny>();
        bunny.animator = skin.AddComponent<Animator>();
        bunny.bunnyId = data.id;
        bunny.bunnyName = data.name;
        return bunny;
    }

    static void BuildPeakRewards()
    {
        BunnyData reward = Array.Find(Bunnies, b => b.id == REWARD_BUNNY_ID);
        PeakRewardsManager peakRewardsManager = SceneKit.Obj("PeakRewardsManager").AddComponent<PeakRewardsManager>();
        // The generator adds the PeakSkin to the copy it places on a peak.
        peakRewardsManager.rewardBunny = BunnySkin(reward, null);
        SceneKit.Prefab(peakRewardsManager.rewardBunny.gameObject);
        peakRewardsManager.teaseBunny = BunnySkin(reward, null);
        peakRewardsManager.teaseBunny.gameObject.name = "Tease " + reward.name;
        SceneKit.Prefab(peakRewardsManager.teaseBunny.gameObject);

        // The star: child 0 opaque, child 1 transparent, each spun by its own animator.
        GameObject star = SceneKit.Obj("PeakRewardStar");
        SceneKit.SpriteObj("OpaqueStar", star.transform, 3f, 3f).gameObject.AddComponent<Animator>();
        SceneKit.SpriteObj("TransparentStar", star.transform, 3.5f, 3.5f).gameObject.AddComponent<Animator>();
        star.AddComponent<PeakRewardStarController>();
        peakRewardsManager.peakRewardStarPrefab = SceneKit.Prefab(star);
    }
    #endregion

    #region Audio

    static void BuildAudio()
    {
        MusicManager musicManager = SceneKit.Obj("MusicManager").AddComponent<MusicManager>();
        (MusicManager.MusicAudioId id, string name, float seconds)[] music =
        {
            (MusicManager.MusicAudioId.AMBIENCE, "Ambience", 60f),
            (MusicManager.MusicAudioId.GAMEMUSIC, "Game Music", 120f),
            (MusicManager.MusicAudioId.MENUMUSIC, "Menu Music", 90f),
        };
        musicManager.musicList = new MusicAudio[music.Length];
        for (int i = 0; i < music.Length; i++)
        {
            GameObject musicObject = SceneKit.Obj(music[i].name, musicManager.transform);
            AudioSource audioSource = musicObject.AddComponent<AudioSource>();
            audioSource.loop = true;
            MusicAudio musicAudio = musicObject.AddComponent<MusicAudio>();
            musicAudio.id = music[i].id;
            musicAudio.audioSource = audioSource;
            musicAudio.audioClips = new[] { SceneKit.Clip(music[i].name, music[i].seconds) };
            musicManager.musicList[i] = musicAudio;
        }

        SfxManager sfxManager = SceneKit.Obj("SfxManager").AddComponent<SfxManager>();
        sfxManager.sfxList = new SfxAudio[SfxIds.Length - 1];
        for (int i = 1; i < SfxIds.Length; i++)
        {
            string name = SfxIds[i].ToString();
            GameObject sfxObject = SceneKit.Obj(name, sfxManager.transform);
            AudioSource audioSource = sfxObject.AddComponent<AudioSource>();
            audioSource.loop = SfxIds[i] == SfxManager.SfxAudioId.WATERFALL;
            SfxAudio sfxAudio = sfxObject.AddComponent<SfxAudio>();
            sfxAudio.id = SfxIds[i];
            sfxAudio.audioSource = audioSource;
            sfxAudio.audioClips = new[] { SceneKit.Clip(name, SfxLengths[i]) };
            sfxManager.sfxList[i - 1] = sfxAudio;
        }
    }
    #endregion

    #region Helpers

    static ParticleSystem Particles(string name, Transform parent, int burstCount, float lifetime)
    {
        ParticleSystem particleSystem = SceneKit.Obj(name, parent).AddComponent<ParticleSystem>();
        particleSystem.burstCount = burstCount;
        particleSystem.startLifetime = lifetime;
        return particleSystem;
    }

    static Mesh Quad(float width, float height)
    {
        Mesh mesh = new Mesh();
        mesh.vertices = new[]
        {
            new Vector3(-width / 2, -height / 2, 0f), new Vector3(-width / 2, height / 2, 0f),
            new Vector3(width / 2, height / 2, 0f), new Vector3(width / 2, -height / 2, 0f),
        };
        mesh.triangles = new[] { 0, 1, 2, 0, 2, 3 };
        return mesh;
    }

    /// <summary>Sets a [SerializeField] private or protected field, as the inspector does.</summary>
    static void SetSerialized(object target, string field, object value)
    {
        for (Type type = target.GetType(); type != null; type = type.BaseType)
        {
            FieldInfo fieldInfo = type.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly);
            if (fieldInfo != null)
            {
                fieldInfo.SetValue(target, value);
                return;
            }
        }
        throw new MissingFieldException(target.GetType().Name, field);
    }

    #endregion
}
