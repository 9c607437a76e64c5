/*
 * Turns a quest task into the sentence shown to the player. GetTaskDescription resolves the slot
 * name once, then switches on the task's TaskType. It picks a format template from one of the two
 * dictionaries built in the constructor and fills it with the task's target value, the slot name
 * and a singular or plural word. Slot names come from the GameController singleton, read fresh on
 * each call. A TaskType with no case yields an empty string.
 */
using System.Collections.Generic;
using Assets.Scripts;
using Assets.Scripts.Controllers;
using Assets.Scripts.Model;

namespace Assets.Dranolio.PanQuestSystem
{
    public class DescriptionGenerator
    {
        /// <summary>
        /// Keyed by TaskType, and the position inside each list is what GetTaskDescription selects
        /// on. Reordering the Spin entries changes which sentence each spin task gets: 0 is for a
        /// minimum bet, 1 for no bet condition and 2 for max bet.
        /// </summary>
        private readonly Dictionary<TaskType, List<string>> _descriptionTemplateDictionary;
        /// <summary>
        /// Templates for WinFromSpin tasks, keyed by the reward type the spin must score; {0} is
        /// the count and {1} the plural suffix.
        /// </summary>
        private readonly Dictionary<SpinRewardType, string> _spinRewardTypeDictionary;

        public DescriptionGenerator()
        {
            _descriptionTemplateDictionary = new Dictionary<TaskType, List<string>>
            {
                {
                    TaskType.Spin, new List<string>
                    {
                        "Spin {0} times in {1} with minimum {2} bet.",
                        "Spin {0} times in {1}.",
                        "Spin {0} times in {1} with Max Bet."
                    }
                },
                {
                    TaskType.WinJackpot, new List<string>
                    {
                        "Win{0} Jackpot in {1} {2} {3}."
                    }
                },
                {
                    TaskType.EarnCoins, new List<string>
                    {
                        "Earn {0} coins in {1}."
                    }
                },
                {
                    TaskType.SpendCoins, new List<string>
                    {
                        "Spend {0} coins in {1}."
                    }
                },
                {
                    TaskType.CollectHourlyRewards, new List<string>
                    {
                        "Collect Hourly Reward {0} {1}."
                    }
                },
                {
                    TaskType.UnlockSlot, new List<string>
                    {
                        "Unlock {0}."
                    }
                },
                {
                    TaskType.ReachLevel, new List<string>
                    {
                        "Reach {0} level."
                    }
                },
                {
                    TaskType.Gamble, new List<string>
                    {
                        "Win {0} {1}."
                    }
                }
            };

            _spinRewardTypeDictionary = new Dictionary<SpinRewardType, string>
            {
                { SpinRewardType.BigWin, "Score {0} Big Win{1}." },
                { SpinRewardType.MegaWin, "Score {0} Mega Win{1}." },
                { SpinRewardType.HugeWin, "Score {0} Huge Win{1}." },
                { SpinRewardType.ExxtraWin, "Score {0} Exxtra Win{1}." },
                { SpinRewardType.Bonus, "Play {0} Bonus Game{1}." },
                { SpinRewardType.FiveInRow, "Score {0} Five Of A Kind{1}." },
                { SpinRewardType.FreeSpins, "Spin {0} time{1} in Free Spin mod." }
            };
        }

        /// <summary>
        /// Read on every use rather than cached, so it follows whatever GameController.Instance is
        /// when a description is built.
        /// </summary>
        private GameController _gameController
        {
            get { return GameController.Instance; }
        }

