using Assets.Dranolio.PanNavigation.Models;

namespace Assets.Dranolio.PanNavigation.Models
{
    /// <summary>
    /// Opens LevelUp with Default navigation, carrying the new level, the gift coins and the max
    /// bet it unlocks.
    /// </summary>
    public class LevelUpParams : NavParams
    {
        public LevelUpParams()
            : base(ContentType.LevelUp, NavigationType.Default)
        {

        }

        public int NewLevel { get; set; }

        public int CoinAmount { get; set; }

        public bool IsMaxBetWillShown { get; set; }

        public int MaxBet { get; set; }
    }
}
