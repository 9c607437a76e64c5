// Stand-in for the game server (it can't be had here): the game itself. Every route the client
// calls is answered here from the in-memory players and the data file; the parts live in the
// Game.*.cs files by area.
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Model;
using Assets.Scripts.Model.DTO;
using SlotExtraLibrary.Helpers.ErrorCodes;

namespace GameServer
{
    public partial class Game
    {
        private readonly GameData _data;
        private readonly Dictionary<string, Player> _players = new Dictionary<string, Player>();
        private readonly Dictionary<string, Func<Request, Reply>> _routes;
        private Random _random = new Random();

        public Game(GameData data)
        {
            _data = data;
            foreach (var jackpot in _data.generalInfo.jackpotData.jackpotData)
                foreach (var value in jackpot.values)
                    _jackpotStart[Key(jackpot.slotId, value.jackpotType)] = DateTime.UtcNow;
            _nextLeaderboardReset = DateTime.UtcNow.AddDays(_data.generalInfo.leaderboardData.lbResetInDays);

            _routes = new Dictionary<string, Func<Request, Reply>>
            {
                { "/getServerVersionInfo", ServerVersion },
                { "/account/registerUser", Register },
                { "/loginUser", Login },
                { "/getGeneralInfo", GeneralInfo },
                { "/updateLastFbPostponeDate", WithPlayer(UpdateFbPostponeDate) },
                { "/account/updateUser", WithPlayer(UpdateUser) },
                { "/account/setUserPushInfo", WithPlayer(SetUserPushInfo) },
                { "/account/setUserAttribution", WithPlayer(SetUserAttribution) },
                { "/account/getUserProfile", GetUserProfile },
                { "/account/deletePlatformUserId", WithPlayer(DeletePlatformUserId) },
                { "/social/convertAccountToFacebook", WithPlayer(ConvertAccountToFacebook) },
                { "/social/overrideAccountToFacebook", WithPlayer(OverrideAccountToFacebook) },
                { "/social/overrideFacebookToAccount", WithPlayer(OverrideFacebookToAccount) },
                { "/social/fbActionShared", WithPlayer((r, p) => Reply.Ok()) },

                { "/enterSlot", WithPlayer(EnterSlot) },
                { "/spin", WithPlayer(Spin) },
                { "/minigame", WithPlayer(MiniGame) },
                { "/minigameEnd", WithPlayer((r, p) => Reply.Ok()) },
                { "/gamble2x", WithPlayer((r, p) => Gamble(r, p, 2)) },
                { "/gamble4x", WithPlayer((r, p) => Gamble(r, p, 4)) },

                { "/getWofPrizes", WithPlayer(GetWofPrizes) },
                { "/claimWofPrize", WithPlayer(ClaimWofPrize) },
                { "/checkHourlyBonusReward", WithPlayer(CheckHourlyBonusReward) },

                { "/quest/claim", WithPlayer(ClaimQuestReward) },
                { "/quest/claimUnclaimed", WithPlayer(ClaimUnclaimedQuestReward) },
                { "/quest/refreshChain", WithPlayer(RefreshChain) },
                { "/quest/refreshQuest", WithPlayer(RefreshQuest) },

                { "/leaderboard/getLeaderboard", WithPlayer(GetLeaderboard) },
                { "/leaderboard/addUserLeaderboard", WithPlayer((r, p) => Reply.Ok()) },
                { "/getLbPrize", WithPlayer(GetLbPrize) },
                { "/claimLBPrize", WithPlayer(ClaimLbPrize) },
                { "/newsFeed/getNewsFeed", r => NewsFeed() },

                { "/purchasePiggyBank", WithPlayer(PurchasePiggyBank) },
                { "/payment/purchase", WithPlayer(Purchase) },
                { "/payment/validateSubscription", WithPlayer(ValidateSubscription) },
                { "/getPurchaseEffect", WithPlayer(GetPurchaseEffect) },
                { "/account/claimSubscriptionReward", WithPlayer(ClaimSubscriptionReward) },
            };
        }

        /// <summary>
        /// The game it serves (a test may change it before the client asks).
        /// </summary>
        public GameData Data
        {
            get { return _data; }
        }

        /// <summary>
        /// The draws of every route (decks, wheels, picks); a test may set a seeded one.
        /// </summary>
        public Random Random
        {
            get { return _random; }
            set { _random = value; }
        }

        /// <summary>
        /// Decks that the next spins deal, in order, before random ones (a test's way to play a
        /// given deck: symbol indexes, reel-major).
        /// </summary>
        public Queue<int[]> Decks { get; } = new Queue<int[]>();

        public Reply Handle(Request request)
        {
            Func<Request, Reply> route;
            if (request.Path.StartsWith("/bundles/"))
                return new Reply(200, request.Path.Substring("/bundles/".Length));
            if (!_routes.TryGetValue(request.Path, out route))
                return Reply.Error(404, ErrorCodes.NotImplemented);
            return route(request);
        }

        /// <summary>
        /// Where this server hands out the asset bundles ("…/bundles/"); set when it starts.
        /// </summary>
        public string BundleUrl { get; set; }

        /// <summary>
        /// The versions of the data file, and this server as the place of the asset bundles. A
        /// bundle's bytes are its name: the client loads its prefabs by name from the host.
        /// </summary>
        private Reply ServerVersion(Request r)
        {
            _data.serverVersion.assetBundleUrl = BundleUrl;
            return Reply.Lit(_data.serverVersion);
        }

        /// <summary>
        /// The player named by the userId header, or null.
        /// </summary>
        public Player Find(string id)
        {
            Player player;
            return id != null && _players.TryGetValue(id, out player) ? player : null;
        }

