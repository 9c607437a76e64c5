// Stand-in for the game server (it can't be had here): the slot game. A spin draws a deck from
// the slot's symbols and scores it by the client's own rules (SpinController.CheckWin and
// ApplyResult); the server keeps the budget, the free spins and the bonus game.
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Jackpot;
using Assets.Scripts.Model;
using Assets.Scripts.Model.DTO;
using SlotExtraLibrary.Helpers.ErrorCodes;

namespace GameServer
{
    public partial class Game
    {
        private readonly Dictionary<string, DateTime> _jackpotStart = new Dictionary<string, DateTime>();

        /// <summary>
        /// Chance that a qualifying paid spin starts the jackpot wheels (the data file's); a test
        /// may set 1 to play a jackpot.
        /// </summary>
        public double JackpotChance
        {
            get { return _data.jackpotChance; }
            set { _data.jackpotChance = value; }
        }

        private static string Key(int slotId, int jackpotType)
        {
            return slotId + ":" + jackpotType;
        }

        /// <summary>
        /// JSON body {"machineId":N}. The player plays that slot from now on; the client starts
        /// every slot afresh, so free spins and a bonus game left unplayed are dropped.
        /// </summary>
        private Reply EnterSlot(Request r, Player p)
        {
            var request = r.Json<EnterSlotRequestDTO>();
            var slot = _data.Slot(request.machineId);
            var info = _data.SlotInfo(request.machineId);
            if (slot == null || info == null || !info.IsReady)
                return Reply.Error(400, ErrorCodes.InvalidSlotMachineId);
            if (p.Level < info.RequiredLevel)
                return Reply.Error(403, ErrorCodes.InvalidSlotMachineId);
            p.SlotId = slot.id;
            p.FreeSpinsLeft = 0;
            p.BonusGameBet = 0;
            return Reply.Lit(new EnterSlotResponseDTO { slotMachine = slot });
        }

        /// <summary>
        /// JSON body SpinRequestDTO {"version","line","reelBet","freeSpin"}. freeSpin is ignored:
        /// the server counts the free spins itself and charges line × reelBet outside them.
        /// </summary>
        private Reply Spin(Request r, Player p)
        {
            var slot = _data.Slot(p.SlotId);
            if (slot == null)
                return Reply.Error(400, ErrorCodes.InvalidSlotMachineId);
            var request = r.Json<SpinRequestDTO>();
            var bet = (long)request.reelBet;
            if (!slot.lineTable.Contains(request.line) || request.line > slot.lines.Length || bet <= 0 || bet != request.reelBet)
                return Reply.Error(400, ErrorCodes.InvalidSlotLine);
            var totalBet = request.line * bet;

            var free = p.FreeSpinsLeft > 0;
            if (free)
            {
                p.FreeSpinsLeft--;
            }
            else
            {
                if (p.Budget < totalBet)
                    return Reply.Error(400, ErrorCodes.NotEnoughBudget);
                p.Budget -= totalBet;
                GainXp(p, totalBet);
                GainPiggyBank(p, totalBet);
            }

            var deck = Deal(slot);
            var score = Score(slot, deck, request.line, bet);

            p.Budget += score.Win;
            if (score.ScatterCount > 2)
                p.FreeSpinsLeft += Symbol(slot, SymbolType.Scatter).reward[score.ScatterCount - 1];
            if (score.BonusGame)
                p.BonusGameBet = bet;

            JackpotResponseDTO jackpot = null;
            var jackpotData = _data.Jackpot(slot.id);
            if (!free && jackpotData != null && jackpotData.isJackpotActive && totalBet >= jackpotData.minBet && _random.NextDouble() < _data.jackpotChance)
            {
                jackpot = DrawJackpot(p, jackpotData);
                p.Budget += jackpot.totalJackpotPrize;
            }

            if (score.Win > 0)
                p.WinningSpins++;
            else
                p.LosingSpins++;
            p.GreatestWin = Math.Max(p.GreatestWin, score.Win);
            long spins;
            p.SpinsBySlot[slot.id] = (p.SpinsBySlot.TryGetValue(slot.id, out spins) ? spins : 0) + 1;
            AddLeaderboardScore(p, score.Win + (jackpot != null ? jackpot.totalJackpotPrize : 0));

            TrackSpin(p, slot.id, free ? 0 : request.line, free ? 0 : bet, score.Win + (jackpot != null ? jackpot.totalJackpotPrize : 0));

            var updateSlot = request.version != slot.version;
            return Reply.Lit(new SpinResponseDTO
            {
                updateSlot = updateSlot,
                slotData = updateSlot ? slot : null,
                spinResult = deck,
                rate = 1,
                tempLuck = p.Luck,
                currentBudget = p.Budget,
                jackpotResponse = jackpot
            });
        }

