/// <summary>
/// Common response carrying one integer random value from a gamble call.
/// </summary>
public class GambleResponseDTO : Assets.Scripts.Model.DTO.CommonResponseDTO {
    public GambleResponseDTO() { }

    public int random { get; set; }
}
