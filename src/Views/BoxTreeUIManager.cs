using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The box panel: one row per boxed planting, newest first, in BoxTreeManager's order. A row's
/// place button sends its tree back to the board.
/// </summary>
public class BoxTreeUIManager : MonoBehaviour
{
    public static BoxTreeUIManager instance;

    [SerializeField]
    private GameObject panel;
    [SerializeField]
    private Button closeButton;
    [SerializeField]
    private RectTransform content;
    [SerializeField]
    private BoxTreeItemView boxTreeItemPrefab;
    [Space(20)]
    [SerializeField]
    private Color evenColor;
    [SerializeField]
    private Color oddColor;

    private readonly List<BoxTreeItemView> items = new List<BoxTreeItemView>();

    private void Awake()
    {
        instance = this;
        closeButton.onClick.AddListener(Close);
        panel.SetActive(false);
    }

    private void Start()
    {
        foreach (var plantTree in BoxTreeManager.Instance.PlanttreeItems)
            items.Add(NewItem(plantTree));
        Layout();
    }

    /// <summary>
    /// Rows are redrawn on opening, as their trees may have grown since they were boxed.
    /// </summary>
    public void Open()
    {
        SoundManager.instance.PlaySoundButton();
        foreach (var item in items)
            item.UpdateUI();
        panel.SetActive(true);
    }

    public void Close()
    {
        panel.SetActive(false);
    }

    public void PushNewItem(PlantTree plantTree)
    {
        items.Insert(0, NewItem(plantTree));
        Layout();
    }

    public void RemoveItem(PlantTree plantTree)
    {
        var item = items.Find(view => view.PlantTree == plantTree);
        items.Remove(item);
        Destroy(item.gameObject);
        Layout();
    }

    private BoxTreeItemView NewItem(PlantTree plantTree)
    {
        var item = Instantiate(boxTreeItemPrefab, content);
        item.Init(plantTree);
        return item;
    }

    /// <summary>
    /// Rows hang from the top of the content, striped, and the content fits them.
    /// </summary>
    private void Layout()
    {
        float height = boxTreeItemPrefab.GetComponent<RectTransform>().rect.height;
        for (int i = 0; i < items.Count; i++)
        {
            var rect = items[i].GetComponent<RectTransform>();
            rect.anchorMin = new Vector2(0.5f, 1f);
            rect.anchorMax = new Vector2(0.5f, 1f);
            rect.anchoredPosition = new Vector2(0f, -(height / 2 + height * i));
            items[i].SetColor(i % 2 == 0 ? evenColor : oddColor);
        }
        content.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, height * items.Count);
    }
}
