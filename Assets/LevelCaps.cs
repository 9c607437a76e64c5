/*
 * Converts level caps from wire form to the client model. DeserializeList copies each LevelCapsDTO
 * field by field into a new LevelCaps, keeping array order.
 */
using System.Collections.Generic;

public class LevelCaps
{
    public long experience;
    public int giftCoinAmount;
    public long pigBankCap;
    public int maxBetIndex;
		

    /// <summary>
    /// A null array throws NullReferenceException in the foreach; an empty array gives an empty
    /// list.
    /// </summary>
    public static List<LevelCaps> DeserializeList(LevelCapsDTO[] levelCapsDto) {
        List<LevelCaps> levelCaps = new List<LevelCaps>();

        foreach (LevelCapsDTO levelCapDto in levelCapsDto) {
            levelCaps.Add(new LevelCaps {
                experience = levelCapDto.experience,
                giftCoinAmount = levelCapDto.giftCoinAmount,
                pigBankCap = levelCapDto.pigBankCap,
                maxBetIndex = levelCapDto.maxBetIndex
            });
        }

        return levelCaps;
    }
}
