using UnityEngine;

/// <summary>
/// The main scene (build index 1), built in code as the scene file would hold it. The world part
/// (camera, terrain, player, bunnies, background, audio) is in MainScene.World.cs; the screens
/// and the managers that drive them are in MainScene.UI.cs.
/// </summary>
public static partial class MainScene
{
    public const string NAME = "MainScene";

    /// <summary>
    /// The bunnies of the game. BunniesManager cycles by count, so the ids run 0..n-1; the channel
    /// bunny's id is fixed by ShopUIController, which makes the list this long.
    /// </summary>
    public static readonly BunnyData[] Bunnies =
    {
        new BunnyData(BunniesManager.BunnyId.FATBUNNY, "Fat Bunny", ShopBunnyController.OwnershipCondition.CARROTS, 0, 0),
        new BunnyData(BunniesManager.BunnyId.MANIACBUNNY, "Maniac Bunny", ShopBunnyController.OwnershipCondition.CARROTS, 250, 0),
        new BunnyData(BunniesManager.BunnyId.BONYBUNNY, "Bony Bunny", ShopBunnyController.OwnershipCondition.MOUNTAIN, 0, 6),
        new BunnyData(BunniesManager.BunnyId.FROSTYBUNNY, "Frosty Bunny", ShopBunnyController.OwnershipCondition.MOUNTAIN, 0, 8, locked: true),
        new BunnyData(BunniesManager.BunnyId.BOSSBUNNY, "Boss Bunny", ShopBunnyController.OwnershipCondition.MOUNTAIN, 0, 4, secret: true),
        new BunnyData(BunniesManager.BunnyId.PRINCESSBUNNY, "Princess Bunny", ShopBunnyController.OwnershipCondition.CARROTS, 500, 0),
        new BunnyData(BunniesManager.BunnyId.POOBUNNY, "Poo Bunny", ShopBunnyController.OwnershipCondition.CARROTS, 500, 0),
        new BunnyData(BunniesManager.BunnyId.CLOWNBUNNY, "Clown Bunny", ShopBunnyController.OwnershipCondition.CARROTS, 750, 0),
        new BunnyData(BunniesManager.BunnyId.BADBUNNY, "Bad Bunny", ShopBunnyController.OwnershipCondition.CARROTS, 750, 0),
        new BunnyData(BunniesManager.BunnyId.GHOSTBUNNY, "Ghost Bunny", ShopBunnyController.OwnershipCondition.CARROTS, 1000, 0),
        new BunnyData(BunniesManager.BunnyId.KUNGFUBUNNY, "Kung Fu Bunny", ShopBunnyController.OwnershipCondition.CARROTS, 1000, 0),
        new BunnyData(BunniesManager.BunnyId.MIMEBUNNY, "Mime Bunny", ShopBunnyController.OwnershipCondition.CARROTS, 1000, 0),
        new BunnyData(BunniesManager.BunnyId.SHINYBUNNY, "Shiny Bunny", ShopBunnyController.OwnershipCondition.CARROTS, 1500, 0),
        new BunnyData(BunniesManager.BunnyId.ROBOBUNNY, "Robo Bunny", ShopBunnyController.OwnershipCondition.CARROTS, 1500, 0),
        new BunnyData(BunniesManager.BunnyId.SPOOKYBUNNY, "Spooky Bunny", ShopBunnyController.OwnershipCondition.CARROTS, 1500, 0),
        new BunnyData(BunniesManager.BunnyId.ASTROBUNNY, "Astro Bunny", ShopBunnyController.OwnershipCondition.CARROTS, 2000, 0),
        new BunnyData(BunniesManager.BunnyId.DUMMYBUNNY, "Dummy Bunny", ShopBunnyController.OwnershipCondition.CARROTS, 2000, 0),
        new BunnyData(BunniesManager.BunnyId.SHADOWBUNNY, "Shadow Bunny", ShopBunnyController.OwnershipCondition.CARROTS, 2000, 0),
        new BunnyData(BunniesManager.BunnyId.SAUDIGAMERBUNNY, "Gamer Bunny", ShopBunnyController.OwnershipCondition.SAUDIGAMER, 0, 0),
    };

    /// <summary>The bunny that stands on the peak of mountain 4 as its reward.</summary>
    public const BunniesManager.BunnyId REWARD_BUNNY_ID = BunniesManager.BunnyId.BOSSBUNNY;

    // Set by the world part, read by the UI part.
    public static Camera mainCamera;
    public static CameraController cameraController;
    public static PlayerController player;

    public static void Build()
    {
        BuildWorld();
        BuildUI();
    }

    public struct BunnyData
    {
        public BunniesManager.BunnyId id;
        public string name;
        public ShopBunnyController.OwnershipCondition condition;
        public int carrotPrice;
        public int mountainUnlockedAt;
        public bool locked;
        public bool secret;

        public BunnyData(BunniesManager.BunnyId id, string name, ShopBunnyController.OwnershipCondition condition, int carrotPrice, int mountainUnlockedAt, bool locked = false, bool secret = false)
        {
            this.id = id;
            this.name = name;
            this.condition = condition;
            this.carrotPrice = carrotPrice;
            this.mountainUnlockedAt = mountainUnlockedAt;
            this.locked = locked;
            this.secret = secret;
        }
    }
}