        public string GetTaskDescription(TaskBase task)
        {
            string description = string.Empty;
            string slotText = "Any Slot";
            SlotItemInfo slotInfo = null;

            // SlotId 0 and -1 both mean no specific slot here, so the text stays "Any Slot" and
            // slotInfo stays null; the Spin case relies on that null.
            if (task.SlotId != 0 && task.SlotId != -1)
            {
                slotInfo = _gameController.GetSlotInfoById(task.SlotId);
                slotText = slotInfo.Name.SplitStringByCapitalLetters();
            }

            switch (task.TaskType)
            {
                case TaskType.Spin:
                    // Each case casts to the concrete task class, so a task's runtime class must
                    // match its TaskType.
                    var spinTask = task as SpinTask;

                    if (spinTask.ForceMaxBet)
                    {
                        // Max-bet tasks are described even without a specific slot, e.g.
                        // TargetValue 20 with no slot gives "Spin 20 times in Any Slot with Max
                        // Bet."
                        description = string.Format(_descriptionTemplateDictionary[TaskType.Spin][2],
                            spinTask.TargetValue,
                            slotText);
                    }
                    else
                    {
                        // Without a specific slot, a plain or minimum-bet spin task gets no
                        // description at all, and the empty string is returned straight away.
                        if (slotInfo == null) return string.Empty;

                        // A MinBet of 0 drops the bet clause; otherwise the bet is formatted with
                        // "N0", e.g. MinBet 5000 reads "5,000" under a culture that groups with
                        // commas.
                        description = spinTask.MinBet == 0
                            ? string.Format(_descriptionTemplateDictionary[TaskType.Spin][1],
                                spinTask.TargetValue,
                                slotText)
                            : string.Format(_descriptionTemplateDictionary[TaskType.Spin][0],
                                spinTask.TargetValue,
                                slotText,
                                spinTask.MinBet.ToString("N0"));
                    }
                    break;
                case TaskType.WinFromSpin:
                    var winFromSpin = task as WinFromSpinTask;
                    string plural = string.Empty;

                    // Only counts above 1 get the "s", so 0 and 1 both read singular, e.g. BigWin
                    // with TargetValue 3 gives "Score 3 Big Wins."
                    if (winFromSpin.TargetValue > 1)
                    {
                        plural = "s";
                    }
                    // A reward type with no entry in the dictionary makes the indexer throw
                    // KeyNotFoundException.
                    description = string.Format(_spinRewardTypeDictionary[winFromSpin.TargetSpinRewardType],
                        winFromSpin.TargetValue.ToString("N0"),
                        plural);
                    break;
                case TaskType.WinJackpot:
                    var winJackpot = task as WinJackpotTask;
                    string jackpotTypeStr = string.Empty;

                    // The leading space is added only for a named jackpot type, so the Any case
                    // reads "Win Jackpot" with no double space.
                    if (winJackpot.JackpotType != Scripts.Jackpot.JackpotTypes.Any)
                    {
                        jackpotTypeStr = " " + winJackpot.JackpotType;
                    }
                    description = string.Format(_descriptionTemplateDictionary[TaskType.WinJackpot][0],
                        jackpotTypeStr,
                        slotText,
                        winJackpot.TargetValue.ToString("N0"),
                        winJackpot.TargetValue == 1 ? "time" : "times");
                    break;
                case TaskType.EarnCoins:
                    var earnCoins = task as EarnCoinsTask;
                    description = string.Format(_descriptionTemplateDictionary[TaskType.EarnCoins][0],
                        earnCoins.TargetValue.ToString("N0"),
                        slotText);
                    break;
                case TaskType.SpendCoins:
                    var spendCoins = task as SpendCoinsTask;
                    description = string.Format(_descriptionTemplateDictionary[TaskType.SpendCoins][0],
                        spendCoins.TargetValue.ToString("N0"), 
                        slotText);
                    break;
                case TaskType.CollectHourlyRewards:
                    var collectHourlyReward = task as CollectHourlyRewardsTask;
                    // The count is written without "N0" grouping, and exactly 1 picks "time", e.g.
                    // 3 gives "Collect Hourly Reward 3 times."
                    description = string.Format(_descriptionTemplateDictionary[TaskType.CollectHourlyRewards][0],
                        collectHourlyReward.TargetValue,
                        collectHourlyReward.TargetValue == 1 ? "time" : "times");
                    break;
                case TaskType.UnlockSlot:
                    // Uses only the slot text, so a task without a specific slot reads "Unlock Any
                    // Slot."
                    description = string.Format(_descriptionTemplateDictionary[TaskType.UnlockSlot][0], slotText);
                    break;
                case TaskType.ReachLevel:
                    ReachLevelTask reachLevel = task as ReachLevelTask;
                    description = string.Format(_descriptionTemplateDictionary[TaskType.ReachLevel][0], SlotExtraUtils.DisplayWithSuffix(reachLevel.TargetValue));
                    break;
                case TaskType.Gamble:
                    var gamble = task as GambleTask;
                    // Follows the same singular rule as the hourly case: only exactly 1 reads
                    // "gamble".
                    description = string.Format(_descriptionTemplateDictionary[TaskType.Gamble][0], gamble.TargetValue, gamble.TargetValue == 1 ? "gamble" : "gambles");
                    break;
            }

            return description;
        }
    }
}
