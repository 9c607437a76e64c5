using System;
using System.Linq;
using Assets.Scripts.Controllers;
using Xunit;

namespace Tests
{
    public class WheelTests
    {
        /// <summary>The server's draws: the given values first (each a fraction in [0, 1)), then a seeded
        /// Random's.</summary>
        sealed class Draws : Random
        {
            readonly System.Collections.Generic.Queue<double> _next;

            public Draws(params double[] next) : base(1) => _next = new System.Collections.Generic.Queue<double>(next);

            protected override double Sample() => _next.Count > 0 ? _next.Dequeue() : base.Sample();
        }

        /// <summary>The daily wheel on a third day in a row, with Facebook linked and level 5: three taps
        /// reveal the letters' multipliers, the three wheels spin to the server's prizes, and Collect
        /// credits the total the bar shows, as the server does.</summary>
        [Fact]
        public void TheDailyWheelsLettersThreeWheelsAndCollectCreditTheTotal()
        {
            using (var game = new TestGame())
            {
                var player = game.KnownPlayer(p =>
                {
                    p.ConsecutiveLogins = 3;
                    p.LastLoginDate = DateTime.UtcNow;
                    p.PlatformUserId = "fb-1";
                    p.Level = 5;
                });
                game.RunUntil(() => game.IsShown("Letter1") && player.PendingWof != null, "the daily wheel");
                var prizes = player.PendingWof;
                Assert.Contains("TapsTitleValue: 3", game.Screen());

                for (var i = 0; i < 3; i++)
                {
                    game.Tap("Letter" + (i + 1));
                    var shown = "x" + (prizes.letterPrize[i] / 100f).ToString("n1");
                    game.RunUntil(() => game.TextOf("Letter" + (i + 1) + "/LetterText") == shown, "letter " + (i + 1));
                }

                var total = (long)prizes.totalPrize;
                game.RunUntil(() => game.TextOf("TotalRewardText") == total.ToString("N0"), "the total");
                var screen = game.Screen();
                Assert.Contains("MultiplierText: " + ((prizes.letterPrize.Sum() + prizes.thirdWofPrize[0]) / 100f).ToString("n2"), screen);
                Assert.Contains("DailyBonusText: " + (prizes.firstWofPrize[0] + prizes.secondWofPrize[0]).ToString("N0"), screen);

                var budget = TestGame.Controller.GetGold();
                game.Tap("CollectButton");
                game.RunUntil(() => !TestGame.Controller.WofController.IsOpened, "the wheel to close");
                game.RunUntil(() => TestGame.Controller.GetGold() == budget + total, "the total credited");
                Assert.Equal(player.Budget, TestGame.Controller.GetGold());
            }
        }

        /// <summary>A jackpot spin: keys on the Minor and Major wheels hand play on, the Grand wheel lands on
        /// 1,000 (× 10 coins), and the claim popup's Collect credits them as the server did.</summary>
        [Fact]
        public void TheJackpotWheelsAfterAJackpotSpin()
        {
            using (var game = new TestGame())
            {
                var player = game.KnownPlayer(p => p.Level = 5);
                game.SkipWheelIntoLobbyAndFirstSlot();
                game.Tap("MaxBetButton");
                game.Run(1f);

                // The jackpot's chance, then each wheel's slot: the key (0), the key (0), 1,000 (1).
                game.Server.Game.Random = new Draws(0, 0, 0, 1 / 16.0);
                game.Spin(TestGame.Losing);
                game.RunUntil(() => game.TextOf("RewardAmountText") == "10,000", "the jackpot's claim", 60);
                var wheels = TestGame.Controller.JackpotWofController;
                Assert.Equal(new[] { -1, -1, 1000 }, new[] { wheels.MinorWofView.Reward, wheels.MajorWofView.Reward, wheels.GrandWofView.Reward });

                var budget = TestGame.Controller.GetGold();
                game.Tap("JackpotWofRewardClaimPopup/CollectButton");
                game.RunUntil(() => game.IsShown("SpinButton"), "the slot again");
                Assert.Equal(budget + 10000, TestGame.Controller.GetGold());
                Assert.Equal(player.Budget, TestGame.Controller.GetGold());
            }
        }

        /// <summary>A new player's daily wheel: wheel 2's Facebook button links the account, and wheel 2
        /// unlocks on the wheel with the prize the server now draws for it.</summary>
        [Fact]
        public void WheelTwosFacebookButtonUnlocksItOnTheWheel()
        {
            using (var game = new TestGame())
            {
                game.Tap("Wof2/Wof2FbButton");
                var wheel = TestGame.Controller.WofController.WofViews[1];
                game.RunUntil(() => wheel.IsWofActive && game.ServerPlayer.PendingWof.secondWofPrize.Length == 1, "wheel 2 to unlock");

                Assert.False(wheel.LockObjects.activeSelf);
                Assert.False(game.IsShown("Wof2/Wof2FbButton"));
            }
        }

