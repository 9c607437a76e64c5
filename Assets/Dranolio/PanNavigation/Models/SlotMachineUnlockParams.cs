using Assets.Dranolio.PanNavigation.Models;

namespace Assets.Dranolio.PanNavigation.Models
{
    /// <summary>
    /// Opens SlotMachineUnlock with Default navigation for the slot that a level-up unlocked.
    /// </summary>
    public class SlotMachineUnlockParams : NavParams
    {
        public SlotMachineUnlockParams()
            : base(ContentType.SlotMachineUnlock, NavigationType.Default)
        {

        }

        public int SlotId { get; set; }

        public string SlotName { get; set; }

        public bool InLobby { get; set; }
    }
}
