/*
 * Holds a scene's booster views and the effects tied to them. On Start, it binds each list view by
 * index and each remainer by type to the manager's power-ups, and may run the notification check.
 * Other code reaches it through the static instance to lock items for a tutorial, start or stop
 * the board effects, and pass a finished video on to every remainer.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;



public class PowerUpViewManager : MonoBehaviour
{
    public static PowerUpViewManager instance;
    [SerializeField]
    private GameObject powerUpViewPrefab;
    public List<PowerUpItemView> listPowerupViews = new List<PowerUpItemView>();
    [SerializeField]
    private Button watchVideoButton;
    [SerializeField]
    private List<PowerUpRemainer> powerUpRemainer;
    [Space(20)]
    public List<PowerupParticle> powerUpParticle;
    [Space(20)]
    [SerializeField]
    private Color evenColor;
    [SerializeField]
    private Color oddColor;

    private void Awake()
    {
        // Set in Awake, so it is ready before any Start method runs.
        instance = this;
    }
    // Use this for initialization
    void Start()
    {
        Init();
        // The power-up notification check runs only when the notification center allows it.
        if (NotificationCenter.instance.CanShowNotification())
        {
            PowerUpManager.Instance.CheckNotification();
        }
    }

    void Init()
    {
        // With no power-ups loaded, nothing is bound, and views and remainers stay uninitialised.
        if (PowerUpManager.Instance.Powerups.Count <= 0) return;
        // Views pair with power-ups by index, so Powerups must hold at least as many entries as
        // listPowerupViews; null slots are skipped.
        for (int i = 0; i < listPowerupViews.Count; i++)
        {
            var item = listPowerupViews[i];
            if (item != null)
            {
                item.Init(PowerUpManager.Instance.Powerups[i]);
                // Rows alternate colours: indexes 0 and 2 take oddColor, and index 1 takes
                // evenColor.
                item.SetColor((i % 2 == 0) ? oddColor : evenColor);
            }
        }

        foreach (var po in powerUpRemainer)
        {
            // Remainers are matched by power-up class instead of by index, so their order in the
            // list does not matter.
            switch (po.type)
            {
                case PowerUpType.MiracleRain:

                    AbstractPowerup miracleRain = PowerUpManager.Instance.Powerups.Find(a => a.GetType() == typeof(MiracleRainPowerUp));
                    po.Init(miracleRain);
                    break;
                case PowerUpType.AntiBug:
                    AbstractPowerup antiBug = PowerUpManager.Instance.Powerups.Find(a => a.GetType() == typeof(AntiBugPowerUp));
                    po.Init(antiBug);
                    break;
                case PowerUpType.BeLikeBee:
                    AbstractPowerup beLikeBee = PowerUpManager.Instance.Powerups.Find(a => a.GetType() == typeof(BeLikeBeePowerUp));
                    po.Init(beLikeBee);
                    break;
                default:
                    break;
            }
        }
    }

    public PowerUpItemView GetMiracleRainItem()
    {
        // Returns the item of the first view only.
        return listPowerupViews[0].GetItem();
    }

    /// <summary>
    /// Leaves only the miracle rain remainers clickable and turns off the video button;
    /// EnableItemByTutorial undoes both.
    /// </summary>
    public void DisableItemByTutorial()
    {
        foreach (var p in powerUpRemainer)
        {
            if(p.type != PowerUpType.MiracleRain)
            {
                p.DisableClick();
            }
        }
        watchVideoButton.interactable = false;
    }

    public void EnableItemByTutorial()
    {
        foreach (var p in powerUpRemainer)
        {
            if (p.type != PowerUpType.MiracleRain)
            {
                p.EnableClick();
            }
        }
        watchVideoButton.interactable = true;
    }

    public void ActivateMiracleRain()
    {
        Excute.instance.StartAutoTapOptimize();
    }

    /// <summary>
    /// Only the auto tap stops here; the buffed board animation is not touched.
    /// </summary>
    public void DeActivateMiracleRain()
    {
        Excute.instance.StopAutoTapOptimize();
    }

    public void ActivateBeLikeBee()
    {
        // The antibug and bee boosters both start the same buffed board animation.
        BoardView.instance.RunAnimBuffed();
    }

    public void DeActivateBeLikeBee()
    {
        // The animation stops only when no booster flag is set, so it keeps running while another
        // booster is still active.
        if (!GameSetting.antiBugActive && !GameSetting.miracleRainActive && !GameSetting.beLikeBeeActive)
        {
            BoardView.instance.StopAnimBuffed();
        }
    }

    public void ActivateAntiBug()
    {
        BoardView.instance.RunAnimBuffed();
    }

    public void DeActivateAntibug()
    {
        if (!GameSetting.antiBugActive && !GameSetting.miracleRainActive && !GameSetting.beLikeBeeActive)
        {
            BoardView.instance.StopAnimBuffed();
        }
    }

    public void OnWatchVideoCompleted()
    {
        foreach (var p in powerUpRemainer)
        {
            // Each remainer handles the video reward itself.
            p.OnWatchVideoCompleted();
        }
    }

    public void PlaySoundButtonClick()
    {
        SoundManager.instance.PlaySoundButton();
    }
}
