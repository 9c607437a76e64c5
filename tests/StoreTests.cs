using System;
using System.Linq;
using Assets.Scripts.Controllers;
using UnityEngine.Purchasing;
using Xunit;

namespace Tests
{
    public class StoreTests
    {
        static GameController Game => TestGame.Controller;

        /// <summary>Waits for the purchase's result popup, reads its header and closes it with Ok.</summary>
        static string PaymentResult(TestGame game)
        {
            game.RunUntil(() => game.IsShown("PaymentResultPopup/HeaderText"), "the payment result");
            game.Run(1f);
            var header = game.Screen();
            game.Tap("PaymentResultPopup/OkButton");
            return header;
        }

        /// <summary>The store's pack is bought as a person does, but billing answers unpaid: the
        /// result says so, the purchase's loading is gone, and neither the client nor the server
        /// counts a coin.</summary>
        [Fact]
        public void APackThatBillingDeclinesShowsPaymentFailedAndCreditsNothing()
        {
            using (var game = new TestGame())
            {
                game.SkipWheelIntoFirstSlot();
                var budget = Game.GetGold();

                game.Tap("StoreButtonGameObject");
                game.RunUntil(() => game.Screen().Contains("TextInfo: Best / Value"), "the store's packs");
                game.Tap("StorePaymentView/BuyButton");

                Assert.Contains("HeaderText: Payment Failed", PaymentResult(game));
                game.Run(1f);
                Assert.False(game.IsShown("InGameLoadingPopup"));
                Assert.Equal(budget, Game.GetGold());
                Assert.Equal(budget, game.ServerPlayer.Budget);
                Assert.Empty(game.ServerPlayer.BoughtProducts);
            }
        }

        /// <summary>The VIP popup's subscribe goes to billing, which answers unpaid: the result says so and
        /// the player stays without VIP.</summary>
        [Fact]
        public void TheVipPopupsSubscriptionThatBillingDeclinesShowsPaymentFailed()
        {
            using (var game = new TestGame())
            {
                game.SkipWheelIntoFirstSlot();
                game.GoToLobby();
                game.CloseLobbyOffers();
                game.Tap("VipRoomButton");
                game.Tap("TryButton");

                Assert.Contains("HeaderText: Payment Failed", PaymentResult(game));
                Assert.False(Game.ActiveUser.IsVIP);
                Assert.Empty(game.ServerPlayer.BoughtProducts);
            }
        }

        /// <summary>Billing lets the test's purchase through: the server verifies its receipt and
        /// credits the pack (coins with its bonus, status points), and the client shows the same.</summary>
        [Fact]
        public void AnApprovedPackIsVerifiedByTheServerAndCredited()
        {
            using (var game = new TestGame())
            {
                game.SkipWheelIntoFirstSlot();
                var budget = Game.GetGold();

                game.Tap("StoreButtonGameObject");
                game.RunUntil(() => game.Screen().Contains("TextInfo: Most / Popular"), "the store's packs");
                // The third card: 2,200,000 coins +40%, 400 status points.
                game.Tap("IsSelected#3");
                UnityPurchasing.ApproveNextPurchaseForTest();
                game.Tap("StorePaymentView/BuyButton");

                Assert.Contains("HeaderText: Payment Successful", PaymentResult(game));
                game.RunUntil(() => Game.GetGold() == budget + 3080000, "the pack's coins");
                Assert.Equal(Game.GetGold(), game.ServerPlayer.Budget);
                Assert.Equal(400, Game.GetStatusPoints());
                Assert.Equal(400, game.ServerPlayer.StatusPoints);
            }
        }

