using System.Collections;
using UnityEngine;

namespace LorleRo
{
    /// <summary>
    /// The loading panel shown while a rewarded video is not ready: it waits for a video to load, then
    /// calls done, or calls failed when none has loaded within the time-out.
    /// </summary>
    public class ControlLoadingVideo : Singleton<ControlLoadingVideo>
    {
        [SerializeField] private GameObject loadingPanel;
        [SerializeField] private float timeOut = 10f;

        private Coroutine _waiting;

        public override void InitInAwake()
        {
            loadingPanel.SetActive(false);
        }

        public void Show(Callback done, Callback failed)
        {
            // A new request replaces the one waiting.
            if (_waiting != null)
            {
                StopCoroutine(_waiting);
            }
            loadingPanel.SetActive(true);
            _waiting = StartCoroutine(WaitForVideo(done, failed));
        }

        private IEnumerator WaitForVideo(Callback done, Callback failed)
        {
            float waited = 0;
            while (!AdsGameManager.Instance.IsVideoReady() && waited < timeOut)
            {
                yield return null;
                waited += Time.deltaTime;
            }

            _waiting = null;
            loadingPanel.SetActive(false);
            if (AdsGameManager.Instance.IsVideoReady())
            {
                done?.Invoke();
            }
            else
            {
                failed?.Invoke();
            }
        }
    }
}