        /// <summary>
        /// Reel-major: cell (reel r, row k) is deck[rowCount × r + k], each a symbol index.
        /// </summary>
        private List<int> Deal(SlotMachineDTO slot)
        {
            if (Decks.Count > 0)
                return Decks.Dequeue().ToList();
            var deck = new List<int>();
            for (var i = 0; i < slot.deckChooser.reelCount * slot.deckChooser.rowCount; i++)
                deck.Add(_random.Next(slot.deckChooser.deckSymbols.Length));
            return deck;
        }

        private static DeckSymbolDTO Symbol(SlotMachineDTO slot, SymbolType type)
        {
            return slot.deckChooser.deckSymbols.First(s => TypeOf(s) == type);
        }

        /// <summary>
        /// As the client's Symbol.StringToSymbolType.
        /// </summary>
        private static SymbolType TypeOf(DeckSymbolDTO symbol)
        {
            switch (symbol.symbolType)
            {
                case "Wild": return SymbolType.Wild;
                case "Scatter": return SymbolType.Scatter;
                case "Bonus": return SymbolType.Bonus;
                default: return SymbolType.Normal;
            }
        }

        public class SpinScore
        {
            public long Win;
            public bool FiveInRow;
            public int ScatterCount;
            public bool BonusGame;
        }

        /// <summary>
        /// The client's rules on the first `line` paylines. A run starts at reel 0 and goes on
        /// while a reel shows the same symbol or a Wild; a Normal- or Wild-led run pays
        /// reward[count - 1] × bet. Scatters and Bonuses count anywhere on a line: 3 or more
        /// Scatters give Scatter.reward[count - 1] free spins (best line), 3 or more Bonuses the
        /// bonus game.
        /// </summary>
        public static SpinScore Score(SlotMachineDTO slot, IList<int> deck, int line, long bet)
        {
            var score = new SpinScore();
            var symbols = slot.deckChooser.deckSymbols;
            var reels = slot.deckChooser.reelCount;
            var rows = slot.deckChooser.rowCount;
            for (var i = 0; i < line; i++)
            {
                var location = slot.lines[i].location;
                var s = new int[reels];
                for (var j = 0; j < reels; j++)
                    s[j] = deck[rows * j + location[j]];

                var count = 1;
                for (var j = 1; j < reels; j++)
                {
                    if (s[j] == s[0] || TypeOf(symbols[s[j]]) == SymbolType.Wild)
                        count++;
                    else
                        break;
                }
                if (count == 5)
                    score.FiveInRow = true;
                var first = symbols[s[0]];
                if ((TypeOf(first) == SymbolType.Normal || TypeOf(first) == SymbolType.Wild) && first.reward[count - 1] != 0)
                    score.Win += first.reward[count - 1] * bet;

                var bonuses = s.Count(x => TypeOf(symbols[x]) == SymbolType.Bonus);
                var scatters = s.Count(x => TypeOf(symbols[x]) == SymbolType.Scatter);
                if (bonuses > 2)
                    score.BonusGame = true;
                if (scatters > 2 && scatters > score.ScatterCount)
                    score.ScatterCount = scatters;
            }
            return score;
        }

