using UnityEngine;

/// <summary>
/// Test switch: while isTestNotification is on, the daily notification comes after ten seconds.
/// </summary>
public class TestNextDayForReward : Singleton<TestNextDayForReward>
{
    public bool isTestNotification;
}
