/*
 * Shows the outcome of a store payment. The parameters, cast to PaymentResultParams, choose the
 * image, the sound effect and the header text. The Ok button plays the general click sound and
 * closes the popup. Opening the popup also dismisses the in-game loading popup shown while the
 * payment was pending.
 */
using Assets.Dranolio.PanNavigation.Models;
using Assets.Scripts.Controllers;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.View.Popups
{
    public class PaymentResultPopup : PopupView
    {
        public Image PaymentResultImage;
        public Sprite SuccessfulSprite;
        public Sprite FailedSprite;
        public AudioClip PaymentSuccessAudioClip;
        public AudioClip PaymentFailedAudioClip;
        public Text HeaderText;
        public Text ButtonText;

        protected override void Open(NavParams args)
        {
            // The cast throws InvalidCastException unless the caller registered a
            // PaymentResultParams.
            var result = (PaymentResultParams)args;
            PaymentResultImage.sprite = result.IsPaymentSuccessful ? SuccessfulSprite : FailedSprite;
            if(result.IsPaymentSuccessful)
            {
                GameController.Instance.AudioController.PlayAudioClip(AudioClipType.Effect,PaymentSuccessAudioClip);
            }
            else
            {
                GameController.Instance.AudioController.PlayAudioClip(AudioClipType.Effect, PaymentFailedAudioClip);
            }
            // Only the close callback is copied here; the open callback is replaced further down.
            CloseCallback = args.CloseCallback;
            base.Open(args);
            // Set after base.Open, which takes the callbacks from args: replaces any OpenCallback
            // in args, so opening this popup always dismisses and hides the in-game loading popup.
            OpenCallback = OpenCallBack;
            HeaderText.text = result.IsPaymentSuccessful ? "Payment Successful" : "Payment Failed";
            ButtonText.text = "Ok";
        }

        public void OkButtonClick()
        {
            AudioController.Instance.GeneralButtonAudioSource.Play();
            Close();
        } 
        
        /// <summary>
        /// Looks up the InGameLoadingPopup definition twice: first it is closed, then its
        /// GameObject is deactivated.
        /// </summary>
        public void OpenCallBack()
        {
            Nav.Popup.GetDefinition<InGameLoadingPopup>().ClosePopup();
            Nav.Popup.GetDefinition<InGameLoadingPopup>().gameObject.SetActive(false);
       }
    }
}
