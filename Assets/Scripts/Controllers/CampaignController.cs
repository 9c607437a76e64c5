using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Dranolio.PanNavigation.Models;
using SlotExtraLibrary.Models.Deal;
using View;

namespace Assets.Scripts.Controllers
{
    /// <summary>
    /// The campaigns: special deal, welcome offer and monthly subscription. On the first lobby
    /// opening of a session their popups come in turn, each DelayBetweenPopups seconds after the
    /// previous one closed, and the lobby list carries a tile for each offer on sale.
    /// </summary>
    public class CampaignController
    {
        #region DELEGATES

        /// <summary>
        /// Raised on every lobby opening; the wheel's collect step listens after a collect and
        /// decides itself whether to offer an extra spin.
        /// </summary>
        public static event Action ShowExtraSpin;

        #endregion

        #region PROPERTIES

        /// <summary>
        /// Seconds between one campaign popup closing and the next one opening.
        /// </summary>
        public int DelayBetweenPopups { get; set; }

        #endregion

        #region FIELDS

        private static readonly ProductType[] SpecialDealTypes = { ProductType.SpecialOffer1, ProductType.SpecialOffer2, ProductType.SpecialOffer3 };
        private static readonly ProductType[] WelcomeOfferTypes = { ProductType.WelcomeOffer1, ProductType.WelcomeOffer2, ProductType.WelcomeOffer3 };
        private static readonly ProductType[] SubscriptionTypes = { ProductType.MonthlyOffer1, ProductType.MonthlyOffer2 };
        private const int CampaignCount = 3;

        private bool _campaignPopupsShown;

        private GameController _gameController
        {
            get { return GameController.Instance; }
        }

        #endregion

        public CampaignController()
        {
            LobbyController.LobbyReady += LobbyControllerOnLobbyReady;
            LobbyController.LobbyOpened += LobbyControllerOnLobbyOpened;
        }

        #region CAMPAIGN POPUPS

        public void ShowSpecialDeal()
        {
            ShowSpecialDeal(null);
        }

        public void ShowWelcomeOffer()
        {
            ShowWelcomeOffer(null);
        }

        public void ShowSubscriptionCollectPopup()
        {
            ShowSubscriptionCollectPopup(null);
        }

        private bool ShowSpecialDeal(Action<bool> closeCallback)
        {
            var specialDeal = FindSpecialDeal();
            if (specialDeal == null)
                return false;
            Nav.Popup.Register(new SpecialDealParams { ProductType = specialDeal.Value, CloseCallback = closeCallback });
            return true;
        }

        private bool ShowWelcomeOffer(Action<bool> closeCallback)
        {
            var welcomeOffers = FindAvailableProducts(WelcomeOfferTypes);
            if (welcomeOffers.Count == 0)
                return false;
            Nav.Popup.Register(new WelcomeOfferParams { AvailableProducts = welcomeOffers.Select(p => p.ProductType).ToList(), CloseCallback = closeCallback });
            return true;
        }

        private bool ShowSubscriptionCollectPopup(Action<bool> closeCallback)
        {
            if (!_gameController.ActiveUser.HasActiveMonthlySubscription)
                return false;
            Nav.Popup.Register(new SubscriptionCollectParams { ProductType = _gameController.ActiveUser.SubscriptionData.SubscriptionType, CloseCallback = closeCallback });
            return true;
        }

        /// <summary>
        /// A subscriber is offered the collect popup once a full day has passed since the last
        /// claim (the rule SubscriptionItem applies); anyone else the first monthly offer on sale.
        /// </summary>
        private bool ShowSubscriptionPopup(Action<bool> closeCallback)
        {
            if (_gameController.ActiveUser.HasActiveMonthlySubscription)
                return GameController.SlotDateTimeNow.Subtract(_gameController.ActiveUser.SubscriptionData.LastSubscriptionRewardClaimDate).TotalDays >= 1
                       && ShowSubscriptionCollectPopup(closeCallback);

            var subscription = FindAvailableProducts(SubscriptionTypes).FirstOrDefault();
            if (subscription == null)
                return false;
            Nav.Popup.Register(new SubscriptionPromotionParams { ProductType = subscription.ProductType, CloseCallback = closeCallback });
            return true;
        }

