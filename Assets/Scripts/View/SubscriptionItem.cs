/*
 * Drives a monthly subscription card that either sells the subscription or lets a subscriber
 * collect the daily reward. Initialize builds the product, fills the coin and status point texts,
 * and picks the promotion or collect layout from HasActiveMonthlySubscription. ActionButtonClick
 * follows the same split: subscribers send a claim request to the server, while others start a
 * store purchase. The purchase's success or failure handler detaches itself, updates the
 * subscription data on success, and shows a payment result popup. Initialize must run first, since
 * later steps read SubscriptionProduct and _subscriptionData.
 */
using System;
using Assets.Dranolio.PanNavigation.Models;
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.Loading;
using Assets.Scripts.Helpers;
using Assets.Scripts.Model;
using BestHTTP;
using SlotExtraLibrary.Helpers.Enums;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

namespace Assets.Scripts.View
{
    public class SubscriptionItem : MonoBehaviour
    {
        #region Public Variables

        public event Action ActionButtonClicked;
        /// <summary>
        /// This event is static, so listeners hear about a reward collected from any card instance.
        /// </summary>
        public static event Action SubscriptionRewardCollected;

        public Image BackgroundBasic;
        public Text ForDaysText;
        public Text InfoText;
        public Text CoinsAmountText;
        public Text StatusPointAmountText;
        public Text AdvantageText;

        public Button ActionButton;
        public Text ActionButtonText;

        public StoreProductExt SubscriptionProduct;
	    /// <summary>
	    /// Reference taken from the active user in Initialize; the purchase success handler writes
	    /// straight into it.
	    /// </summary>
	    private SubscriptionData _subscriptionData; 
        #endregion

        #region Private Variables
        private GameController _gameController {
            get { return GameController.Instance; }
            }
        #endregion

        #region Public Methods

        public void Initialize(ProductType productType)
		{
		    SubscriptionProduct = new StoreProductExt(productType);

            CoinsAmountText.text = SubscriptionProduct.GetTotalCoinAmount().ToString("n0");
            StatusPointAmountText.text = SubscriptionProduct.StatusPoints.ToString("n0") + " Status Points";
            _subscriptionData = GameController.Instance.ActiveUser.SubscriptionData;

            if (_gameController.ActiveUser.HasActiveMonthlySubscription)
            {
                InitializeForCollect();
            } else
            {
                InitializeForPromotion();
            }
		}

	    private void InitializeForPromotion()
	    {
	        // Counts the days in the coming calendar month: from 15 January, AddMonths(1) gives 15
	        // February, which is 31 days. The result is floored to a whole number.
	        int remainingDays = Mathf.FloorToInt((float)(GameController.SlotDateTimeNow.AddMonths(1).Subtract(GameController.SlotDateTimeNow).TotalDays));

            ForDaysText.text = string.Format("FOR <size=35>{0}</size> DAYS", remainingDays);

            InfoText.text = "Daily you will get:";
            
            AdvantageText.gameObject.SetActive(true);
            AdvantageText.text = string.Format("Pay {0} once get",SubscriptionProduct.GetLocalizedPrice());

            // The button's visibility and text are set one fixed update later through the game
            // controller, not immediately.
            GameController.Instance.DoAfterFixedUpdate(() =>
            {
                ActionButton.gameObject.SetActive(true);
                ActionButtonText.text = string.Format("SUBSCRIBE {0}", SubscriptionProduct.GetLocalizedPrice());
            });
	    }

	    private void InitializeForCollect()
        {
            // Floored, so 2.9 days remaining shows as "2 Days Left".
            var remainingDays = Mathf.FloorToInt((float)(_subscriptionData.SubscriptionEndDate.Subtract(GameController.SlotDateTimeNow).TotalDays));

            AdvantageText.gameObject.SetActive(false);

            ForDaysText.text = string.Format("{0} Days Left", remainingDays);
            ForDaysText.gameObject.SetActive(_gameController.ActiveUser.HasActiveMonthlySubscription);

	        InfoText.text = "Daily you get:";

	        // If fewer than 24 hours have passed since the last claim, the button is hidden. A
	        // default DateTime claim date, as set after a purchase, always passes this check.
	        if (GameController.SlotDateTimeNow.Subtract(_gameController.ActiveUser.SubscriptionData.LastSubscriptionRewardClaimDate).TotalDays < 1)
	        {
	            ActionButton.gameObject.SetActive(false);
	        }
	        else
	        {
	            ActionButton.gameObject.SetActive(true);
	            ActionButtonText.text = "COLLECT";
	        }
        }

