/*
 * Runs one coroutine that calls AutoTap on every tree view on the board each tapInterval seconds
 * until stopped; stopping also calls StopAutoTap on each view.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Miracle Rain's auto tap: one loop taps every grown tree each tapInterval, rather than a loop
/// per tree.
/// </summary>
public class Excute : MonoBehaviour
{
    public static Excute instance;

    [SerializeField]
    private float tapInterval = 0.2f;

    private Coroutine autoTap;

    private void Awake()
    {
        instance = this;
    }

    public void StartAutoTapOptimize()
    {
        // A running loop is stopped first, so repeated starts never leave two loops tapping.
        if (autoTap != null)
            StopCoroutine(autoTap);
        autoTap = StartCoroutine(IEAutoTap());
    }

    public void StopAutoTapOptimize()
    {
        if (autoTap != null)
        {
            StopCoroutine(autoTap);
            autoTap = null;
        }
        foreach (var view in BoardView.instance.ListPlantTreeViews)
            view.StopAutoTap();
    }

    private IEnumerator IEAutoTap()
    {
        // The wait is built once and reused; the view list is read fresh each pass, so trees added
        // meanwhile get tapped too.
        var wait = new WaitForSeconds(tapInterval);
        while (true)
        {
            foreach (var view in BoardView.instance.ListPlantTreeViews)
                view.AutoTap();
            yield return wait;
        }
    }
}
