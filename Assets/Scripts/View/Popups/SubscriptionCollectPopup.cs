/*
 * Shows a subscription item for collection and clears the slot's win displays whenever the popup
 * raises Opened during a game. The action button detaches OnOpen and closes the popup.
 */
using Assets.Dranolio.PanLog;
using Assets.Dranolio.PanNavigation.Models;
using Assets.Scripts.Controllers;

namespace Assets.Scripts.View.Popups
{
    public class SubscriptionCollectPopup : PopupView
    {
        public SubscriptionItem SubscriptionItem;

        protected override void Open(NavParams args)
        {
            base.Open(args);
            var parameters = (SubscriptionCollectParams)args;
            SubscriptionItem.Initialize(parameters.ProductType);
            // Removed before they are added, so however the last open was closed, each handler runs
            // once.
            SubscriptionItem.ActionButtonClicked -= SubscriptionItem_ActionButtonClicked;
            SubscriptionItem.ActionButtonClicked += SubscriptionItem_ActionButtonClicked;
            Opened -= OnOpen;
            Opened += OnOpen;
        }

        private void SubscriptionItem_ActionButtonClicked()
        {
            // Detached here so a later Opened does not run OnOpen after this close.
            Opened -= OnOpen;
            ClosePopup();
        }

        protected void OnOpen()
        {
            // Only while in a game are the current slot's wins and lines hidden; otherwise OnOpen
            // does nothing.
            if (GameController.Instance.IsInGame)
            {
                GameController.Instance.CurrentSceneSlotGame.Slot.HideWins();
                GameController.Instance.CurrentSceneSlotGame.Slot.HideAllLines();
            }
        }
    }
}
