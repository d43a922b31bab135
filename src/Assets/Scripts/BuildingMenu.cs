/*
 * Drives a two-panel build menu that is shown and hidden through CanvasGroup alpha and raycast
 * blocking. Show reveals the left panel. ShowHealthFacilityDetails looks up one facility by index
 * in GameData and fills the right panel with its avatar, two treatments, capacity and price. It
 * also toggles warnings for missing horizontal space and for missing money. Hide closes both
 * panels.
 */
using UnityEngine;
using UnityEngine.UI;

public class BuildingMenu : MonoBehaviour
{
    public CanvasGroup leftSide;
    public CanvasGroup rightSide;
    public Image healthFacilityAvatar;
    public Image firstTreatmentSprite;
    public Image secondTreatmentSprite;
    public Text firstTreatmentName;
    public Text secondTreatmentName;
    public Text priceText;
    public Text capacityText;
    public CanvasGroup emergencyExtraDetailsText;
    public GameObject noSpaceConfirmation;
    public GameObject noMoneyConfirmation;
    public GameObject notAccessibleConfirmation;

    public void Show()
    {
        leftSide.alpha = 1;
        leftSide.blocksRaycasts = true;
        AudioController.instance.TabOpenClose();
    }

    public void Hide()
    {
        leftSide.alpha = 0;
        leftSide.blocksRaycasts = false;
        rightSide.alpha = 0;
        rightSide.blocksRaycasts = false;
    }

    public void ShowHealthFacilityDetails(int p_healthFacilityIndex)
    {
        // For indices 0, 3 and 4 the no-space warning mirrors whether the currently touched grid
        // tile lacks horizontal room; every other index clears it.
        if (p_healthFacilityIndex == 0 || p_healthFacilityIndex == 3 || p_healthFacilityIndex == 4)
        {
            noSpaceConfirmation.SetActive(!GameController.instance.GetCurrentGridTileTouched().horizontalTileAvailable);
        }
        else
        {
            noSpaceConfirmation.SetActive(false);
        }

        HealthFacilityDetails healthFacilityDetails = GameData.instance.GetHealthFacilityDetails(p_healthFacilityIndex);

        // Shown only when money is strictly below the price, so having exactly the price counts as
        // affordable.
        noMoneyConfirmation.SetActive((GameController.instance.GetTotalMoney() < healthFacilityDetails.price));
        // Reads two entries from each treatment array, so every facility needs at least two.
        firstTreatmentSprite.sprite = healthFacilityDetails.treatmentsSprites[0];
        secondTreatmentSprite.sprite = healthFacilityDetails.treatmentsSprites[1];
        firstTreatmentName.text = healthFacilityDetails.treatmentsNames[0];
        secondTreatmentName.text = healthFacilityDetails.treatmentsNames[1];
        rightSide.alpha = 1;
        rightSide.blocksRaycasts = true;
        healthFacilityAvatar.sprite = healthFacilityDetails.avatar;
        if(p_healthFacilityIndex == 3)
        {
            capacityText.text = healthFacilityDetails.capacity.ToString() + " pacientes";
        }
        else
        {
            capacityText.text = healthFacilityDetails.capacity.ToString() + " pacientes";
        }

        // N2 gives two decimals with group separators in the UI culture, e.g. 1500 may read
        // 1,500.00 or 1.500,00.
        priceText.text = healthFacilityDetails.price.ToString("N2", UIController.instance.GetCulture());
        AudioController.instance.TabOpenClose();
    }
}
