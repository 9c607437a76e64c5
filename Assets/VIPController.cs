/*
 * Drives the VIP subscription panel. On enable it works out the benefit percentages a subscriber
 * would reach, writes them into the texts and plays a staged slide-in animation. It also follows
 * the profile image and logout events to switch between the profile picture and the default
 * avatar. Buttons raise PopupClose, show a subscription info popup that temporarily hides the VIP
 * popup or store view, or start a subscription purchase. A purchase registers a success handler
 * and a failure handler on StoreController's static events; whichever fires first removes both,
 * hides the loading screen and shows a payment result popup.
 */
using System;
using System.Collections.Generic;
using Assets.Dranolio.PanFacebook;
using Assets.Dranolio.PanLog;
using Assets.Dranolio.PanNavigation.Models;
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.Loading;
using static Assets.Scripts.Controllers.Nav;
using Assets.Scripts.Model;
using static Assets.Scripts.SlotExtraUtils;
using Facebook.Unity;
using SlotExtraLibrary.Helpers;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Ranks = SlotExtraLibrary.Helpers.Enums.Ranks;

namespace Assets
{
    public class VIPController : MonoBehaviour
    {
        public GameObject Header;
        public GameObject Background;
        public Texture2D FbProfileTexture;
        public Image FbProfileImage;
        public Image DefaultAvatarImage;
        public Text GoldRankSegText;
        public Text PriceText;
        public Text ExtraSpinPercentText;
        public GameObject SegmentHolder;

        public GameObject VIPRoomSeg;
        public GameObject GoldRankSeg;
        public GameObject GoldenAvatarSeg;
        public GameObject VIPGirl;
        public GameObject PiggyBankSeg;
        public GameObject FreeSpinSeg;
        public GameObject TryButton;
        public GameObject PriceBanner;
        public GameObject AboutSubs;
        public GameObject RestoreButton;

        public static event Action PopupClose;

        /// <summary>
        /// Placeholder values; SimulateStatusPoints overwrites all three in OnEnable before any
        /// text is built from them.
        /// </summary>
        private int _extraCoinsPercent = 84;
        private int _bonusCoinsPercent = 84;
        private int _extraExperiencePercent = 84;

        private float _tweenDuration = 0.3f;

        private readonly PanLog _log = new PanLog(typeof(VIPController).Name, DebugLevels.Log);

        /// <summary>
        /// Holds every tween started by PlayAnimation, including ones created in completion
        /// callbacks, so OnDisable can cancel the whole chain.
        /// </summary>
        private List<LTDescr> _animList = new List<LTDescr>();
        
        /// <summary>
        /// Builds a new descriptor on each access; nothing is cached.
        /// </summary>
        private StoreProductExt _subscriptionProduct
        {
            get { return new StoreProductExt(ProductType.RenewableOffer1); }
        }

        private GameController _gameController
        {
            get { return GameController.Instance; }
        }

        protected void OnEnable()
        {
            _gameController.FacebookController.CurrentUserImageFetched += GetProfileImageResponseEvent;
            // Subscribed on every enable; OnUserLoggedOut removes itself after the first logout.
            PanFB.UserLoggedOut += OnUserLoggedOut;

            SimulateStatusPoints();

            GoldRankSegText.text = string.Format("+{0}%", _extraCoinsPercent) + " bonus on daily/hourly rewards\n" +
                                   string.Format("+{0}%", _bonusCoinsPercent) + " bonus on purchases";
            ExtraSpinPercentText.text = string.Format("+{0}%", _extraExperiencePercent);

            PlayAnimation();

            RestoreButton.SetActive(false);
        }

        protected void OnDisable()
        {
            _gameController.FacebookController.CurrentUserImageFetched -= GetProfileImageResponseEvent;
            PanFB.UserLoggedOut -= OnUserLoggedOut;

            // Cancels by uniqueId, so tweens already finished or recycled are not hit by mistake.
            foreach (var tween in _animList)
            {
                LeanTween.cancel(tween.uniqueId);
            }
        }

        private void GetProfileImageResponseEvent(Texture2D texture2D)
        {
            FbProfileTexture = texture2D;
            ToggleFbProfileImage(true);
        }

