/*
 * Wire form of a quest reward as an array of typed amounts. ConvertToQuestReward maps each item in
 * order to a QuestReward.QuestRewardItem and wraps the list in a new QuestReward.
 */
using System.Collections.Generic;
using Assets.Dranolio.PanQuestSystem;

namespace Assets.Scripts.Model.DTO.QuestSystemDTOs
{
    public class QuestRewardDTO
    {
        public QuestRewardItemDTO[] Rewards;

        public QuestRewardDTO()
        {
        }

        public QuestReward ConvertToQuestReward()
        {
            List<QuestReward.QuestRewardItem> itemList = new List<QuestReward.QuestRewardItem>();

            // A null Rewards array throws NullReferenceException; an empty one gives a QuestReward
            // with no items.
            foreach (QuestRewardDTO.QuestRewardItemDTO rewardItem in Rewards)
            {
                itemList.Add(new QuestReward.QuestRewardItem(rewardItem.RewardType, rewardItem.Amount));
            }

            return new QuestReward(itemList);
        }

        public class QuestRewardItemDTO
        {
            public QuestRewardItemDTO()
            {
            }

            public QuestRewardType RewardType { get; set; }
            public long Amount { get; set; }
        }
    }
}
