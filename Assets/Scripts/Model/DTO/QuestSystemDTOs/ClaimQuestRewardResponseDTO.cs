/*
 * Common response carrying the quest reward granted by a claim.
 */
namespace Assets.Scripts.Model.DTO.QuestSystemDTOs
{
    public class ClaimQuestRewardResponseDTO : CommonResponseDTO
    {
        public QuestRewardDTO reward;
    }
}
