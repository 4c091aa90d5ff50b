using SRDebugger;
using UnityEngine;

/// <summary>
/// Starts the Home scene: loads the saved trees, tells the loading overlay that the scene has
/// started, and saves the game when it goes to the background or closes. It also holds the short
/// click lock that keeps one tap from starting two actions.
/// </summary>
public class Bootstrap : MonoBehaviour
{
    public static Bootstrap instance;

    public bool _isCanClick = true;
    [SerializeField] private float clickLockTime = 0.5f;

    private void Awake()
    {
        instance = this;
        // TreeManager reads GameController's unlock index, so GameController wakes first. A
        // reloaded scene keeps the trees already loaded.
        if (TreeManager.Instance == null)
        {
            TreeManager.InitInstance();
        }
        SRDebug.Init();
    }

    private void Start()
    {
        EventDispacher.Dispatch(EventName.ON_SCENE_START);
    }

    private void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            SaveGame();
        }
    }

    private void OnApplicationQuit()
    {
        CheckBugTutorial();
        SaveGame();
    }

    private void OnDestroy()
    {
        CheckBugTutorial();
        SaveGame();
    }

    public void StartWaitForCanClick(string reason)
    {
        _isCanClick = false;
        Debug.Log(reason + ": clicks wait " + clickLockTime + "s");
        TaskUtil.Schedule(this, () => _isCanClick = true, clickLockTime);
    }

    /// <summary>
    /// A bug tutorial that was begun is not resumed after a restart, as its bug and tree are gone:
    /// it is set back so that the next bug starts it again, and the buttons it hid come back.
    /// </summary>
    public void CheckBugTutorial()
    {
        TutorialManager tutorialManager = TutorialManager.instance;
        if (tutorialManager.CurrentTutorialType == TutorialType.BugTutorial)
        {
            tutorialManager.TutorialShow = false;
            tutorialManager.CurrentTutorialType = TutorialType.None;
            tutorialManager.TreeButtonShow = true;
            tutorialManager.PowerUpButtonShow = true;
            tutorialManager.SpinButtonShow = true;
            tutorialManager.SpecialButtonShow = true;
            tutorialManager.TopBannerButtonShow = true;
        }
    }

    public void SaveGameFromExitPopup()
    {
        SaveGame();
        Application.Quit();
    }

    private void SaveGame()
    {
        GameController.instance.Save();
        LevelManager.Instance.Save();
        TreeManager.Instance.Save();
        BoardManager.Instance.Save();
        BoxTreeManager.Instance.Save();
        PlayerPrefs.Save();
    }
}