        private void ToggleFbProfileImage(bool isLoggedIn)
        {
            DefaultAvatarImage.gameObject.SetActive(!isLoggedIn);
            FbProfileImage.gameObject.SetActive(isLoggedIn);

            if (isLoggedIn)
            {
                FbProfileImage.sprite = FbProfileTexture.ConvertToSprite();
            }
        }

        private void OnUserLoggedOut()
        {
            // Removing an absent handler in OnDisable is a no-op in C#, so unsubscribing here
            // early does no harm.
            PanFB.UserLoggedOut -= OnUserLoggedOut;
            ToggleFbProfileImage(false);
        }

        public void MoveVIPWindow(RectTransform container)
        {
            transform.SetParent(container);
        }

        private void PlayAnimation()
        {
            // Entries from a previous showing are dropped; OnDisable has already cancelled them.
            if (_animList.Count > 0)
            {
                _animList.Clear();
            }

            SegmentHolder.transform.localPosition = new Vector3(0f, -110f, 0f);

            Header.transform.localPosition = new Vector3(0f, 0f, 0f);

            // The offsets are added to the current positions, so each segment starts 1000 units
            // (the girl 100) to the side of its resting x of 0.
            VIPRoomSeg.transform.localPosition += new Vector3(1000f, 0f, 0f);
            GoldRankSeg.transform.localPosition += new Vector3(-1000f, 0f, 0f);
            GoldenAvatarSeg.transform.localPosition += new Vector3(1000f, 0f, 0f);
            VIPGirl.transform.localPosition += new Vector3(-100f, 0f, 0f);
            PiggyBankSeg.transform.localPosition += new Vector3(-1000f, 0f, 0f);
            FreeSpinSeg.transform.localPosition += new Vector3(1000f, 0f, 0f);

            TryButton.transform.localScale = new Vector3(0f, 0f, 0f);

            // The girl and header move together. The segments then arrive one after another: VIP
            // room, gold rank, free spin, then piggy bank alongside the try button's scale-up, and
            // finally golden avatar, each taking 0.3 s.
            _animList.Add(LeanTween.moveLocalX(VIPGirl, 0f, _tweenDuration).setEase(LeanTweenType.easeOutBack));

            _animList.Add(LeanTween.moveLocalY(Header, 270f, _tweenDuration).setEase(LeanTweenType.easeOutBack).setOnComplete(() =>
            {
                _animList.Add(LeanTween.moveLocalX(VIPRoomSeg, 0f, _tweenDuration).setEase(LeanTweenType.easeOutBack).setOnComplete(() =>
                {
                    _animList.Add(LeanTween.moveLocalX(GoldRankSeg, 0f, _tweenDuration).setEase(LeanTweenType.easeOutBack).setOnComplete(() =>
                    {
                        _animList.Add(LeanTween.moveLocalX(FreeSpinSeg, 0f, _tweenDuration).setEase(LeanTweenType.easeOutBack).setOnComplete(() =>
                        {
                            _animList.Add(LeanTween.moveLocalX(PiggyBankSeg, 0f, _tweenDuration).setEase(LeanTweenType.easeOutBack).setOnComplete(() =>
                            {
                                _animList.Add(LeanTween.moveLocalX(GoldenAvatarSeg, 0f, _tweenDuration).setEase(LeanTweenType.easeOutBack));
                            }));

                            _animList.Add(
                        LeanTween.scale(TryButton, new Vector3(1f, 1f, 1f), _tweenDuration).setEase(LeanTweenType.easeOutBack));
                        }));
                    }));
                }));
            }));
        }

