/// <summary>
/// Game-wide settings: per-level caps, hourly bonus rewards and the bonus interval.
/// </summary>
public class GameInfoDTO
{
    public LevelCapsDTO[] levelCaps;
    public long[] hourlyBonusRewards;
    public int hourlyBonusTimeInterval;
}
