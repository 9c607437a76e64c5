/*
 * Wire form of the Big, Mega, Huge and Exxtra win multipliers. ConvertToSpecialMultiplierObject
 * copies all four values unchanged into a new SpecialWinMultiplier, so the DTO and the model carry
 * the same numbers.
 */
namespace Assets.Scripts.Model.DTO {
    public class SpecialWinMultiplierDTO {
        public SpecialWinMultiplierDTO() {
        }

        public double BigWinMultiplier { get; set; }
        public double MegaWinMultiplier { get; set; }
        public double HugeWinMultiplier { get; set; }
        public double ExxtraWinMultiplier { get; set; }

        public SpecialWinMultiplier ConvertToSpecialMultiplierObject()
        {
            return new SpecialWinMultiplier
            {
                BigWinMultiplier = BigWinMultiplier,
                MegaWinMultiplier = MegaWinMultiplier,
                HugeWinMultiplier = HugeWinMultiplier,
                ExxtraWinMultiplier = ExxtraWinMultiplier
            };
        }
    }
}
