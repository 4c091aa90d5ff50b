using System.Collections;
using System.Net.NetworkInformation;
using UnityEngine;

namespace LorleRo
{
    public static class Utillib
    {
        /// <summary>
        /// A coroutine (for StartCoroutine) that calls back after the delay.
        /// </summary>
        public static IEnumerator StartDelay(float seconds, Callback callback)
        {
            yield return new WaitForSeconds(seconds);
            callback();
        }

        /// <summary>
        /// True while the device has a network connection.
        /// </summary>
        public static bool CheckConnection()
        {
            return NetworkInterface.GetIsNetworkAvailable();
        }
    }
}
