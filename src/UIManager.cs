using UnityEngine;

/// <summary>
/// Switches between the UI screens. Showing a screen hides the others (with their Hide animation,
/// or at once), shows it and lets it take input. The tutorial is an overlay on the in-game screen,
/// so showing it hides nothing.
/// </summary>
public class UIManager : MonoBehaviour
{
    public static UIManager Instance;

    [Header("Screens")]
    public MainMenuUIController mainMenuUI;
    public InGameUIController inGameUI;
    public TutorialUIController tutorialUI;
    public GameOverUIController gameOverUI;
    public ShopUIController shopUI;
    public PeakRewardUIController peakRewardUI;
    public CreditsUIController creditsUI;

    private IUIController[] Screens
    {
        get { return new IUIController[] { mainMenuUI, inGameUI, tutorialUI, gameOverUI, shopUI, peakRewardUI, creditsUI }; }
    }

    private void Awake()
    {
        Instance = this;
    }

    public void HideAllUI(bool immediately)
    {
        HideOthers(null, immediately);
    }

    public void ShowMainMenuUI(bool hideOthersImmediately, bool slide = false)
    {
        HideOthers(mainMenuUI, hideOthersImmediately);
        // The slide is the way back from the shop, which the main menu slid out to.
        if (slide)
            mainMenuUI.ShowSlide();
        else
            mainMenuUI.Show();
        mainMenuUI.EnableInput();
    }

    public void ShowInGameUI(bool hideOthersImmediately)
    {
        ShowOnly(inGameUI, hideOthersImmediately);
    }

    public void ShowTutorialUI()
    {
        tutorialUI.Show();
        // Starts the tutorial's hold/release steps, which wait in NONE until then.
        tutorialUI.PlayTutorial();
    }

    public void ShowGameOverUI()
    {
        ShowOnly(gameOverUI, false);
    }

    public void ShowPeakRewardUI(string bunnyName, bool hideOthersImmediately)
    {
        peakRewardUI.SetBunnyName(bunnyName);
        ShowOnly(peakRewardUI, hideOthersImmediately);
    }

    private void ShowOnly(IUIController screen, bool hideOthersImmediately)
    {
        HideOthers(screen, hideOthersImmediately);
        screen.Show();
        screen.EnableInput();
    }

    private void HideOthers(IUIController shownScreen, bool immediately)
    {
        foreach (IUIController screen in Screens)
        {
            if (screen == shownScreen)
                continue;

            // A screen playing its Hide animation takes no more input; its animation end disables it.
            if (!immediately)
                screen.DisableInput();
            screen.Hide(immediately);
        }
    }
}
