using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sits on a plot and hides its groups while the plot is wholly off screen, showing them again
/// when any part of it comes back.
/// </summary>
public class UIOptimizeHolder : MonoBehaviour
{
    [SerializeField]
    private List<UIOptimizeContainerGroup> containerGroup = new List<UIOptimizeContainerGroup>();

    private readonly Vector3[] corners = new Vector3[4];

    public List<UIOptimizeContainerGroup> ContainerGroup => containerGroup;

    public void ChangedContainerGroupItem(List<UIOptimizeContainerGroup> groups)
    {
        containerGroup = groups;
        Refresh();
    }

    public void Refresh()
    {
        GetComponent<RectTransform>().GetWorldCorners(corners);
        float bottom = Camera.main.ViewportToWorldPoint(Vector3.zero).y;
        float top = Camera.main.ViewportToWorldPoint(Vector3.one).y;
        // Corner 0 is the bottom left, corner 1 the top left.
        bool visible = corners[1].y >= bottom && corners[0].y <= top;
        foreach (var group in containerGroup)
        {
            group.container.SetActive(visible);
            group.plantTreeView.hideByOptimize = !visible;
        }
    }
}
