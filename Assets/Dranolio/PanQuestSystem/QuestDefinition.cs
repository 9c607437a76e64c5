/*
 * Holds a quest's tasks, its reward and a duration in seconds; QuestProgress turns the duration
 * into an expiry, and 0 means the quest never expires.
 */
using System.Collections.Generic;

namespace Assets.Dranolio.PanQuestSystem
{
    public class QuestDefinition
    {
        public QuestDefinition(List<TaskBase> tasks, QuestReward reward, int duration = 0) {
            Tasks = tasks;
            Reward = reward;
            Duration = duration;
        }

        public List<TaskBase> Tasks { get; set; }
        public QuestReward Reward { get; set; }
        public int Duration { get; set; }
    }
}
