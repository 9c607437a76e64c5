/// <summary>
/// Common response carrying the array of payline definitions as LineDTO.
/// </summary>
public class LineInfoDTO : Assets.Scripts.Model.DTO.CommonResponseDTO
{
    public LineDTO[] lines;
}
