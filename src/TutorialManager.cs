/*
 * Keeps one TutorialManager in a static field and runs tutorial steps by type. Activate finds a
 * step in the serialized list, enables it and starts it; Deactivate reverses this, and
 * CompletedCurrentStep is how steps end themselves. The current type, the showing flag and the
 * done flag are cached in fields but written to player prefs on every set. Awake reads them back
 * so Start can resume the saved step. Several bool flags, which steps set before dispatching
 * On_Button_Show, and two waiting flags live only in player prefs and are read on each access.
 */
using System.Collections.Generic;
using UnityEngine;

public class TutorialManager : MonoBehaviour
{
    public static TutorialManager instance;

    private const string Tutorial_Show_Key = "Tutorial_Show_Key";
    private const string Current_Tutorial_Key = "Current_Tutorial_Key";

    private const string Watting_To_Show_Tap_To_Get_More_Token_Key = "Watting_To_Show_Tap_To_Get_More_Token_Key";
    /// <summary>
    /// Static and uncached: each get reads player prefs, defaulting to false.
    /// </summary>
    public static bool WaittingToShowTapToGetMoreTokens
    {
        get
        {
            return PlayerPrefsX.GetBool(Watting_To_Show_Tap_To_Get_More_Token_Key, false);
        }
        set
        {
            PlayerPrefsX.SetBool(Watting_To_Show_Tap_To_Get_More_Token_Key, value);
        }
    }

    private const string Watting_To_Show_Tap_To_Open_Special_Plant_Key = "Watting_To_Show_Tap_To_Open_Special_Plant_Key";
    public static bool WaittingToShowTapToOpenSpecialPlant
    {
        get
        {
            return PlayerPrefsX.GetBool(Watting_To_Show_Tap_To_Open_Special_Plant_Key, false);
        }
        set
        {
            PlayerPrefsX.SetBool(Watting_To_Show_Tap_To_Open_Special_Plant_Key, value);
        }
    }


    private const string Tree_Button_Show_Key = "Tree_Button_Show_Key";
    /// <summary>
    /// Only this flag defaults to true; the other button flags read false until a step sets them.
    /// </summary>
    public bool TreeButtonShow
    {
        get
        {
            return PlayerPrefsX.GetBool(Tree_Button_Show_Key, true);
        }
        set
        {
            PlayerPrefsX.SetBool(Tree_Button_Show_Key, value);
        }
    }


    
    private const string PowerUp_Button_Show_Key = "PowerUp_Button_Show_Key";
    public bool PowerUpButtonShow
    {
        get
        {
            return PlayerPrefsX.GetBool(PowerUp_Button_Show_Key, false);
        }
        set
        {
            PlayerPrefsX.SetBool(PowerUp_Button_Show_Key, value);
        }
    }


    
    private const string Spin_Button_Show_Key = "Spin_Button_Show_Key";
    public bool SpinButtonShow
    {
        get
        {
            return PlayerPrefsX.GetBool(Spin_Button_Show_Key, false);
        }
        set
        {
            PlayerPrefsX.SetBool(Spin_Button_Show_Key, value);
        }
    }


    
    private const string SpecialTree_Button_Show_Key = "SpecialTree_Button_Show_Key";
    public bool SpecialButtonShow
    {
        get
        {
            return PlayerPrefsX.GetBool(SpecialTree_Button_Show_Key, false);
        }
        set
        {
            PlayerPrefsX.SetBool(SpecialTree_Button_Show_Key, value);
        }
    }


    
    private const string Top_Banner_Button_Show_Key = "Top_Banner_Button_Show_Key";
    public bool TopBannerButtonShow
    {
        get
        {
            return PlayerPrefsX.GetBool(Top_Banner_Button_Show_Key, false);
        }
        set
        {
            PlayerPrefsX.SetBool(Top_Banner_Button_Show_Key, value);
        }
    }

    
    
    private const string Video_Button_Show_Key = "Video_Button_Show_Key";
    public bool VideoButtonShow
    {
        get
        {
            return PlayerPrefsX.GetBool(Video_Button_Show_Key, false);
        }
        set
        {
            PlayerPrefsX.SetBool(Video_Button_Show_Key, value);
        }
    }

    #region Par1

    /// <summary>
    /// Lookups use List.Find, so only the first step with a given type is ever used.
    /// </summary>
    [SerializeField] private List<TutorialStep> tutorialSteps = new List<TutorialStep>();
    [SerializeField] private GameObject tutorialGroup;
    private TutorialType currentTutorialType = TutorialType.None;
    private bool tutorialDone;
    private bool tutorialShow;
    //Logic Code
    public TutorialType CurrentTutorialType
    {
        get
        {
            return currentTutorialType;
        }
        set
        {
            currentTutorialType = value;
            // Stored as the enum's int value, which Awake casts back.
            PlayerPrefs.SetInt(Current_Tutorial_Key, (int)value);
        }
    }

