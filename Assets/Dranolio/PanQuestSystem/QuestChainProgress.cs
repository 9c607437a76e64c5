/*
 * Tracks a player's state in one quest chain: one ChainProgress per chain, the reward, the expiry
 * and whether the reward was claimed. One constructor restores saved state as given; the other
 * starts fresh from a QuestChainDefinition and leaves Id at 0. Expiry compares ExpiresOn with
 * GameController.SlotDateTimeNow, and DateTime.MinValue means no expiry.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Controllers;

namespace Assets.Dranolio.PanQuestSystem
{
    public class QuestChainProgress
    {
        /// <summary>
        /// Restores saved state; Reward is not set here and stays null.
        /// </summary>
        public QuestChainProgress(int id,
            List<ChainProgress> chainProgresses,
            DateTime expiresOn,
            bool isClaimed = false) {
            Id = id;
            ChainProgresses = chainProgresses;
            ExpiresOn = expiresOn;
            IsClaimed = isClaimed;
        }

        public QuestChainProgress(QuestChainDefinition questChainDefinition) {
            ChainProgresses = new List<ChainProgress>();
            GenerateChainProgresses(questChainDefinition.Chains);

            Reward = questChainDefinition.Reward;
            // Expiry is measured from now in UTC plus Duration seconds; a zero Duration never
            // expires (DateTime.MinValue).
            ExpiresOn = questChainDefinition.Duration == 0 ? DateTime.MinValue : DateTime.UtcNow.AddSeconds(questChainDefinition.Duration);
        }

        public int Id { get; set; }
        public List<ChainProgress> ChainProgresses { get; set; }
        public QuestReward Reward { get; set; }
        public DateTime ExpiresOn { get; set; }
        public bool IsClaimed { get; set; }

        /// <summary>
        /// An empty chain list counts as completed, since the loop never finds an unfinished chain.
        /// </summary>
        public bool IsCompleted() {
            bool isCompleted = true;

            foreach (var chainProgress in ChainProgresses) {
                if (!chainProgress.IsCompleted()) {
                    isCompleted = false;
                    break;
                }
            }

            return isCompleted;
        }

        private void GenerateChainProgresses(List<ChainDefinition> chains) {
            foreach (var chain in chains) {
                ChainProgresses.Add(new ChainProgress(chain));
            }
        }

        public bool IsExpired() {
            // The MinValue test must come first, because MinValue is earlier than any clock value
            // and a quest with no expiry would otherwise read as expired at once.
            return ExpiresOn != DateTime.MinValue && ExpiresOn < GameController.SlotDateTimeNow;
        }
    }
}
