using Assets.Dranolio.PanLog;
using Assets.Scripts.Controllers;
using Assets.Scripts.Helpers;
using Assets.Scripts.Model;
using BestHTTP;
using static Assets.Scripts.SlotExtraUtils;
using System;
using UnityEngine;

namespace Assets.Scripts.Controllers
{
    public class UserController
    {
        private readonly PanLog _log;

        public UserController()
        {
            _log = new PanLog(typeof(UserController).Name);
        }

        public event Action<int> WofSpinCountChanged;

        /// <summary>
        /// Reads the singleton on every access instead of caching it.
        /// </summary>
        private GameController _gameController
        {
            get
            {
                return GameController.Instance;
            }
        }

        /// <summary>
        /// It returns the active user's data as a UserDTO.
        /// </summary>
        /// <param name="userDataResponse"></param>
        /// <returns></returns>
        public UserDTO DeserializeUserDTO(string userDataResponse)
        {
            return JsonDeserializer<UserDTO>.DeserializeWithLocalTime(userDataResponse);
        }

        /// <summary>
        /// Change wof spin count.
        /// </summary>
        /// <param name="amount"></param>
        public void ChangeWofSpinCount(int amount)
        {
            // A change that would take the count below zero is dropped. The event still fires with
            // the unchanged count, so for example 1 spin with an amount of -3 stays at 1.
            if (_gameController.ActiveUser.WofSpin + amount >= 0)
            {
                _gameController.ActiveUser.WofSpin += amount;
            }

            if (WofSpinCountChanged != null)
            {
                WofSpinCountChanged(_gameController.ActiveUser.WofSpin);
            }
        }

        ///<summary>
        /// Request to remove the platform id from user.
        /// Also remove the logged in user.
        /// </summary>
        public void RequestDeleteUserPlatformId()
        {
            var request = new PanHTTPRequest(
                new Uri(ConnectionController.DeletePlatformUserId),
                HTTPMethods.Post,
                DeleteUserPlatformUserIdCallback);
            // Sent as a Critical request.
            request.SendRequest(PanRequestTypes.Critical);
        }

        /// <summary>
        /// Logout user after deleting its platform user id.
        /// </summary>
        /// <param name="originalRequest"></param>
        /// <param name="response"></param>
        private void DeleteUserPlatformUserIdCallback(HTTPRequest originalRequest, HTTPResponse response)
        {
            // Only status 200 counts as success. Any other code leaves both the platform id and
            // the login in place.
            if(response.StatusCode == 200)
            {
                // The id is cleared before logging out of the social account.
                _gameController.ActiveUser.PlatformUserID = null;
                _gameController.SocialController.Logout();
                _log.Write("DeleteUserPlatformUserId Sucessfull!", "DeleteUserPlatformUserIdCallback");
            }
            else
            {
                _log.Error("Problem at DeleteUserPlatformUserId!", "DeleteUserPlatformUserIdCallback");
            }
            
        }
    }
}
