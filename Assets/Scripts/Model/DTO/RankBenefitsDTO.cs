/*
 * Benefits for one rank: bonus prize, extra coin, free coin gift and free spin limit values as
 * doubles, plus the required status points and VIP room access.
 */
namespace Assets.Scripts.Model.DTO
{
    public class RankBenefitsDTO
    {
        public RankBenefitsDTO()
        {
        }

        public int rank { get; set; }
        public double bonusPrizes { get; set; }
        public double extraCoins { get; set; }
        public double freeCoinsGift { get; set; }
        public double freeSpinsLimit { get; set; }
        public long requiredStatusPoints { get; set; }
        public bool isVipRoomAvailable { get; set; }
    }
}
