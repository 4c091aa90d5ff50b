/*
 * Draws a planting button. UpdateUI maps a PlantState and a cost to the visibility, text and
 * colours of the unlock-level text, coin icon, cost text and title text, and also sets the coin
 * icon's alpha and the button sprite. UpdateSpecialTreeUI does the same for special trees and also
 * shows or hides the information button. The same button is redrawn from whatever state the
 * previous call left, so each branch sets the visibility of all four elements itself. The
 * information button opens a popup, and a separate method plays the click sound.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlantButton : MonoBehaviour
{
    /// <summary>
    /// The four states that UpdateUI tells apart. CanPlant is split further by whether the cost is
    /// exactly zero.
    /// </summary>
    public enum PlantState
    {
        CanPlant,
        EnoughLevel,
        NotEnoughlevel,
        CanPlantNew
    }

    public enum SpecialPlantState
    {
        NotCollectedEnoughCard,
        CanUnlockSpecial
    }

    [SerializeField]
    private Image thisImage;
    [SerializeField]
    private Image coinIcon;
    [SerializeField]
    private Text plantCostText;
    [SerializeField]
    private Text plantTittleText;
    [SerializeField]
    private Text unlockLevelText;

    [SerializeField]
    private Color canUnlockColor;
    [SerializeField]
    private Color canNotUnlockColor;

    [SerializeField]
    private GameObject informationButton;

    [Space(20)]
    [SerializeField]
    private Sprite plantWithCostZeroSprite;
    [SerializeField]
    private Sprite plantWithCostNotEqualZeroSprite;

    /// <summary>
    /// Each branch returns after setting up its layout. plantLevel is only read for NotEnoughlevel
    /// and defaults to 0, which would show "Lv.0".
    /// </summary>
    public void UpdateUI(PlantState plantState, double plantCost, int plantLevel = 0)
    {
        // Free planting: CanPlant with a cost of exactly 0 shows only the "Plant" label, in the
        // unlock colour, with the zero-cost sprite. Any other cost, for example 150, falls through
        // to the paid CanPlant branch below.
        if(plantState == PlantState.CanPlant && plantCost == 0)
        {
            unlockLevelText.gameObject.SetActive(true);
            coinIcon.gameObject.SetActive(false);
            plantCostText.gameObject.SetActive(false);
            plantTittleText.gameObject.SetActive(false);
            unlockLevelText.text = "Plant";
            unlockLevelText.color = canUnlockColor;
            thisImage.sprite = plantWithCostZeroSprite;
            return;
        }
        // Paid planting that is available: the coin icon is at full alpha, the cost is formatted
        // by ToCurrency, and the title and cost both use the unlock colour.
        if (plantState == PlantState.CanPlant)
        {
            Color colorApllied = coinIcon.color;
            colorApllied.a = 1f;
            coinIcon.color = colorApllied;
            unlockLevelText.gameObject.SetActive(false);
            coinIcon.gameObject.SetActive(true);
            plantCostText.gameObject.SetActive(true);
            plantCostText.color = canUnlockColor;
            plantTittleText.gameObject.SetActive(true);
            plantTittleText.text = "Plant";
            plantTittleText.color = canUnlockColor;
            plantCostText.text = plantCost.ToCurrency();
            thisImage.sprite = plantWithCostNotEqualZeroSprite;
            return;
        }
        // Level-locked: only the unlock text shows, in the cannot-unlock colour. For plantLevel 5
        // it reads "Plant at", then a line break, then "Lv.5". This branch leaves the sprite as
        // the previous call set it.
        if (plantState == PlantState.NotEnoughlevel)
        {
            Color colorApllied = coinIcon.color;
            colorApllied.a = 0.5f;
            coinIcon.color = colorApllied;

            unlockLevelText.gameObject.SetActive(true);
            coinIcon.gameObject.SetActive(false);
            plantCostText.gameObject.SetActive(false);
            plantTittleText.gameObject.SetActive(false);

            unlockLevelText.text = "Plant at \nLv." + plantLevel;
            unlockLevelText.color = canNotUnlockColor;
            return;
        }
        // Same layout as the paid CanPlant case but dimmed. The coin icon is at half alpha and the
        // title and cost use the cannot-unlock colour.
        if (plantState == PlantState.EnoughLevel)
        {
            Color colorApllied = coinIcon.color;
            colorApllied.a = 0.5f;
            coinIcon.color = colorApllied;

            unlockLevelText.gameObject.SetActive(false);
            coinIcon.gameObject.SetActive(true);
            plantCostText.gameObject.SetActive(true);
            plantCostText.color = canNotUnlockColor;
            plantTittleText.gameObject.SetActive(true);
            plantTittleText.text = "Plant";
            plantTittleText.color = canNotUnlockColor;

            plantCostText.text = plantCost.ToCurrency();
            thisImage.sprite = plantWithCostNotEqualZeroSprite;

            return;
        }
        // Mirrors the free-planting case, but with the "Plant New" label.
        if(plantState == PlantState.CanPlantNew)
        {
            unlockLevelText.gameObject.SetActive(true);
            coinIcon.gameObject.SetActive(false);
            plantCostText.gameObject.SetActive(false);
            plantTittleText.gameObject.SetActive(false);

            unlockLevelText.text = "Plant New";
            unlockLevelText.color = canUnlockColor;
            thisImage.sprite = plantWithCostZeroSprite;
            return;
        }
        else
        {
            // Reached only by an integer cast to PlantState that is outside the four named values,
            // since each named value is handled above. This branch also leaves the sprite
            // unchanged.
            Color colorApllied = coinIcon.color;
            colorApllied.a = 0.5f;
            coinIcon.color = colorApllied;

            unlockLevelText.gameObject.SetActive(false);
            coinIcon.gameObject.SetActive(true);
            plantCostText.gameObject.SetActive(true);
            plantCostText.color = canNotUnlockColor;
            plantTittleText.gameObject.SetActive(true);
            plantCostText.text = plantCost.ToCurrency();
            plantTittleText.text = "Plant new";
            plantTittleText.color = canNotUnlockColor;
        }
    }



    /// <summary>
    /// Both states show only the unlock-level text. They differ in its text and colour and in
    /// whether the information button is visible. The sprite and coin alpha keep whatever UpdateUI
    /// last set.
    /// </summary>
    public void UpdateSpecialTreeUI(SpecialPlantState plantState, string description = "")
    {
        if(plantState == SpecialPlantState.NotCollectedEnoughCard)
        {
            unlockLevelText.gameObject.SetActive(true);
            coinIcon.gameObject.SetActive(false);
            plantCostText.gameObject.SetActive(false);
            plantTittleText.gameObject.SetActive(false);
            informationButton.SetActive(true);

            // The caller supplies the label here. With the default argument, the text is left
            // empty.
            unlockLevelText.text = description;
            unlockLevelText.color = canNotUnlockColor;
            return;
        } else if(plantState == SpecialPlantState.CanUnlockSpecial)
        {
            unlockLevelText.gameObject.SetActive(true);
            coinIcon.gameObject.SetActive(false);
            plantCostText.gameObject.SetActive(false);
            plantTittleText.gameObject.SetActive(false);
            informationButton.SetActive(false);

            unlockLevelText.text = "Plant";
            unlockLevelText.color = canUnlockColor;
        }
    }

    public void OnInformationButtonClick()
    {
        // Loads the popup by its resource path and calls OnOpen on it through the callback that
        // OpenPopup receives.
        Menu.instance.OpenPopup<SpecialInformationPopup>("Popups/SpecialInformationPopup", delegate(SpecialInformationPopup popup)
        {
            popup.OnOpen();
        }, true);
    }

    public void PlaySoundButtonClick()
    {
        SoundManager.instance.PlaySoundButton();
    }
}
