/*
 * Shows a smoothed frames-per-second value in the Text on the same object every frame. Between
 * ResetCalculatorFps and EndCalculatorFps it also records the highest and lowest values, which are
 * logged and written to the optional labels when tracking ends or the app pauses.
 */
using UnityEngine;
using UnityEngine.UI;

public class FPS : Singleton<FPS>
{
    private Text _fpsText;
    private float _deltaTime;
    private float _fpsMax;
    private float _fpsMin;
    private bool _isCalculator;

    public Text txtMax;
    public Text txtMin;
    
    public override void InitInAwake()
    {
        _fpsText = GetComponent<Text>();
    }

    private void Update()
    {
        if (_fpsText == null) return;
        // Exponential moving average with weight 0.1. Starting from 0.020 s, a 0.010 s frame gives
        // 0.020 + (0.010 - 0.020) * 0.1 = 0.019 s, so fps = 1 / 0.019 = 52.6, rounded up to 53.
        _deltaTime += (Time.deltaTime - _deltaTime) * 0.1f;
        float fps = 1.0f / _deltaTime;
        fps = Mathf.Ceil(fps);
        if (_isCalculator)
        {
            if (_fpsMax < fps)
            {
                _fpsMax = fps;
            }
            if (_fpsMin > fps)
            {
                _fpsMin = fps;
            }
        }

        _fpsText.text = "" + fps;
    }

    public void ResetCalculatorFps()
    {
        _fpsMax = 0;
        // Setting the minimum to 1000 lets the first tracked frame replace it right away.
        _fpsMin = 1000;
        _isCalculator = true;
       
    }

    private void OnApplicationPause(bool pause)
    {
        // The FPS measured since test mode started is shown when the app goes to the background.
        if (pause)
        {
            EndCalculatorFps();
        }
    }

    public void EndCalculatorFps()
    {
        _isCalculator = false;
	    Debug.Log(name + "\t _fpsMax = " + _fpsMax);
	    Debug.Log(name + "\t _fpsMin = " + _fpsMin);
	    Debug.Log(name +"=========================");
	    if (txtMax != null)
	    {
	        txtMax.text = "MAX : " + _fpsMax; 
	    }
	    
	    if (txtMin != null)
	    {
	        txtMin.text = "MIN : " + _fpsMin;
	    }
    }
}
