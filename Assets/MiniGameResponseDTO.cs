/// <summary>
/// Common response carrying the mini-game outcome as an integer array.
/// </summary>
public class MiniGameResponseDTO :
    Assets.Scripts.Model.DTO.CommonResponseDTO
{
    public MiniGameResponseDTO() { }

    public int[] result { get; set; }
}
