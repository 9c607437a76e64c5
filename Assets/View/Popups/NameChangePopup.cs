/*
 * Lets the player edit their user name. Open connects the input field to NameChangeController,
 * both through its end-edit listener and through static events for errors, refreshes and input
 * locking, and hands it the field. Close undoes these links and makes the field non-interactable
 * again. Editing starts when ActivateUserNameEdit makes the field interactable and focuses it.
 */
using Assets.Dranolio.PanNavigation.Models;
using Assets.Scripts.Controllers;
using Assets.Scripts.Managers;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace View.Popups
{
    public class NameChangePopup : PopupView
    {
        public InputField UserNameInputField;
        public Text ErrorText;
        public Button EditUserNameButton;

        private GameController _gameController => GameController.Instance;

        protected override void Open(NavParams navParams)
        {
            UserNameInputField.onEndEdit.AddListener(_gameController.NameChangeController.UserNameUpdateCompleted);

            NameChangeController.NameError += NameError;
            NameChangeController.ShowUserName += RefreshUserName;
            // These anonymous handlers keep no reference here, so nothing in this class can remove
            // them with -=; Close calls NameChangeController.ClearActions.
            NameChangeController.HideErrorText += () => { ErrorText.gameObject.SetActive(false); };
            NameChangeController.DisableInput += () => { UserNameInputField.interactable = false; };

            NameChangeController.UserNameInputField = UserNameInputField;

            base.Open(navParams);
            RefreshUserName();
        }

        protected override void Close()
        {
            base.Close();
            // Removing the same method that Open added keeps listeners from piling up across
            // openings.
            UserNameInputField.onEndEdit.RemoveListener(_gameController.NameChangeController.UserNameUpdateCompleted);
            NameChangeController.ClearActions();
            NameChangeController.UserNameInputField = null;

            UserNameInputField.interactable = false;
        }

        private void RefreshUserName()
        {
            UserNameInputField.text = _gameController.ActiveUser.UserName;
            // Writes the name both to the field's value and to its text component.
            UserNameInputField.textComponent.text = _gameController.ActiveUser.UserName;
        }

        private void NameError(string text)
        {
            ErrorText.gameObject.SetActive(true);
            ErrorText.text = text;
        }

        /// <summary>
        /// Enables the field, selects it in the current EventSystem and activates it so typing can
        /// start.
        /// </summary>
        public void ActivateUserNameEdit()
        {
            UserNameInputField.interactable = true;
            UserNameInputField.Select();
            EventSystem.current.SetSelectedGameObject(UserNameInputField.gameObject);
            UserNameInputField.ActivateInputField();
        }
    }
}
