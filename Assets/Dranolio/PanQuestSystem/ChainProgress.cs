/*
 * Tracks a player's progress through one quest chain, with one QuestProgress per regular quest, an
 * optional special quest, the chain's own reward and an expiry time. It is either built fresh from
 * a ChainDefinition or rebuilt from stored values through the full constructor. The query methods
 * check completion and claiming across all quests.
 */
using Assets.Scripts.Controllers;
using System;
using System.Collections.Generic;

namespace Assets.Dranolio.PanQuestSystem
{
    public class ChainProgress
    {
        public ChainProgress(List<QuestProgress> questProgresses, QuestReward reward, DateTime expiresOn, QuestProgress specialQuestProgress = null, bool isClaimed = false)
        {
            QuestProgresses = questProgresses;
            SpecialQuestProgress = specialQuestProgress;
            Reward = reward;
            ExpiresOn = expiresOn;
            IsClaimed = isClaimed;
        }

        /// <summary>
        /// SpecialQuestProgress stays null and IsClaimed stays false here, so only the other
        /// constructor or the setters add a special quest.
        /// </summary>
        public ChainProgress(ChainDefinition chainDefinition)
        {
            QuestProgresses = new List<QuestProgress>();
            GenerateQuestProgresses(chainDefinition.Quests);
            Reward = chainDefinition.Reward;
            // Expiry is measured from now in UTC, but IsExpired compares against
            // GameController.SlotDateTimeNow; a Duration of 0 never expires (DateTime.MinValue).
            ExpiresOn = chainDefinition.Duration == 0 ? DateTime.MinValue : DateTime.UtcNow.AddSeconds(chainDefinition.Duration);
        }

        public List<QuestProgress> QuestProgresses { get; set; }
        public QuestProgress SpecialQuestProgress { get; set; }
        public QuestReward Reward { get; set; }
        public DateTime ExpiresOn { get; set; }
        public bool IsClaimed { get; set; }

        /// <summary>
        /// Every regular quest must be claimed, plus the special quest if present, plus the chain
        /// reward unless it is empty or ignoreSelfReward is set; with no quests and an empty reward
        /// this returns true.
        /// </summary>
        public bool AllQuestsClaimed(bool ignoreSelfReward = false)
        {
            foreach (var questProgress in QuestProgresses)            
                if (!questProgress.IsClaimed)                
                    return false;

            if (SpecialQuestProgress != null && !SpecialQuestProgress.IsClaimed)
                return false;

            if (!ignoreSelfReward && !Reward.IsEmpty() && !IsClaimed)
                return false;
            

            return true;
        }

        /// <summary>
        /// An empty quest list with no special quest counts as completed.
        /// </summary>
        public bool IsCompleted()
        {
            var isCompleted = true;
            foreach (var questProgress in QuestProgresses)
            {
                if (!questProgress.IsCompleted())
                {
                    isCompleted = false;
                    break;
                }
            }

            if (SpecialQuestProgress != null && !SpecialQuestProgress.IsCompleted())
                isCompleted = false;

            return isCompleted;
        }

        /// <summary>
        /// The special quest unlocks once all regular quests are completed; whether it is itself
        /// completed is not checked here.
        /// </summary>
        public bool IsSpecialQuestAvailable()
        {
            var isSpecialQuestAvailable = true;
            if (SpecialQuestProgress == null)
                return false;

            foreach (var questProgress in QuestProgresses)
            {
                if (!questProgress.IsCompleted())
                {
                    isSpecialQuestAvailable = false;
                    break;
                }
            }

            return isSpecialQuestAvailable;
        }

        /// <summary>
        /// Runs once from the definition constructor, after the list is created, so quest order
        /// follows the definition.
        /// </summary>
        void GenerateQuestProgresses(List<QuestDefinition> quests)
        {            
            foreach (var questDef in quests)            
                QuestProgresses.Add(new QuestProgress(questDef));            
        }

        public bool IsExpired()
        {
            // The comparison is strict, so a chain whose ExpiresOn equals the current time has not
            // expired yet.
            return ExpiresOn != DateTime.MinValue && ExpiresOn < GameController.SlotDateTimeNow;
        }
        
    }
}
