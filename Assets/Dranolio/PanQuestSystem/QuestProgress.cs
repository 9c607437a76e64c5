/*
 * Tracks a player's state in one quest: a TaskProgress per task, the reward, the expiry and
 * whether the reward was claimed. One constructor restores saved state and the other starts from a
 * QuestDefinition. The quest is completed only when every task's progress reaches its target. It
 * expires once SlotDateTimeNow passes ExpiresOn, unless ExpiresOn is DateTime.MinValue.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Controllers;

namespace Assets.Dranolio.PanQuestSystem
{
    public class QuestProgress
    {
        /// <summary>
        /// Uses the TaskProgress objects as passed, so their existing Progress values carry over.
        /// </summary>
        public QuestProgress(List<TaskProgress> taskProgresses,
            QuestReward reward,
            DateTime expiresOn,
            bool isClaimed = false)
        {
            TaskProgresses = taskProgresses;
            Reward = reward;
            ExpiresOn = expiresOn;
            IsClaimed = isClaimed;
        }

        /// <summary>
        /// Starts every task at zero progress; expiry is UTC now plus Duration seconds, and a zero
        /// Duration never expires (DateTime.MinValue).
        /// </summary>
        public QuestProgress(QuestDefinition questDefinition)
        {
            TaskProgresses = new List<TaskProgress>();
            GenerateTaskProgresses(questDefinition.Tasks);

            Reward = questDefinition.Reward;
            ExpiresOn = questDefinition.Duration == 0 ? DateTime.MinValue : DateTime.UtcNow.AddSeconds(questDefinition.Duration);
        }

        public List<TaskProgress> TaskProgresses { get; set; }
        public QuestReward Reward { get; set; }
        public DateTime ExpiresOn { get; set; }
        public bool IsClaimed { get; set; }

        /// <summary>
        /// Returns true for an empty task list; otherwise it stops at the first task still below
        /// its target.
        /// </summary>
        public bool IsCompleted()
        {
            bool isCompleted = true;

            foreach (var taskProgress in TaskProgresses)
            {
                if (!taskProgress.IsCompleted())
                {
                    isCompleted = false;
                    break;
                }
            }

            return isCompleted;
        }

        private void GenerateTaskProgresses(List<TaskBase> tasks)
        {
            foreach (var task in tasks)
            {
                TaskProgresses.Add(new TaskProgress(task));
            }
        }

        public bool IsExpired()
        {
            // MinValue is tested first because it is earlier than every clock value and would
            // otherwise read as expired.
            return ExpiresOn != DateTime.MinValue && ExpiresOn < GameController.SlotDateTimeNow;
        }
    }
}
