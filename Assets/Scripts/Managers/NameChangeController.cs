using System;
using Assets.Scripts.Controllers;
using BestHTTP;
using UnityEngine.UI;

namespace Assets.Scripts.Managers
{
    /// <summary>
    /// The name-change popup's logic. The popup subscribes its view updates to the static events
    /// and lends its input field while it is open; ClearActions drops them all on close.
    /// </summary>
    public class NameChangeController
    {
        #region DELEGATES

        public static event Action<string> NameError;
        public static event Action ShowUserName;
        public static event Action HideErrorText;
        public static event Action DisableInput;

        #endregion

        #region PROPERTIES

        /// <summary>
        /// Set by the popup while it is open, null otherwise.
        /// </summary>
        public static InputField UserNameInputField;

        private GameController _gameController
        {
            get { return GameController.Instance; }
        }

        #endregion

        /// <summary>
        /// An empty name is rejected locally and the field stays editable; any other name is sent
        /// to the server with the field locked.
        /// </summary>
        public void UserNameUpdateCompleted(string inputFieldValue)
        {
            if (string.IsNullOrEmpty(inputFieldValue))
            {
                if (NameError != null) NameError("Please enter your user name.");
                return;
            }
            if (DisableInput != null) DisableInput();
            _gameController.UpdateUserPersonalInfo(inputFieldValue, null, null,
                (originalRequest, response) => UserNameUpdated(inputFieldValue, response));
        }

        /// <summary>
        /// On any non-200 status the stored name is shown again, and the error always speaks of a
        /// taken name.
        /// </summary>
        private void UserNameUpdated(string userName, HTTPResponse response)
        {
            if (HideErrorText != null) HideErrorText();
            if (response != null && response.StatusCode == 200)
            {
                _gameController.ActiveUser.UserName = userName;
                return;
            }
            if (ShowUserName != null) ShowUserName();
            if (NameError != null) NameError("Username is already taken.");
        }

        public static void ClearActions()
        {
            NameError = null;
            ShowUserName = null;
            HideErrorText = null;
            DisableInput = null;
        }
    }
}
