// Stand-in for the game server (it can't be had here): the /getWofPrizes reply, shaped as the
// client's WofDTO (defined in WofController.cs, which can't be linked here).
namespace GameServer
{
    public class WofPrizes
    {
        public int[] letterPrize;

        public int[] firstWofPrize;

        public int[] secondWofPrize;

        public int[] thirdWofPrize;

        public double totalPrize;
    }
}
