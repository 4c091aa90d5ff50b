/*
 * Waypoint for a bug's loop; each Pos read jitters local x and y by up to 100 units.
 */
using UnityEngine;

public class BugPoint : MonoBehaviour
{
    float randomValue = 100f;
    public Vector3 Pos { get => new Vector3(transform.localPosition.x + UnityEngine.Random.Range(-randomValue, randomValue), transform.localPosition.y + UnityEngine.Random.Range(-randomValue, randomValue), transform.localPosition.z); }
}
