/*
 * Shows a popup saying a game must be downloaded before play. It sets the popup's Spine animation
 * from the passed DownloadRequiredParams and fixes its texts. IsSuccess becomes true only when the
 * download button closes it.
 */
using Assets.Dranolio.PanNavigation.Models;
using static Assets.Scripts.Controllers.Nav;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.View.Popups
{
    public class DownloadRequiredPopup : PopupView
    {
        public SkeletonAnimation SlotUnlockedSkeletonAnimation;
        public Text HeaderText;
        public Text ContentText;
        public Text InfoText;
        public Text ButtonText;

        protected override void Open(NavParams args)
        {
            IsSuccess = false;
            // The cast requires the args to be DownloadRequiredParams.
            var downloadRequiredParams = (DownloadRequiredParams)args;
            CloseCallback = args.CloseCallback;
            OpenCallback = args.OpenCallback;

            SlotUnlockedSkeletonAnimation.skeletonDataAsset = downloadRequiredParams.SkeletonDataAsset;
            SlotUnlockedSkeletonAnimation.GetComponent<MeshRenderer>().material = downloadRequiredParams.SkeletonAnimationMaterial;
            base.Open(args);

            // The data asset and material are replaced before this call, so the skeleton is
            // rebuilt with the new asset.
            SlotUnlockedSkeletonAnimation.Initialize(true);
       
            HeaderText.text = "Download Required";
            ContentText.text = "Download required to play this game.\n\nYou can play other available games while downloading.";
            InfoText.text = "Remove a game any time by pressing and holding it down.";
            ButtonText.text = "Download Now";
        }

        public void OnDownloadNowButton()
        {
            // Set before Popup.Close. Open resets it to false, so any other way of closing leaves
            // it false.
            IsSuccess = true;
            AudioController.Instance.GeneralButtonAudioSource.Play();
            Popup.Close();
        }
    }
}
