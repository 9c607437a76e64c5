/// <summary>
/// Wire form of one level's caps; LevelCaps.DeserializeList copies all four fields.
/// </summary>
public class LevelCapsDTO
{
    public long experience;
    public int giftCoinAmount;
    public long pigBankCap;
    public int maxBetIndex;
}
