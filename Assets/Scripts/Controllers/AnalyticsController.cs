/*
 * Forwards gameplay, store, popup and account events from the game's controllers to Unity
 * Analytics and Firebase Analytics, as custom events and user properties. The component attaches
 * its handlers once in Start, and only when the client environment is Release; in other
 * environments it sends nothing. Each handler reads live state from GameController.Instance when
 * the event fires, such as the current slot's bet or the active user's budget and luck. Raw
 * numbers are grouped into coarse labels before they are reported. State kept between events
 * includes the budget and luck categories last sent, which prevent repeated identical
 * user-property writes, and the last screen name, which is recorded again when a popup closes.
 */
namespace Assets.Scripts.Controllers {
    using Dranolio.PanNavigation.Models;
    using Scripts.Model;
    using Scripts.View.Popups.RateUs;
    using Scripts.Wof;
    using UnityEngine.Analytics;
    using SlotPerfectKit.Scripts;
    using View.Popups;
	using System.Collections.Generic;
	using System;
	using Firebase.Analytics;
	using Scripts.Jackpot;
	using Scripts.Managers;
	using UnityEngine;
	public class AnalyticsController : MonoBehaviour {
		private readonly Dranolio.PanLog.PanLog _log = new Dranolio.PanLog.PanLog("AnaylticsController", Dranolio.PanLog.DebugLevels.Log);

		private string _firstOutOfCoinsFired;
		/// <summary>
		/// Holds "N" until the first out-of-coins event has been sent, and "Y" after that. The
		/// getter uses the in-memory copy when it is non-empty and otherwise reads PlayerPrefs,
		/// defaulting to "N", so the flag survives restarts. The setter writes both the field and
		/// PlayerPrefs.
		/// </summary>
		public string FirstOutOfCoinsFired {
			get {
				if (!String.IsNullOrEmpty(this._firstOutOfCoinsFired))
					return this._firstOutOfCoinsFired;

				return PlayerPrefs.GetString("FirstOutOfCoins", "N");
			}
			set {
				this._firstOutOfCoinsFired = value;
				PlayerPrefs.SetString("FirstOutOfCoins", value);
			}
		}

		private string _lastScreen;
		/// <summary>
		/// These start empty, and no category label is empty, so the first CheckBudgetCat or
		/// CheckLuckCat call always sends the user property.
		/// </summary>
		private string _lastBudgetCat = string.Empty;
		private string _lastLuckCat = string.Empty;

		/// <summary>
		/// Looked up on every access rather than cached, so each handler uses whatever
		/// GameController.Instance is at the moment the event fires.
		/// </summary>
		private GameController _gameController {
			get { return GameController.Instance; }
		}

		protected void Start() {
			this.AddEventHandlers();
		}

		private void AddEventHandlers() {
			// Outside Release the method returns before any subscription, so none of the handlers
			// below ever run.
			if (ClientEnvironmentController.Instance.ClientEnvironment != Scripts.Model.ClientEnvironment.Release)
				return;

			this._gameController.LoginSucceeded += this._gameController_LoginSucceeded;
			LobbyController.LobbyReady += this.LobbyController_LobbyReady;

			SlotLoader.Instance.SlotLoadHasStarted += this.SlotLoaderSlotLoadHasStarted;

			Nav.Popup.Opened += this.PopupController_ActivePopupChanged;
			PaymentSceneController.PaymentSceneOpened += this.PaymentSceneController_PaymentSceneOpened;

			Nav.Popup.Closed += this.PopupController_PopUpClosed;

			SlotLoader.Instance.SlotABDownloadHasFinished += this.Instance_SlotABDownloadHasFinished;

			this._gameController.LevelController.LevelUp += this.LevelController_LevelUp;

			UIDoubleGame.DoubleGameActionDone += this.UIDoubleGameOnDoubleGameActionDone;
			UIDoubleGame.DoubleGameTookWin += this.UIDoubleGameOnDoubleGameTookWin;

			BonusRewardController.RewardReceived += this.BonusRewardControllerOnRewardReceived;

			FacebookController.ConvertAccountToFacebookCompleted += this.GameControllerOnConvertAccountToFacebookCompleted;
			this._gameController.GoldChanged += this.GameControllerOnGoldChanged;

			StoreController.PurchaseItemStarted += this.StoreController_PurchaseItemStarted;
			StoreController.PurchaseItemSuccessful += this.StoreController_PurchaseItemSuccessful;
			StoreController.PurchaseItemFailed += this.StoreControllerOnPurchaseItemFailed;

			AdjustController.AttributionHasChanged += this.AdjustControllerOnAttributionHasChanged;

			RateUsButtonsClick.ButtonClickedEvent += this.RateUsButtonClickedEvent;
			Wof_CollectRewardsController.WofRewardsCollected += this.WofCollectRewardsControllerOnWofRewardsCollected;

			NotificationPopup.NotificationPermissionAsked += this.NotificationPopupOnNotificationPermissionAsked;

			SpinController.SpinCompleted += this.SpinController_SpinCompleted;

			Jackpot_WofController.JackpotRewardClaimed += this.JackpotRewardClaimed;
		}

