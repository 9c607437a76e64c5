/// <summary>
/// Request body naming the slot machine to enter by its integer id.
/// </summary>
public class EnterSlotRequestDTO
{
    public EnterSlotRequestDTO()
    {
    }

    public int machineId { get; set; }
}
