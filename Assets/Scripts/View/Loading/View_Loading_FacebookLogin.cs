/*
 * Drives the loading-screen panel that invites the player to log in with Facebook. The caller
 * first uses CheckAvailability to decide whether to show it, then
 * InitializeConnectWithFacebookView to fill it in and show it; either button hides the panel and
 * passes the choice to LoadingController.
 */
using System;
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.Loading;
using UnityEngine;

namespace Assets.Scripts.View.Loading
{
	public class View_Loading_FacebookLogin: MonoBehaviour
	{
		#region Fields

		public LoadingController LoadingController;

		public UnityEngine.UI.Text TextCoinAmount;

		public UnityEngine.UI.Button ButtonLoginWithFb;

		public UnityEngine.UI.Button ButtonLater;

		#endregion

		#region Properties

		private GameController _gameController
		{
			get { return GameController.Instance; }
		}

		#endregion
		
		#region Methods

		private void OnDisable()
		{
			// Clears the object's own active flag, so the panel stays hidden even if a parent is
			// disabled and later re-enabled.
			gameObject.SetActive(false);
		}

		public void OnPostponeButtonClicked()
		{
			gameObject.SetActive(false);
			LoadingController.PostponeButtonClicked();
		}

		public void OnConnectWithFacebookButtonClicked()
		{
			gameObject.SetActive(false);
			LoadingController.ConnectWithFacebookButtonClicked();
		}

		/// <summary>
		/// Shown only when no platform user id exists: exactly at the minimum session count, never
		/// before it, and after it only when more than fbPostponeDay days have passed since the
		/// last postpone (3.5 days against 3 gives true).
		/// </summary>
		public bool CheckAvailability(string userPlatformUserId, int minLoginCountForFb, int fbPostponeDay, DateTime lastUserFbPostponeDate)
		{
			if (!String.IsNullOrEmpty(userPlatformUserId))
				return false;

			if (_gameController.SessionCount == minLoginCountForFb)
				return true;

			if (_gameController.SessionCount < minLoginCountForFb)
				return false;

			var dayCount = DateTime.Now.Subtract(lastUserFbPostponeDate).TotalDays;

			return dayCount > fbPostponeDay;
		}
		
		public void InitializeConnectWithFacebookView(int coinAmount)
		{
			// "n0" adds group separators and drops decimals, so 1500 shows as "1,500" under an
			// en-US culture.
			TextCoinAmount.text = coinAmount.ToString("n0");

			gameObject.SetActive(true);
		}

		#endregion
	}
}
