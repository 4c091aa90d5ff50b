using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holding a finger on a tree shows, after a short hold, a card with its name, level and income
/// above the plot; lifting or dragging the finger hides it.
/// </summary>
public class LongPress : MonoBehaviour
{
    public static LongPress instance;

    [SerializeField]
    private GameObject panel;
    [SerializeField]
    private Text nameText;
    [SerializeField]
    private Text levelText;
    [SerializeField]
    private Text dpsText;
    [SerializeField]
    private float holdTime = 0.5f;

    private Coroutine holding;

    private void Awake()
    {
        instance = this;
        panel.SetActive(false);
    }

    public void Show(string idString, BoardItemView boardItemView, Vector2 position)
    {
        Hide();
        var tree = TreeManager.Instance.GetTree(idString);
        holding = TaskUtil.Schedule(this, () =>
        {
            holding = null;
            nameText.text = tree.Name;
            levelText.text = "<color=#FFCA7E>LV.</color>" + tree.upgrader.CurrentLevel;
            dpsText.text = tree.GetCurrentEffectiveDps().ToCurrency() + "<color=#FFCA7E>/sec</color>";
            panel.transform.position = new Vector3(position.x, boardItemView.TopTutorialPos.position.y,
                panel.transform.position.z);
            panel.SetActive(true);
        }, holdTime);
    }

    public void Hide()
    {
        if (holding != null)
        {
            StopCoroutine(holding);
            holding = null;
        }
        panel.SetActive(false);
    }
}
