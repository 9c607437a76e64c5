using System;

//Class used in Reward Request
public class RewardRequestDTO : Assets.Scripts.Model.DTO.CommonResponseDTO
{
    /// <summary>
    /// Parameterless constructor so a JSON deserializer can create it.
    /// </summary>
    public RewardRequestDTO()
    {
    }

    public int reward { get; set; }

    public DateTime time { get; set; }
}
