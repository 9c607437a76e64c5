/*
 * Progress of one chain: its quests plus one separate special quest.
 */
namespace Assets.Scripts.Model.DTO.QuestSystemDTOs
{
    public class ChainProgressDTO : ProgressBaseDTO
    {
        public QuestProgressDTO[] QuestProgresses;
        public QuestProgressDTO SpecialQuestProgress;

        public ChainProgressDTO()
        {
        }
    }
}
