/*
 * Button that scales to 1.2× on Show and back to 1 on Hide over 0.2 s, records which state it is
 * in, and opens the box tree UI on click.
 */
using DG.Tweening;
using UnityEngine;

public class BoxTreeButton : MonoBehaviour
{
    public static BoxTreeButton instance;
    void Awake()
    {
        instance = this;
    }

    private bool showing;

    public bool Showing => showing;

    public void Show()
    {
        Debug.LogError("Show");
        showing = true;
        transform.DOScale(1.2f*Vector2.one, 0.2f);
    }

    public void Hide()
    {
        Debug.LogError("Hide");
        showing = false;
        this.transform.DOScale(Vector2.one, 0.2f);
    }

    public void OnBoxTreeButtonClick()
    {
        // Clicks are ignored while a bird tap is being handled.
        if (BirdFlyManager.instance.clicking)
            return;
        BoxTreeUIManager.instance.Open();
    }
}
