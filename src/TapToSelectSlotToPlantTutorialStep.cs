/*
 * Sets the heights of two panels to the distance from the screen's top edge down to one board
 * marker and from its bottom edge up to the other. All positions are compared in this step's local
 * space. DeActivate hides the tree button and broadcasts the change.
 */
using DG.Tweening;
using UnityEngine;

public class TapToSelectSlotToPlantTutorialStep : TutorialStep
{
    [SerializeField]
    private RectTransform topContainer;

    [SerializeField]
    private RectTransform bottomContainer;


    #region Public API
    public override void Activate()
    {
        Vector3 topObjPos = transform.InverseTransformPoint(BoardView.instance.TopTutorialPos.position);
        Vector3 bottomObjPos = transform.InverseTransformPoint(BoardView.instance.BottomTutorialPos.position);

        Vector3 screenTop = Camera.main.ViewportToWorldPoint(Vector3.one);
        Vector3 screenBottom = Camera.main.ViewportToWorldPoint(Vector3.zero);

        screenTop = transform.InverseTransformPoint(screenTop);
        screenBottom = transform.InverseTransformPoint(screenBottom);

        // For example, a screen top at y 960 and a top marker at 400 give a top panel 560 high;
        // the bottom panel spans from the screen bottom up to the bottom marker, and both resize
        // over 0.1 s.
        float topHeight = screenTop.y - topObjPos.y;
        float bottomHeight = bottomObjPos.y - screenBottom.y;
        topContainer.DOSizeDelta(new Vector2(topContainer.sizeDelta.x, topHeight), 0.1f);
        bottomContainer.DOSizeDelta(new Vector2(bottomContainer.sizeDelta.x, bottomHeight), 0.1f);
    }

    public override void DeActivate()
    {
        // The flag is set before the event, so listeners read the hidden state.
        TutorialManager.instance.TreeButtonShow = false;
        EventDispacher.Dispatch(EventName.On_Button_Show);
    }
    #endregion
}
