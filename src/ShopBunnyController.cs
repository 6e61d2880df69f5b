/*
 * Drives one bunny tile in the shop. The tile shows its name, its price or unlock mountain, and
 * its selection tint, all from the saved player data. Clicking an owned bunny selects it, clears
 * the other tiles and tells BunniesManager. Clicking an unowned bunny opens the shop popup for
 * this tile. Start draws the state once, and ShowState can be called again to redraw it.
 */
using UnityEngine;
using UnityEngine.UI;
public class ShopBunnyController : MonoBehaviour
{
    [Header("References")]
    public Image bunnySprite;
    public Image background;
    public Text nameText;
    public RectTransform priceBox;
    public Text priceText;
    public Image carrotIcon;
    public RectTransform platformBox;
    public OwnershipCondition ownershipCondition;

    [Header("Parameters")]
    public BunniesManager.BunnyId bunnyId;
    public bool locked;
    public bool secret;
    public int carrotPrice;
    public int mountainUnlockedAt;
    public Color selectionTint;

    bool _isSelected;
    string bunnyName;

    [HideInInspector]
    public bool IsSelected
    {
        
        // Reading checks the saved selection. Setting only changes the tint, clearing the other
        // tiles first when true, and does not store a selection.
        get
        {
            return PlayerDataManager.Instance.SelectedBunnyId == bunnyId;
        }
        set
        {
            if(value)
                UIManager.Instance.shopUI.DeselectShopBunnies();

            background.color = value ? selectionTint : Color.white;
        }
    }

    public bool IsOwned
    {
        get
        {
            return PlayerDataManager.Instance.GetBunnyOwnership(bunnyId);
        }
    }

    public string BunnyName
    {
        get
        {
            // The name is looked up from BunniesManager once and then cached for later reads.
            if(bunnyName == null)
            {
                bunnyName = BunniesManager.Instance.GetBunny(bunnyId).bunnyName;
            }
            return bunnyName;
        }
    }




    // Start is called before the first frame update
    void Start()
    {
        ShowState();
    }

    public void OnClick()
    {
        if (IsOwned)
            SelectBunny();
        else
            UIManager.Instance.shopUI.ShowPopup(this);
    }

    public void ShowState()
    {
        platformBox.gameObject.SetActive(IsOwned);
        priceBox.gameObject.SetActive(!IsOwned);
        background.color = IsSelected ? selectionTint : Color.white;

        if (!IsOwned)
        {
            // An unowned secret or locked bunny hides its name and price behind "???" and shows
            // the shop's hidden sprite.
            if (secret || locked)
            {
                nameText.text = "???";
                priceText.text = "???";
                bunnySprite.sprite = UIManager.Instance.shopUI.hiddenSprite;
            }
            else
            {
                nameText.text = BunnyName;
                // The price box shows either the carrot cost or the mountain number that unlocks
                // the bunny. SAUDIGAMER has no case, so its price text is left as set in the
                // scene.
                switch (ownershipCondition)
                {
                    case OwnershipCondition.CARROTS:
                        priceText.text = carrotPrice.ToString();
                        break;

                    case OwnershipCondition.MOUNTAIN:
                        priceText.text = mountainUnlockedAt.ToString();
                        break;
                }
            }
        }
        else
        {
            nameText.text = BunnyName;
        }
    }

    public void SelectBunny()
    {
        // All tiles are cleared before this one is tinted, and then BunniesManager is told which
        // bunny to use.
        UIManager.Instance.shopUI.DeselectShopBunnies();
        IsSelected = true;
        BunniesManager.Instance.SelectBunny(bunnyId);
    }

    public enum OwnershipCondition
    {
        CARROTS,
        MOUNTAIN,
        SAUDIGAMER
    }

}
