using System.Collections;
using UnityEngine;

/// <summary>
/// Runs a callback after a delay as a coroutine of the owner, so it stops with the owner.
/// </summary>
public static class TaskUtil
{
    public static Coroutine Schedule(MonoBehaviour owner, Callback callback, float seconds)
    {
        return owner.StartCoroutine(Delay(callback, seconds));
    }

    private static IEnumerator Delay(Callback callback, float seconds)
    {
        yield return new WaitForSeconds(seconds);
        callback();
    }
}