		private void UIDoubleGameOnDoubleGameTookWin(long coinStart, long coinWins, int round) {
			// The bet is the per-line bet times the line count of the current slot game, and the
			// risk band compares the starting coins against it. Ratio is the win divided by the
			// stake, rounded: coinStart 1000 and coinWins 4000 give 4.
			var bet = this._gameController.CurrentSlotGame.RealBet * this._gameController.CurrentSlotGame.RealLine;

			var eventName = "GambleTookWin";
			Analytics.CustomEvent(eventName, new Dictionary<string, object> {
			{ "Risked", this.GetRiskCategory(bet, coinStart) },
			{ "Ratio", Mathf.RoundToInt(coinWins*1f/coinStart) },
			{ "Round", round },
		});
		}

		private void UIDoubleGameOnDoubleGameActionDone(long riskedCoins, int multiplier, int round) {
			// Uses the same banding as GambleTookWin, but reports the multiplier passed in as the
			// ratio instead of computing one.
			var bet = this._gameController.CurrentSlotGame.RealBet * this._gameController.CurrentSlotGame.RealLine;

			var eventName = "GambleActionDone";
			Analytics.CustomEvent(eventName, new Dictionary<string, object> {
			{ "Risked", this.GetRiskCategory(bet, riskedCoins) },
			{ "Ratio", multiplier },
			{ "Round", round },
		});
		}

		/// <summary>
		/// Maps a risked amount to a band relative to the bet. Bands are checked from the lowest
		/// upward and the first match wins. With bet 100: risk 0 gives "0", 50 gives "&lt;1", 100
		/// or 150 give "&lt;2", 499 gives "&lt;5", 900 gives "&lt;10", and 1000 or more gives
		/// "10&gt;". Upper bounds are exclusive, so a risk equal to the bet falls into the next
		/// band.
		/// </summary>
		private string GetRiskCategory(long bet, long risk) {
			string result;
			if (risk == 0) {
				result = "0";
			}
			else if (risk < bet*1) {
				result = "<1";
			}
			else if (risk < bet*2) {
				result = "<2";
			}
			else if (risk < bet*5) {
				result = "<5";
			}
			else if (risk < bet*10) {
				result = "<10";
			}
			else {
				result = "10>";
			}

			return result;
		}

		/// <summary>
		/// Sends the Budget_Cat user property only when the category differs from the one last sent
		/// in this session, so repeated spins at the same budget level make no Firebase call.
		/// </summary>
		private void CheckBudgetCat() {
			var budgetCat = this.GetCurrentBudgetCat();
			if (!this._lastBudgetCat.Equals(budgetCat)) {
				FirebaseAnalytics.SetUserProperty("Budget_Cat", budgetCat);
				this._lastBudgetCat = budgetCat;
			}
		}

