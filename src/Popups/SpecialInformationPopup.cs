using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Tells how special trees are won: seeds from the spin, the daily gift and videos, and what they
/// earn compared with ordinary trees.
/// </summary>
public class SpecialInformationPopup : Popup
{
    [SerializeField]
    private Text descriptionText;

    public void OnOpen()
    {
        SoundManager.instance.PlayShowHidePopup();
        descriptionText.text = "Spin the wheel to find special seeds. Collect enough seeds to plant a special tree: it earns <color=#FDFFD7>x"
            + GameConfigManager.Instance.IncomeIncreaseForSpecialTree + "</color> more than an ordinary one.";
    }

    public void OnCloseButtonClick()
    {
        SoundManager.instance.PlaySoundButton();
        Close();
    }
}
