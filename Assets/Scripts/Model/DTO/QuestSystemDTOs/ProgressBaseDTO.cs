/*
 * Holds the expiry, claimed flag and reward shared by the chain, quest and quest-chain progress
 * types.
 */
using System;

namespace Assets.Scripts.Model.DTO.QuestSystemDTOs
{
    public class ProgressBaseDTO 
    {
        public DateTime ExpiresOn;
        public bool IsClaimed;
        public QuestRewardDTO Reward;
    }
}
