/*
 * Shows an app-update prompt in an optional or a mandatory form. Initialize must run first: it
 * activates the dialog, keeps the continuation, shows the later button only for an optional update
 * and picks the message. UpdateClicked opens the store page, while LaterClicked hides the dialog
 * and runs the stored continuation.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.View.Popups
{
    /// <summary>
    /// Initilize controller of this dialog. Set description and disable later text.
    /// Processing are done in UpdateClicked() and LaterClicked()
    /// </summary>
    public class UpdateAvailableDialog : MonoBehaviour
    {
        public Text DescriptionText;
        public GameObject LaterButtonHolder;

        /// <summary>
        /// Kept from Initialize and run by LaterClicked once the dialog is hidden.
        /// </summary>
        private Action _continueAction;
        public void Initialize(bool isOptional, Action continueAction)
        {
            gameObject.SetActive(true);
            _continueAction = continueAction;
            LaterButtonHolder.SetActive(isOptional);
            if (isOptional)
                DescriptionText.text = "Please update SlotExtra to discover latest features!";
            else
                DescriptionText.text = "Please update SlotExtra to continue playing!";
        }

        public void UpdateClicked()
        {
            Application.OpenURL("https://play.google.com/store/apps/details?id=com.dranolio.slotekstra");
        }

        public void LaterClicked()
        {
            gameObject.SetActive(false);
            _continueAction.Invoke();
        }
    }
}
