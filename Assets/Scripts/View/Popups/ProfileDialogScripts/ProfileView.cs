/*
 * Each time the view is enabled it shows either MyProfile or a Profile built from
 * CurrentProfileDto, picked by IsMyProfile. It then fills the stats, the rank colour and the level
 * bar, and hands the profile to ProfilePopup. It also subscribes to avatar and logout events,
 * which switch between the default avatar and the platform picture. For the user name,
 * ActivateUserNameEdit unlocks the field, ending the edit sends the name through
 * GameController.UpdateUserPersonalInfo, and the response either stores the name on ActiveUser or
 * puts the stored name back in the field.
 */
using Assets.Dranolio.PanFacebook;
using Assets.Scripts.Controllers;
using Assets.Scripts.Model;
using Assets.Scripts.Model.DTO;
using System;
using Assets.Scripts.Helpers;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using SlotExtraLibrary;

namespace Assets.Scripts.View.Popups.ProfileDialogScripts
{
    /// <summary>
    /// Profile tab: shows the stats and the rank, the avatar for the platform login, and inline
    /// editing of the user name.
    /// </summary>
    public class ProfileView : MonoBehaviour
    {

        #region FB Profile

        public InputField UserNameInputField;
        public Text ErrorText;
        public Button EditUserNameButton;
        public Image XpBarFillImage;

        public Text XpBarLevelText;

        public Image FbProfileSpriteRenderer;

        public Image DefaultAvatarImage;

        public Image FbProfileImageBorder;

        public Image RankBorderImage;

        public Text RankNameText;

        public Text StatCoinsValue;
        public Text StatFavoriteGameValue;
        public Text StatGreatestWinValue;
        public Text StatWinningSpinsValue;
        public Text StatStartDateValue;
        public Text StatWeeklyRankValue;
        public Text StatTotalGainedValue;

        public Image Cup1ActiveImage;
        public Image Cup2ActiveImage;
        public Image Cup3ActiveImage;

        /// <summary>
        /// Holds the latest texture from CurrentUserImageFetched; ToggleFBProfileImage(true) turns
        /// it into a sprite, so showing the picture before any fetch converts whatever texture is
        /// held, which starts unset.
        /// </summary>
        public Texture2D FbProfileTexture { get; set; }

        #endregion

        /// <summary>
        /// ProfilePopup sets MyProfile after a 200 response and sets IsMyProfile before opening;
        /// CurrentProfileDto is read only when IsMyProfile is false.
        /// </summary>
        public Profile MyProfile { get; set; }
        public ProfileDTO CurrentProfileDto;
        public bool IsMyProfile { get; set; }

        private static GameController _gameController { get { return GameController.Instance; } }
        private ProfilePopup ProfilePopup { get { return Nav.Popup.GetDefinition<ProfilePopup>(); } }

        void Start()
        {
            // Added in Start rather than OnEnable, so the listener is registered once for the
            // component's lifetime and is never removed on disable.
            UserNameInputField.onEndEdit.AddListener(UserNameUpdateCompleted);
        }

        void OnEnable()
        {
            // Editing starts locked and is unlocked only by ActivateUserNameEdit.
            UserNameInputField.interactable = false;
            // Another user's Profile is rebuilt from the DTO on every enable, while MyProfile is
            // reused as ProfilePopup last stored it.
            SetProfileViewDetails(IsMyProfile ? MyProfile : GetOthersProfile(CurrentProfileDto));
            // The events are subscribed on enable and removed on disable, so a hidden view gets no
            // avatar or logout updates.
            _gameController.FacebookController.CurrentUserImageFetched += GetProfileImageResponseEvent;
            PanFB.UserLoggedOut += OnUserLoggedOut;
        }

        void OnDisable()
        {
            _gameController.FacebookController.CurrentUserImageFetched -= GetProfileImageResponseEvent;
            PanFB.UserLoggedOut -= OnUserLoggedOut;
        }

        public void SetProfileViewDetails(Profile profile)
        {
            // Publishes the shown profile so BenefitsView reads the same data. This must run
            // before the benefits tab is enabled.
            ProfilePopup.CurrentProfile = profile;
            // Which avatar is shown depends on whether the social controller recognises the active
            // user's platform id, not on the profile being displayed.
            ToggleFBProfileImage(_gameController.SocialController.IsCorrectUser(_gameController.ActiveUser.PlatformUserID));

            // A negative FavoriteGame means there is no favourite. An id missing from the lobby
            // leaves the previous text in place.
            if (profile.FavoriteGame < 0)
            {
                StatFavoriteGameValue.text = "-";
            }
            else
            {
                // Every slot in every package is scanned; if ids repeat, the last match wins. The
                // name has "Slot" removed, so "LuckySlot" shows as "Lucky".
                foreach (var slotPackageInfo in Controllers.GameController.Instance.LobbyController.SlotPackageInfos)
                {
                    foreach (var slotItemInfo in slotPackageInfo.SlotItemInfos)
                    {
                        if (slotItemInfo.Id == profile.FavoriteGame)
                        {
                            StatFavoriteGameValue.text = slotItemInfo.Name.Replace("Slot", string.Empty);
                        }
                    }
                }
            }

            ErrorText.gameObject.SetActive(false);

            RankNameText.text = profile.Rank.ToString();

            // "n0" groups thousands with no decimals, so 1234567 reads "1,234,567" in a culture
            // that uses commas.
            StatCoinsValue.text = profile.Budget.ToString("n0");
            StatGreatestWinValue.text = profile.GreatestWin.ToString("n0");
            StatWinningSpinsValue.text = profile.WinningSpins.ToString("n0");
            // The short date pattern comes from the current culture.
            StatStartDateValue.text = profile.StartDate.ToShortDateString();
            
            RankBorderImage.color = ProfilePopup.RankColorDict[profile.Rank];
            //LEVEL BAR
            XpBarLevelText.text = string.Format("Level {0}", _gameController.ActiveUser.Level);
            // Fill is the active user's Xp over the current level cap, so 250 of 1000 gives 0.25;
            // level, fill and, through ArrangeUserDetails, the name all come from ActiveUser even
            // when another profile is shown.
            XpBarFillImage.fillAmount = _gameController.ActiveUser.Xp * 1f / _gameController.LevelController.GetCurrentLevelCap();
            ArrangeUserDetails();
        }

