/*
 * Common response with new quest chain progress and the rewards still unclaimed.
 */
using Assets.Scripts.Model.DTO.QuestSystemDTOs;

namespace Assets.Scripts.Model.DTO {
    public class UnclaimedRewardResponseDTO : CommonResponseDTO {
        public QuestChainProgressDTO newProgress;
        public QuestRewardDTO[] unclaimedRewards;
    }
}