        /// <summary>
        /// Listeners are told of the click before the claim request or the purchase starts.
        /// </summary>
        public void ActionButtonClick()
        {
            if (ActionButtonClicked != null)
            {
                ActionButtonClicked.Invoke();
            }

            if (_gameController.ActiveUser.HasActiveMonthlySubscription)
            {
                var claimSubscriptionRewardRequest = new PanHTTPRequest(
                    new Uri(ConnectionController.ClaimSubscriptionRewardUrl), HTTPMethods.Post,
                    (originalRequest, response) =>
                    {
                        // Only a 200 response credits the reward; any other status just logs a
                        // warning and leaves the claim date unchanged.
                        if (response.StatusCode == 200)
                        {
                            // Stamping the claim date makes InitializeForCollect hide the button
                            // on its next run until a day has passed.
                            _gameController.ActiveUser.SubscriptionData.LastSubscriptionRewardClaimDate = GameController.SlotDateTimeNow;

                            _gameController.SetGold(GameController.Instance.GetGold() + SubscriptionProduct.GetTotalCoinAmount(), 1f);
                            _gameController.SetStatusPoints(GameController.Instance.GetStatusPoints() + SubscriptionProduct.StatusPoints);
                            _gameController.ActiveUser.SubscriptionData.LastSubscriptionRewardClaimDate = GameController.SlotDateTimeNow;

                            if (SubscriptionRewardCollected != null)
                            {
                                SubscriptionRewardCollected.Invoke();
                            }
                        }
                        else
                        {
                            Debug.LogWarning("ClaimSubscriptionReward Request ERROR");
                        }
                    }
                );
                claimSubscriptionRewardRequest.SendRequest(PanRequestTypes.Critical);
            } else
            {
                // The store events are static, so the handlers are attached just before buying and
                // detached in both handlers, keeping them alive for one purchase outcome.
                StoreController.PurchaseItemSuccessful += StoreControllerOnPurchaseItemSuccessful;
                StoreController.PurchaseItemFailed += StoreControllerOnPurchaseItemFailed;

                _gameController.StoreController.BuyItem(this.SubscriptionProduct.ProductType);
            }
        }
        #endregion

        #region Private Methods

        private void StoreControllerOnPurchaseItemSuccessful(StoreProductExt storeProductExt)
        {
            StoreController.PurchaseItemSuccessful -= StoreControllerOnPurchaseItemSuccessful;
            StoreController.PurchaseItemFailed -= StoreControllerOnPurchaseItemFailed;

            LoadingController.Instance.HideInGameLoading();
            
            _subscriptionData.SubscriptionType = SubscriptionProduct.ProductType;
            _subscriptionData.SubscriptionStartDate = GameController.SlotDateTimeNow;
            _subscriptionData.SubscriptionEndDate = GameController.SlotDateTimeNow.AddMonths(1);
            _subscriptionData.RetentionRewardAmount = SubscriptionProduct.GetTotalCoinAmount();
            _subscriptionData.RetentionStatusPointsAmount = SubscriptionProduct.StatusPoints;
            // A default DateTime marks the reward as never claimed, so the collect layout offers
            // COLLECT straight away.
            _subscriptionData.LastSubscriptionRewardClaimDate = new DateTime();

            // The collect popup and the platinum rank point bonus follow only once the success
            // popup is closed.
            Nav.Popup.Register(new PaymentResultParams()
            {
                ContentType = ContentType.PaymentResult,
                IsPaymentSuccessful = true,
                CloseCallback = (status) =>
                {
                    _gameController.CampaignController.ShowSubscriptionCollectPopup();
                    _gameController.SetStatusPoints(_gameController.ActiveUser.StatusPoints + _gameController.CalculateTotalRankPoints(Ranks.Platinum));
                }
            });
        }

	    /// <summary>
	    /// Detaches both handlers as the success path does, then shows a failed result popup
	    /// without touching the subscription data.
	    /// </summary>
	    private void StoreControllerOnPurchaseItemFailed(string productId, PurchaseFailureReason purchaseFailureReason,StoreController.AdditionalNote additionalNote)
        {
            StoreController.PurchaseItemSuccessful -= StoreControllerOnPurchaseItemSuccessful;
            StoreController.PurchaseItemFailed -= StoreControllerOnPurchaseItemFailed;

            LoadingController.Instance.HideInGameLoading();
            Nav.Popup.Register(new PaymentResultParams()
            {
                ContentType = ContentType.PaymentResult,
                IsPaymentSuccessful = false
            });
        } 

        #endregion Private Methods
    }
}
