/*
 * Describes what a quest or chain pays out: a list of items, each a reward type with a long
 * amount. The second constructor wraps a single item in a new list. IsEmpty needs Rewards to be
 * non-null, since it reads its Count.
 */
using System.Collections.Generic;

namespace Assets.Dranolio.PanQuestSystem
{
    public class QuestReward
    {
        public List<QuestRewardItem> Rewards { get; set; }

        public class QuestRewardItem
        {
            public QuestRewardItem()
            {
            }

            public QuestRewardItem(QuestRewardType rewardType, long amount)
            {
                RewardType = rewardType;
                Amount = amount;
            }

            public QuestRewardType RewardType { get; set; }
            public long Amount { get; set; }
        }

        public QuestReward(List<QuestRewardItem> rewards)
        {
            Rewards = rewards;
        }

        public QuestReward(QuestRewardType questRewardType, long amount)
        {
            Rewards = new List<QuestRewardItem>
            {
                new QuestRewardItem(questRewardType, amount)
            };
        }

        public bool IsEmpty()
        {
            return Rewards.Count == 0;
        }
    }
}
