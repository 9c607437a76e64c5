/*
 * Holds the data a quest chain is built from: its chains, its reward, when it becomes available
 * and a duration in seconds, where 0 means no expiry. QuestChainProgress's constructor reads
 * Chains, Reward and Duration but not AvailableAt.
 */
using System;
using System.Collections.Generic;

namespace Assets.Dranolio.PanQuestSystem
{
    public class QuestChainDefinition
    {
        public QuestChainDefinition(List<ChainDefinition> chains, QuestReward reward, DateTime availableAt, int duration = 0) {
            Chains = chains;
            Reward = reward;
            AvailableAt = availableAt;
            Duration = duration;
        }

        public List<ChainDefinition> Chains { get; set; }
        public QuestReward Reward { get; set; }
        public int Duration { get; set; }
        public DateTime AvailableAt { get; set; }
    }
}
