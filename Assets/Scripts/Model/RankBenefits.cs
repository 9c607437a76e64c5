/*
 * Plain data record of what one rank grants and the status points it requires; it has no logic,
 * and a new instance starts at zero and false.
 */
using SlotExtraLibrary.Helpers.Enums;

namespace Assets.Scripts.Model
{
    public class RankBenefits
    {
        public RankBenefits()
        {
        }

        public Ranks Rank { get; set; }
        public double BonusPrizes { get; set; }
        public double ExtraCoins { get; set; }
        public double FreeCoinsGift { get; set; }
        public double FreeSpinsLimit { get; set; }
        public long RequiredStatusPoints { get; set; }
        public bool IsVipRoomAvailable { get; set; }
    }
}
