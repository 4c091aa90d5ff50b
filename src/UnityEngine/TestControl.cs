/*
 * Sets up debug aids when the object wakes. In full test mode it shows the debug and FPS objects
 * and resets the FPS counter; otherwise it forces the remove-ads check on. In both cases, isLog
 * switches Unity logging on or off.
 */
using UnityEngine;

namespace UnityEngine
{
public class TestControl : Singleton<TestControl>
{
	public bool isLog = false;
	public bool isTestAll = false;
    public bool isTestDaily = false;
	public GameObject srcDebug;
	public GameObject fps;
	public bool isCheckRemoveAds = true;

	public override void InitInAwake ()
	{
        if (isTestAll)
        {
            if (srcDebug != null)
            {
                srcDebug.SetActive(true);
            }
            if (fps != null)
            {
                fps.SetActive(true);
                fps.GetComponent<FPS>().ResetCalculatorFps();
            }
        }
        else
        {
            // Outside full test mode, an inspector value of false for the ads check is overridden
            // here.
            isCheckRemoveAds = true;
        }

        if (Debug.unityLogger != null)
        {
            Debug.unityLogger.logEnabled = isLog;
        }
    }

    void OnDestroy()
    {
        Instance = null;
    }
}
}
