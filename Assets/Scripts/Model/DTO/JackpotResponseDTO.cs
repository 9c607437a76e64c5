/*
 * Jackpot outcome carried by SpinResponseDTO.jackpotResponse: the winning type as an int, three
 * Wof reward indexes and the total prize.
 */
namespace Assets.Scripts.Model.DTO {
    public class JackpotResponseDTO {
        public JackpotResponseDTO() {
        }

        public int winJackpotType { get; set; }
        public int firstJackpotWofRewardIndex { get; set; }
        public int secondJackpotWofRewardIndex { get; set; }
        public int thirdJackpotWofRewardIndex { get; set; }
        public long totalJackpotPrize { get; set; }
    }
}