        /// <summary>
        /// Adds the points needed to reach Gold to the points of the user's current rank and finds
        /// the rank that total would reach.
        /// </summary>
        private void SimulateStatusPoints()
        {
            var goldRankPoints = CalculateTotalRankPoints(Ranks.Gold);
            var currentRankPoints = CalculateTotalRankPoints(GameController.Instance.ActiveUser.Rank);
            var totalStatusPoint = currentRankPoints + goldRankPoints;
            var rankToCalculate = CalculateRankFromTotalPoints(totalStatusPoint);
            
            // Multipliers become percentage bonuses, so an ExtraCoins of 1.84 becomes 84. Coin
            // values are rounded, while the XP value is truncated by the int cast: 1.505 gives 50.
            _extraCoinsPercent = (int) Math.Round((GameController.Instance.ClientConfigData.RankBenefits[rankToCalculate].ExtraCoins - 1) * 100);
            _bonusCoinsPercent = (int) Math.Round((GameController.Instance.ClientConfigData.RankBenefits[rankToCalculate].BonusPrizes - 1) * 100);
            _extraExperiencePercent =
                (int)((GameController.Instance.ClientConfigData.VipXpMultiplier - 1) * 100);
        }

        /// <summary>
        /// Walks up the ranks, subtracting each next rank's requirement while the remaining points
        /// cover it. Example with requirements 0, 100, 200, 400 and 350 points: it takes 100 (rank
        /// 1) and 200 (rank 2), cannot cover 400, and returns rank 2.
        /// </summary>
        private Ranks CalculateRankFromTotalPoints(long point)
        {
            int rank = 0;
            int next = rank + 1;

            while (point >= GameController.Instance.ClientConfigData.RankBenefits[(Ranks) (byte) next].RequiredStatusPoints)
            {
                point -= GameController.Instance.ClientConfigData.RankBenefits[(Ranks) (byte) next].RequiredStatusPoints;
                rank++;
                next++;

                // Stops once the last configured rank is reached, so the lookup never indexes past
                // the table and the result is at most Count − 1.
                if (next == GameController.Instance.ClientConfigData.RankBenefits.Count)
                {
                    break;
                }
            }

            return (Ranks) (byte) rank;
        }

        /// <summary>
        /// Cumulative requirement from rank 0 up to and including the given rank.
        /// </summary>
        private long CalculateTotalRankPoints(Ranks rank)
        {
            long totalPoint = 0;

            for (int i = 0; i <= (int)rank; i++)
            {
                totalPoint += GameController.Instance.ClientConfigData.RankBenefits[(Ranks) (byte) i].RequiredStatusPoints;
            }

            return totalPoint;
        }

        public void OnSkipClick()
        {
            // Static event, so any listener, whether or not it is tied to this instance, is
            // invoked.
            if (PopupClose != null)
            {
                PopupClose.Invoke();
            }
        }

        public void OnInfoClick()
        {
            // The price in the text comes from the store product's localized price at click time.
            var infoPopup = AboutSubs.GetComponent<ScrollInfoPopup>();
            infoPopup.HeaderText.text = "ABOUT SUBSCRIPTION";
            infoPopup.MainText.text = "About auto-renewable subscriptions:" + "\n\n" +
                                      "Here are details on our auto-renewable subscription offer:" + "\n\n" +
                                      "• Subscription period is for 1 month and Renewal subscriptions will be every month. The charge is " + _subscriptionProduct.GetLocalizedPrice() + " per month." + "\n\n" +
                                      "• Payment will be charged to your Google Play account at confirmation of purchase." + "\n\n" +
                                      "• Subscription automatically renews unless auto-renew is turned off at least 24-hours before the end of the current period." + "\n\n" +
                                      "• Account will be charged for renewal within 24hours of the end of the current period, and the cost of the renewal will be provided." + "\n\n" +
                                      "• Subscriptions may be managed by the user. Auto-renewal may be turned off by cancelling subscription from your account settings in Play Store." + "\n\n" +
                                      "• No cancellation of the current subscription is allowed during active subscription period." + "\n\n" +
                                      "• Privacy Policy: http://www.gamestudio.example/en/privacy-policy " + "\n\n" +
                                      "• Terms and Conditions: http://www.gamestudio.example/en/terms-and-conditions";

            infoPopup.Button1Text.text = "OK";
            // With IsCloseable false, the OK action below is what restores the hidden view.
            infoPopup.IsCloseable = false;

            var vipPopup = Popup.ActivePopupView as View.Popups.VIPPopup;
            
            if (vipPopup != null)
            {
                // Flips the VIP popup's active state; it is expected to be showing here, so this
                // hides it while the info popup is up.
                vipPopup.gameObject.SetActive(!vipPopup.gameObject.activeSelf);
            }
            else
            {
                // With no VIP popup active, the panel sits inside the store view, which is hidden
                // only if it is currently showing.
                var storePopup = GameController.Instance.PaymentSceneController.StorePaymentView.gameObject;

                if (storePopup.activeSelf)
                {
                    storePopup.SetActive(!storePopup.activeSelf);
                }
            }

            // vipPopup is captured, so OK restores the same popup that was hidden, or reshows the
            // store view if it is inactive.
            infoPopup.Button1Action = () =>
                {
                    AboutSubs.SetActive(false);

                    if (vipPopup != null)
                    {
                        vipPopup.gameObject.SetActive(!vipPopup.gameObject.activeSelf);
                    }
                    else
                    {
                        var storePopup = GameController.Instance.PaymentSceneController.StorePaymentView.gameObject;

                        if (!storePopup.activeSelf)
                        {
                            storePopup.SetActive(!storePopup.activeSelf);
                        }
                    }
                };

            AboutSubs.SetActive(true);
        }

