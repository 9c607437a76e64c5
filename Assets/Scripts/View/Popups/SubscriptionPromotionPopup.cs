/*
 * Shows a subscription offer for the product type in the args and closes with IsSuccess set once
 * the item's action button is pressed.
 */
using Assets.Dranolio.PanNavigation.Models;
using Assets.Scripts.Controllers;
using Assets.Scripts.Model;
using UnityEngine.UI;

namespace Assets.Scripts.View.Popups
{
	public class SubscriptionPromotionPopup : PopupView
	{
		public Text HeaderText;
		public SubscriptionItem SubscriptionItem;
		private ProductType _productType;

		protected override void Open(NavParams args)
		{
			var parameters = (SubscriptionPromotionParams)args;
			// Reset on every open; only SubscriptionItemActionButtonClicked sets it to true.
			IsSuccess = false;
			_productType = parameters.ProductType;
			SubscriptionItem.Initialize(_productType);
			SubscriptionItem.ActionButtonClicked += SubscriptionItemActionButtonClicked;
			CloseCallback = args.CloseCallback;
			OpenCallback = args.OpenCallback;
			base.Open(args);
		}

		private void SubscriptionItemActionButtonClicked()
		{
			// Detached before closing so this click is handled once.
			SubscriptionItem.ActionButtonClicked -= SubscriptionItemActionButtonClicked;
			IsSuccess = true;
			ClosePopup();
		}
	}
}