		/// <summary>
		/// Same change-only rule as CheckBudgetCat, applied to the user's luck category.
		/// </summary>
		private void CheckLuckCat() {
			var luckCat = this.GetCurrentLuckCat();
			if (!this._lastLuckCat.Equals(luckCat)) {
				FirebaseAnalytics.SetUserProperty("Luck_Cat", luckCat);
				this._lastLuckCat = luckCat;
			}
		}

		private void GameControllerOnConvertAccountToFacebookCompleted(bool success) {
			// Only a successful conversion sets the property; a failed one leaves it as it was.
			if (success)
				FirebaseAnalytics.SetUserProperty("FacebookUser", "YES");
		}

		/// <summary>
		/// Each attribution field is copied to its own user property only when non-empty, so a
		/// partial attribution update does not overwrite an earlier value with a blank.
		/// </summary>
		private void AdjustControllerOnAttributionHasChanged(com.adjust.sdk.AdjustAttribution adjustAttribution) {
			if (!String.IsNullOrEmpty(adjustAttribution.network))
				FirebaseAnalytics.SetUserProperty("REF_Network", adjustAttribution.network);

			if (!String.IsNullOrEmpty(adjustAttribution.campaign))
				FirebaseAnalytics.SetUserProperty("REF_Campaign", adjustAttribution.campaign);

			if (!String.IsNullOrEmpty(adjustAttribution.adgroup))
				FirebaseAnalytics.SetUserProperty("REF_AdGroup", adjustAttribution.adgroup);

		}

		private void Instance_SlotABDownloadHasFinished(SlotItemInfo slotItemInfo) {
			// Reported as a select-content event named after the slot once its download has
			// finished.
			FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventSelectContent,
				new Parameter(FirebaseAnalytics.ParameterContentType, "Slot"),
				new Parameter(FirebaseAnalytics.ParameterItemId, slotItemInfo.Name)
				);
		}


		/// <summary>
		/// A slot load counts both as a view-item event and as a screen change, so the slot name
		/// becomes _lastScreen.
		/// </summary>
		private void SlotLoaderSlotLoadHasStarted(SlotItemInfo slotItemInfo) {

			FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventViewItem
				, new Parameter(FirebaseAnalytics.ParameterItemId, slotItemInfo.Name)
				, new Parameter(FirebaseAnalytics.ParameterItemName, slotItemInfo.Name)
				, new Parameter(FirebaseAnalytics.ParameterItemCategory, "Slot")
				);