        public Profile GetOthersProfile(ProfileDTO othersProfileDto)
        {
            return new Profile(othersProfileDto);
        }

        public void ActivateUserNameEdit()
        {
            UserNameInputField.interactable = true;
            UserNameInputField.Select();
            // Selecting the object and activating the field puts the focus and caret in the input,
            // so typing can begin at once.
            EventSystem.current.SetSelectedGameObject(UserNameInputField.gameObject, null);
            UserNameInputField.ActivateInputField();
        }

        void UserNameUpdateCompleted(string inputFieldValue)
        {
            // An empty name is rejected locally and the field stays editable.
            if (string.IsNullOrEmpty(inputFieldValue))
            {
                ErrorText.gameObject.SetActive(true);
                ErrorText.text = "Please enter your user name.";
                return;
            }
            UserNameInputField.interactable = false;
            // Sends only the name, with nulls for the other two arguments; the field stays locked
            // after this until ActivateUserNameEdit is called again.
            _gameController.UpdateUserPersonalInfo(inputFieldValue,null,null, UserNameUpdated);
        }

        private void UserNameUpdated(BestHTTP.HTTPRequest originalrequest, BestHTTP.HTTPResponse response)
        {
            ErrorText.gameObject.SetActive(false);
            // When the stored name already equals the field, the response is ignored.
            if (string.Equals(_gameController.ActiveUser.UserName, UserNameInputField.text))
            {
                return;
            }
            if (response.StatusCode == 200)
            {
                // The local name changes only after a 200 status, so ActiveUser never holds a name
                // the server refused.
                _gameController.ActiveUser.UserName = UserNameInputField.text;
            }
            else
            {
                // On any non-200 status the field is restored to the stored name, and the error is
                // always shown as a taken name.
                UserNameInputField.text = _gameController.ActiveUser.UserName;
                UserNameInputField.textComponent.text = _gameController.ActiveUser.UserName;
                ErrorText.gameObject.SetActive(true);
                ErrorText.text = "Username is already taken.";
            }
        }

        public void ArrangeUserDetails()
        {
            // Both branches write the stored name into the field and its text component; only the
            // unrecognised-user branch also forces the default avatar and hides the platform
            // picture.
            if (!_gameController.SocialController.IsCorrectUser(_gameController.ActiveUser.PlatformUserID))
            {
                DefaultAvatarImage.gameObject.SetActive(true);
                FbProfileImageBorder.gameObject.SetActive(false);
                FbProfileSpriteRenderer.gameObject.SetActive(false);
                UserNameInputField.text = _gameController.ActiveUser.UserName;
                UserNameInputField.textComponent.text = _gameController.ActiveUser.UserName;
            }
            else
            {
                UserNameInputField.text = _gameController.ActiveUser.UserName;
                UserNameInputField.textComponent.text = _gameController.ActiveUser.UserName;
            }
        }

        private bool IsUserNameDefault()
        {
            // Returns true for names starting with "Guest_", "guest_" or "player", or for an empty
            // name; "Player_1" is not matched because the check is case-sensitive.
            if (_gameController.ActiveUser.UserName.StartsWith("Guest_") ||
                _gameController.ActiveUser.UserName.StartsWith("guest_") ||
                _gameController.ActiveUser.UserName.StartsWith("player") ||
                string.IsNullOrEmpty(_gameController.ActiveUser.UserName))
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        #region FB CONTENTS

        void ToggleFBProfileImage(bool isLoggedIn)
        {
            // The default avatar and the platform picture with its border are always shown in
            // opposite states.
            DefaultAvatarImage.gameObject.SetActive(!isLoggedIn);
            FbProfileImageBorder.gameObject.SetActive(isLoggedIn);
            FbProfileSpriteRenderer.gameObject.SetActive(isLoggedIn);

            if (isLoggedIn)
            {
                FbProfileSpriteRenderer.sprite = SlotExtraUtils.ConvertToSprite(FbProfileTexture);
            }
        }

        private void GetProfileImageResponseEvent(Texture2D texture2D)
        {
            FbProfileTexture = texture2D;
            // Receiving an image is treated as proof of login, so the picture is shown whatever
            // state was displayed before.
            ToggleFBProfileImage(true);
        }

        /// <summary>
        /// Removes itself as well as OnDisable, so a repeated logout while enabled is handled only
        /// once.
        /// </summary>
        private void OnUserLoggedOut()
        {
            PanFB.UserLoggedOut -= OnUserLoggedOut;
            ToggleFBProfileImage(false);
        }
        #endregion
    }
}