        private Func<Request, Reply> WithPlayer(Func<Request, Player, Reply> route)
        {
            return r =>
            {
                var player = Find(r.UserId);
                return player == null ? Reply.Error(401, ErrorCodes.InvalidUserSession) : route(r, player);
            };
        }

        private static DateTime Now
        {
            get { return DateTime.UtcNow; }
        }

        /// <summary>
        /// LitJson writes a date without its zone, and the client compares it with its local
        /// clock, so those dates go out in local time.
        /// </summary>
        private static DateTime Local(DateTime utc)
        {
            return utc == DateTime.MinValue ? utc : utc.ToLocalTime();
        }

        private LevelCapsDTO[] LevelCaps
        {
            get { return _data.generalInfo.gameInfo.levelCaps; }
        }

        private ClientConfigDataDto Config
        {
            get { return _data.generalInfo.clientConfigData; }
        }

        /// <summary>
        /// As the client's User.IsVIP counts it: a subscription on the player. Purchases are
        /// never verified here, so no player gets one.
        /// </summary>
        private static bool IsVip(Player p)
        {
            return p.Subscription.subscriptionType > 0;
        }

        /// <summary>
        /// As LevelController.GainXp: the VIP multiplier, floored; each cap crossed is a level,
        /// and reaching level L pays the gift of cap L - 2.
        /// </summary>
        private void GainXp(Player p, long experience)
        {
            var mul = IsVip(p) ? Config.vipXpMultiplier : 1d;
            p.Xp += (long)Math.Floor(experience * mul);
            while (p.Level - 1 < LevelCaps.Length && p.Xp >= LevelCaps[p.Level - 1].experience)
            {
                p.Xp -= LevelCaps[p.Level - 1].experience;
                p.Level++;
                p.Budget += LevelCaps[p.Level - 2].giftCoinAmount;
            }
            TrackLevel(p);
        }

        /// <summary>
        /// As LevelController.GainPigBank: a share of the bet, capped by the level's cap.
        /// </summary>
        private void GainPiggyBank(Player p, long totalBet)
        {
            p.PiggyBank += (long)(totalBet * Config.piggyBankConstant);
            var cap = LevelCaps[Math.Min(p.Level, LevelCaps.Length) - 1].pigBankCap;
            if (p.PiggyBank > cap)
                p.PiggyBank = cap;
        }

        /// <summary>
        /// The highest rank whose required status points the player has.
        /// </summary>
        private void UpdateRank(Player p)
        {
            var rank = Config.rankBenefits.Min(b => b.rank);
            foreach (var benefit in Config.rankBenefits)
                if (p.StatusPoints >= benefit.requiredStatusPoints && benefit.rank > rank)
                    rank = benefit.rank;
            p.Rank = rank;
        }

        private RankBenefitsDTO RankBenefits(Player p)
        {
            return Config.rankBenefits.First(b => b.rank == p.Rank);
        }

        private int LeaderboardRank(Player p)
        {
            return _players.Values.OrderByDescending(x => x.LeaderboardScore).ThenBy(x => x.StartDate).ToList().IndexOf(p) + 1;
        }

        /// <summary>
        /// The player as UserDTO, read by the client with Newtonsoft (UserController.DeserializeUserDTO).
        /// </summary>
        private UserDTO UserDto(Player p)
        {
            return new UserDTO
            {
                id = p.Id,
                budget = p.Budget,
                userName = p.UserName,
                userEmail = p.UserEmail,
                luck = p.Luck,
                platformUserID = p.PlatformUserId,
                xp = p.Xp,
                rank = p.Rank,
                lbRank = LeaderboardRank(p),
                statusPoints = p.StatusPoints,
                level = p.Level,
                piggyBank = p.PiggyBank,
                consecutiveHourlyBonus = p.ConsecutiveHourlyBonus,
                consecutiveLogins = p.ConsecutiveLogins,
                lastWofClaimDate = p.LastWofClaimDate,
                lastFbPostponeDate = p.LastFbPostponeDate,
                lastHourlyBonusDate = p.LastHourlyBonusDate,
                greatestWin = p.GreatestWin,
                winningSpins = p.WinningSpins,
                losingSpins = p.LosingSpins,
                startDate = p.StartDate,
                favoriteGame = FavoriteGame(p),
                subscriptionData = p.Subscription,
                boughtProducts = p.BoughtProducts.ToArray(),
                lbPrize = p.LbPrize,
                wofSpin = p.WofSpin,
                questChainProgresses = new List<Assets.Scripts.Model.DTO.QuestSystemDTOs.QuestChainProgressDTO> { p.QuestChain },
                unclaimedRewards = p.UnclaimedRewards,
                convertedToFacebook = p.ConvertedToFacebook
            };
        }

        private static int FavoriteGame(Player p)
        {
            return p.SpinsBySlot.Count == 0 ? -1 : p.SpinsBySlot.OrderByDescending(s => s.Value).First().Key;
        }

        private Reply GeneralInfo(Request r)
        {
            var player = Find(r.UserId);
            var info = _data.generalInfo;
            info.clientConfigData.currentServerTime = Local(Now);
            foreach (var jackpot in info.jackpotData.jackpotData)
                foreach (var value in jackpot.values)
                    value.startDate = Local(_jackpotStart[Key(jackpot.slotId, value.jackpotType)]);
            info.leaderboardData.nextLbReset = Local(NextLeaderboardReset());
            foreach (var product in info.clientConfigData.storeProducts)
                product.IsBought = player != null && product.OneTimeOnly && player.BoughtProducts.Any(b => b.productType == product.ProductType);
            return Reply.Lit(info);
        }
    }
}
