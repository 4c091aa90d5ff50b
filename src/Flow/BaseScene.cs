using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A screen that opens popups from prefabs under its popup canvas and keeps them in
/// currentPopups, newest last; a dim panel can fade in behind them.
/// </summary>
public class BaseScene : MonoBehaviour
{
    [SerializeField] private Transform popupCanvas;
    [SerializeField] private Image fadePanel;
    [SerializeField] private float fadePanelAlpha = 0.7f;

    public List<Popup> currentPopups = new List<Popup>();

    protected virtual void Awake()
    {
        fadePanel.color = new Color(0f, 0f, 0f, 0f);
        fadePanel.gameObject.SetActive(false);
    }

    /// <summary>
    /// Instantiates the prefab registered at the Resources path under the popup canvas and hands
    /// the new popup to onOpen before its first frame. With showFadePanel the dim panel fades in.
    /// </summary>
    public void OpenPopup<T>(string path, Callback<T> onOpen = null, bool showFadePanel = false) where T : Popup
    {
        T popup = Instantiate(Resources.Load<GameObject>(path), popupCanvas).GetComponent<T>();
        popup.parentScene = this;
        currentPopups.Add(popup);
        if (showFadePanel)
        {
            fadePanel.DOKill();
            fadePanel.gameObject.SetActive(true);
            fadePanel.DOFade(fadePanelAlpha, 0.25f);
        }
        if (onOpen != null)
        {
            onOpen(popup);
        }
    }

    /// <summary>
    /// A popup tells its scene it closes; the panel fades out with the last one.
    /// </summary>
    public void ClosePopup()
    {
        currentPopups.RemoveAt(currentPopups.Count - 1);
        if (currentPopups.Count == 0 && fadePanel.gameObject.activeSelf)
        {
            FadePanel(0.25f);
        }
    }

    public void FadePanel(float time)
    {
        fadePanel.DOKill();
        fadePanel.DOFade(0f, time).OnComplete(() => fadePanel.gameObject.SetActive(false));
    }
}
