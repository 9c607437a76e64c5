/*
 * Top-level quest progress: an id and the progress of each chain in it.
 */
namespace Assets.Scripts.Model.DTO.QuestSystemDTOs
{
    public class QuestChainProgressDTO : ProgressBaseDTO
    {
        public ChainProgressDTO[] ChainProgresses;
        public int Id;

        public QuestChainProgressDTO()
        {
        }
    }
}
