using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// Base for one tutorial overlay; the GameObject needs an Image for the fade helpers.
/// </summary>
public abstract class TutorialStep : MonoBehaviour
{
    public bool activateWhenInit = true;
    public TutorialType type;

    public abstract void Activate();
    public abstract void DeActivate();

    //Par 2 nếu có thì mới ovveride
    public virtual void Hide()
    {

    }

    //Return the current tutorial step data is already show or not
    public virtual bool CanShow()
    {
        // Subclasses asked through CanActivate must override this; the base always refuses.
        Debug.LogError("can show at parent");
        return false;
    }

    //Set the current data to already show
    public virtual void SetDataShow()
    {

    }

    public virtual void NextStep()
    {

    }

    public void AnimationShow()
    {
        Image image = GetComponent<Image>();
        Color color = image.color;
        color.a = 0;
        image.color = color;
        // Fades from fully clear to 200/255 alpha (about 78%) over 0.25 s, leaving the board
        // slightly visible.
        image.DOFade(200.0f / 255.0f, 0.25f);
    }

    //Fade đi
    public void AnimationHide(Callback completedCallback)
    {
        // The callback runs only after the 0.1 s fade finishes; null is allowed.
        GetComponent<Image>().DOFade(0f, 0.1f).OnComplete(()=> 
        {
            if(completedCallback != null)
            {
                completedCallback();
            }
        }
        );
    }
}
