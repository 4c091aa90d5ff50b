/*
 * Switches between two themes by local clock time. A coroutine checks every 5 seconds while
 * ThemeModeSetting is 0. Check stores the new theme and broadcasts Theme_Changed only when the
 * theme differs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ThemeController : MonoBehaviour
{
    public static ThemeController instance;

    private void Awake()
    {
        instance = this;
    }

    void Start()
    {
        StartCoroutine(IEUpdate());
    }

    IEnumerator IEUpdate()
    {
        while (true)
        {
            if (GameSetting.ThemeModeSetting == 0)
            {
                Check();
            }
            yield return new WaitForSeconds(5);
        }
    }

    public void Check()
    {
        int theme = GameSetting.CurrentTheme;

        DateTime date = DateTime.Now;
        // From 18:00 to 05:59 the wanted theme is 1, and from 06:00 to 17:59 it is 0. (theme + 1)
        // % 2 turns 0 into 1 and 1 into 0.
        if (date.Hour >= 18 || date.Hour < 6)
        {
            if (theme != 1)
            {
                theme = (theme + 1) % 2;
                ChangedTheme(theme);
            }
        }
        else if (date.Hour >= 6 && date.Hour < 18)
        {
            if (theme != 0)
            {
                theme = (theme + 1) % 2;
                ChangedTheme(theme);
            }
        }
    }

    public void ChangedTheme(int currentTheme)
    {
        GameSetting.CurrentTheme = currentTheme;
        EventDispacher<int>.Dispatch(EventName.Theme_Changed, currentTheme);
    }

}
