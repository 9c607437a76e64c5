/*
 * Holds the fixed data for one quest chain, from which ChainProgress builds a player's progress:
 * the quests, the chain reward, the start time and a duration.
 */
using System;
using System.Collections.Generic;

namespace Assets.Dranolio.PanQuestSystem
{
    public class ChainDefinition
    {
        public ChainDefinition(List<QuestDefinition> quests, QuestReward reward, DateTime availableAt, int duration = 0)
        {
            Quests = quests;
            Reward = reward;
            Duration = duration;
            AvailableAt = availableAt;
        }

        public List<QuestDefinition> Quests { get; set; }
        public QuestReward Reward { get; set; }
        /// <summary>
        /// ChainProgress reads this as seconds, and 0 means the chain never expires.
        /// </summary>
        public int Duration { get; set; }
        public DateTime AvailableAt { get; set; }   
    }
}
