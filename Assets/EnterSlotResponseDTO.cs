/// <summary>
/// Response to entering a slot: machine data plus mini-game and free-spin right counts.
/// </summary>
public class EnterSlotResponseDTO : Assets.Scripts.Model.DTO.CommonResponseDTO
{
    public EnterSlotResponseDTO() { }

    public SlotMachineDTO slotMachine { get; set; }
    public int miniGameRight { get; set; }
    public int freeSpinRight { get; set; }
}