        /// <summary>The lobby's special deal tile opens the deal; bought, it pays its coins and the
        /// next deal is offered in its place.</summary>
        [Fact]
        public void TheLobbysSpecialDealIsBoughtAndCredited()
        {
            using (var game = new TestGame())
            {
                game.SkipWheelIntoFirstSlot();
                game.GoToLobby();
                game.CloseLobbyOffers();
                game.Tap("SpecialDealAd(Clone)");
                game.RunUntil(() => game.IsShown("SpecialDealPopup"), "the special deal");
                var deal = game.Screen();
                Assert.Contains("CoinAmountText: 800,000", deal);
                Assert.Contains("LabelBonusCoinPercent: 100%", deal);
                Assert.Contains("PriceText: 9.99 EUR", deal);
                var budget = Game.GetGold();

                UnityPurchasing.ApproveNextPurchaseForTest();
                game.Tap("SpecialDealPopup/BuyButton");

                Assert.Contains("HeaderText: Payment Successful", PaymentResult(game));
                game.RunUntil(() => Game.GetGold() == budget + 800000, "the deal's coins");
                Assert.Equal(Game.GetGold(), game.ServerPlayer.Budget);
                // Bought for its time, the next deal takes its place.
                Assert.Equal((int)ProductType.SpecialOffer1, Assert.Single(game.ServerPlayer.BoughtProducts).productType);
                Assert.Equal(ProductType.SpecialOffer2, Game.CampaignController.FindSpecialDeal());
            }
        }

        /// <summary>A spin fills the piggy bank; breaking it (a paid purchase) moves its coins into
        /// the budget and empties it, on the client and the server alike.</summary>
        [Fact]
        public void BreakingThePiggyBankPaysItsCoinsIntoTheBudget()
        {
            using (var game = new TestGame())
            {
                game.SkipWheelIntoFirstSlot();
                game.Spin(1, 0, 2, 2, 0, 3, 3, 0, 4, 4, 5, 6, 5, 6, 1);
                var piggy = Game.ActiveUser.PiggyBank;
                Assert.True(piggy > 0);
                Assert.Equal(piggy, game.ServerPlayer.PiggyBank);
                var budget = Game.GetGold();

                game.Tap("PiggyBankButtonGameObject");
                game.RunUntil(() => game.Screen().Contains("CoinAmountText: " + piggy.ToString("n0") + "/"), "the piggy bank");
                UnityPurchasing.ApproveNextPurchaseForTest();
                game.Tap("PiggyPopup/BuyButton");

                Assert.Contains("HeaderText: Payment Successful", PaymentResult(game));
                game.RunUntil(() => Game.GetGold() == budget + piggy, "the piggy bank's coins");
                Assert.Equal(Game.GetGold(), game.ServerPlayer.Budget);
                Assert.Equal(0, Game.ActiveUser.PiggyBank);
                Assert.Equal(0, game.ServerPlayer.PiggyBank);
            }
        }

        /// <summary>The lobby's VIP window opened a third time: its girl slides back to where she stood, and
        /// it hears the Facebook picture once, not once per opening.</summary>
        [Fact]
        public void TheVipWindowOpenedAgainKeepsItsGirlInPlaceAndListensOnce()
        {
            using (var game = new TestGame())
            {
                game.SkipWheelIntoFirstSlot();
                game.GoToLobby();
                game.CloseLobbyOffers();
                var vip = Game.VipController;
                var girlX = vip.VIPGirl.transform.localPosition.x;

                for (var i = 0; i < 3; i++)
                {
                    game.Tap("VipRoomButton");
                    game.Tap("VipController/SkipButton");
                    game.RunUntil(() => !vip.gameObject.activeInHierarchy && game.IsShown("VipRoomButton"), "the VIP window to close");
                }
                game.Tap("VipRoomButton");
                game.Run(3f);

                Assert.Equal(girlX, vip.VIPGirl.transform.localPosition.x);
                Assert.Single(TestGame.Handlers(Game.FacebookController, "CurrentUserImageFetched"), d => d.Target == vip);
            }
        }