        /// <summary>The daily wheel opened from the lobby's banner and skipped: the lobby comes back without
        /// the slot's bottom bar.</summary>
        [Fact]
        public void TheBottomBarStaysHiddenInTheLobbyAfterTheWheel()
        {
            using (var game = new TestGame())
            {
                game.SkipWheelIntoFirstSlot();
                game.GoToLobby();
                game.CloseLobbyOffers();

                game.Tap("DailyRewardObject");
                game.Tap("WofController/SkipButton");
                game.RunUntil(() => !TestGame.Controller.WofController.IsOpened, "the wheel to close");
                game.Run(1f);

                Assert.False(TestGame.Controller.BottomPanelController.gameObject.activeSelf);
                Assert.False(game.IsShown("SpinButton"));
            }
        }

        /// <summary>A log-in whose wheel holds an extra spin (the day's spin used): one letter spins the
        /// wheel, and Collect credits the total the server paid.</summary>
        [Fact]
        public void AnExtraSpinsWheelSpinsAfterOneLetterAndCollectCredits()
        {
            using (var game = new TestGame())
            {
                var player = game.KnownPlayer(p =>
                {
                    p.WofSpin = 1;
                    p.LastWofClaimDate = DateTime.UtcNow;
                });
                game.RunUntil(() => game.IsShown("Letter1") && player.PendingWof != null, "the daily wheel");
                var total = (long)player.PendingWof.totalPrize;

                game.Tap("Letter6");
                game.RunUntil(() => game.IsShown("CollectButton"), "the collect bar");
                var budget = TestGame.Controller.GetGold();
                game.Tap("CollectButton");
                game.RunUntil(() => TestGame.Controller.GetGold() == budget + total, "the total credited");
                Assert.Equal(player.Budget, TestGame.Controller.GetGold());
            }
        }

        /// <summary>A prize response without the second and third wheels' arrays (a new player's wheels 2 and 3
        /// are locked): the first wheel spins, the others are passed over, and Collect credits the total.</summary>
        [Fact]
        public void APrizeResponseWithoutTheLockedWheelsPrizesSpinsAndCollects()
        {
            using (var game = new TestGame())
            {
                game.RunUntil(() => game.IsShown("Letter1") && TestGame.Controller.WofController.WofDTO != null, "the daily wheel");
                var wheel = TestGame.Controller.WofController;
                wheel.WofDTO.secondWofPrize = null;
                wheel.WofDTO.thirdWofPrize = null;
                var total = (long)game.ServerPlayer.PendingWof.totalPrize;

                game.Tap("Letter1");
                var budget = TestGame.Controller.GetGold();
                game.Tap("CollectButton");
                game.RunUntil(() => TestGame.Controller.GetGold() == budget + total, "the total credited");
                Assert.Equal(game.ServerPlayer.Budget, TestGame.Controller.GetGold());
            }
        }

        /// <summary>A Gold player's two extra spins, one wheel opening each: each time the rank list scrolls
        /// the row before the player's to the top, by the same distance.</summary>
        [Fact]
        public void TheRankListScrollsToThePlayersRankOnEveryOpening()
        {
            using (var game = new TestGame())
            {
                game.KnownPlayer(p =>
                {
                    p.Rank = 2;
                    p.WofSpin = 2;
                    p.LastWofClaimDate = DateTime.UtcNow;
                });
                for (var opening = 0; opening < 2; opening++)
                {
                    game.RunUntil(() => game.IsShown("Letter1") && TestGame.Controller.WofController.WofLettersController.LetterPrize.Count > 0, "the wheel's prizes");
                    var ranks = TestGame.Controller.WofController.RankBenefitsController;
                    // Gold's row is the third; the second is scrolled to the top, less 35.
                    var scrolled = 1 * ranks.ContentPanel.GetComponent<UnityEngine.UI.GridLayoutGroup>().cellSize.y - 35;
                    game.Tap("Letter1");
                    game.RunUntil(() => game.IsShown("CollectButton") && TestGame.Controller.WofController.CollectRewardsController.CollectButton.interactable, "the collect bar");
                    game.Run(1f);
                    Assert.Equal(scrolled, ranks.ContentPanel.transform.localPosition.y);

                    // With a spin left, Collect opens the wheel again.
                    game.Tap("CollectButton");
                }
            }
        }

        /// <summary>A player linked to Facebook: the daily wheel's Facebook wheel, set up on opening and shown,
        /// hears the profile picture once.</summary>
        [Fact]
        public void TheFacebookWheelListensForThePictureOnce()
        {
            using (var game = new TestGame())
            {
                game.KnownPlayer(p => p.PlatformUserId = "fb-1");
                game.RunUntil(() => game.IsShown("Letter1") && TestGame.Controller.WofController.WofViews[1].IsWofActive, "the daily wheel");
                var wheel = TestGame.Controller.WofController.WofViews[1];

                Assert.Single(TestGame.Handlers(TestGame.Controller.FacebookController, "CurrentUserImageFetched"), d => d.Target == wheel);
            }
        }
    }
}