			this.LogScreen(slotItemInfo.Name);
		}


		private void SpinController_SpinCompleted(string slotMachineName, int slotMachineId, int line, long bet, SpinResult spinResult) {
			// The total bet comes from the current scene's slot, not from the line and bet
			// arguments. Wins are graded by multiples of it, checked from the largest down. With
			// totalBet 100: a win of 2500 is "Extra", 1500 is "Huge", 1000 is "Mega", 500 is
			// "Big", 100 is "Normal", 40 is "Small", and 0 stays "No".
			long totalBet = GameController.Instance.CurrentSceneSlotGame.Slot.TotalBet;

			var winState = "No";

			if (spinResult.Win > 0) {
				if (spinResult.Win >= totalBet * 20) {
					winState = "Extra";
				}
				else if (spinResult.Win >= totalBet * 15) {
					winState = "Huge";
				}
				else if (spinResult.Win >= totalBet * 10) {
					winState = "Mega";
				}
				else if (spinResult.Win >= totalBet * 5) {
					winState = "Big";
				}
				else if (spinResult.Win >= totalBet) {
					winState = "Normal";
				}
				else {
					winState = "Small";
				}
			}
			bool isJackpotSpin = false;
			// A spin is a jackpot spin when the slot has jackpot data and the total bet reaches
			// its minimum bet. Without jackpot data it is never one.
			if (this._gameController.CurrentSceneSlotGame.JackpotData != null) {
				isJackpotSpin = _gameController.CurrentSceneSlotGame.JackpotData.minBet <= totalBet;
			}

			Dictionary<string, object> eventParams = new Dictionary<string, object>() {
			{"Spent", totalBet},
			{"Reward", spinResult.Win},
			{"Win", winState},
		};

			// Optional keys are added only when they apply, so the Unity event carries just this
			// spin's features. The jackpot type and prize also require JackpotResponseData to be
			// present, not just the jackpot flag.
			if (spinResult.BonusGame) eventParams.Add("BonusGame", 1);
			if (spinResult.FiveInRow) eventParams.Add("FiveInRow", 1);
			if (spinResult.FreeSpin > 0) eventParams.Add("FreeSpinCount", spinResult.FreeSpin);
			if (isJackpotSpin) eventParams.Add("JackpotSpin", 1);
			if (spinResult.Jackpot) eventParams.Add("JackpotWon", 1);
			if (spinResult.Jackpot && spinResult.JackpotResponseData != null) eventParams.Add("JackpotType", (JackpotTypes)spinResult.JackpotResponseData.winJackpotType);
			if (spinResult.Jackpot && spinResult.JackpotResponseData != null) eventParams.Add("JackpotReward", spinResult.JackpotResponseData.totalJackpotPrize);

			// The event name removes every "Slot" from the machine name and appends the target
			// payout table: machine "SlotFruits" with table 3 gives "Spin_Fruits_P3".
			Analytics.CustomEvent(string.Format("Spin_{0}_P{1}", slotMachineName.Replace("Slot", string.Empty), _gameController.TargetPayoutTable), eventParams);

			// The Firebase Jackpot event is sent only for jackpot spins. A winning one also
			// carries the jackpot type name and the prize.
			if (isJackpotSpin) {
				if (spinResult.Jackpot) {
					FirebaseAnalytics.LogEvent(
						"Jackpot",
						new Parameter("Spent", totalBet),
						new Parameter("JackpotType", ((JackpotTypes)spinResult.JackpotResponseData.winJackpotType).ToString()),
						new Parameter("Won", spinResult.JackpotResponseData.totalJackpotPrize)
						);
				}
				else {
					FirebaseAnalytics.LogEvent(
						"Jackpot",
						new Parameter("Spent", totalBet)
						);
				}
			}

			// Coins earned are logged only for a winning spin. The spend event below is logged for
			// every spin, with the full total bet.
			if (spinResult.Win > 0) {
				FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventEarnVirtualCurrency,
				new Parameter(FirebaseAnalytics.ParameterItemName, slotMachineName),
				new Parameter(FirebaseAnalytics.ParameterVirtualCurrencyName, "coin"),
				new Parameter(FirebaseAnalytics.ParameterValue, spinResult.Win)
				);
			}

			FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventSpendVirtualCurrency,
				new Parameter(FirebaseAnalytics.ParameterItemName, slotMachineName),
				new Parameter(FirebaseAnalytics.ParameterVirtualCurrencyName, "coin"),
				new Parameter(FirebaseAnalytics.ParameterValue, totalBet)
				);


			// Budget and luck are rechecked after every spin, because a spin can move either
			// across a category boundary.
			this.CheckBudgetCat();
			this.CheckLuckCat();
		}

		private void _gameController_LoginSucceeded(string userId) {
			this._log.Write("Login succeeded -> UserId: " + userId);
			// The same id goes to both services so that later events from either are tied to one
			// user.
			FirebaseAnalytics.SetUserId(userId);
			Analytics.SetUserId(userId);
		}

		private void LobbyController_LobbyReady(bool initial) {
			// Tutorial begin requires both the first lobby display of the run and the first
			// session. Every lobby display, including later ones, records the Lobby screen.
			if (initial && this._gameController.SessionCount == 1) {
				this._log.Write("Tutorial Begin");
				FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventTutorialBegin);
			}

			this.LogScreen("Lobby");
		}

		private void LevelController_LevelUp(int level, int oldLevel) {
			// The level-up event carries both the exact level and its five-level band from
			// GetLevel.
			FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventLevelUp,
					new Parameter(FirebaseAnalytics.ParameterLevel, level),
				new Parameter("Lv", this.GetLevel(level))
				);


			// Reaching level 5 counts as tutorial completion, which pairs with the tutorial begin
			// sent on the first lobby of the first session.
			if (level == 5) {
				this._log.Write("Tutorial Complete");
				FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventTutorialComplete);
			}
		}


		private void GameControllerOnGoldChanged(long budget, float speed) {

			//If budget is < 10k and first time user reach this fire an event
			if (budget < 10000 && this.FirstOutOfCoinsFired.Equals("N")) {
				FirebaseAnalytics.LogEvent("FirstOutOfCoins",
					new Parameter("Level", (int)this._gameController.ActiveUser.Level),
					new Parameter("LuckCat", this.GetCurrentLuckCat())
					);
				// Set only after logging, so the event itself reads the flag as "N".
				this.FirstOutOfCoinsFired = "Y";
			}
		}

		private void BonusRewardControllerOnRewardReceived(RewardRequestDTO rewardData) {
			// A refused hourly bonus is reported with null: nothing was collected.
			if (rewardData == null) return;
			// Sends a single Amount parameter holding the reward value.
			FirebaseAnalytics.LogEvent("HourlyRewardCollected", "Amount", rewardData.reward);
		}

		private void WofCollectRewardsControllerOnWofRewardsCollected(float letterAmount, int wofLevel0, int wofLevel1, float jackpotAmount) {
			// The prize is the summed letter and jackpot amounts times the summed wheel levels,
			// rounded: letter 1.5, jackpot 0.5 and levels 2 and 3 give 2.0 * 5 = 10. The same
			// prize and a "#"-prefixed day label go to both Firebase and Unity Analytics.
			var totalPrize = Mathf.RoundToInt((letterAmount + jackpotAmount) * (wofLevel0 + wofLevel1));
			this._log.Write("TotalPrize: " + totalPrize);

			FirebaseAnalytics.LogEvent("DailyRewardCollected", new Parameter("TotalPrize", totalPrize), new Parameter("Day", "#" + this._gameController.WofController.TapsController.Day));
			Analytics.CustomEvent("DailyRewardCollected", new Dictionary<string, object> {
			{ "TotalPrize", totalPrize },
			{ "Day", "#" + this._gameController.WofController.TapsController.Day },
		});
		}

		private void RateUsButtonClickedEvent(RateUsButtonTypes buttonType) {
			// Yes and No answers are stored as the Like_Game user property and sent as a Like
			// entry. Every other button type is reported as an Action, under a separate Firebase
			// event name.
			if (buttonType == RateUsButtonTypes.No || buttonType == RateUsButtonTypes.Yes) {
				FirebaseAnalytics.SetUserProperty("Like_Game", buttonType.ToString());
				Analytics.CustomEvent("RateUs", new Dictionary<string, object> {
				{ "Like", buttonType.ToString() },
			});
			}
			else {
				FirebaseAnalytics.LogEvent("Rate_Us->Action", buttonType.ToString(), 1);
				Analytics.CustomEvent("RateUs", new Dictionary<string, object> {
				{ "Action", buttonType.ToString() },
			});
			}
		}

		private void NotificationPopupOnNotificationPermissionAsked(bool isAccepted) {
			// Acceptance is sent as the text "True" or "False", not as a boolean.
			Analytics.CustomEvent("Notifications", new Dictionary<string, object> {
			{ "Accepted", isAccepted.ToString() },
		});
		}

		private void JackpotRewardClaimed(JackpotTypes jackpotType, long prize) {
			// Goes to Unity Analytics under the name Jackpot, which matches the Firebase event
			// sent from spins but is a separate stream. It carries the type name and the prize.
			Analytics.CustomEvent("Jackpot", new Dictionary<string, object> {
			{ "JpType", jackpotType.ToString() },
			{ "Prize", prize },
		});
		}

		#region iap-Event
		///Begin Checkout Event
		private void StoreController_PurchaseItemStarted(ProductType productType) {

			// Price and currency are read from the store product's metadata. The localized price
			// is converted to a double for Firebase's value parameter.
			var storeProduct = new StoreProductExt(productType);

			FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventBeginCheckout,
				new Parameter(FirebaseAnalytics.ParameterValue, Convert.ToDouble(storeProduct.IapProduct.metadata.localizedPrice)),
				new Parameter(FirebaseAnalytics.ParameterCurrency, storeProduct.IapProduct.metadata.isoCurrencyCode)
				);
		}

		private void StoreControllerOnPurchaseItemFailed(string productId,
			global::UnityEngine.Purchasing.PurchaseFailureReason purchaseFailureReason, StoreController.AdditionalNote additionalNote) {
			// A note other than NA takes priority over the store's failure reason; the reason is
			// reported only when the note is NA.
			FirebaseAnalytics.LogEvent("PurchaseFailed", new Parameter("FailReason", additionalNote != StoreController.AdditionalNote.NA ? additionalNote.ToString() : purchaseFailureReason.ToString()));
		}

		private void StoreController_PurchaseItemSuccessful(StoreProductExt storeProduct) {
			var budget = string.Empty;
			// Groups the budget from before the purchase, using the same thresholds and labels as
			// GetCurrentBudgetCat: a previous budget of 120,000 reports "NORMAL", and 600,000
			// reports "X RICH".
			if (this._gameController.PreviousBudget < 50000) {
				budget = "BROKE";
			}
			else if (this._gameController.PreviousBudget < 150000) {
				budget = "NORMAL";
			}
			else if (this._gameController.PreviousBudget < 500000) {
				budget = "RICH";
			}
			else if (this._gameController.PreviousBudget < 1000000) {
				budget = "X RICH";
			}
			else if (this._gameController.PreviousBudget < 5000000) {
				budget = "XX RICH";
			}
			else {
				budget = "XXX RICH";
			}

			var currentLevel = (int)this._gameController.ActiveUser.Level;

			FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventEcommercePurchase
				, new Parameter(FirebaseAnalytics.ParameterItemName, storeProduct.StoreProduct.ProductType.ToString())
				, new Parameter("Lv", this.GetLevel(currentLevel))
				, new Parameter("Budget", budget));
		}
		#endregion

		#region OutOfCoins-Event
		private void PaymentSceneController_PaymentSceneOpened(PaymentPlace place) {

			// Opening from InGame counts as running out of coins, and any other place counts as a
			// store visit. Either way the screen becomes "Store_" plus the place name.
			if (place == PaymentPlace.InGame) {
				FirebaseAnalytics.LogEvent("Out_Of_Coins");
			}
			else {
				FirebaseAnalytics.LogEvent("Store_Screen");
			}

			this.LogScreen("Store_" + place);
		}
		#endregion

		/// <summary>
		/// For the four offer popups, the offered product is read from the active popup view after
		/// casting it to its concrete type, then reported as a present-offer event with its total
		/// coin amount. Any exception in that lookup, such as a cast mismatch or an empty offer
		/// list, is logged and swallowed, so the screen is still recorded below. Other popup types
		/// send no offer event.
		/// </summary>
		private void PopupController_ActivePopupChanged(ContentType contentType) {
			StoreProductExt storeProduct = null;

			try {
				switch (contentType) {
					case ContentType.SpecialDeal:
						storeProduct = ((SpecialDealPopup)Nav.Popup.ActivePopupView).StoreProduct;

						break;
					case ContentType.WelcomeOffer:
						// Only the first offer item is reported.
						storeProduct = ((WelcomeOfferPopup)Nav.Popup.ActivePopupView).OfferItems[0].StoreProduct;

						break;
					case ContentType.SubscriptionPromotion:
						storeProduct = ((SubscriptionPromotionPopup)Nav.Popup.ActivePopupView).SubscriptionItem.SubscriptionProduct;

						break;
					case ContentType.ExtraSpin:
						storeProduct = ((ExtraSpinPopup)Nav.Popup.ActivePopupView).StoreProduct;

						break;
				}

				if (storeProduct != null) {
					FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventPresentOffer,
						new Parameter(FirebaseAnalytics.ParameterItemCategory, contentType.ToString()),
						new Parameter(FirebaseAnalytics.ParameterItemId, storeProduct.ProductType.ToString()),
						new Parameter(FirebaseAnalytics.ParameterItemName, storeProduct.ProductType.ToString()),
						new Parameter(FirebaseAnalytics.ParameterQuantity, storeProduct.GetTotalCoinAmount())
						);
				}
			}
			catch (Exception e) {
				this._log.Error("Present Offer Error: " + e);
			}

			this.LogScreen(contentType.ToString());
		}



		private void PopupController_PopUpClosed(ContentType contentType) {
			// Closing a popup records the last screen name again. Before any screen has been
			// recorded, closing does nothing.
			if (!string.IsNullOrEmpty(this._lastScreen)) {
				this.LogScreen(this._lastScreen);
			}
		}


		/// <summary>
		/// Writes a trace line and remembers the name as _lastScreen; it sends nothing to an
		/// analytics service itself.
		/// </summary>
		private void LogScreen(string screenName) {
			this._log.Write("LogScreen: " + screenName);
			this._lastScreen = screenName;
		}


		/// <summary>
		/// Thresholds are under 50,000 BROKE, under 150,000 NORMAL, under 500,000 RICH, under
		/// 1,000,000 X RICH, under 5,000,000 XX RICH, and XXX RICH otherwise. Every bound is
		/// exclusive, so a budget of exactly 150,000 is RICH.
		/// </summary>
		private string GetCurrentBudgetCat() {
			string budgetCat;
			if ((long)this._gameController.ActiveUser.Budget < 50000) {
				budgetCat = "BROKE";
			}
			else if ((long)this._gameController.ActiveUser.Budget < 150000) {
				budgetCat = "NORMAL";
			}
			else if ((long)this._gameController.ActiveUser.Budget < 500000) {
				budgetCat = "RICH";
			}
			else if ((long)this._gameController.ActiveUser.Budget < 1000000) {
				budgetCat = "X RICH";
			}
			else if ((long)this._gameController.ActiveUser.Budget < 5000000) {
				budgetCat = "XX RICH";
			}
			else {
				budgetCat = "XXX RICH";
			}

			return budgetCat;
		}

		/// <summary>
		/// Uses the same thresholds and labels as the budget categories, applied to the user's luck
		/// value.
		/// </summary>
		private string GetCurrentLuckCat() {
			string luckCat;
			if ((long)this._gameController.ActiveUser.Luck < 50000) {
				luckCat = "BROKE";
			}
			else if ((long)this._gameController.ActiveUser.Luck < 150000) {
				luckCat = "NORMAL";
			}
			else if ((long)this._gameController.ActiveUser.Luck < 500000) {
				luckCat = "RICH";
			}
			else if ((long)this._gameController.ActiveUser.Luck < 1000000) {
				luckCat = "X RICH";
			}
			else if ((long)this._gameController.ActiveUser.Luck < 5000000) {
				luckCat = "XX RICH";
			}
			else {
				luckCat = "XXX RICH";
			}

			return luckCat;
		}

		private string GetLevel(int level) {
			// The floor of level / 5 gives the band index: level 7 gives 1, reported as "Lv5-10",
			// and level 4 gives "Lv0-5". Level 10 lands in "Lv10-15", so each band's upper number
			// belongs to the next band.
			var levelClass = Mathf.FloorToInt(level / 5f);

			return string.Format("Lv{0}-{1}", levelClass * 5, (levelClass + 1) * 5);
		}
	}
}
