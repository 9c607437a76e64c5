//Class used in Reward Response
public class RewardResponseDTO : Assets.Scripts.Model.DTO.CommonResponseDTO
{
    /// <summary>
    /// Parameterless constructor so a JSON deserializer can create it.
    /// </summary>
    public RewardResponseDTO()
    {

    }

    public int rewardAmount { get; set; }
}
