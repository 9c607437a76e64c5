// Stand-in for the game server (it can't be had here): a quest task on the wire. The common
// fields come from the client's TaskBaseDTO; the fields of its per-type DTOs (SpinTaskDTO,
// WinFromSpinTaskDTO, WinJackpotTaskDTO, EarnCoins/SpendCoins/UnlockSlotTaskDTO) are sent only
// when set, under the same names.
using Assets.Dranolio.PanQuestSystem;
using Assets.Scripts.Jackpot;
using Assets.Scripts.Model.DTO.QuestSystemDTOs;
using Newtonsoft.Json;

namespace GameServer
{
    public class TaskWire : TaskBaseDTO
    {
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public long? MinBet;

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public bool? ForceMaxBet;

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public SlotChoosingLogicType? SlotChoosingLogic;

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public int? SlotId;

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public SpinRewardType? TargetSpinRewardType;

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public JackpotTypes? JackpotType;

        /// <summary>
        /// -1 (or no slot) matches every slot, as the client's task handlers count it.
        /// </summary>
        public bool MatchesSlot(int slotId)
        {
            return SlotId == null || SlotId.Value == -1 || SlotId.Value == slotId;
        }
    }
}
