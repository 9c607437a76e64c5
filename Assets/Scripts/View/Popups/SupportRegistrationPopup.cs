/*
 * Collects a name and email for support, sends them through UpdateUserPersonalInfo and opens the
 * external support portal on success. Validation stays silent until the first rejected OK press;
 * after that, every value change and end of edit revalidates. While a request is pending, the
 * inputs are read-only and the button is disabled. The response callback unlocks them whatever the
 * result.
 */
using Assets.Scripts.Controllers;
using Assets.Dranolio.PanNavigation.Models;
using Assets.Dranolio.PanLog;
using BestHTTP;
using UnityEngine.UI;

namespace Assets.Scripts.View.Popups
{
    public class SupportRegistrationPopup : PopupView
    {
        public InputField Name;
        public InputField Email;
        public Text Error;
        public Button UpdateButton;

        private bool _autoValidate;

        private readonly PanLog _log = new PanLog("SupportRegistrationPopup");

        private GameController _gameController
        {
            get { return GameController.Instance; }
        }

        protected override void Open(NavParams args)
        {
            CloseCallback = args.CloseCallback;
            OpenCallback = args.OpenCallback;
            base.Open(args);

            // The name is prefilled from the active user; the email field keeps whatever text it
            // already held.
            Name.text = _gameController.ActiveUser.UserName;
            _autoValidate = false;
        }

        public void OnValueChanged(string val)
        {
            if (_autoValidate)
            {
                ValidateFields();
            }
        }

        public void OnEndEdit(string val)
        {
            if (_autoValidate)
            {
                ValidateFields();
            }
        }

        private bool ValidateFields()
        {
            var errorMessages = string.Empty;
            var isCorrect = true;

            // Both checks always run so all messages show together, each ending in a newline. A
            // three-letter name such as "Ann" fails here.
            if (Name.text.Length < 4)
            {
                isCorrect = false;
                errorMessages += "Please enter your full name.\n";
            }

            if (!IsValidEmailAddress(Email.text))
            {
                isCorrect = false;
                errorMessages += "Please enter a valid email.\n";
            }

            Error.text = errorMessages;

            return isCorrect;
        }

        public void OkButtonClick()
        {
            if (!ValidateFields())
            {
                // From here on, OnValueChanged and OnEndEdit validate as the user types.
                _autoValidate = true;
                return;
            }

            UpdateButton.interactable = false;
            Name.readOnly = true;
            Email.readOnly = true;

            _gameController.UpdateUserPersonalInfo(Name.text, Email.text, null, UserPersonalInfoUpdated);
        }

        private const string EmailRegex =
            @"[a-z0-9!#$%&'*+/=?^_`{|}~-]+(?:\.[a-z0-9!#$%&'*+/=?^_`{|}~-]+)*@(?:[a-z0-9](?:[a-z0-9-]*[a-z0-9])?\.)+[a-z0-9](?:[a-z0-9-]*[a-z0-9])?";

        private void UserPersonalInfoUpdated(HTTPRequest originalrequest, HTTPResponse response)
        {
            UpdateButton.interactable = true;
            Name.readOnly = false;
            Email.readOnly = false;

            // A 200 saves the new values on the active user only after the server accepted them. A
            // null response falls through to the last branch.
            if (response != null && response.StatusCode == 200)
            {
                _gameController.ActiveUser.UserEmail = Email.text;
                _gameController.ActiveUser.UserName = Name.text;

                ClosePopup();
                _gameController.TopMenuController.OpenExternalSupportPortal();
            }
            else if (response != null && response.StatusCode == 400)
            {
                Error.text = "Email address is already used.";
            }
            else
            {
                Error.text = "SERVER ERROR!";
                _log.Error("UserPersonalInfo could NOT be updated!");
            }
        }

        private bool IsValidEmailAddress(string email)
        {
            if (string.IsNullOrEmpty(email))
                return false;

            var regex = new System.Text.RegularExpressions.Regex(EmailRegex);
            return regex.IsMatch(email) && !email.EndsWith(".");
        }
    }
}
