/*
 * Response carrying one refreshed quest progress.
 */
namespace Assets.Scripts.Model.DTO.QuestSystemDTOs
{
    public class RefreshQuestProgressResponseDTO
    {
        public QuestProgressDTO questProgress;
    }
}
