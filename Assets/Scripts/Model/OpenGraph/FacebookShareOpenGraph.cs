/*
 * Builds a share URL for an Open Graph object. Subclass constructors set OpenGraphObjectInfo and
 * call QueryBuilder with extra query text, and the finished URL is left in ReturnUrl.
 */
using System.Security.AccessControl;
using Assets.Scripts.Controllers;
using SlotExtraLibrary.Models.OpenGraph;
using UnityEngine;

namespace Assets.Scripts.Model.OpenGraph {
    public class FacebookShareOpenGraph {
        public FacebookShareOpenGraph() { }

        #region Properties

        public string ReturnUrl { get; set; }
        public OpenGraphObjectInfo OpenGraphObjectInfo { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// OpenGraphObjectInfo must be set before this is called. openGraphQuery is appended right
        /// after the name parameter, so it must start with &amp;.
        /// </summary>
        public void QueryBuilder(string openGraphObjectString, bool isPost = false)
        {
            // With no profile name it returns early, and ReturnUrl keeps its previous value, which
            // is null on a new object.
            if (string.IsNullOrEmpty(GameController.Instance.SocialController.Profile.Name))
                return;

            // For posts the name is URL-escaped; otherwise only spaces are removed, so "Player
            // One" becomes "PlayerOne".
            var playerName = isPost ?
                WWW.EscapeURL(GameController.Instance.SocialController.Profile.Name) :
                GameController.Instance.SocialController.Profile.Name.Replace(" ", string.Empty);

            var returnUrl = $"{OpenGraphObjectInfo.FacebookAssociatedObject}?name={playerName}";
            returnUrl = returnUrl + openGraphObjectString;

            // Prefixes the assembled path with a fixed host and path.
            returnUrl = $"{"https://opengraph-host.example:40000/opengraph/slotextra"}/{returnUrl}";
            ReturnUrl = returnUrl;
        }

        #endregion

    }
}