        /// <summary>
        /// No request fields. Needs a bonus game won by a spin; draws one pick per step, each an
        /// index into that step's bonusRewards, and pays their sum × the line bet of that spin.
        /// </summary>
        private Reply MiniGame(Request r, Player p)
        {
            var slot = _data.Slot(p.SlotId);
            if (slot == null || p.BonusGameBet <= 0)
                return Reply.Error(400, ErrorCodes.NotEnoughMiniGameRight);
            var picks = new int[slot.bonusSteps];
            long win = 0;
            for (var step = 0; step < picks.Length; step++)
            {
                picks[step] = _random.Next(slot.bonusRewards[step].Length);
                win += slot.bonusRewards[step][picks[step]];
            }
            win *= p.BonusGameBet;
            p.BonusGameBet = 0;
            p.Budget += win;
            AddLeaderboardScore(p, win);
            TrackEarn(p, slot.id, win);
            return Reply.Lit(new MiniGameResponseDTO { result = picks });
        }

        /// <summary>
        /// No request fields: random is the drawn colour (0..1) for 2x, the drawn suit (0..3) for
        /// 4x. The stake and the guess stay on the client.
        /// </summary>
        /// <summary>
        /// Draws a colour (2x) or suit (4x) and settles the stake the client sends ("amount")
        /// against its pick ("choice"): a match pays amount × (multiplier − 1), a miss takes it.
        /// </summary>
        private Reply Gamble(Request r, Player p, int multiplier)
        {
            long amount;
            long.TryParse(r.Field("amount"), out amount);
            var random = _random.Next(multiplier);
            p.Budget += random == r.IntField("choice", -1) ? amount * (multiplier - 1) : -amount;
            return Reply.Lit(new GambleResponseDTO { random = random });
        }

        /// <summary>
        /// Spins the three jackpot wheels: -1 on a wheel hands a key to the next one (unused
        /// wheels are -2); the wheel's own jackpot type wins that jackpot's current value, any
        /// other value pays value × coinsRewardMultiplier.
        /// </summary>
        private JackpotResponseDTO DrawJackpot(Player p, JackpotDataDTO jackpotData)
        {
            var wheels = new[]
            {
                _data.generalInfo.jackpotWofTemplateData.firstJackpotWofValues.data,
                _data.generalInfo.jackpotWofTemplateData.secondJackpotWofValues.data,
                _data.generalInfo.jackpotWofTemplateData.thirdJackpotWofValues.data
            };
            var indexes = new[] { -2, -2, -2 };
            var wheel = 0;
            int value;
            while (true)
            {
                indexes[wheel] = _random.Next(wheels[wheel].Length);
                value = wheels[wheel][indexes[wheel]];
                if (value != -1 || wheel == 2)
                    break;
                wheel++;
            }

            var response = new JackpotResponseDTO
            {
                firstJackpotWofRewardIndex = indexes[0],
                secondJackpotWofRewardIndex = indexes[1],
                thirdJackpotWofRewardIndex = indexes[2]
            };
            var type = (int)JackpotTypes.Minor + wheel;
            if (value == type)
            {
                var key = Key(jackpotData.slotId, type);
                var jackpotValue = jackpotData.values.First(v => v.jackpotType == type);
                response.winJackpotType = type;
                response.totalJackpotPrize = jackpotValue.startValue + (long)((Now - _jackpotStart[key]).TotalSeconds * jackpotValue.increaseAmountPerSecond);
                _jackpotStart[key] = Now;
                AddJackpotNews(p, jackpotData.slotId, (JackpotTypes)type, response.totalJackpotPrize);
            }
            else
            {
                response.winJackpotType = (int)JackpotTypes.None;
                response.totalJackpotPrize = (long)(value * jackpotData.coinsRewardMultiplier);
            }
            return response;
        }
    }
}
