/*
 * Common response giving the coin budget and piggy bank balance after a piggy bank purchase.
 */
namespace Assets.Scripts.Model {
    public class PurchasePiggyBankResponseDTO : Assets.Scripts.Model.DTO.CommonResponseDTO {
        public PurchasePiggyBankResponseDTO() {

        }

        public long budget { get; set; }
        public long piggyBank { get; set; }
    }
}
