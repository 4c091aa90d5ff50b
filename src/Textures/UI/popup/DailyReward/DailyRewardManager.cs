/*
 * Runs a daily reward popup. On Start it numbers each grid child with its day index. It then reads
 * the last claimed day index from PlayerPrefs and shows each cell as claimed or locked, with a
 * fade, sound and particle on the cell that unlocks today. Days 6 and 13 use a bonus cell whose
 * children are ordered differently, and on those days the x2 button is hidden. A normal claim and
 * an ad-rewarded x2 claim both pass through a one-shot guard into Hide, which closes this popup
 * and, 0.25 seconds later, opens a reward popup for the stored index plus one.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using LorleRo;

namespace Textures.UI.popup.DailyReward
{
    public class DailyRewardManager : MonoBehaviour
    {
        /// <summary>
        /// When true, UpdateInfoAllItem treats index 13 as today, and
        /// UpdateNameDayForDailyRewardData marks every entry as claimed.
        /// </summary>
        public bool isTestAllClaimed = false;
        public Image bgAlpha;
        public DOTweenAnimation DoTweenAnimation;
        public ItemDailyScriptableObject dailyRewardData;
        public GameObject grid;
        public Sprite[] iconValue;
        public Sprite bgLockBooster;
        public Color colorTextUnlocked;
        public GameObject btnClaim;
        public GameObject btnClaimX2;
        public Sprite bgClaimX2Off;
        public ParticleSystem dailyParticle;
        private int indexDayClaim = -1;
        /// <summary>
        /// Claim sets this once and nothing in this class clears it, so only the first claim on an
        /// instance reaches Hide.
        /// </summary>
        private bool _isClickClaim = false;
        /// <summary>
        /// Holds the stored "KEY_COUNT_DAY" value plus one, which is the day being claimed now, and
        /// is used as the listDaily index in Hide.
        /// </summary>
        private int _indexDayClaimed;

        private void Start()
        {
            // Init must run first so each ItemDaily has its indexDay before the cells are drawn.
            Init();
            UpdateInfoAllItem();
        }

        private void Init()
        {
            // First init.
            int count = grid.transform.childCount;
            for (int i = 0; i < count; i++)
            {
                // The child's position becomes its indexDay, and children without an ItemDaily are
                // skipped.
                ItemDaily itemDaily = grid.transform.GetChild(i).GetComponent<ItemDaily>();
                if (itemDaily != null)
                {
                    itemDaily.indexDay = i;
                }
            }
        }

        private void UpdateNameDayForDailyRewardData()
        {
            // Default name is day 1, day 2,...
            int i = 1;
            foreach (var itemDailyReward in dailyRewardData.listDaily)
            {
                // Names are 1-based, so entry 0 becomes "Day 1".
                itemDailyReward.name = "Day " + i;
                i++;
                if (isTestAllClaimed)
                {
                    itemDailyReward.isClaim = true;
                }
                else
                {
                    itemDailyReward.isClaim = false;
                }
            }
        }

        private void UpdateInfoAllItem()
        {
            // The same i indexes both grid children and listDaily, so listDaily needs at least
            // childCount entries.
            int count = grid.transform.childCount;
            int i;
            // The default of -1 means nothing is claimed yet, so today is index 0. For example, a
            // stored 4 marks days 0 to 4 as claimed and unlocks day 5.
            int indexDayClaimed = PlayerPrefs.GetInt("KEY_COUNT_DAY", -1);
            int indexDayTodayClaim = indexDayClaimed + 1;
            // Indices 6 and 13 are the bonus cells labelled "Day 7" and "Day 14".
            int indexBooster = 6;
            int indexBooster2 = 13;
            if (isTestAllClaimed)
            {
                indexDayTodayClaim = 13;
            }
            for (i = 0; i < count; i++)
            {
                ItemDailyReward itemDailyReward = dailyRewardData.listDaily[i];
                // Update isClaim.
                if (i <= indexDayClaimed)
                {
                    // This only sets isClaim to true and never clears it, so entries already
                    // flagged in the data stay claimed.
                    dailyRewardData.listDaily[i].isClaim = true;
                }
                string nameCalendar = "Day " + (i + 1);
                Transform daily = grid.transform.GetChild(i);
                // Update info.
                // When is normal item.
                if (i != indexBooster && i != indexBooster2)
                {
                    // Normal cell children: 1 lock, 2 claimed mark, 3 name, 4 icon, 5 value text.
                    GameObject lockDaily = daily.GetChild(1).gameObject;
                    GameObject claimDaily = daily.GetChild(2).gameObject;

                    GameObject nameUnlockDaily = daily.GetChild(3).gameObject;
                    Image iconUnlockDaily = daily.GetChild(4).GetComponent<Image>();
                    Text valueUnlockDaily = daily.GetChild(5).GetComponent<Text>();
                    if (itemDailyReward.isClaim)
                    {
                        lockDaily.SetActive(false);
                        claimDaily.SetActive(true);
                        valueUnlockDaily.color = colorTextUnlocked;
                    }
                    else
                    {
                        lockDaily.SetActive(true);
                        claimDaily.SetActive(false);
                    }

                    nameUnlockDaily.GetComponent<Text>().text = nameCalendar;
                    valueUnlockDaily.text = itemDailyReward.valueView;
                    // Every reward type except COIN and TREE gets the bgLockBooster background on
                    // its lock image.
                    if (itemDailyReward.typeRewardDaily != TypeRewardDaily.COIN && itemDailyReward.typeRewardDaily != TypeRewardDaily.TREE)
                    {
                        lockDaily.GetComponent<Image>().sprite = bgLockBooster;
                    }

                    // The enum's numeric value indexes iconValue, so the sprite array must follow
                    // the TypeRewardDaily order.
                    iconUnlockDaily.sprite = iconValue[(int)itemDailyReward.typeRewardDaily];
                }
                // When is bonus item.
                else
                {
                    // Bonus cell children: 0 claimed background, 1 lock, 2 name, 3 claimed mark.
                    GameObject normalClaimed = daily.GetChild(0).gameObject;
                    GameObject normalLock = daily.GetChild(1).gameObject;
                    Text nameBonusDay = daily.GetChild(2).GetComponent<Text>();
                    GameObject claimed = daily.GetChild(3).gameObject;
                    normalClaimed.SetActive(itemDailyReward.isClaim);
                    normalLock.SetActive(!itemDailyReward.isClaim);
                    claimed.SetActive(itemDailyReward.isClaim);
                    nameBonusDay.text = nameCalendar;
                }

                // Effect unclocked today.
                if (i == indexDayTodayClaim)
                {
                    // When is normal item.
                    if (i != indexBooster && i != indexBooster2)
                    {
                        // Today's entry is not yet flagged as claimed, so its lock fades over 0.3
                        // s after a 0.5 s delay while the claimed mark appears at once.
                        daily.GetChild(1).GetComponent<Image>().DOFade(0, 0.3f).SetDelay(0.5f);
                        daily.GetChild(2).gameObject.SetActive(true);
                        daily.GetChild(5).GetComponent<Text>().color = colorTextUnlocked;
                    }
                    // When is bonus item.
                    else
                    {
                        daily.GetChild(0).gameObject.SetActive(true);
                        daily.GetChild(3).gameObject.SetActive(true);
                        // Remove lock item.
                        daily.GetChild(1).GetComponent<Image>().DOFade(0, 0.3f).SetDelay(0.5f);
                    }

                    // The sound and particle fire after the same 0.5 s delay the fade uses, and
                    // the particle is parented to the cell.
                    StartCoroutine(Utillib.StartDelay(0.5f, () =>
                    {
                        SoundManager.instance.PlayProgressCompleted();
                        Instantiate(dailyParticle, daily.transform);
                    }));
                }
            }

            // This re-reads the same key, so it matches indexDayTodayClaim except in test mode.
            _indexDayClaimed = PlayerPrefs.GetInt("KEY_COUNT_DAY", -1) + 1;
            // If bonus day.
            if (_indexDayClaimed == indexBooster || _indexDayClaimed == indexBooster2)
            {
                // Besides being hidden, the x2 button gets the off sprite and stops taking
                // raycasts.
                btnClaimX2.SetActive(false);
                btnClaimX2.GetComponent<Image>().sprite = bgClaimX2Off;
                btnClaimX2.GetComponent<Image>().raycastTarget = false;
            }
            else
            {
                btnClaimX2.SetActive(true);
                // A loop count of -1 makes the 1.1 scale pulse repeat forever as a yoyo.
                btnClaimX2.transform.DOScale(1.1f, 0.25f).SetLoops(-1, LoopType.Yoyo);
            }
        }

        public void OnClickItemDaily(GameObject gameObjectParam)
        {
            ItemDaily itemDaily = gameObjectParam.GetComponent<ItemDaily>();
            Debug.Log("OnClickItemDaily itemDaily.indexDay = " + itemDaily.indexDay);
        }

        public void OnClaim(GameObject gameObjectParam)
        {
            Claim();
        }

        public void OnClaimX2(GameObject gameObjectParam)
        {
            // Claim(true) runs only when the ad reports success. The failure callback is empty, so
            // the popup stays open and can still be claimed.
            AdsGameManager.Instance.CheckReloadVideo(() =>
            {
                AdsGameManager.Instance.ShowVideo((bool isSuccess) =>
                {
                    if (isSuccess)
                    {
                        Claim(true);
                    }
                }, () =>
                {
                });
            }, null);
        }

        private void Claim(bool isX2 = false)
        {
            // Repeated taps, or a tap arriving after an ad callback, are ignored once the first
            // claim has started hiding the popup.
            if (!_isClickClaim)
            {
                SoundManager.instance.PlaySoundButton();
                _isClickClaim = true;
                Hide(isX2);
            }
        }

        public void Show()
        {
            bgAlpha.raycastTarget = true;
            DoTweenAnimation.DOPlayById("SHOW");
            // Scale starts at zero before activation so the popup grows to full size over 0.25 s.
            gameObject.transform.localScale = Vector3.zero;
            gameObject.SetActive(true);
            gameObject.transform.DOScale(1f, 0.25f);
            SoundManager.instance.PlayShowHidePopup();
        }

        private void Hide(bool isX2)
        {
            DailyRewardController.Instance.isShowDaily = false;
            SoundManager.instance.PlayShowHidePopup();
            DoTweenAnimation.DOPlayById("HIDE");
            bgAlpha.raycastTarget = false;
            // The object is deactivated right after the HIDE tween is triggered.
            gameObject.SetActive(false);
            if (isX2)
            {
                MyFirebase.Instance.SendLogEvent(FirebaseEventName.DAILY_REWARD_WATCH_X2);
            }
            // The stored index plus one picks the claimed entry. For example, a stored 2 selects
            // entry 2, which is "Day 3".
            _indexDayClaimed = PlayerPrefs.GetInt("KEY_COUNT_DAY", -1) + 1;
            Debug.Log("\nClaim isX2 = " + isX2);
            Debug.Log("\nClaim OK dailyRewardData.listDaily[indexDay]" + dailyRewardData.listDaily[_indexDayClaimed]);
            // After 0.25 s, the reward popup is opened through Menu.instance and given the claimed
            // entry and the x2 flag.
            TaskUtil.Schedule(Menu.instance, () =>
            {
                Menu.instance.OpenPopup<DailyRewardPopup>("Popups/DailyRewardPopup", (popup) =>
                {
                    popup.OnOpen(dailyRewardData.listDaily[_indexDayClaimed], isX2);
                }, true);
            }, .25f);
        }
    }
}
