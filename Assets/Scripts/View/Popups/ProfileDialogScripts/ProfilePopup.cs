/*
 * Shows a user's profile in tabs for profile, benefits and FAQ. Before opening, InitializeContent
 * posts a profile request and polls every 0.1 seconds until the response callback sets its flag.
 * On HTTP 200 the callback parses the JSON into a Profile, stores it on the ProfileView and
 * records success. Open closes the popup when the request failed; otherwise it sets up the view,
 * shows the VIP crown and selects the requested tab after the next fixed update. RankColorDict is
 * also read by BenefitsView.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Dranolio.PanFacebook;
using Assets.Dranolio.PanNavigation.Models;
using Assets.Scripts.Controllers;
using Assets.Scripts.Helpers;
using Assets.Scripts.Model;
using Assets.Scripts.Model.DTO;
using BestHTTP;
using LitJson;
using SlotExtraLibrary.Helpers.Enums;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace Assets.Scripts.View.Popups.ProfileDialogScripts
{
    public class ProfilePopup : AsyncPopupView
    {
        public TabControl TabControl;
        public ProfileView ProfileView;
        public BenefitsView BenefitsView;
        public FAQView FAQView;
        public UnityEngine.UI.Image VIPCrown;
        /// <summary>
        /// Response flag ends the wait loop; success flag decides whether Open shows anything.
        /// </summary>
        private bool _profileRequestResponse;
        private bool _profileRequestSuccess;
        
        private int _activeTabIndex;

        /// <summary>
        /// One opaque colour per rank, with components from 0 to 255.
        /// </summary>
        public Dictionary<Ranks, Color> RankColorDict = new Dictionary<Ranks, Color>()
        {
            {Ranks.Bronze,new Color32(151,85,37,255)},
            {Ranks.Silver,new Color32(163,158,159,255) },
            {Ranks.Gold,new Color32(185,139,14,255) },
            {Ranks.Platinum,new Color32(0,200,179,255) },
            {Ranks.Emerald,new Color32(30,88,50,255) },
            {Ranks.Sapphire,new Color32(9,113,165,255) },
            {Ranks.Ruby,new Color32(155,17,30,255) },
            {Ranks.Pearl,new Color32(180,176,156,255) },
            {Ranks.Topaz,new Color32(122,4,246,255) },
            {Ranks.Diamond,new Color32(224,46,135,255) },
            {Ranks.RoyalDiamond,new Color32(24,25,28,255) }
        };
        public Profile CurrentProfile;

        private static GameController _gameController { get { return GameController.Instance; } }

        protected override void Open(NavParams args)
        {
            // The cast throws InvalidCastException unless the parameters are ProfileParams.
            var parameters = (ProfileParams)args;
            CloseCallback = parameters.CloseCallback;
            // Callbacks are set before the success check, so they are already in place when Close
            // runs on failure.
            OpenCallback = parameters.OpenCallback;
            // Without the profile's answer there is nothing to show: the popup closes unopened.
            if (!_profileRequestSuccess)
            {
                Close();
                return;
            }
            ProfileView.IsMyProfile = parameters.IsMyProfile;
            VIPCrown.gameObject.SetActive(_gameController.ActiveUser.IsVIP);
            base.Open(parameters);

            // The requested tab is selected only after the next fixed update following base.Open.
            _gameController.DoAfterFixedUpdate(() =>
            {
                TabControl.SelectTab(parameters.ActiveTabIndex);
            });
        }

        protected override IEnumerator InitializeContent()
        {
            yield return CoroutineController.Instance.StartChildCoroutine(base.InitializeContent());

            // Cleared before sending, so a flag left true by an earlier open cannot skip the wait.
            _profileRequestResponse = false;

            GetUserProfileRequest();

            // The wait ends only when the callback runs, whatever the status code.
            while (!_profileRequestResponse)
            {
                yield return new WaitForSeconds(0.1f);
            }
        }

        void GetUserProfileRequest()
        {
            var httpRequest = new PanHTTPRequest(new Uri(ConnectionController.GetUserProfileUrl), HTTPMethods.Post, OnGetUserProfileRequestFinished);
            httpRequest.AddField("userId", _gameController.ActiveUser.UserID);

            httpRequest.SendRequest(PanRequestTypes.Critical);
        }

        void OnGetUserProfileRequestFinished(HTTPRequest originalrequest, HTTPResponse response)
        {
            // Set first so that both the success and the error paths release the waiting
            // coroutine.
            _profileRequestResponse = true;

            if (response.StatusCode == 200)
            {
                var jsonReader = new JsonReader(response.DataAsText);
                var profileDto = LitJson.JsonMapper.ToObject<ProfileDTO>(jsonReader);
                var profile = new Profile(profileDto);

                // The profile goes to the ProfileView of the ProfilePopup definition looked up
                // through Nav.Popup.
                Nav.Popup.GetDefinition<ProfilePopup>().ProfileView.MyProfile = profile;

                _profileRequestSuccess = true;
                _activeTabIndex = 0;
            }
            else
            {
                // Clearing the flag also discards a success left over from an earlier request, so
                // Open closes.
                _profileRequestSuccess = false;
                Debug.LogError("OnGetUserProfileRequestFinished ===> ERROR :: " + response.StatusCode);
            }
        }
    }
}
