/*
 * Binds one booster row to its AbstractPowerup. Init fills the fixed icon and name, hooks the
 * upgrade click and subscribes to coin changes. UpdateUI redraws the level, effect, price and
 * button state on every coin change and after each upgrade. OnDestroy removes the coin
 * subscription.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One row of the booster tab: the booster's icon, name, level and effect, and its upgrade button
/// with the price. The price dims and the button locks when the coins do not cover it.
/// </summary>
public class PowerUpItemView : MonoBehaviour
{
    [SerializeField]
    private Image background;
    [SerializeField]
    private Image icon;
    [SerializeField]
    private Text nameText;
    [SerializeField]
    private Text levelText;
    [SerializeField]
    private Text descriptionText;
    [SerializeField]
    private Text costText;
    [SerializeField]
    private GameObject maxUpgradeObj;
    public Button upgradeButton;

    /// <summary>
    /// Null until Init runs. Init must come before any click or coin event, since both read it.
    /// </summary>
    private AbstractPowerup powerUp;

    private void OnDestroy()
    {
        // Removing the listener keeps the dispatcher from calling UpdateUI on a destroyed row.
        EventDispacher<double>.RemoveListener(EventName.On_Coin_Changed, OnCoinChanged);
    }

    public void Init(AbstractPowerup powerUp)
    {
        this.powerUp = powerUp;
        icon.sprite = powerUp.Icon;
        nameText.text = powerUp.Tittle;
        // Each Init call adds one more click listener.
        upgradeButton.onClick.AddListener(OnUpgradeButtonClick);
        EventDispacher<double>.AddListener(EventName.On_Coin_Changed, OnCoinChanged);
        UpdateUI();
    }

    public void SetColor(Color color)
    {
        background.color = color;
    }

    public PowerUpItemView GetItem()
    {
        return this;
    }

    public void OnUpgradeButtonClick()
    {
        double cost = powerUp.upgrader.GetCost();
        // The public click handler checks max level and coins again rather than relying on the
        // button being disabled.
        if (powerUp.upgrader.MaxUpgraded || GameController.instance.GetCoin() < cost)
        {
            return;
        }
        // The cost was read before Upgrade, so the player pays the current level's price. The new
        // level is saved right away.
        GameController.instance.SpendCoin(cost);
        powerUp.upgrader.Upgrade(1);
        PowerUpManager.Instance.Save();
        SoundManager.instance.PlaySoundButtonUpgrade();
        // Redraws with the next level's price, or the max marker.
        UpdateUI();
    }

    private void OnCoinChanged(double coin)
    {
        UpdateUI();
    }

    private void UpdateUI()
    {
        levelText.text = "<color=#FFCA7E>Lv.</color>" + powerUp.upgrader.CurrentLevel;
        descriptionText.text = powerUp.Description;
        bool max = powerUp.upgrader.MaxUpgraded;
        maxUpgradeObj.SetActive(max);
        costText.gameObject.SetActive(!max);
        // Starts locked, so a maxed booster keeps its button disabled.
        upgradeButton.interactable = false;
        if (!max)
        {
            double cost = powerUp.upgrader.GetCost();
            costText.text = cost.ToCurrency();
            Color c = costText.color;
            upgradeButton.interactable = GameController.instance.GetCoin() >= cost;
            // For example, with 90 coins and a cost of 100, the button is locked and the price is
            // drawn at half opacity.
            c.a = upgradeButton.interactable ? 1f : 0.5f;
            costText.color = c;
        }
    }
}
