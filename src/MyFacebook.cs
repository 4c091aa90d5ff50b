/*
 * Singleton component that initialises the Facebook SDK when needed and reports app activation,
 * both on start and each time the app resumes from pause.
 */
using UnityEngine;
using Facebook.Unity;

public class MyFacebook : Singleton<MyFacebook>
{
    public override void  InitInAwake()
    {
    }

    void Start()
    {
        if (FB.IsInitialized == false)
        {
            // ActivateApp runs inside the init callback so it follows SDK initialisation.
            FB.Init(delegate ()
            {
                Debug.Log(name + " ActivateApp");
                FB.ActivateApp();
            });
        }
        else
        {
            FB.ActivateApp();
        }
    }

    void OnApplicationPause(bool pauseStatus)
    {
        // A false status means the app is resuming, so activation is reported again; pausing does
        // nothing.
        if (pauseStatus == false)
        {
            if (FB.IsInitialized == false)
            {
                FB.Init(delegate ()
                {
                    Debug.Log(name + " ActivateApp");
                    FB.ActivateApp();
                });
            }
            else
            {
                FB.ActivateApp();
            }
        }
    }

    void OnDestroy()
    {
        Instance = null;
    }
}
