/*
 * Base popup that scales in from zero on Start; when closed, it tells its parent scene and
 * destroys itself.
 */
using DG.Tweening;
using UnityEngine;

public class Popup : MonoBehaviour
{
    [HideInInspector]
    public BaseScene parentScene;
    protected bool closing;

    // Use this for initialization
    protected virtual void Awake()
    {

    }

    // Use this for initialization
    protected virtual void Start()
    {
        closing = false;
        transform.localScale = Vector3.zero;
        // The popup grows to full size over 0.3 seconds with an overshooting ease.
        transform.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutBack);
    }

    public void Close()
    {
        // The closing flag makes repeat calls do nothing, so the parent is told only once and the
        // object is destroyed only once.
        if (closing == false)
        {
            closing = true;
            if(parentScene != null)
                parentScene.ClosePopup();
            Destroy(this.gameObject);
        }
    }

    public void FadePanel(float time)
    {
        // Unlike Close, this does not check parentScene for null.
        parentScene.FadePanel(time);
    }
}
