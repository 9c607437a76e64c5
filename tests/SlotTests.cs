using System;
using System.Linq;
using Assets.Scripts.Controllers;
using Assets.Scripts.Model;
using BE;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The slot game (EgyptSlot: 20 lines, symbols 0-6 pay, 7 Bonus, 8 Scatter, 9 Wild) played as a
    /// person plays it. Decks are reel-major: cell (reel r, row k) is deck[3 r + k], row 1 is the
    /// middle row, line 1.
    /// </summary>
    public class SlotTests
    {
        /// <summary>No two first reels share a symbol and no Wild follows reel 0: no line pays.</summary>
        static readonly int[] NoWin = { 0, 1, 2, 3, 4, 5, 6, 0, 1, 2, 3, 4, 5, 6, 0 };

        /// <summary>Three 0s on the middle row: 3 × the line bet.</summary>
        static readonly int[] ThreeZeros = { 1, 0, 2, 2, 0, 3, 3, 0, 4, 4, 5, 6, 5, 6, 1 };

        static GameController Controller => TestGame.Controller;

        static SlotGame Slot => Controller.CurrentSlotGame;

        /// <summary>A new player's first slot, the jackpot popup's bet choice taken (1: 5,000, 2: 1,000).</summary>
        static void IntoFirstSlotBetting(TestGame game, int jackpotBetButton)
        {
            game.Tap("WofController/SkipButton");
            game.Tap("BetButton" + jackpotBetButton);
            game.CloseAllPopups();
        }

        /// <summary>Taps Spin with the deck the server will deal and runs until the reels have stopped.</summary>
        static SpinResult Spin(TestGame game, int[] deck)
        {
            SpinResult result = null;
            Action<SpinResult> ended = r => result = r;
            SpinController.SpinEnd += ended;
            game.Server.Game.Decks.Enqueue(deck);
            game.Tap("SpinButton");
            game.RunUntil(() => result != null, "the spin's result");
            SpinController.SpinEnd -= ended;
            return result;
        }

        /// <summary>The lines the screen shows, unindented.</summary>
        static string[] Lines(TestGame game) => game.Screen().Split('\n').Select(l => l.Trim()).ToArray();

        static void WaitForText(TestGame game, string line) => game.RunUntil(() => Lines(game).Contains(line), "\"" + line + "\"");

        /// <summary>Three Scatters give five free spins, of which the one at freeSpin (0-based) wins the
        /// bonus game, whose three picks are then taken.</summary>
        static void FreeSpinsWinningTheBonusGameOn(TestGame game, int freeSpin)
        {
            Spin(game, new[] { 1, 8, 2, 2, 0, 3, 3, 8, 4, 4, 5, 6, 5, 8, 1 });
            for (var i = 0; i < 5; i++)
                game.Server.Game.Decks.Enqueue(i == freeSpin ? new[] { 1, 7, 2, 2, 0, 3, 3, 7, 4, 4, 5, 6, 5, 7, 1 } : NoWin);
            for (var step = 1; step <= 3; step++)
            {
                WaitForText(game, "StepText: Pick " + step + "/3");
                game.Tap("Pick" + step);
            }
        }

        /// <summary>The first slot opens with the most lines and bet that five spins of the budget afford,
        /// and its jackpot popup offers the bets that qualify for the jackpot; a choice sets them.</summary>
        [Fact]
        public void EnteringASlotPicksTheBetTheBudgetAffordsAndOffersTheJackpotBets()
        {
            using (var game = new TestGame())
            {
                game.Tap("WofController/SkipButton");
                game.RunUntil(() => game.IsShown("BetButton1"), "the jackpot popup");
                var screen = Lines(game);
                foreach (var line in new[] { "LineText: 20", "BetText: 5", "TotalBetText: 100", "BetText: 5,000", "BetText: 1,000", "BetText: 20" })
                    Assert.Contains(line, screen);

                game.Tap("BetButton2");

                screen = Lines(game);
                Assert.Contains("LineText: 20", screen);
                Assert.Contains("BetText: 50", screen);
                Assert.Contains("TotalBetText: 1K", screen);
                Assert.Equal(1000, Slot.TotalBet);
            }
        }

        /// <summary>A jackpot minimum that the lines don't divide (1,010 over 20) is rounded up to a whole
        /// line bet: the button shows the total it sets, and a spin at it plays for the jackpot.</summary>
        [Fact]
        public void AJackpotMinimumTheLinesDontDivideIsRoundedUpToABetThatQualifies()
        {
            using (var game = new TestGame())
            {
                game.Server.Game.Data.generalInfo.jackpotData.jackpotData[0].minBet = 1010;
                game.Tap("WofController/SkipButton");
                game.RunUntil(() => game.IsShown("BetButton2"), "the jackpot popup");
                Assert.Contains("BetText: 1,020", Lines(game));

                game.Tap("BetButton2");
                game.CloseAllPopups();
                game.Server.Game.JackpotChance = 1;

                Assert.Equal(1020, Slot.TotalBet);
                Assert.True(Spin(game, NoWin).Jackpot);
            }
        }

        /// <summary>The jackpot popup opened on each entry to the slot: a bet choice on a later opening
        /// closes it once.</summary>
        [Fact]
        public void ABetChoiceClosesTheJackpotPopupOnceHoweverOftenItOpened()
        {
            using (var game = new TestGame())
            {
                game.SkipWheelIntoFirstSlot();
                game.GoToLobby();
                game.CloseLobbyOffers();
                game.Tap("SlotItem(Clone)");
                game.RunUntil(() => game.IsShown("BetButton1"), "the jackpot popup again");
                var closes = 0;
                Nav.Popup.Definitions[Assets.Dranolio.PanNavigation.Models.ContentType.Jackpot].Closed += success => closes++;

                game.Tap("BetButton1");
                game.Run(2f);

                Assert.Equal(1, closes);
                Assert.Equal(5000, Slot.TotalBet);
            }
        }

        /// <summary>A player who can't pay a slot's cheapest spin enters it on its lowest line and bet
        /// (CasinoSlot: 10 lines, bets from 2 at level 3).</summary>
        [Fact]
        public void WithoutTheGoldForAnySpinASlotOpensOnItsLowestBet()
        {
            using (var game = new TestGame())
            {
                game.KnownPlayer(p =>
                {
                    p.Level = 3;
                    p.Xp = 30000;
                    p.Budget = 5;
                });
                game.Tap("WofController/SkipButton");
                game.RunUntil(() => Controller.LobbyTransform.gameObject.activeInHierarchy && LobbyController.Instance.IsLobbyReady, "the lobby");
                do
                {
                    game.CloseAllPopups();
                    game.Run(3f);
                }
                while (Nav.Popup.ActivePopupView != null);
                game.Tap("SlotItem(Clone)#2");
                game.Tap("DownloadNowButton");
                var tile = Player.Commands.Find("SlotItem(Clone)#2").GetComponent<Assets.Scripts.View.SlotItemUI>().SlotItem;
                game.RunUntil(() => Nav.Popup.ActivePopupView == null && tile.IsDownloaded && !tile.IsDownloading, "the download");
                game.Tap("SlotItem(Clone)#2");
                game.RunUntil(() => Controller.CurrentSceneSlotGame != null && Slot != null && Slot.RealLine > 0, "the slot");
                game.CloseAllPopups();

                Assert.Equal(2, Slot.SlotMachine.Id);
                Assert.Contains("BetText: 2", Lines(game));
                Assert.Equal(20, Slot.TotalBet);
            }
        }

        /// <summary>The jackpot bar folded and at once unfolded stays open after its fold's time.</summary>
        [Fact]
        public void TheJackpotBarUnfoldedWhileItFoldsStaysOpen()
        {
            using (var game = new TestGame())
            {
                game.SkipWheelIntoFirstSlot();

                game.Tap("JackpotInGame/JackpotPanelToggleButton");
                game.Tap("JackpotInGame/JackpotPanelToggleButton");
                game.Run(1f);

                Assert.True(game.IsShown("JackpotInGame/Container/MinorJackpot"));
            }
        }

        /// <summary>A spin charges lines × bet and pays each line's run from reel 0: a Wild stands in
        /// for the symbol that leads, a Wild-led run goes on only on Wilds, Scatter- and Bonus-led runs
        /// pay nothing. Client and server end on the same budget.</summary>
        [Theory]
        [InlineData(new[] { 1, 0, 2, 2, 0, 3, 3, 0, 4, 4, 5, 6, 5, 6, 1 }, 15)]      // 0 0 0 on the middle line: 3 × 5
        [InlineData(new[] { 1, 0, 2, 2, 9, 3, 3, 0, 4, 4, 5, 6, 5, 6, 1 }, 15)]      // 0 Wild 0: still three 0s
        [InlineData(new[] { 1, 9, 2, 2, 0, 3, 3, 0, 4, 4, 5, 6, 5, 6, 1 }, 0)]       // Wild 0 0: the Wild's run stops at the 0
        [InlineData(new[] { 1, 8, 2, 2, 8, 3, 3, 8, 4, 4, 5, 6, 5, 6, 1 }, 0)]       // three Scatters lead: free spins, no line pay
        [InlineData(new[] { 1, 0, 2, 2, 0, 3, 3, 0, 4, 4, 0, 6, 5, 0, 1 }, 125)]     // five 0s: 25 × 5
        public void ASpinChargesTheBetAndPaysTheLinesTheDeckShows(int[] deck, long win)
        {
            using (var game = new TestGame())
            {
                game.SkipWheelIntoFirstSlot();
                var budget = Controller.GetGold();

                var result = Spin(game, deck);

                Assert.Equal(win, result.Win);
                Assert.Equal(budget - 100 + win, Controller.GetGold());
                Assert.Equal(game.ServerPlayer.Budget, Controller.GetGold());
                if (win > 0)
                {
                    WaitForText(game, "WinText: " + win.ToString("n0"));
                    WaitForText(game, "LineRewardText: Line reward: " + win);
                }
            }
        }

        /// <summary>The line and bet buttons step through the machine's tables and wrap at the ends;
        /// Max bet takes the top of both; the choice is kept for the slot's next opening.</summary>
        [Fact]
        public void LinesAndBetChangeWrapAndAreKeptForTheSlot()
        {
            using (var game = new TestGame())
            {
                game.SkipWheelIntoFirstSlot();

                game.Tap("RedLineButton");
                WaitForText(game, "LineText: 15");
                game.Tap("IncLineButton");
                game.Tap("IncLineButton");
                WaitForText(game, "LineText: 1");
                game.Tap("RedBetButton");
                WaitForText(game, "BetText: 2");
                Assert.Contains("TotalBetText: 2", Lines(game));

                game.Tap("MaxBetButton");
                WaitForText(game, "TotalBetText: 5K");
                Assert.Equal(20 * 250, Slot.TotalBet);

                game.Tap("RedBetButton");
                game.Tap("RedBetButton");
                game.Tap("RedBetButton");
                WaitForText(game, "BetText: 2");
                game.GoToLobby();
                game.Tap("SlotItem(Clone)");
                game.RunUntil(() => Controller.CurrentSceneSlotGame != null && Slot != null && Slot.RealLine > 0, "the slot again");
                game.CloseAllPopups();

                var screen = Lines(game);
                Assert.Contains("LineText: 20", screen);
                Assert.Contains("BetText: 2", screen);
                Assert.Contains("TotalBetText: 40", screen);
            }
        }

        /// <summary>Three Scatters on a line give the Scatter's free spins: the free-spin bar replaces the
        /// bottom bar and counts them down, they play by themselves without a charge, and their wins are
        /// in the total the end splash counts up to.</summary>
        [Fact]
        public void ThreeScattersGiveFreeSpinsThatPlayByThemselvesUncharged()
        {
            using (var game = new TestGame())
            {
                game.SkipWheelIntoFirstSlot();
                var budget = Controller.GetGold();

                var result = Spin(game, new[] { 1, 8, 2, 2, 0, 3, 3, 8, 4, 4, 5, 6, 5, 8, 1 });
                for (var i = 0; i < 5; i++)
                    game.Server.Game.Decks.Enqueue(ThreeZeros);

                Assert.Equal(5, result.FreeSpin);
                WaitForText(game, "FreeSpinLeftText: 4");
                Assert.False(Controller.BottomPanelController.gameObject.activeSelf);
                WaitForText(game, "FreeSpinEndText: 75");
                game.RunUntil(() => Controller.BottomPanelController.gameObject.activeSelf, "the free spins' end", 60f);

                Assert.Equal(0, game.ServerPlayer.FreeSpinsLeft);
                Assert.Equal(75, Slot.FreeSpinTotalWins);
                Assert.Equal(budget - 100 + 75, Controller.GetGold());
                Assert.Equal(game.ServerPlayer.Budget, Controller.GetGold());
                WaitForText(game, "WinText: 75");
            }
        }

        /// <summary>Scatters and Bonuses count anywhere on an active line, not only in a run: the most
        /// Scatters on one line give Scatter.reward[count - 1] free spins, three Bonuses the bonus game.</summary>
        [Theory]
        [InlineData(new[] { 1, 8, 2, 2, 8, 3, 3, 0, 4, 4, 8, 5, 5, 8, 1 }, 10, false)]   // four Scatters on the middle line
        [InlineData(new[] { 1, 8, 2, 2, 0, 3, 3, 8, 4, 4, 5, 6, 5, 6, 1 }, 0, false)]    // two
        [InlineData(new[] { 8, 0, 2, 2, 3, 8, 8, 0, 4, 4, 5, 6, 5, 6, 1 }, 0, false)]    // three Scatters, but on no one line
        [InlineData(new[] { 7, 1, 2, 2, 0, 3, 7, 0, 4, 7, 5, 6, 5, 6, 1 }, 0, true)]     // Bonuses on reels 1, 3, 4 of the top line
        [InlineData(new[] { 7, 0, 2, 2, 3, 7, 7, 0, 4, 4, 5, 6, 5, 6, 1 }, 0, false)]    // three Bonuses, but on no one line
        public void ScattersAndBonusesCountAnywhereOnALine(int[] deck, int freeSpins, bool bonusGame)
        {
            using (var game = new TestGame())
            {
                game.SkipWheelIntoFirstSlot();

                var result = Spin(game, deck);

                Assert.Equal(freeSpins, result.FreeSpin);
                Assert.Equal(freeSpins, Slot.FreeSpinTotalCount);
                Assert.Equal(bonusGame, result.BonusGame);
                Assert.Equal(freeSpins, game.ServerPlayer.FreeSpinsLeft);
                Assert.Equal(bonusGame, game.ServerPlayer.BonusGameBet > 0);
            }
        }

        /// <summary>Three Bonuses start the bonus game: one pick a step, each box showing its prize in
        /// line bets; the sum is paid and the slot goes on with the server's budget.</summary>
        [Fact]
        public void TheBonusGamePaysItsPicksInLineBets()
        {
            using (var game = new TestGame())
            {
                game.SkipWheelIntoFirstSlot();
                var budget = Controller.GetGold();
                // The server draws the prize of each step (bonusRewards 2/5/10, 5/10/20, 10/20/50).
                game.Server.Game.Random = new System.Random(3);
                var draws = new System.Random(3);
                var prizes = new[] { new[] { 2, 5, 10 }, new[] { 5, 10, 20 }, new[] { 10, 20, 50 } }.Select(step => step[draws.Next(3)]).ToArray();

                Spin(game, new[] { 1, 7, 2, 2, 0, 3, 3, 7, 4, 4, 5, 6, 5, 7, 1 });
                for (var step = 1; step <= 3; step++)
                {
                    WaitForText(game, "StepText: Pick " + step + "/3");
                    game.Tap("Pick" + step);
                    Assert.Equal((prizes[step - 1] * 5).ToString("n0"), Player.Commands.Find("Pick" + step + "/Prize").GetComponent<UnityEngine.UI.Text>().text);
                }
                game.RunUntil(() => !Slot.InBonusGame && Controller.BottomPanelController.gameObject.activeSelf, "the bonus game's end");

                var won = prizes.Sum() * 5L;
                Assert.Equal(prizes.Sum(), Slot.BonusGameWin);
                Assert.Equal(budget - 100 + won, Controller.GetGold());
                Assert.Equal(game.ServerPlayer.Budget, Controller.GetGold());
                WaitForText(game, "WinText: " + won.ToString("n0"));
            }
        }

        /// <summary>A free spin that wins the bonus game: the free spins wait for it, then go on by
        /// themselves to their end splash, and the menu is usable again.</summary>
        [Fact]
        public void AFreeSpinThatWinsABonusGameGoesOnWithTheFreeSpins()
        {
            using (var game = new TestGame())
            {
                game.SkipWheelIntoFirstSlot();

                // The third free spin wins the bonus game; two are left after it.
                FreeSpinsWinningTheBonusGameOn(game, 2);

                game.RunUntil(() => Controller.SplashController.FreeSpinEndSplash.gameObject.activeSelf, "the free spins' end splash", 60f);
                Assert.Equal(0, game.ServerPlayer.FreeSpinsLeft);
                game.GoToLobby();
            }
        }

        /// <summary>The gamble on a win: the right colour doubles the stake, the wrong one loses it and
        /// ends the gamble; the budget follows, as on the server.</summary>
        [Fact]
        public void TheGambleDoublesOnTheRightColourAndLosesOnTheWrong()
        {
            using (var game = new TestGame())
            {
                game.SkipWheelIntoFirstSlot();
                Spin(game, ThreeZeros);
                var budget = Controller.GetGold();

                game.Tap("GambleButton");
                WaitForText(game, "DoubleWinText: 30");
                Assert.False(Controller.BottomPanelController.SpinButton.interactable);
                game.Server.Game.Random = new System.Random(5);
                var draws = new System.Random(5);
                game.Tap(draws.Next(2) == 0 ? "RedButton" : "BlackButton");
                WaitForText(game, "DoubleWinText: 60");
                game.Tap(draws.Next(2) == 0 ? "BlackButton" : "RedButton");
                game.RunUntil(() => !Controller.DoubleGame.gameObject.activeSelf, "the gamble's end");

                Assert.True(Controller.BottomPanelController.SpinButton.interactable);
                Assert.Equal(0, Slot.TotalSpinWin);
                Assert.Equal(budget - 15, Controller.GetGold());
                Assert.Equal(game.ServerPlayer.Budget, Controller.GetGold());
                WaitForText(game, "WinText: 0");
            }
        }

        /// <summary>Spins that fill the level's experience level the player up: the popup shows the new
        /// level, its gift and the bet it unlocks; Collect adds the gift.</summary>
        [Fact]
        public void LevelUpPaysTheGiftAndUnlocksTheNextBet()
        {
            using (var game = new TestGame())
            {
                game.Server.Game.JackpotChance = 0;
                IntoFirstSlotBetting(game, 1);

                Spin(game, NoWin);
                Spin(game, NoWin);
                game.RunUntil(() => game.IsShown("LevelUpPopup/CollectButton"), "the level-up popup");
                var screen = Lines(game);
                Assert.Contains("LevelUpText: 2", screen);
                Assert.Contains("CoinAmountText: 1,000", screen);
                Assert.Contains("MaxBetText: 10", screen);
                Assert.Contains("LevelSummaryText: Lv. 2", screen);

                game.Tap("LevelUpPopup/CollectButton");

                Assert.Equal(100000 - 2 * 5000 + 1000, Controller.GetGold());
                Assert.Equal(game.ServerPlayer.Budget, Controller.GetGold());
                Assert.Contains(10, Slot.TempBetList);
            }
        }

        /// <summary>A jackpot spin turns the jackpot wheels: a key on the first moves to the second, whose
        /// Major pays the Major jackpot on Collect, as the server paid it.</summary>
        [Fact]
        public void AJackpotSpinTurnsTheWheelsAndPaysTheJackpot()
        {
            using (var game = new TestGame())
            {
                IntoFirstSlotBetting(game, 2);
                game.Server.Game.JackpotChance = 1;
                // Seeded so the first wheel stops on its key and the second on Major.
                game.Server.Game.Random = new System.Random(62);

                var result = Spin(game, NoWin);

                Assert.True(result.Jackpot);
                Assert.Equal(2, result.JackpotResponseData.winJackpotType); // Major
                game.RunUntil(() => game.IsShown("JackpotWinnerPopup/CollectButton"), "the jackpot winner popup", 60f);
                game.Tap("JackpotWinnerPopup/CollectButton");

                Assert.True(result.JackpotResponseData.totalJackpotPrize >= 500000);
                Assert.Equal(100000 - 1000 + result.JackpotResponseData.totalJackpotPrize, Controller.GetGold());
                Assert.Equal(game.ServerPlayer.Budget, Controller.GetGold());
            }
        }

        /// <summary>A win of 10, 20, 35 or 50 total bets is a big, mega, huge or extra win.</summary>
        [Theory]
        [InlineData(new[] { 1, 6, 2, 2, 6, 3, 3, 6, 4, 4, 6, 5, 5, 0, 1 }, 300, false, false, false, false)]
        [InlineData(new[] { 1, 6, 2, 2, 6, 3, 3, 6, 4, 4, 6, 5, 5, 6, 1 }, 1250, true, false, false, false)]
        [InlineData(new[] { 1, 9, 2, 2, 9, 3, 3, 9, 4, 4, 9, 5, 5, 9, 1 }, 3090, true, true, false, false)]
        [InlineData(new[] { 1, 9, 9, 2, 9, 3, 3, 9, 4, 4, 9, 5, 5, 9, 1 }, 3655, true, true, true, false)]
        [InlineData(new[] { 6, 6, 2, 6, 6, 3, 6, 6, 4, 6, 6, 5, 6, 6, 1 }, 7700, true, true, true, true)]
        public void WinTiersGoByTotalBets(int[] deck, long win, bool big, bool mega, bool huge, bool extra)
        {
            using (var game = new TestGame())
            {
                game.SkipWheelIntoFirstSlot();

                var result = Spin(game, deck);

                Assert.Equal(win, result.Win);
                Assert.Equal(new[] { big, mega, huge, extra }, new[] { result.BigWin, result.MegaWin, result.HugeWin, result.ExtraWin });
                if (big)
                    game.RunUntil(() => Controller.SplashController.WinSplash.gameObject.activeSelf, "the win splash");
            }
        }

        /// <summary>A big win's splash skipped ends once: one share of the win (the share toggle on, the
        /// account on Facebook), and the slot told once that the win is shown.</summary>
        [Fact]
        public void ASkippedWinSplashIsSharedAndEndsOnce()
        {
            using (var game = new TestGame())
            {
                game.SkipWheelIntoFirstSlot();
                game.Tap("FacebookButton");
                game.RunUntil(() => Controller.ActiveUser.ConvertedToFacebook, "the account's conversion");
                game.CloseAllPopups();
                game.Tap("ShareToggle");
                int shares = 0, ends = 0;
                Controller.SocialController.FacebookShareCompleted += (shared, id, type) => shares++;
                Controller.SplashController.ShowWinAfterAllSplashesEnd += shown => ends++;

                Spin(game, new[] { 1, 6, 2, 2, 6, 3, 3, 6, 4, 4, 6, 5, 5, 6, 1 });
                game.Tap("SkipButton");
                game.RunUntil(() => !Controller.SplashController.IsActive, "the splash's end");
                game.Run(2f);

                Assert.Equal(1, shares);
                Assert.Equal(1, ends);
            }
        }

        /// <summary>A spin the budget can't pay isn't made: the store opens and nothing is charged.</summary>
        [Fact]
        public void WithoutTheGoldForTheBetASpinOpensTheStore()
        {
            using (var game = new TestGame())
            {
                var reply = game.Server.Game.Handle(new GameServer.Request("/account/registerUser", null, null, "deviceId=earlier-device&platformUserId=", null));
                var id = (string)JObject.Parse(reply.Body)["id"];
                game.Server.Game.Find(id).Budget = 150;
                PlayerPrefs.SetString("UserID", id);
                game.Tap("WofController/SkipButton");
                game.RunUntil(() => Controller.LobbyTransform.gameObject.activeInHierarchy && LobbyController.Instance.IsLobbyReady, "the lobby");
                game.CloseAllPopups();
                game.Tap("SlotItem(Clone)");
                game.Tap("DownloadNowButton");
                game.RunUntil(() => !game.IsShown("DownloadableLayer") && !game.IsShown("DownloadingLayer"), "the slot's download");
                game.CloseAllPopups();
                game.Tap("SlotItem(Clone)");
                game.Tap("BetButton1");
                game.CloseAllPopups();

                game.Tap("SpinButton");
                game.RunUntil(() => Controller.PaymentSceneController.IsOpened, "the store");

                Assert.False(Slot.SpinController.InSpin);
                Assert.Equal(150, Controller.GetGold());
                Assert.Equal(150, game.ServerPlayer.Budget);
            }
        }

        /// <summary>A spin the server refuses stops the reels without a win: the last spin's win is not
        /// shown or paid again, and the no-internet overlay offers to try again.</summary>
        [Fact]
        public void ARefusedSpinPaysNothingAndShowsTheOverlay()
        {
            using (var game = new TestGame())
            {
                game.SkipWheelIntoFirstSlot();
                Spin(game, ThreeZeros);
                game.ServerPlayer.Budget = 0;

                var result = Spin(game, ThreeZeros);

                Assert.Equal(0, result.Win);
                Assert.Equal(0, Slot.TotalSpinWin);
                Assert.Empty(Slot.Wins);
                game.RunUntil(() => game.IsShown("TryAgainButton"), "the no-internet overlay");
                game.Run(2f);
                Assert.DoesNotContain("WinText", game.Screen());
                Assert.DoesNotContain("Line reward", game.Screen());
            }
        }

        /// <summary>A spin that gets no answer stops the reels without a score: the last spin's deck is
        /// not paid again.</summary>
        [Fact]
        public void ASpinWithoutAnAnswerPaysNothing()
        {
            using (var game = new TestGame())
            {
                game.SkipWheelIntoFirstSlot();
                Spin(game, ThreeZeros);
                game.Server.Stop();

                var result = Spin(game, ThreeZeros);

                Assert.Equal(0, result.Win);
                Assert.Equal(0, Slot.TotalSpinWin);
                Assert.Empty(Slot.Wins);
            }
        }

        /// <summary>A slot whose machine has no Scatter symbol (here the 8 pays as a plain symbol) opens
        /// and spins.</summary>
        [Fact]
        public void ASlotWithoutAScatterSpins()
        {
            using (var game = new TestGame())
            {
                game.Server.Game.Data.slots[0].deckChooser.deckSymbols[8].symbolType = "Normal";
                game.SkipWheelIntoFirstSlot();

                Assert.Equal(0, Spin(game, NoWin).Win);
                Assert.Equal(0, Slot.FreeSpinTotalCount);
            }
        }

        /// <summary>A free spins round whose last free spin also wins the bonus game: a paid spin tapped
        /// between the end splashes that follow the bonus game draws no win line of the round.</summary>
        [Fact]
        public void ASpinAfterABonusGameWonOnTheLastFreeSpinDrawsNoOldWinLines()
        {
            using (var game = new TestGame())
            {
                game.SkipWheelIntoFirstSlot();

                FreeSpinsWinningTheBonusGameOn(game, 4);
                game.RunUntil(() => !Slot.InBonusGame && Controller.BottomPanelController.gameObject.activeInHierarchy && Controller.BottomPanelController.SpinButton.interactable, "the spin button");

                Assert.Equal(0, Spin(game, NoWin).Win);
                game.Run(2f);
                Assert.Empty(Slot.GetComponentsInChildren<LineRenderer>());
            }
        }
    }
}
