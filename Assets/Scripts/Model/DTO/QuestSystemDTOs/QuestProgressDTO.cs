/*
 * Progress of one quest, given as the progress of each of its tasks.
 */
namespace Assets.Scripts.Model.DTO.QuestSystemDTOs
{
    public class QuestProgressDTO : ProgressBaseDTO
    {
        public TaskProgressDTO[] TaskProgresses;

        public QuestProgressDTO()
        {
        }
    }
}
