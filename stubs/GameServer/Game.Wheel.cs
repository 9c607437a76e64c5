// Stand-in for the game server (it can't be had here): the daily wheel of fortune and the
// hourly bonus.
using System;
using System.Linq;
using SlotExtraLibrary.Helpers.ErrorCodes;

namespace GameServer
{
    public partial class Game
    {
        private bool HasDailySpin(Player p)
        {
            return p.LastWofClaimDate == DateTime.MinValue || p.LastWofClaimDate.AddDays(1) <= Now;
        }

        /// <summary>
        /// No request fields. Draws the prizes from the wheel data of general info: one letter
        /// per tap (1 with an extra spin, else the login streak up to 5), one value per unlocked
        /// wheel (wheel 2 needs a Facebook link, wheel 3 its level). The total is the client's
        /// product, round((wheel 1 + wheel 2) × (letters/100 + wheel 3/100) × rank bonus), kept
        /// for /claimWofPrize.
        /// </summary>
        private Reply GetWofPrizes(Request r, Player p)
        {
            if (p.WofSpin <= 0 && !HasDailySpin(p))
                return Reply.Error(400, ErrorCodes.WofAlreadyClaimed);
            var wof = _data.generalInfo.wofData;
            var taps = p.WofSpin > 0 ? 1 : Math.Max(1, Math.Min(p.ConsecutiveLogins, 5));
            var letters = Enumerable.Range(0, taps).Select(i => Pick(wof.letterValues.data)).ToArray();
            // As WofBaseView.CheckIsWofActive unlocks them.
            var linked = !string.IsNullOrEmpty(p.PlatformUserId);
            var second = wof.secondWofValues.requirements.hasFbRequirement && linked;
            var third = p.Level >= wof.thirdWofValues.requirements.requiredLevel
                        || (wof.thirdWofValues.requirements.hasFbRequirement && linked);
            var prizes = new WofPrizes
            {
                letterPrize = letters,
                firstWofPrize = new[] { Pick(wof.firstWofValues.data) },
                secondWofPrize = second ? new[] { Pick(wof.secondWofValues.data) } : new int[0],
                thirdWofPrize = third ? new[] { Pick(wof.thirdWofValues.data) } : new int[0]
            };

            long coins = prizes.firstWofPrize[0] + (second ? prizes.secondWofPrize[0] : 0);
            var multiplier = 0d;
            var letterSum = letters.Sum() / 100d;
            if (letterSum >= 1)
                multiplier += letterSum;
            if (third && prizes.thirdWofPrize[0] / 100d >= 1)
                multiplier += prizes.thirdWofPrize[0] / 100d;
            prizes.totalPrize = Math.Round(coins * multiplier * RankBenefits(p).bonusPrizes);

            p.PendingWof = prizes;
            return Reply.Lit(prizes);
        }

        /// <summary>
        /// No request fields. Pays the total drawn last; uses an extra spin if there is one, else
        /// the daily spin.
        /// </summary>
        private Reply ClaimWofPrize(Request r, Player p)
        {
            if (p.PendingWof == null)
                return Reply.Error(400, ErrorCodes.WofAlreadyClaimed);
            p.Budget += (long)p.PendingWof.totalPrize;
            p.PendingWof = null;
            if (p.WofSpin > 0)
                p.WofSpin--;
            else
                p.LastWofClaimDate = Now;
            return Reply.Ok();
        }

        /// <summary>
        /// No request fields. Once per hourlyBonusTimeInterval: pays hourlyBonusRewards of the
        /// next streak step (1..5, then 1 again, as BonusRewardController counts it).
        /// </summary>
        private Reply CheckHourlyBonusReward(Request r, Player p)
        {
            var gameInfo = _data.generalInfo.gameInfo;
            if (p.LastHourlyBonusDate != DateTime.MinValue && p.LastHourlyBonusDate.AddSeconds(gameInfo.hourlyBonusTimeInterval) > Now)
                return Reply.Error(400, ErrorCodes.HourlyBonusAlreadyClaimed);
            p.ConsecutiveHourlyBonus++;
            if (p.ConsecutiveHourlyBonus > 5)
                p.ConsecutiveHourlyBonus = 1;
            var reward = gameInfo.hourlyBonusRewards[Math.Min(p.ConsecutiveHourlyBonus, gameInfo.hourlyBonusRewards.Length) - 1];
            p.Budget += reward;
            p.LastHourlyBonusDate = Now;
            TrackHourlyBonus(p);
            return Reply.Lit(new RewardRequestDTO { reward = (int)reward, time = Local(p.LastHourlyBonusDate) });
        }

        private int Pick(int[] values)
        {
            return values[_random.Next(values.Length)];
        }
    }
}
