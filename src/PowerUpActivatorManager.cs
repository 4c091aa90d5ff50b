/*
 * Binds each scene activator to its power-up at Start. After a short delay, it reactivates
 * power-ups whose timer is still running and starts their charge display. A static Instance is set
 * in Awake, so other code can start the display for a given type once that type's timer is active.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PowerUpActivatorManager : MonoBehaviour
{
    [SerializeField]
    public List<PowerUpActivator> powerupActivators;
    public static PowerUpActivatorManager Instance;
    private RectTransform ThisRectTransform;
    [SerializeField]
    private Vector2 sizeItem;
    private int totalBoosterActive;
    private float maxWidth;
    private float widthItem;
    private void Awake()
    {
        Instance = this;
        ThisRectTransform = GetComponent<RectTransform>();
        maxWidth = 240f;
        // Three items share the 240 width, so each gets 80.
        widthItem = maxWidth / 3;
    }

    private void Start()
    {
        Init();
    }
    void Init()
    {
        // Each activator is matched by its type to the power-up of the same concrete class; Find
        // gives null if none exists, and the activator then logs an error.
        foreach (var po in powerupActivators)
        {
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
                // Activators of other types get no power-up.
                default:
                    break;
            }
        }
        StartCoroutine(IEActive());
    }

    public void StartWaiting(PowerUpType powerUpType)
    {
        foreach (var powerupActivator in powerupActivators)
        {
            // Every activator of the given type with a running timer is started, so several
            // activators of one type are all updated.
            if (powerupActivator.PowerUp.activedTimer.isActive && powerupActivator.type == powerUpType)
            {
                powerupActivator.StartWaiting();
            }
        }
    }

    IEnumerator IEActive()
    {
        // Waits 0.05 seconds so the check runs after startup rather than inside Start.
        yield return new WaitForSeconds(0.05f);
        foreach (var powerupActivator in powerupActivators)
        {
            if (powerupActivator.PowerUp.activedTimer.isActive)
            {
                // Power-ups that are still timing are activated again on entering the scene, and
                // then their bars are hooked to the timer.
                powerupActivator.PowerUp.Activate(true);
                powerupActivator.StartWaiting();
            }
        }
    }
}
