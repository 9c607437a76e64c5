/*
 * Four per-tier special-win multipliers kept as public fields; a new instance leaves all of them
 * at zero.
 */
namespace Assets.Scripts.Model
{
    public class SpecialWinMultiplier
    {
        public double BigWinMultiplier;
        public double MegaWinMultiplier;
        public double HugeWinMultiplier;
        public double ExxtraWinMultiplier;

        public SpecialWinMultiplier()
        {
        }
    }
}