        /// <summary>
        /// Shows the first campaign on offer from index on; the one after it is tried
        /// DelayBetweenPopups seconds after this popup closes. The chain ends once the player is
        /// in a slot.
        /// </summary>
        private void ShowCampaignPopup(int index)
        {
            for (; index < CampaignCount && !_gameController.IsInGame; index++)
            {
                var next = index + 1;
                var isClosed = false;
                // Called once even when a popup reports its close twice.
                Action<bool> showNext = status =>
                {
                    if (isClosed) return;
                    isClosed = true;
                    _gameController.DoAfterGivenTime(DelayBetweenPopups, () => ShowCampaignPopup(next));
                };

                var isShown = index == 0 ? ShowSpecialDeal(showNext)
                            : index == 1 ? ShowWelcomeOffer(showNext)
                            : ShowSubscriptionPopup(showNext);
                if (isShown)
                    return;
            }
        }

        private void LobbyControllerOnLobbyOpened()
        {
            if (ShowExtraSpin != null) ShowExtraSpin();

            if (_campaignPopupsShown)
                return;
            _campaignPopupsShown = true;
            ShowCampaignPopup(0);
        }

        #endregion

        #region OFFERS

        /// <summary>
        /// The first special deal on sale, or null when there is none.
        /// </summary>
        public ProductType? FindSpecialDeal()
        {
            var specialDeal = FindAvailableProducts(SpecialDealTypes).FirstOrDefault();
            return specialDeal == null ? (ProductType?)null : specialDeal.ProductType;
        }

        /// <summary>
        /// A product is on sale once the player's level reaches its requirement, while it is not
        /// bought; a repeatable one again ValidForHours after its last purchase.
        /// </summary>
        private List<StoreProduct> FindAvailableProducts(ProductType[] productTypes)
        {
            var user = _gameController.ActiveUser;
            return _gameController.StoreController.StoreProducts.FindAll(p =>
            {
                if (!productTypes.Contains(p.ProductType) || p.LevelRequirement > (int)user.Level)
                    return false;
                var lastPurchase = user.BoughtProducts.LastOrDefault(b => b.ProductType == p.ProductType);
                if (lastPurchase == null)
                    return !p.IsBought;
                return !p.OneTimeOnly && lastPurchase.PurchaseDate.AddHours(p.ValidForHours) <= DateTime.UtcNow;
            });
        }

        #endregion

        #region LOBBY ADVERTISEMENTS

        /// <summary>
        /// Keeps a special-deal tile and a welcome-offer tile in both lobby lists while each offer
        /// is on sale, right after the wheel tile (or first, before the scroll adds the wheel
        /// tile). A built scroll releases its tiles and rebuilds them around a change.
        /// </summary>
        public void ArrangeCampaignAdvertisements()
        {
            var lobbyScroll = _gameController.LobbyScroll;
            var showSpecialDeal = FindSpecialDeal() != null;
            var showWelcomeOffer = FindAvailableProducts(WelcomeOfferTypes).Count > 0;
            var lists = new[] { lobbyScroll.LobbyNonVipItemList, lobbyScroll.LobbyVipItemList };
            if (lists.All(list => list.Exists(item => item.Type == LobbyItemType.SpecialDeal) == showSpecialDeal &&
                                  list.Exists(item => item.Type == LobbyItemType.Welcome) == showWelcomeOffer))
                return;

            var isBuilt = lobbyScroll.IsLoaded;
            if (isBuilt)
                lobbyScroll.PreRefresh();
            foreach (var list in lists)
            {
                list.RemoveAll(item => item.Type == LobbyItemType.SpecialDeal || item.Type == LobbyItemType.Welcome);
                var index = list.Count > 0 && list[0].Type == LobbyItemType.Wof ? 1 : 0;
                if (showWelcomeOffer)
                    list.Insert(index, new LobbyItem(LobbyItemType.Welcome, _gameController.LobbyController.WelcomeOfferAd));
                if (showSpecialDeal)
                    list.Insert(index, new LobbyItem(LobbyItemType.SpecialDeal, _gameController.LobbyController.SpecialDealAd));
            }
            if (isBuilt)
                lobbyScroll.RefreshList();
        }

        private void LobbyControllerOnLobbyReady(bool isReady)
        {
            if (isReady)
                ArrangeCampaignAdvertisements();
        }

        #endregion
    }
}
