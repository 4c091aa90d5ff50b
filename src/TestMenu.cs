/*
 * Debug panel whose UI handlers read input fields, a toggle and a dropdown, then pass the values
 * to game singletons for coins, level, plant timing and special trees. Start must run before the
 * handlers. It sets the field validation, syncs the toggle with the stored setting and fills the
 * dropdown with SpecialTreeName names, which the unlock handlers later send back as strings.
 */
using System.Collections.Generic;
using System.Linq;
using System;

using UnityEngine;
using UnityEngine.UI;

public class TestMenu : MonoBehaviour
{
    [SerializeField]
    private GameObject testMenuPanel;

    [SerializeField]
    private Text testMenuButtonText;

    #region Coin
    [SerializeField]
    private InputField coinInputField;
    [SerializeField]
    private InputField levelInputField;
    #endregion

    #region Tree
    [SerializeField]
    private Toggle fakeTimePlantToggle;
    [SerializeField]
    private Dropdown listSpecialTreeDropdown;
    #endregion

    private void Start()
    {
        // Integer validation limits input to digits and a leading minus; an empty field is no number,
        // so its click does nothing.
        coinInputField.characterValidation = InputField.CharacterValidation.Integer;
        levelInputField.characterValidation = InputField.CharacterValidation.Integer;
        // The four-character cap includes a minus sign, so the parsed level ranges from -999 to
        // 9999.
        levelInputField.characterLimit = 4;

        fakeTimePlantToggle.isOn = GameSetting.FakeTimePlantZero;

        // The option texts are the enum member names, so each one is a name TreeManager can
        // receive.
        List<string> specialTreeNames = Enum.GetNames(typeof(SpecialTreeName)).ToList();
        listSpecialTreeDropdown.ClearOptions();
        listSpecialTreeDropdown.AddOptions(specialTreeNames);
    }

    public void OnClickTestMenu()
    {
        testMenuPanel.gameObject.SetActive(!testMenuPanel.activeInHierarchy);
    }

    public void OnClickAddCoinButton()
    {
        // Text the integer field accepts but TryParse rejects, such as a lone minus, leaves coins
        // unchanged.
        if (!double.TryParse(coinInputField.text, out double coinToAdd)) return;
        GameController.instance.AddCoin(coinToAdd);
    }

    public void OnClickSpendCoinButton()
    {
        if (!double.TryParse(coinInputField.text, out double coinToSpend)) return;
        GameController.instance.SpendCoin(coinToSpend);
    }

    public void OnClickAddLevelButton()
    {
        if (!int.TryParse(levelInputField.text, out int levelToAdd)) return;
        LevelManager.Instance.UpgradeToLevel(levelToAdd);
    }

    public void OnFakeTimePlantToggleChanged()
    {
        GameSetting.FakeTimePlantZero = fakeTimePlantToggle.isOn;
    }

    public void UnlockSpecialTree()
    {
        // This sends the selected option's text, not its index, so the call gets the name added in
        // Start.
        string selectedSpecialTreeName = listSpecialTreeDropdown.options[listSpecialTreeDropdown.value].text;
        TreeManager.Instance.ActivateSpecialTree(selectedSpecialTreeName);
    }

    public void UnlockAllTreeSpecial()
    {
        // Every option is activated in list order, with one call per name.
        foreach (Dropdown.OptionData specialTreeName_option in listSpecialTreeDropdown.options)
        {
            string specialTreeName = specialTreeName_option.text;
            TreeManager.Instance.ActivateSpecialTree(specialTreeName);
        }
    }
}
