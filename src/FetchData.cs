/*
 * When clicked, starts an asynchronous data fetch if the remote-config flag is true.
 */
using UnityEngine;
using LorleRo;

public class FetchData : MonoBehaviour
{
   public void OnClick()
   {
        if (MyFirebase.Instance.GetValueFromRemoteConfig == true)
           MyFirebase.Instance.FetchDataAsync();
   }
   
}
