using System;
using Assets.Scripts.Controllers;
using BestHTTP;

namespace Assets.Scripts.Helpers
{
    /// <summary>
    /// HTTPRequest of the game server: SendRequest names the player in the "userId" header, the id
    /// the log-in reply gave, so that the server knows whose state the request reads or changes.
    /// </summary>
    public class PanHTTPRequest : HTTPRequest
    {
        public PanHTTPRequest(Uri uri, HTTPMethods methodType, OnRequestFinishedDelegate callback)
            : base(uri, methodType, callback)
        {
        }

        /// <summary>
        /// Before log-in (no user id yet) the request goes without the header.
        /// </summary>
        public void SendRequest(PanRequestTypes requestType)
        {
            var gameController = GameController.Instance;
            if (gameController != null && gameController.ActiveUser != null && !string.IsNullOrEmpty(gameController.ActiveUser.UserID))
            {
                SetHeader("userId", gameController.ActiveUser.UserID);
            }

            Send();
        }
    }
}
