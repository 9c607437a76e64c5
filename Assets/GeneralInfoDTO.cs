/// <summary>
/// Bundles game settings, lobby, Wof, jackpot, jackpot Wof template, client config and leaderboard
/// data into one response on top of the common response fields.
/// </summary>
public class GeneralInfoDTO : Assets.Scripts.Model.DTO.CommonResponseDTO
{
    public GameInfoDTO gameInfo;
    public Assets.Scripts.Model.DTO.LobbyDTO lobbyInfo;
    public Assets.Scripts.Model.DTO.WofDataDto wofData;
    public Assets.Scripts.Model.DTO.JackpotDataListDTO jackpotData;
    public Assets.Scripts.Model.DTO.JackpotWofTemplateDataDTO jackpotWofTemplateData;
    public Assets.Scripts.Model.DTO.ClientConfigDataDto clientConfigData;
    public Assets.Scripts.Model.DTO.LeaderboardDataDTO leaderboardData;
}
