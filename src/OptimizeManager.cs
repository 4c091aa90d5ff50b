/*
 * Toggles a board object between shown and hidden on each call.
 */
using UnityEngine;

public class OptimizeManager : MonoBehaviour
{
    [SerializeField]
    private GameObject boardObj;

    public void ShowHideBoard()
    {
        boardObj.SetActive(!boardObj.activeInHierarchy);
    }
}
