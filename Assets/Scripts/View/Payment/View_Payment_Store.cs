/*
 * Runs the full store screen. Each build destroys the previous product cards and creates new ones,
 * most expensive first, all joined to one ToggleGroup so the player picks one. Buying subscribes
 * to the static purchase success and failure events, starts the purchase for the selected card's
 * product, closes the store and shows a loading overlay. Whichever result arrives detaches both
 * handlers, hides the overlay and registers a result popup; on success, coins and status points
 * are added when that popup closes. While the screen is active in a game, slot win and line
 * displays are hidden.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Dranolio.PanNavigation.Models;
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.Loading;
using Assets.Scripts.Model;
using SlotExtraLibrary.Models.Deal;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

namespace Assets.Scripts.View.Payment {
  public class View_Payment_Store : MonoBehaviour {
    public GameObject ProductItemPrefab;
    public ScrollRect ScrollRect;
    public ToggleGroup ToggleGroup;
    /// <summary>
    /// Cleared whenever the cards are rebuilt; OnBuyButtonClicked and the success handler read it,
    /// so a card must be selected before buying.
    /// </summary>
    public ProductItem SelectedProductItem;
    public SubscriptionItem VipSubscriptionItem;

    public bool IsProductsCreated { get; set; }

    protected void OnEnable() {
      if (GameController.Instance.IsInGame) {
        GameController.Instance.CurrentSceneSlotGame.Slot.HideWins();
        GameController.Instance.CurrentSceneSlotGame.Slot.HideAllLines();
      }
      ArrangeSubscriptions();
    }

    protected void OnDisable() {
      //restart showwins coroutine
      if (GameController.Instance.IsInGame) {
        GameController.Instance.CurrentSceneSlotGame.Slot.StartShowWinsCoroutine(false);
      }
    }

    public void Initialize(List<StoreProduct> storeProducts) {
      CreateStoreProductItems(storeProducts);
      ArrangeSubscriptions();
    }

    private void CreateStoreProductItems(List<StoreProduct> storeProducts) {
      // The cards of an earlier build, and the selection among them, give way to the new ones.
      foreach (var oldItem in ScrollRect.content.GetComponentsInChildren<ProductItem>(true)) Destroy(oldItem.gameObject);
      SelectedProductItem = null;

      foreach (var storeProduct in storeProducts.OrderByDescending(p => p.PriceInEUR)) {
        var itemGo = Instantiate(ProductItemPrefab, ScrollRect.content.transform) as GameObject;
        // The Instantiate result is cast with as, so a null here skips that product rather than
        // failing.
        if (itemGo == null) continue;
        var productItem = itemGo.GetComponent<ProductItem>();
        productItem.InitializeProductVariables(storeProduct.ProductType);
        // Sharing the group keeps at most one card's toggle on at a time.
        productItem.IsSelected.group = ToggleGroup;
        productItem.transform.localScale = Vector3.one * .9f;
        productItem.transform.localPosition = Vector3.zero;
        productItem.gameObject.SetActive(true);
      }

      IsProductsCreated = true;
    }

    private void SubscriptionItem_ActionButtonClicked() {
      GameController.Instance.PaymentSceneController.CloseStore();
      ArrangeSubscriptions();
    }

    private void ArrangeSubscriptions() {
      if (GameController.Instance.ActiveUser.IsVIP) {
      }
    }

    public void OnBuyButtonClicked() {

			// Subscribed before BuyItem so a result raised during that call still reaches this
			// view.
			StoreController.PurchaseItemSuccessful += StoreControllerOnPurchaseItemSuccessful;
			StoreController.PurchaseItemFailed     += StoreControllerOnPurchaseItemFailed;

      GameController.Instance.StoreController.BuyItem(SelectedProductItem.StoreProduct.ProductType);
      GameController.Instance.PaymentSceneController.CloseStore();
      LoadingController.Instance.ShowInGameLoading();
    }

		private void StoreControllerOnPurchaseItemSuccessful(StoreProductExt storeProductExt) {
			// Both are removed whichever one fires, so one purchase produces one result popup.
			StoreController.PurchaseItemSuccessful -= StoreControllerOnPurchaseItemSuccessful;
			StoreController.PurchaseItemFailed     -= StoreControllerOnPurchaseItemFailed;


			LoadingController.Instance.HideInGameLoading();

			Nav.Popup.Register(new PaymentResultParams {
				IsPaymentSuccessful = true,
				CloseCallback = (status) => {
					// Credit is applied only when the result popup closes, using the card held in
					// SelectedProductItem at that moment.
					GameController.Instance.SetGold(GameController.Instance.GetGold() + SelectedProductItem.StoreProduct.GetTotalCoinAmount());
					GameController.Instance.SetStatusPoints(GameController.Instance.GetStatusPoints() + SelectedProductItem.StoreProduct.StatusPoints);
				},
			});


			// Deselects the card's toggle; the SelectedProductItem reference itself stays set.
			SelectedProductItem.IsSelected.isOn = false;
			GameController.Instance.LobbyController.SpecialDealAd.GetComponent<SpecialDealLobbyItem>().Initialize();

			GameController.Instance.PaymentSceneController.CloseStore();
		}

		private void StoreControllerOnPurchaseItemFailed(
			string								productId, 
			PurchaseFailureReason	purchaseFailureReason,
			StoreController.AdditionalNote	additionalNote) {

			StoreController.PurchaseItemSuccessful -= StoreControllerOnPurchaseItemSuccessful;
			StoreController.PurchaseItemFailed     -= StoreControllerOnPurchaseItemFailed;

			LoadingController.Instance.HideInGameLoading();

			// There is no close callback here, so a failed purchase credits nothing.
			Nav.Popup.Register(new PaymentResultParams {
				IsPaymentSuccessful = false
			});
    }
  }
}
