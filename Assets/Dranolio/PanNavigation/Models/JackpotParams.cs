/*
 * Navigation parameters for the jackpot content, opened with default navigation and carrying a
 * slot id and the current slot machine.
 */
using Assets.Dranolio.PanNavigation.Models;

namespace Assets.Dranolio.PanNavigation.Models
{
    public class JackpotParams : NavParams
    {
        public JackpotParams()
            : base(ContentType.Jackpot, NavigationType.Default)
        {

        }

        public int SlotId { get; set; }

        public SlotMachine CurrentSlotMachine { get; set; }
    }
}
