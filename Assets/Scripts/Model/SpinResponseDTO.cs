/*
 * Result of a spin: spin results as an int list, a rate, temporary luck, the budget after the spin
 * and the jackpot outcome. It also carries slot data, with updateSlot flagging whether that data
 * applies.
 */
using System.Collections.Generic;
using Assets.Scripts.Model.DTO;

namespace Assets.Scripts.Model
{
    public class SpinResponseDTO : CommonResponseDTO
    {
        public SpinResponseDTO()
        {
        }

        public bool updateSlot { get; set; }
        public SlotMachineDTO slotData { get; set; }
        public List<int> spinResult { get; set; }
        public int rate { get; set; }
        public long tempLuck { get; set; }
        public long currentBudget { get; set; }
        public JackpotResponseDTO jackpotResponse { get; set; }
    }
}
