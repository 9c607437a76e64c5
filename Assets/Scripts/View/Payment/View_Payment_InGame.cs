/*
 * Runs the in-game store panel over a slot game. On enable it hides the win and line displays and
 * notes that it did, so that disabling restarts the win display only in that case. It also offers
 * either a lower-bet or a main-menu button, depending on whether coins still cover the minimum
 * bet. Products are spawned from a pool, most expensive first, and showing or hiding the panel
 * raises a static event with the new state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Dranolio.PanObjectPool;
using Assets.Scripts.Controllers;
using BE;
using SlotExtraLibrary.Models.Deal;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.View.Payment {
  public class View_Payment_InGame : MonoBehaviour {
    public GameObject ProductItemPrefab;
    public GameObject LowerBetButtonGo;
    public GameObject MainMenuButtonGo;
    public ScrollRect ScrollRect;
    private SceneSlotGame _currentSceneSlotGame;
    private SlotGame _currentSlotGame;
    private bool _isLinesClosed;
    /// <summary>
    /// Static, so listeners hear about any instance; it is null-checked before raising since it may
    /// have no subscribers.
    /// </summary>
    public static Action<bool> IsInGamePaymentViewActiveEvent;

    public bool IsProductsCreated { get; set; }

    private void OnEnable() {
      _currentSceneSlotGame = GameController.Instance.CurrentSceneSlotGame;
      _currentSlotGame = _currentSceneSlotGame.Slot;

      if (_currentSlotGame.AllLinesSet || _currentSlotGame.IsWonLinesShown) {
        GameController.Instance.CurrentSceneSlotGame.Slot.HideWins();
        GameController.Instance.CurrentSceneSlotGame.Slot.HideAllLines();
        _isLinesClosed = true;
      }

      // With enough coins the player can lower the bet and keep playing; otherwise the only way
      // out offered is the lobby.
      if (_currentSlotGame.CheckCoinsAreEnoughForMinBet()) {
        LowerBetButtonGo.gameObject.SetActive(true);
        MainMenuButtonGo.gameObject.SetActive(false);
      }
      else {
        LowerBetButtonGo.gameObject.SetActive(false);
        MainMenuButtonGo.gameObject.SetActive(true);
      }
    }

    private void OnDisable() {
      //restart showwins coroutine
      if (GameController.Instance.IsInGame && _isLinesClosed) {
        GameController.Instance.CurrentSceneSlotGame.Slot.StartShowWinsCoroutine(false);
      }
      // Cleared each time so a later enable without hidden lines does not trigger a restart.
      _isLinesClosed = false;
    }

    public void CreateStoreProductItems(List<StoreProduct> storeProducts) {
      // Items are pooled into the scroll content; a later call puts the earlier items back in the
      // pool first so products are not duplicated.
      if (IsProductsCreated) {
        ProductItemPrefab.RecycleAll();
      }

      // Highest PriceInEUR first, so the scroll list starts with the priciest product.
      foreach (var storeProduct in storeProducts.OrderByDescending(p => p.PriceInEUR)) {
        var itemGo = ProductItemPrefab.Spawn(ScrollRect.content.transform);
        var productItem = itemGo.GetComponent<InGameProductItem>();
        productItem.gameObject.SetActive(true);
        // Placed at unit scale and zero local position under the content before its product data
        // is set.
        productItem.gameObject.transform.localScale    = Vector3.one;
        productItem.gameObject.transform.localPosition = Vector3.zero;

        productItem.InitializeProductVariables(storeProduct);
      }

      IsProductsCreated = true;
    }

    public void LowerBetButtonClicked() {
      AudioController.Instance.GeneralButtonAudioSource.Play();
      int[] selectedBetPerLinesCountIndexes;
      // The chosen indexes come back through the out parameter but are not used here; UpdateUI
      // then redraws the scene with the new bet.
      _currentSceneSlotGame.ChooseBestSuitableLineAndBet(5, true, out selectedBetPerLinesCountIndexes, -1);
      _currentSceneSlotGame.UpdateUI();
      HideInGamePaymentView();
      GameController.Instance.PaymentSceneController.CloseStore();
    }

    public void MainMenuButtonClick() {
      // Each exit button hides the panel, raising the inactive event, and closes the store before
      // moving on to the lobby or the full store.
      HideInGamePaymentView();
      GameController.Instance.PaymentSceneController.CloseStore();
      GameController.Instance.TopMenuController.LobbyButtonClick();
    }

    public void StoreButtonClick() {
      HideInGamePaymentView();
      GameController.Instance.PaymentSceneController.CloseStore();
      GameController.Instance.TopPanelController.BuyButtonClick();
    }

    public void ShowInGamePaymentView() {
      gameObject.SetActive(true);
      FireIsInGamePaymentViewActiveEvent(true);
    }

    public void HideInGamePaymentView() {
      gameObject.SetActive(false);
      FireIsInGamePaymentViewActiveEvent(false);
    }

    private void FireIsInGamePaymentViewActiveEvent(bool isActive) {
      if (IsInGamePaymentViewActiveEvent != null) IsInGamePaymentViewActiveEvent(isActive);
    }
  }
}
