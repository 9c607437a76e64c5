/*
 * Spin task. Conversion passes the base TaskBase values, then minimum bet, the force-max-bet flag,
 * slot choosing logic and slot id, in that order, to SpinTask.
 */
using Assets.Dranolio.PanQuestSystem;

namespace Assets.Scripts.Model.DTO.QuestSystemDTOs.TaskDTOs
{
    public class SpinTaskDTO : TaskBaseDTO
    {
        public long MinBet;
        public bool ForceMaxBet;
        public SlotChoosingLogicType SlotChoosingLogic;
        public int SlotId;

        public SpinTaskDTO()
        {
        }

        public override TaskBase ConvertToTaskBaseObject()
        {
            var task = base.ConvertToTaskBaseObject();
            return new SpinTask(task.TargetValue, task.Difficulty, task.Description, task.MinLevel, task.MaxLevel,
                MinBet, ForceMaxBet, SlotChoosingLogic, SlotId);
        }
    }
}
