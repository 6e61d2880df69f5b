/*
 * Builds the main scene's UI half in code: it creates the manager objects, hands GameManager the
 * camera controller, player and start position that BuildUI reads from the class's own fields (so
 * those must be set before it runs), then builds each screen under one canvas. Buttons are wired
 * to controller and manager methods, and animator events to the handlers that disable a screen or
 * its popups. Many click handlers are lambdas that read fields assigned further down, such as
 * uiManager.shopUI or a popup. That works only because every such field is set before BuildUI
 * returns and no click can come earlier. The last step gives every button under the canvas the UI
 * click sound.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

/// <summary>
/// The UI and managers part of the main scene: the managers that GameManager and the screens
/// reach, the canvas with every screen, its texts, popups and buttons, and the events that the
/// screens' animation clips fire. The canvas is a screen-space overlay: positions are screen pixels.
/// </summary>
public static partial class MainScene
{
    static void BuildUI()
    {
        #region Managers
        // GameManager gets its gameplay references here, so this object must exist before any
        // button below that calls into it is clicked.
        GameManager gameManager = SceneKit.Obj("GameManager").AddComponent<GameManager>();
        gameManager.testingParameters = SceneKit.Obj("TestingParameters").AddComponent<TestingParameters>();
        // Each physics material is created under its own name. They are handed to GameManager as
        // plain assets and are not attached to any collider here.
        gameManager.slopeMaterial = new PhysicsMaterial2D("Slope");
        gameManager.platformMaterial = new PhysicsMaterial2D("Platform");
        gameManager.camera = cameraController;
        gameManager.player = player;
        gameManager.playerStartPosition = playerStartPosition;

        SceneKit.Obj("PlayerDataManager").AddComponent<PlayerDataManager>();
        SceneKit.Obj("AnalyticsManager").AddComponent<AnalyticsManager>();
        MonetizationManager monetizationManager = SceneKit.Obj("MonetizationManager").AddComponent<MonetizationManager>();
        RewardsManager rewardsManager = SceneKit.Obj("RewardsManager").AddComponent<RewardsManager>();
        HeadStartBoostManager headStartBoostManager = SceneKit.Obj("HeadStartBoostManager").AddComponent<HeadStartBoostManager>();
        TrajectoryBoostManager trajectoryBoostManager = SceneKit.Obj("TrajectoryBoostManager").AddComponent<TrajectoryBoostManager>();
        DebugUIManager debugUIManager = SceneKit.Obj("DebugUIManager").AddComponent<DebugUIManager>();
        UIManager uiManager = SceneKit.Obj("UIManager").AddComponent<UIManager>();

        ProfileManager profileManager = SceneKit.Obj("ProfileManager").AddComponent<ProfileManager>();
        GameObject profileInstance = SceneKit.Obj("ProfileInstance");
        profileInstance.AddComponent<ProfileInstance>();
        // The ProfileInstance object built just above becomes the template that ProfileManager
        // receives as its prefab.
        profileManager.profileInstancePrefab = SceneKit.Prefab(profileInstance);
        // The leaderboard manager and the game over screen share this one ProfileManager, so a
        // profile set on the main menu is the one whose score is recorded at game over.
        SceneKit.Obj("LeaderboardManager").AddComponent<LeaderboardManager>().profileManager = profileManager;

        RectTransform canvas = SceneKit.Ui("Canvas", null);
        // The canvas is centred in screen pixels. On a 1920 by 1080 screen it sits at (960, 540).
        canvas.position = new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
        #endregion

        #region Main menu
        RectTransform mainMenuRoot = SceneKit.Ui("MainMenuUI", canvas);
        MainMenuUIController mainMenu = mainMenuRoot.gameObject.AddComponent<MainMenuUIController>();
        // Each pair names an animator event and the handler it calls. The main menu has two hide
        // events, Hide and HideSlide, which both disable it, and HidePopup disables only its
        // popups.
        mainMenu.animator = SceneKit.Animator(mainMenuRoot.gameObject,
            ("Hide", mainMenu.Disable), ("HideSlide", mainMenu.Disable), ("HidePopup", mainMenu.DisablePopups));
        mainMenu.inputBlocker = SceneKit.Ui("InputBlocker", mainMenuRoot, false);
        mainMenu.carrotsText = SceneKit.Text("MenuCarrotsText", mainMenuRoot, "0");
        mainMenu.carrotIcon = SceneKit.Animator(SceneKit.Image("MenuCarrotIcon", mainMenuRoot).gameObject);

        // The replay button on the game over screen makes the same call, so both start a round the
        // same way.
        SceneKit.Button("PlayButton", mainMenuRoot, () => gameManager.Play(true));
        // The shop button slides the main menu out and the shop in (its back button slides them back);
        // the credits button swaps the main menu for the credits (its back button calls ShowMainMenuUI).
        UnityEngine.Events.UnityAction openShop = () =>
        {
            mainMenu.DisableInput();
            mainMenu.HideSlide();
            // uiManager.shopUI is assigned near the end of BuildUI. The lambda reads it only when
            // clicked, so by then it has been set.
            uiManager.shopUI.Show();
            uiManager.shopUI.EnableInput();
        };
        SceneKit.Button("ShopButton", mainMenuRoot, openShop);
        SceneKit.Button("CreditsButton", mainMenuRoot, () =>
        {
            mainMenu.DisableInput();
            mainMenu.Hide();
            uiManager.creditsUI.Show();
            uiManager.creditsUI.EnableInput();
        });
        // mainMenu.getCarrotsPopup is still null when this line runs. It is built further down and
        // read only on click.
        SceneKit.Button("MenuCarrotsButton", mainMenuRoot, () => mainMenu.ShowPopup(mainMenu.getCarrotsPopup.gameObject));
        SceneKit.Button("MuteMusicButton", mainMenuRoot, () => MusicManager.Instance.MuteMusic());
        SceneKit.Button("UnmuteMusicButton", mainMenuRoot, () => MusicManager.Instance.UnMuteMusic());
        SceneKit.Button("MuteSfxButton", mainMenuRoot, () => SfxManager.Instance.MuteSfx());
        SceneKit.Button("UnmuteSfxButton", mainMenuRoot, () => SfxManager.Instance.UnMuteSfx());
        // The rewards button calls the rewards manager directly, with no popup in between.
        mainMenu.rewardsButton = SceneKit.Button("RewardsButton", mainMenuRoot, rewardsManager.GiveBetaReward).gameObject;
        mainMenu.feedbackButton = SceneKit.Button("FeedbackButton", mainMenuRoot, mainMenu.OnFeedbackButtonClicked).gameObject;
        mainMenu.giftButton = SceneKit.Button("GiftButton", mainMenuRoot, mainMenu.OnGiftCollect).gameObject;
        // The boost icons wobble through their own animators until bought.
        mainMenu.trajectoryBoost = SceneKit.Button("TrajectoryBoostButton", mainMenuRoot, () => mainMenu.ShowPopup(mainMenu.trajectoryPopup.gameObject)).gameObject;
        SceneKit.Animator(mainMenu.trajectoryBoost);
        mainMenu.headstartBoost = SceneKit.Button("HeadstartBoostButton", mainMenuRoot, () => mainMenu.ShowPopup(mainMenu.headstartPopup.gameObject)).gameObject;
        SceneKit.Animator(mainMenu.headstartBoost);

        // Profiles: a name field, its submit button and the leaderboard line.
        profileManager.profileNameField = SceneKit.Ui("ProfileNameField", mainMenuRoot).gameObject.AddComponent<InputField>();
        profileManager.submitButton = SceneKit.Button("SubmitProfileButton", mainMenuRoot, profileManager.SetProfile);
        // The submit button has two listeners: one sets the profile and one redraws the
        // leaderboard text.
        profileManager.submitButton.onClick.AddListener(profileManager.DisplayLeaderboard);
        profileManager.leaderboardText = SceneKit.Text("LeaderboardText", mainMenuRoot);

        mainMenu.mainMenuPopups = SceneKit.Ui("MainMenuPopups", mainMenuRoot, false);
        SceneKit.Button("MenuPopupCloseButton", mainMenu.mainMenuPopups, mainMenu.HidePopup);
        mainMenu.trajectoryPopup = SceneKit.Ui("TrajectoryPopup", mainMenu.mainMenuPopups, false);
        SceneKit.Text("TrajectoryPopupText", mainMenu.trajectoryPopup, "Trajectory boost: see your jumps' path for 5 minutes. 200 carrots");
        // Each buy button passes its own popup's object, so the one OnBuyBoostClick handler can
        // tell the two boosts apart.
        SceneKit.Button("BuyTrajectoryButton", mainMenu.trajectoryPopup, () => mainMenu.OnBuyBoostClick(mainMenu.trajectoryPopup.gameObject));
        mainMenu.trajectoryDisabledButton = SceneKit.Cover("BuyTrajectoryButton", mainMenu.trajectoryPopup);
        mainMenu.headstartPopup = SceneKit.Ui("HeadstartPopup", mainMenu.mainMenuPopups, false);
        SceneKit.Text("HeadstartPopupText", mainMenu.headstartPopup, "Head start boost: spring to the next peak for 5 minutes. 200 carrots");
        SceneKit.Button("BuyHeadstartButton", mainMenu.headstartPopup, () => mainMenu.OnBuyBoostClick(mainMenu.headstartPopup.gameObject));
        mainMenu.headstartDisabledButton = SceneKit.Cover("BuyHeadstartButton", mainMenu.headstartPopup);
        mainMenu.getCarrotsPopup = SceneKit.Ui("MenuGetCarrotsPopup", mainMenu.mainMenuPopups, false);
        SceneKit.Text("MenuGetCarrotsText", mainMenu.getCarrotsPopup, "Get more carrots in the shop");
        // The carrots button reuses openShop and then adds a second listener that selects shop
        // panel 1, the carrots panel built in the shop region.
        Button menuGetCarrots = SceneKit.Button("MenuGetCarrotsButton", mainMenu.getCarrotsPopup, openShop);
        menuGetCarrots.onClick.AddListener(() => uiManager.shopUI.ShowPanel(1));
        // The array holds the same three popups created under mainMenuPopups, in the order they
        // were made.
        mainMenu.popups = new[] { mainMenu.trajectoryPopup, mainMenu.headstartPopup, mainMenu.getCarrotsPopup };
        #endregion

        #region In game
        RectTransform inGameRoot = SceneKit.Ui("InGameUI", canvas, false);
        InGameUIController inGame = inGameRoot.gameObject.AddComponent<InGameUIController>();
        // The in-game screen has only Hide and HidePopup events. Unlike the main menu it has no
        // slide variant.
        inGame.animator = SceneKit.Animator(inGameRoot.gameObject, ("Hide", inGame.Disable), ("HidePopup", inGame.DisablePopups));
        inGame.inputBlocker = SceneKit.Ui("InputBlocker", inGameRoot, false);
        inGame.scoreText = SceneKit.Text("ScoreText", inGameRoot, "0");
        inGame.multiplierText = SceneKit.Text("MultiplierText", inGameRoot, "x 1");
        // The carrot counter near the top right corner; GameManager reads its position as a screen point.
        RectTransform carrotCounter = SceneKit.Ui("CarrotCounter", inGameRoot);
        // The counter's position is fixed in pixels from the screen size at build time. On 1920 by
        // 1080 it lands at (1820, 980), 100 pixels in from the top right corner.
        carrotCounter.position = new Vector3(Screen.width - 100f, Screen.height - 100f, 0f);
        // GameManager holds this counter, not the carrots text inside it, as the screen point it
        // reads.
        gameManager.carrotUI = carrotCounter;
        inGame.carrotsText = SceneKit.Text("InGameCarrotsText", carrotCounter, "0");
        inGame.carrotIcon = SceneKit.Animator(SceneKit.Image("InGameCarrotIcon", carrotCounter).gameObject);
        // Pause is a toggle on GameManager, so the same button both pauses and resumes.
        SceneKit.Button("PauseButton", inGameRoot, gameManager.TogglePause);
        SceneKit.Ui("JumpButton", inGameRoot).gameObject.AddComponent<JumpButtonController>();

        inGame.inGamePopups = SceneKit.Ui("InGamePopups", inGameRoot, false);
        inGame.continuePopup = SceneKit.Ui("ContinuePopup", inGame.inGamePopups, false);
        // The in-game screen has one popup, so its array has a single entry.
        inGame.popups = new[] { inGame.continuePopup };
        SceneKit.Text("ContinueText", inGame.continuePopup, "Continue? 100 carrots");
        inGame.continueTimer = SceneKit.Text("ContinueTimerText", inGame.continuePopup);
        SceneKit.Button("BuyContinueButton", inGame.continuePopup, inGame.OnBuyContinueClick);
        // Only the Image of the video button is kept on the controller, not the Button itself.
        inGame.videoAdButton = SceneKit.Button("WatchVideoButton", inGame.continuePopup, inGame.OnWatchVideoClick).GetComponent<Image>();
        // The cover takes the name of the video button it sits over. A second cover of the same
        // kind is built for the shop's video button.
        inGame.videoAdDisabledButton = SceneKit.Cover("WatchVideoButton", inGame.continuePopup);
        SceneKit.Button("CancelContinueButton", inGame.continuePopup, inGame.OnCancelContinue);

        // The boost timers sit on the canvas itself, over every screen; the managers show them.
        headStartBoostManager.headStartBoostTimerUIParent = SceneKit.Ui("HeadStartBoostTimer", canvas, false).gameObject;
        // Each boost manager gets a timer parent and a text inside it. The parents hang on the
        // canvas, so they stay visible whichever screen is active.
        headStartBoostManager.headStartBoostTimerText = SceneKit.Text("HeadStartBoostTimerText", headStartBoostManager.headStartBoostTimerUIParent.transform);
        trajectoryBoostManager.trajectoryBoostTimerUIParent = SceneKit.Ui("TrajectoryBoostTimer", canvas, false).gameObject;
        trajectoryBoostManager.trajectoryBoostTimerText = SceneKit.Text("TrajectoryBoostTimerText", trajectoryBoostManager.trajectoryBoostTimerUIParent.transform);
        #endregion

        #region Tutorial (an overlay on the in-game screen)
        RectTransform tutorialRoot = SceneKit.Ui("TutorialUI", canvas, false);
        TutorialUIController tutorial = tutorialRoot.gameObject.AddComponent<TutorialUIController>();
        tutorial.holdIndicator = SceneKit.Ui("HoldIndicator", tutorialRoot);
        SceneKit.Text("HoldText", tutorial.holdIndicator, "Hold to squash");
        tutorial.holdIndicatorFill = (RectTransform)SceneKit.Image("HoldIndicatorFill", tutorial.holdIndicator).transform;
        // The fill starts at zero scale on both axes, so none of it shows until the tutorial
        // controller grows it.
        tutorial.holdIndicatorFill.localScale = new Vector3(0f, 0f, 1f);
        tutorial.releaseIndicator = SceneKit.Ui("ReleaseIndicator", tutorialRoot, false);
        SceneKit.Text("ReleaseText", tutorial.releaseIndicator, "Release!");
        // The Show clip brings in the hold indicator; the Release clip swaps it for the release prompt.
        tutorial.animator = SceneKit.Animator(tutorialRoot.gameObject,
            ("Show", () => { tutorial.holdIndicator.gameObject.SetActive(true); tutorial.releaseIndicator.gameObject.SetActive(false); }),
            ("Release", () => { tutorial.holdIndicator.gameObject.SetActive(false); tutorial.releaseIndicator.gameObject.SetActive(true); }),
            ("Hide", tutorial.Disable));
        #endregion

        #region Game over
        RectTransform gameOverRoot = SceneKit.Ui("GameOverUI", canvas, false);
        GameOverUIController gameOver = gameOverRoot.gameObject.AddComponent<GameOverUIController>();
        gameOver.profileManager = profileManager;
        // The Show clip records the round's score for the named profile and shows its lines.
        gameOver.animator = SceneKit.Animator(gameOverRoot.gameObject,
            ("Show", () =>
            {
                // The score is saved only when a profile is selected, that is when CurrentPlayer's
                // Key is not null. The game over and leaderboard lines are redrawn either way.
                if (profileManager.CurrentPlayer.Key != null) profileManager.SetCurrentPlayerScore(gameManager.player.Score);
                profileManager.DisplayGameOver();
                profileManager.DisplayLeaderboard();
            }),
            ("Hide", gameOver.Disable));
        gameOver.inputBlocker = SceneKit.Ui("InputBlocker", gameOverRoot, false);
        gameOver.scoreText = SceneKit.Text("GameOverScoreText", gameOverRoot, "0");
        gameOver.carrotsText = SceneKit.Text("GameOverCarrotsText", gameOverRoot, "0");
        gameOver.highscoreText = SceneKit.Text("HighscoreText", gameOverRoot, "0");
        // The new-highscore image is kept on the controller so the game over screen can show it
        // when a round beats the stored best.
        gameOver.newHighscoreImage = SceneKit.Image("NewHighscoreImage", gameOverRoot, false);
        profileManager.gameOverText = SceneKit.Text("ProfileGameOverText", gameOverRoot);
        SceneKit.Button("ReplayButton", gameOverRoot, () => gameManager.Play(true));
        // Home reloads the scene, whose start shows the main menu with its music on a new world.
        SceneKit.Button("HomeButton", gameOverRoot, gameManager.ReloadLevel);
        #endregion

        #region Peak reward
        RectTransform peakRewardRoot = SceneKit.Ui("PeakRewardUI", canvas, false);
        PeakRewardUIController peakReward = peakRewardRoot.gameObject.AddComponent<PeakRewardUIController>();
        // Only the Hide event is wired for this screen. It disables the peak reward screen when
        // its hide clip ends.
        SceneKit.Animator(peakRewardRoot.gameObject, ("Hide", peakReward.Disable));
        peakReward.inputBlocker = SceneKit.Ui("InputBlocker", peakRewardRoot, false);
        SceneKit.Text("PeakRewardTitle", peakRewardRoot, "New bunny unlocked!");
        // The bunny name text starts empty and is filled with the unlocked bunny's name.
        peakReward.bunnyNameText = SceneKit.Text("BunnyNameText", peakRewardRoot);
        #endregion

        #region Shop
        RectTransform shopRoot = SceneKit.Ui("ShopUI", canvas, false);
        ShopUIController shop = shopRoot.gameObject.AddComponent<ShopUIController>();
        shop.animator = SceneKit.Animator(shopRoot.gameObject, ("Hide", shop.Disable), ("HidePopup", shop.DisablePopups));
        shop.inputBlocker = SceneKit.Ui("InputBlocker", shopRoot, false);
        shop.carrotsText = SceneKit.Text("ShopCarrotsText", shopRoot, "0");
        shop.carrotIcon = SceneKit.Animator(SceneKit.Image("ShopCarrotIcon", shopRoot).gameObject);
        shop.hiddenSprite = SceneKit.BlankSprite(1f, 1f);
        // The tint is grey at 150 out of 255, about 59 percent, and multiplies the unselected tab
        // button's image colour to darken it.
        shop.disabledTabTint = new Color32(150, 150, 150, 255);
        // The shop's back button passes a second true that the credits back button leaves out.
        // This is the flag that slides the main menu back in.
        SceneKit.Button("ShopBackButton", shopRoot, () => uiManager.ShowMainMenuUI(false, true));

        // Tabs: the selected tab is a plain image, the other one the button that selects it.
        string[] tabNames = { "Bunnies", "Carrots" };
        // The three arrays are sized from tabNames, so adding a tab name adds its selected image,
        // tab button and panel together.
        shop.shopTabs_Enabled = new RectTransform[tabNames.Length];
        shop.shopTabs_Disabled = new RectTransform[tabNames.Length];
        shop.shopPanels = new RectTransform[tabNames.Length];
        for (int i = 0; i < tabNames.Length; i++)
        {
            // The loop index is copied first so each lambda captures its own value. If i itself
            // were captured, every tab would call ShowPanel(2), the value i holds after the loop
            // ends.
            int panelIndex = i;
            shop.shopTabs_Enabled[i] = (RectTransform)SceneKit.Image(tabNames[i] + "TabSelected", shopRoot).transform;
            Button tabButton = SceneKit.Button(tabNames[i] + "TabButton", shopRoot, () => shop.ShowPanel(panelIndex));
            tabButton.GetComponent<Image>().color = shop.disabledTabTint;
            shop.shopTabs_Disabled[i] = (RectTransform)tabButton.transform;
            shop.shopPanels[i] = SceneKit.Ui(tabNames[i] + "Panel", shopRoot);
        }

        // Panel 0: one entry per bunny, named after it (e.g. "FatBunnyButton", "FatBunnyName").
        shop.shopBunnies = new ShopBunnyController[Bunnies.Length];
        for (int i = 0; i < Bunnies.Length; i++)
        {
            BunnyData data = Bunnies[i];
            // Spaces are dropped to form object names, so "Fat Bunny" gives "FatBunny". Two bunny
            // names that match once spaces are removed would produce objects with the same names.
            string key = data.name.Replace(" ", "");
            // The button is built with no action because its handler belongs to the
            // ShopBunnyController, which is added on the next line.
            Button button = SceneKit.Button(key + "Button", shop.shopPanels[0], null);
            ShopBunnyController shopBunny = button.gameObject.AddComponent<ShopBunnyController>();
            button.onClick.AddListener(shopBunny.OnClick);
            shopBunny.background = SceneKit.Image("Background", button.transform);
            shopBunny.bunnySprite = SceneKit.Image("BunnySprite", button.transform);
            shopBunny.nameText = SceneKit.Text(key + "Name", button.transform);
            shopBunny.priceBox = SceneKit.Ui("PriceBox", button.transform);
            // The channel bunny's price text is not rewritten by ShowState, so the scene holds it.
            shopBunny.priceText = SceneKit.Text(key + "Price", shopBunny.priceBox, data.condition == ShopBunnyController.OwnershipCondition.SAUDIGAMER ? "Visit" : "");
            // The third argument is true only for carrot-priced bunnies, tying the carrot icon to
            // that ownership condition.
            shopBunny.carrotIcon = SceneKit.Image("CarrotIcon", shopBunny.priceBox, data.condition == ShopBunnyController.OwnershipCondition.CARROTS);
            shopBunny.platformBox = SceneKit.Ui("PlatformBox", button.transform);
            // Each setting the controller needs is copied from the bunny's data entry, including
            // its id, lock and secret flags, carrot price and the mountain that unlocks it.
            shopBunny.ownershipCondition = data.condition;
            shopBunny.bunnyId = data.id;
            shopBunny.locked = data.locked;
            shopBunny.secret = data.secret;
            shopBunny.carrotPrice = data.carrotPrice;
            shopBunny.mountainUnlockedAt = data.mountainUnlockedAt;
            // Every bunny entry gets the same warm yellow selection tint, RGB (1, 0.85, 0.4).
            shopBunny.selectionTint = new Color(1f, 0.85f, 0.4f, 1f);
            shop.shopBunnies[i] = shopBunny;
        }

        // Panel 1: carrots for a video, and the carrots pack through the store.
        SceneKit.Text("CarrotsOfferText", shop.shopPanels[1], "Watch a video: 100 carrots. Carrots pack: 1000 carrots");
        SceneKit.Button("WatchVideoForCarrotsButton", shop.shopPanels[1], shop.OnWatchVideoAdClick);
        shop.videoAdDisabledButton = SceneKit.Cover("WatchVideoForCarrotsButton", shop.shopPanels[1]);
        // The carrots pack button opens a warning popup first; the purchase itself starts from
        // that popup's continue button.
        SceneKit.Button("CarrotsPackButton", shop.shopPanels[1], shop.ShowIAPWarningPopup);

        shop.shopPopups = SceneKit.Ui("ShopPopups", shopRoot, false);
        // One close button under shopPopups serves every shop popup.
        SceneKit.Button("ShopPopupCloseButton", shop.shopPopups, shop.HidePopup);
        shop.buyBunnyPopup = SceneKit.Ui("BuyBunnyPopup", shop.shopPopups, false);
        shop.buyBunnyText = SceneKit.Text("BuyBunnyText", shop.buyBunnyPopup);
        shop.buyBunnyPriceText = SceneKit.Text("BuyBunnyPriceText", shop.buyBunnyPopup);
        SceneKit.Button("BuyBunnyButton", shop.buyBunnyPopup, shop.OnBuyBunnyClick);
        shop.getCarrotsPopup = SceneKit.Ui("GetCarrotsPopup", shop.shopPopups, false);
        SceneKit.Text("GetCarrotsText", shop.getCarrotsPopup, "Not enough carrots!");
        SceneKit.Button("GetCarrotsButton", shop.getCarrotsPopup, shop.OnGetCarrotsClick);
        shop.unlockAtMountainPopup = SceneKit.Ui("UnlockAtMountainPopup", shop.shopPopups, false);
        SceneKit.Text("UnlockAtMountainText", shop.unlockAtMountainPopup, "Reach this mountain to unlock:");
        shop.unlockAtMountainNumber = SceneKit.Text("UnlockAtMountainNumber", shop.unlockAtMountainPopup, "?");
        shop.saudiGamerPopup = SceneKit.Ui("SaudiGamerPopup", shop.shopPopups, false);
        SceneKit.Text("SaudiGamerText", shop.saudiGamerPopup, "Visit the channel to unlock this bunny");
        SceneKit.Button("VisitChannelButton", shop.saudiGamerPopup, shop.OnVisitSaudiGamerClick);
        shop.IAPWarningPopup = SceneKit.Ui("IAPWarningPopup", shop.shopPopups, false);
        SceneKit.Text("IAPWarningText", shop.IAPWarningPopup, "You are about to make a real purchase.");
        // The warning's continue button is the store's IAP button for the carrots pack.
        Button iapContinue = SceneKit.Button("IAPWarningContinueButton", shop.IAPWarningPopup, null, false);
        IAPButton iapButton = iapContinue.gameObject.AddComponent<IAPButton>();
        // The product id has to match a product defined in the store's IAP catalogue for the
        // purchase to go through.
        iapButton.productId = "carrots_pack1";
        // A purchase reports its outcome only through these two callbacks on the monetization
        // manager, one for success and one for failure.
        iapButton.onPurchaseComplete.AddListener(monetizationManager.OnPurchasedCarrots);
        iapButton.onPurchaseFailed.AddListener(monetizationManager.OnFailedPurchase);
        // The click starts the purchase on the IAP button on the same object.
        iapContinue.onClick.AddListener(iapButton.Purchase);
        shop.IAPWarningContinueButton = (RectTransform)iapContinue.transform;
        #endregion

        #region Credits
        RectTransform creditsRoot = SceneKit.Ui("CreditsUI", canvas, false);
        CreditsUIController credits = creditsRoot.gameObject.AddComponent<CreditsUIController>();
        credits.animator = SceneKit.Animator(creditsRoot.gameObject, ("Hide", credits.Disable));
        credits.inputBlocker = SceneKit.Ui("InputBlocker", creditsRoot, false);
        SceneKit.Text("CreditsText", creditsRoot, "Fat Bunny");
        // The credits back button returns to the main menu without the slide flag that the shop's
        // back button passes.
        SceneKit.Button("CreditsBackButton", creditsRoot, () => uiManager.ShowMainMenuUI(false));

        // The screens are handed to UIManager only after all of them exist. The click lambdas
        // above depend on these fields.
        uiManager.mainMenuUI = mainMenu;
        uiManager.inGameUI = inGame;
        uiManager.tutorialUI = tutorial;
        uiManager.gameOverUI = gameOver;
        uiManager.shopUI = shop;
        uiManager.peakRewardUI = peakReward;
        uiManager.creditsUI = credits;
        #endregion

        #region Debug and settings, over every screen
        // The debug text and settings panel hang on the canvas directly, so they sit alongside
        // every screen.
        debugUIManager.debugText = SceneKit.Text("DebugText", canvas, ">");
        RectTransform settings = SceneKit.Ui("SettingsPanel", canvas);
        SceneKit.Button("ReloadButton", settings, gameManager.ReloadLevel);
        // This loads the scene by the class's NAME. ReloadLevel, on the button above, is a
        // separate GameManager call.
        SceneKit.Button("LoadMainSceneButton", settings, () => gameManager.LoadScene(NAME));
        SceneKit.Button("ResetHighscoreButton", settings, gameManager.ResetHighscore);
        SceneKit.Button("DebugPrintButton", settings, () => debugUIManager.Print("Print"));
        SceneKit.Button("DebugAppendButton", settings, () => debugUIManager.Append("Append"));
        SceneKit.Button("DebugClearButton", settings, debugUIManager.Clear);
        #endregion

        // Every button clicks.
        foreach (Button button in canvas.GetComponentsInChildren<Button>(true))
        {
            // This runs after every screen is built, and GetComponentsInChildren with true also
            // finds buttons on inactive screens and popups. Any button created after this loop
            // would get no click sound.
            button.onClick.AddListener(() => SfxManager.Instance.PlayUIClick());
        }
    }
}