        /// <summary>A subscriber's collect popup, closed once without collecting, then shown again as after a
        /// purchase: one press of Collect closes it once and pays the day's reward once.</summary>
        [Fact]
        public void TheSubscriptionCollectPopupShownAgainClosesOnceOnCollect()
        {
            using (var game = new TestGame())
            {
                var player = game.KnownPlayer(p =>
                {
                    p.Subscription.subscriptionType = (int)ProductType.MonthlyOffer1;
                    p.Subscription.subscriptionStartDate = DateTime.UtcNow.AddDays(-3);
                    p.Subscription.subscriptionEndDate = DateTime.UtcNow.AddDays(20);
                    p.Subscription.retentionRewardAmount = 50000;
                    p.Subscription.retentionStatusPointsAmount = 10;
                });
                game.Tap("WofController/SkipButton");
                game.RunUntil(() => LobbyController.Instance != null && LobbyController.Instance.IsLobbyReady, "the lobby");
                foreach (var offer in new[] { "SpecialDealPopup", "WelcomeOfferPopup", "SubscriptionCollectPopup" })
                {
                    game.RunUntil(() => game.IsShown(offer), offer);
                    game.CloseAllPopups();
                }

                Game.CampaignController.ShowSubscriptionCollectPopup();
                game.RunUntil(() => game.IsShown("SubscriptionCollectPopup/SubscriptionItem/ActionButton"), "the collect popup again");
                var popup = Nav.Popup.ActivePopupView;
                var closes = 0;
                popup.Closed += _ => closes++;
                var budget = player.Budget;
                game.Tap("SubscriptionCollectPopup/SubscriptionItem/ActionButton");
                game.RunUntil(() => Nav.Popup.ActivePopupView == null && player.Budget > budget, "the popup to close and the reward");
                game.Run(1f);

                Assert.Equal(1, closes);
                Assert.Equal(budget + 50000, player.Budget);
            }
        }

        /// <summary>The support page opened a second time from the menu: its own close button closes it once.</summary>
        [Fact]
        public void TheSupportPageOpenedAgainClosesOnceFromItsCloseButton()
        {
            using (var game = new TestGame())
            {
                game.KnownPlayer(p => p.UserEmail = "player@mail.example");
                game.SkipWheelIntoLobbyAndFirstSlot();
                var page = Game.HtmlScreen;

                game.Tap("MenuButton");
                game.Tap("ContactUsButton");
                game.RunUntil(() => game.IsShown("HTMLScreenPopup/CloseButton"), "the support page");
                game.Tap("HTMLScreenPopup/CloseButton");
                game.RunUntil(() => !page.gameObject.activeSelf && Nav.Popup.ActivePopupView == null, "the support page to close");

                game.Tap("MenuButton");
                game.Tap("ContactUsButton");
                game.RunUntil(() => game.IsShown("HTMLScreenPopup/CloseButton"), "the support page again");
                var closes = 0;
                page.HTMLScreenClosed += _ => closes++;
                game.Tap("HtmlScreen/CloseButton");

                Assert.Equal(1, closes);
            }
        }

        /// <summary>The store, once built in full, is opened with two packs: it shows those two alone, and
        /// no card it let go still listens for rank changes; the in-game offer, opened with one pack after
        /// its first opening, shows that one.</summary>
        [Fact]
        public void TheStoreOpenedWithPacksShowsThosePacks()
        {
            using (var game = new TestGame())
            {
                game.SkipWheelIntoFirstSlot();
                game.Tap("StoreButtonGameObject");
                game.RunUntil(() => game.Screen().Contains("TextInfo: Best / Value"), "the store's packs");
                game.Tap("PaymentSceneController/CloseButton");
                var store = Game.PaymentSceneController;
                var packs = store.StoreProducts.FindAll(p => p.ProductType == ProductType.Pack1 || p.ProductType == ProductType.Pack2);

                store.OpenStore(PaymentPlace.Store, packs);
                game.Run(1f);

                var cards = store.StorePaymentView.ScrollRect.content.GetComponentsInChildren<Assets.Scripts.View.ProductItem>(true);
                Assert.Equal(new[] { ProductType.Pack2, ProductType.Pack1 }, cards.Select(c => c.StoreProduct.ProductType));
                Assert.DoesNotContain(TestGame.Handlers(Game, "RankChanged"), d => d.Target is Assets.Scripts.View.ProductItem card && card == null);

                // The in-game offer likewise, once built with its own two packs.
                store.CloseStore();
                store.OpenStore(PaymentPlace.InGame);
                game.Run(1f);
                store.CloseStore();
                store.OpenStore(PaymentPlace.InGame, packs.FindAll(p => p.ProductType == ProductType.Pack2));
                game.Run(1f);

                var offers = store.InGamePaymentView.ScrollRect.content.GetComponentsInChildren<Assets.Scripts.View.InGameProductItem>();
                Assert.Equal(new[] { ProductType.Pack2 }, offers.Select(o => o.StoreProduct.ProductType));
            }
        }
    }
}