        public void OnRestoreClick()
        {
            GameController.Instance.StoreController.RestorePurchases();
        }

        public void OnVIPSubscriptionClick()
        {
            // Blocks a second subscription purchase and only logs it.
            if (GameController.Instance.ActiveUser.IsVIP)
            {
                _log.Error("VIP user is trying to buy VIP again!");
                return;
            }
            
            if (Popup.ActivePopupView != null && Popup.ActivePopupView.ContentType == ContentType.VIP)
            {
                // When the VIP popup hosts the panel, the loading screen is shown only after the
                // popup has closed.
                Popup.CloseAndDo(() =>
                {
                    _log.Warning("ShowInGameLoading", "OnVIPSubscriptionClick");
                    LoadingController.Instance.ShowInGameLoading();
                });
            }
            else
            {
                _gameController.PaymentSceneController.CloseStore();
                _log.Warning("ShowInGameLoading", "OnVIPSubscriptionClick");
                LoadingController.Instance.ShowInGameLoading();
            }

            _log.Write("Register to Purchase Success");

            // Both handlers are attached before BuyItem, so a result raised during the call is
            // still caught.
            StoreController.PurchaseItemSuccessful += StoreControllerOnPurchaseItemSuccessful;
            StoreController.PurchaseItemFailed += StoreControllerOnPurchaseItemFailed;
            _gameController.StoreController.BuyItem(_subscriptionProduct.ProductType);
        }

        private void StoreControllerOnPurchaseItemSuccessful(StoreProductExt storeProductExt)
        {
            // Both handlers detach here and in the failure handler, so each purchase attempt
            // handles exactly one result.
            StoreController.PurchaseItemSuccessful -= StoreControllerOnPurchaseItemSuccessful;
            StoreController.PurchaseItemFailed -= StoreControllerOnPurchaseItemFailed;

            _log.Write("Purchase Success");
            LoadingController.Instance.HideInGameLoading();

            Popup.Register(new PaymentResultParams
                               {
                                   ContentType = ContentType.PaymentResult,
                                   IsPaymentSuccessful = true,
                                   CloseCallback = status =>
                                       {
                                           _gameController.CampaignController.ShowSubscriptionCollectPopup();
                                       },
                               });
        }

        private void StoreControllerOnPurchaseItemFailed(string productId,
                                                         PurchaseFailureReason purchaseFailureReason,
                                                         StoreController.AdditionalNote additionalNote)
        {
            StoreController.PurchaseItemSuccessful -= StoreControllerOnPurchaseItemSuccessful;
            StoreController.PurchaseItemFailed -= StoreControllerOnPurchaseItemFailed;

            LoadingController.Instance.HideInGameLoading();

            // The failure popup has no close callback; the reason and note arguments are not shown
            // to the user.
            Popup.Register(new PaymentResultParams
                               {
                                   ContentType = ContentType.PaymentResult,
                                   IsPaymentSuccessful = false,
                               });
        }
    }
}
