/*
 * Jackpot wire data. JackpotDataListDTO holds one JackpotDataDTO per slot, each with an active
 * flag, coin reward multiplier, minimum bet and an array of JackpotValueDTO.
 * JackpotNewsFeedDataDTO records one jackpot win for a news feed.
 */
namespace Assets.Scripts.Model.DTO {
    public class JackpotValueDTO {
        public JackpotValueDTO() {
        }

        public int jackpotType { get; set; }
        public int startValue { get; set; }
        public int increaseAmountPerSecond { get; set; }
        /// <summary>
        /// Paired with startValue and increaseAmountPerSecond; this class only stores them and
        /// computes no current value.
        /// </summary>
        public System.DateTime startDate { get; set; }
    }

    public class JackpotDataDTO {
        public JackpotDataDTO() {
        }

        public int slotId { get; set; }
        public bool isJackpotActive { get; set; }
        public double coinsRewardMultiplier { get; set; }
        public int minBet { get; set; }

        public JackpotValueDTO[] values { get; set; }
    }

    public class JackpotDataListDTO {
        public JackpotDataListDTO() {
        }

        public System.Collections.Generic.List<JackpotDataDTO> jackpotData { get; set; }
    }

    public class JackpotNewsFeedDataDTO {
        public JackpotNewsFeedDataDTO() {
        }

        public string userId { get; set; }
        public string platformUserId { get; set; }
        public string userName { get; set; }
        /// <summary>
        /// Typed as the JackpotTypes enum, unlike the int jackpotType in JackpotValueDTO and
        /// JackpotResponseDTO.
        /// </summary>
        public Assets.Scripts.Jackpot.JackpotTypes jackpotType { get; set; }
        public long winAmount { get; set; }
        public System.DateTime winDate { get; set; }
        public int slotId { get; set; }
    }
}
