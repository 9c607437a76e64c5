/*
 * Rotates one wheel so that it stops on the slot holding the reward chosen by the server, and
 * places it at its last claimed reward when values are assigned. DefineWofSlotsRewardsValues maps
 * each reward value to its 1-based slot, fills the labels and calls SetWofPosition, which sets
 * CurrentSlot. SpinWof then turns from CurrentSlot to the Reward's slot plus two full turns and
 * reports the end through OnSpinEnd in the base class. The wheel types differ only in slot count:
 * 16 slots of 22.5 degrees, 12 of 30 and 8 of 45.
 */
using System.Collections.Generic;
using Assets.Scripts.Controllers;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Wof
{
    public class WofView : WofBaseView
    {
        public List<Text> RewardsTexts;

        /// <summary>
        /// Reward value to 1-based slot index; built with Add, so reward values on one wheel must
        /// be distinct or an ArgumentException is thrown.
        /// </summary>
        public Dictionary<int, int> WofSlotsRewards;

        public GameObject WofWheel;

        private WofController _wofController;

        public SpriteRenderer VIPCrown;

        private void Start()
        {
            WofSlotsPositions = new Dictionary<int, float>();
        }

        /// <summary>
        /// Must be called before DefineWofSlotsRewardsValues, since SetWofPosition reads WofData
        /// through the controller set here.
        /// </summary>
        public void InitWof()
        {
            _wofController = GameController.Instance.WofController;
            CheckIsWofActive();
        }

        /// <summary>
        /// The distance is counted in slots forward from CurrentSlot, wrapping past the last slot,
        /// with 32, 24 or 16 slots (two full turns) added. A Reward missing from WofSlotsRewards
        /// throws KeyNotFoundException on lookup.
        /// </summary>
        public void SpinWof()
        {
            _wofController.IsWofSpinning = true;
            _wofController.IsWofSpinned = true;
            _wofController.SkipButton.gameObject.SetActive(false);

            ShowParticles();

            var totalAngle = 0f;

            GameController.Instance.AudioController.PlayAudioClip(AudioClipType.Effect,
                GameController.Instance.WofController.WofAudioClip, false,0f,1f,false);
            switch (WofType)
            {
                case WofTypes.Wof1:
                    // Example on the 16-slot wheel: CurrentSlot 14 and target slot 3 give
                    // distanceBehind 11 and MoveCount 16 - 11 + 32 = 37, that is 832.5 degrees,
                    // two turns plus 5 slots, and 14 + 5 wraps round to 3.
                    if (CurrentSlot > WofSlotsRewards[Reward])
                    {
                        var distanceBehind =
                            CurrentSlot - WofSlotsRewards[Reward];
                        MoveCount = 16 - distanceBehind + 32;
                    }
                    else
                    {
                        // Target ahead or equal: CurrentSlot 2 and target 5 give 3 + 32 = 35
                        // slots, or 787.5 degrees.
                        var distance = WofSlotsRewards[Reward] - CurrentSlot;
                        MoveCount = distance + 32;
                    }


                    totalAngle = 22.5f * (MoveCount);

                    LeanTween.rotateAroundLocal(WofWheel, Vector3.back, totalAngle, 4f)
                        .setEase(LeanTweenType.easeOutSine).setOnComplete(() => OnSpinEnd(WofType));
                    break;
                case WofTypes.Wof2:

                    // A locked second wheel is left still.
                    if (!IsWofActive)
                    {
                        break;
                    }

                    if (CurrentSlot > WofSlotsRewards[Reward])
                    {
                        var distanceBehind =
                            CurrentSlot - WofSlotsRewards[Reward];
                        MoveCount = 12 - distanceBehind + 24;
                    }
                    else
                    {
                        var distance = WofSlotsRewards[Reward] - CurrentSlot;
                        MoveCount = distance + 24;
                    }

                    totalAngle = 30 * (MoveCount);

                    LeanTween.rotateAroundLocal(WofWheel, Vector3.back, totalAngle, 4f)
                        .setEase(LeanTweenType.easeOutSine).setOnComplete(() => OnSpinEnd(WofType));
                    break;

                case WofTypes.Wof3:

                    if (!IsWofActive)
                    {
                        break;
                    }

                    if (CurrentSlot > WofSlotsRewards[Reward])
                    {
                        var distanceBehind =
                            CurrentSlot - WofSlotsRewards[Reward];
                        MoveCount = 8 - distanceBehind + 16;
                    }
                    else
                    {
                        var distance = WofSlotsRewards[Reward] - CurrentSlot;
                        MoveCount = distance + 16;
                    }

                    totalAngle = 45 * (MoveCount);

                    LeanTween.rotateAroundLocal(WofWheel, Vector3.back, totalAngle, 4f)
                        .setEase(LeanTweenType.easeOutSine).setOnComplete(() => OnSpinEnd(WofType));
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Reads the last claimed reward saved in PlayerPrefs under a key for each wheel,
        /// defaulting to the wheel's first value, and sets the wheel's rotation outright: slot 1 is
        /// 0 degrees, and slot 3 on the first wheel is -(3 * 22.5 - 22.5) = -45 degrees around z.
        /// </summary>
        private void SetWofPosition()
        {
            switch (WofType)
            {
                case WofTypes.Wof1:
                    LastClaimReward =
                        PlayerPrefs.GetInt("LastClaimedWof1Reward", _wofController.WofData.firstWofValues.data[0]);
                    WofWheel.transform.rotation = Quaternion.Euler(new Vector3(0, 0,
                                                      WofSlotsRewards[LastClaimReward] * 22.5f - 22.5f) * -1);
                    break;
                case WofTypes.Wof2:
                    LastClaimReward =
                        PlayerPrefs.GetInt("LastClaimedWof2Reward", _wofController.WofData.secondWofValues.data[0]);
                    WofWheel.transform.rotation = Quaternion.Euler(new Vector3(0, 0,
                                                      WofSlotsRewards[LastClaimReward] * 30f - 30f) * -1);
                    break;
                case WofTypes.Wof3:
                    LastClaimReward =
                        PlayerPrefs.GetInt("LastClaimedWof3Reward", _wofController.WofData.thirdWofValues.data[0]);
                    WofWheel.transform.rotation = Quaternion.Euler(new Vector3(0, 0,
                                                      WofSlotsRewards[LastClaimReward] * 45f - 45f) * -1);
                    break;
                default:
                    break;
            }

          // The saved reward must be one of this wheel's values, or the lookup throws.
          CurrentSlot = WofSlotsRewards[LastClaimReward];
        }

        public void DefineWofSlotsRewardsValues(List<int> wofSlotRewards)
        {
            WofSlotsRewards = new Dictionary<int, int>();
            for (var i = 0; i < wofSlotRewards.Count; i++)
            {
                WofSlotsRewards.Add(wofSlotRewards[i], i + 1);
                // The third wheel shows multipliers, so 150 is shown as x1.5. RewardsTexts needs
                // at least as many labels as there are values.
                RewardsTexts[i].text = WofType == WofTypes.Wof3 ? "x" + (wofSlotRewards[i] / 100f).ToString("n1") : wofSlotRewards[i].ToString();
            }

            SetWofPosition();
        }
    }
}
