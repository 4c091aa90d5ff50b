/*
 * Scrolls a set of child background tiles at a fraction of a ScrollRect's vertical motion and
 * recycles them so the strip seems endless. Start collects the children in hierarchy order. It
 * records how far the last child sits above the scroll view and the content's starting offset.
 * Each Update shifts every tile by the content's change times offsetMoved. Then, if the last tile
 * has come too close to the view, the first tile goes on top; if it has risen past its starting
 * gap, the last tile goes below.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BackGroundItem : MonoBehaviour
{
    [SerializeField]
    private ScrollRect scrollRect;
    [SerializeField]
    private float backgroundSize;
    [SerializeField]
    private float offsetMoved = 0.01f;
    [SerializeField]
    private bool rotateWhenReset;
    public List<RectTransform> childTransform;

    /// <summary>
    /// World-space gap between the last tile and the scroll view; below this, ScrollUp moves the
    /// first tile above the last.
    /// </summary>
    private float distanceUp = 15f;
    private float distanceDown;
    private float lastDistanceOfScrollRect;
    
    void Start()
    {
        childTransform = new List<RectTransform>();
        for (int i = 0; i < transform.childCount; i++)
        {
            childTransform.Add(transform.GetChild(i).GetComponent<RectTransform>());
        }

        // Baseline gap; ScrollDown runs once the last tile is more than 2 units above it. Start
        // needs at least one child, or this index throws.
        distanceDown = childTransform[childTransform.Count - 1].position.y - scrollRect.transform.position.y;
        lastDistanceOfScrollRect = scrollRect.content.anchoredPosition.y;
    }


    void Update()
    {
        // Change since the previous frame; lastDistanceOfScrollRect is refreshed in the loop so
        // the next frame measures from here.
        var deltaSpace = scrollRect.content.anchoredPosition.y - lastDistanceOfScrollRect;

        foreach (var i in childTransform)
        {
            i.anchoredPosition += new Vector2(0, deltaSpace * offsetMoved);
            lastDistanceOfScrollRect = scrollRect.content.anchoredPosition.y;
        }
        
        if (childTransform[childTransform.Count - 1].position.y - scrollRect.transform.position.y < distanceUp)
        {
            ScrollUp();
        }
        
        if (childTransform[childTransform.Count - 1].position.y - scrollRect.transform.position.y > distanceDown + 2f)
        {
            ScrollDown();
        }
    }

    private void ScrollUp()
    {
        var trans = childTransform[0];
        var lastTrans = childTransform[childTransform.Count - 1];
        // Puts the first tile backgroundSize above the last and moves it to the end of the list,
        // so index 0 stays lowest and the last index highest as long as the children start in that
        // order.
        var newPos = new Vector2(lastTrans.anchoredPosition.x, lastTrans.anchoredPosition.y + backgroundSize);
        trans.anchoredPosition = newPos;
        if (rotateWhenReset)
            trans.eulerAngles += new Vector3(0, 0, 180);
        
        childTransform.RemoveAt(0);
        childTransform.Add(trans);
        
    }

    private void ScrollDown()
    {
        var trans = childTransform[childTransform.Count - 1];
        var firstTrans = childTransform[0];
        // Mirror of ScrollUp: the last tile goes backgroundSize below the first and is inserted at
        // index 0.
        var newPos = new Vector2(firstTrans.anchoredPosition.x, firstTrans.anchoredPosition.y - backgroundSize);
        trans.anchoredPosition = newPos;
        
        if (rotateWhenReset)
            trans.eulerAngles += new Vector3(0, 0, 180);
        
        childTransform.RemoveAt(childTransform.Count - 1);
        childTransform.Insert(0, trans);


    }
}