    public bool TutorialShow
    {
        get
        {
            return tutorialShow;
        }
        set
        {
            tutorialShow = value;
            PlayerPrefs.SetInt(Tutorial_Show_Key, value == true ? 1 : 0);
        }
    }


    public bool TutorialDone
    {
        get
        {
            return tutorialDone;
        }
        set
        {
            tutorialDone = value;
            PlayerPrefsX.SetBool(GameSetting.Tutorial_Done_Key, value);
        }
    }

    /// <summary>
    /// Recomputed on every get from the list and CurrentTutorialType; List.Find returns null when
    /// no step matches.
    /// </summary>
    public TutorialStep CurrentTutorialStep
    {
        get
        {
            return tutorialSteps.Find(item => item.type == CurrentTutorialType);
        }
    }


    #endregion Par1

    #region Par2

    public void Activate(TutorialType tutorialType)
    {
        // The type is set before the step's Activate runs, so a step that completes itself at once
        // still ends the right type through CompletedCurrentStep.
        CurrentTutorialType = tutorialType;
        TutorialStep tutorialStep = tutorialSteps.Find(item => item.type == tutorialType);
        tutorialStep.gameObject.SetActive(true);
        tutorialStep.Activate();
        TutorialShow = true;
    }

    public void Deactivate(TutorialType tutorialType)
    {
        TutorialStep tutorialStep = tutorialSteps.Find(item => item.type == tutorialType);
        // The GameObject is disabled before DeActivate, and the type resets to None last. A chain
        // such as CompletedCurrentStep followed by Activate(next) therefore ends with the new type
        // stored.
        tutorialStep.gameObject.SetActive(false);
        tutorialStep.DeActivate();
        TutorialShow = false;
        CurrentTutorialType = TutorialType.None;
    }

    public void Hide(TutorialType tutorialType)
    {
        // Unlike Deactivate, Hide keeps TutorialShow and CurrentTutorialType, so the saved state
        // still points at this step.
        TutorialStep tutorialStep = tutorialSteps.Find(item => item.type == tutorialType);
        tutorialStep.Hide();
        tutorialStep.gameObject.SetActive(false);
    }

    /// <summary>
    /// Example: with TutorialDone false and ignoreCurrentTutorial false, CanActivate(X) is true
    /// only while X is the showing type. With ignoreCurrentTutorial true, it asks step X's CanShow
    /// instead, and the base class answers false.
    /// </summary>
    public bool CanActivate(TutorialType type, bool ignoreCurrentTutorial = false, bool ignoreTutorialDone = false)
    {
        if (TutorialDone == true && ignoreTutorialDone == false)
        {
            return false;
        }
        if(ignoreCurrentTutorial == true)
        {
            return tutorialSteps.Find(item => item.type == type).CanShow();
        }
        return TutorialShow == true && CurrentTutorialType == type;
    }


    private void Awake()
    {
        instance = this;

        tutorialDone = PlayerPrefsX.GetBool(GameSetting.Tutorial_Done_Key, false);
        // With no saved values, the type is the enum's value 0 and TutorialShow is true, so on a
        // first launch Start looks for the step with type value 0.
        currentTutorialType = (TutorialType)PlayerPrefs.GetInt(Current_Tutorial_Key, 0);
        tutorialShow = PlayerPrefs.GetInt(Tutorial_Show_Key, 1) == 1;
    }

    private void Start()
    {
        // After all tutorials are done, the tutorial group stays active only while the bug step
        // can still show; otherwise the group is hidden and nothing resumes.
        if (TutorialDone == true)
        {
            TutorialStep bugTutorialStep = tutorialSteps.Find(item => item.type == TutorialType.BugTutorial);
            //Nếu đã xong tutorial thì kiểm tra xem có đang chỉ vào màn plant bug không
            if (bugTutorialStep.CanShow() == false)
            {
                //Nếu false thì ẩn đi
                tutorialGroup.SetActive(false);
                return;
            }
        }
        if (TutorialShow == true && CurrentTutorialStep.activateWhenInit == true)
        {
            Activate(CurrentTutorialType);
        }
        else
        {
            // Reached after the spin step completes: Deactivate cleared TutorialShow and the
            // waiting flag was set, so the special plant menu step starts.
            if (TutorialShow == false && WaittingToShowTapToOpenSpecialPlant == true)
            {
                Activate(TutorialType.TapToOpenSpecialPlantMenu);
            }
        }
    }

    public void CompletedCurrentStep()
    {
        Deactivate(CurrentTutorialType);
    }

    public void SetTutorialStepDataShow(TutorialType tutorialType)
    {
        // Passes the call on to the step; TutorialStep.SetDataShow does nothing unless it is
        // overridden.
        tutorialSteps.Find(item => item.type == tutorialType).SetDataShow();
    }

    #endregion Par2
}
