/*
 * Level-up reward popup. Open reads the new level and gift amount from LevelUpParams, fills the
 * texts and optionally shows the max-bet unlock and a levels-to-next-slot hint. It then starts
 * AutoClose, which counts down nine seconds on the collect button and collects by itself.
 * CollectButtonClick credits the gift, closes the popup and, when the share toggle is on, starts a
 * share action. Both collect paths share _isCollected, so AutoClose does not collect again after a
 * click. Splash events hide the popup and later restore it.
 */
using System;
using System.Collections;
using System.Linq;
using Assets.Dranolio.PanLog;
using Assets.Dranolio.PanNavigation.Models;
using Assets.Scripts.Controllers;
using SlotExtraLibrary.Helpers.Enums;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.View.Popups
{
    public class LevelUpPopup : PopupView
    {
        public Text LevelUpText;
        public Text CoinAmountText;
        public GameObject LevelLeftToNextSlotObject;
        public Text LevelLeftToNextSlotText;
        public Toggle ShareToggle;
        public Image ShareToggleTick;
        public RectTransform MaxBetUnlock;
        public Text MaxBetText;
        public bool IsMaxBetWillShown;
        public Text CollectButtonText;

        private int _giftCoinAmount;
        private int _newUserLevel;
        /// <summary>
        /// Set when a splash hid this popup, so that a later splash event arriving while it is
        /// hidden turns it back on.
        /// </summary>
        private bool _closedBySplash;
        /// <summary>
        /// Deadline read by AutoClose, both for the countdown label and for deciding when to
        /// auto-collect.
        /// </summary>
        private DateTime _popupWillBeClosedOn;
        /// <summary>
        /// Set by CollectButtonClick; AutoClose checks it so that a manual collect is not followed
        /// by a second one.
        /// </summary>
        private bool _isCollected;

        private GameController _gameController => GameController.Instance;
        private LobbyController _lobbyController => _gameController.LobbyController;

        protected override void Open(NavParams args)
        {
            var levelUpParams = (LevelUpParams) args;
            _giftCoinAmount = levelUpParams.CoinAmount;
            // A zero amount in the params falls back to the level-cap table, indexed by level
            // minus 2: at level 5 the gift comes from LevelCaps[3].
            if (_giftCoinAmount == 0)
            {
                _giftCoinAmount = _gameController.LevelController.GameInfo.LevelCaps[(int) _gameController.ActiveUser.Level - 2].giftCoinAmount;
            }
            _newUserLevel = levelUpParams.NewLevel;
            CloseCallback = args.CloseCallback;
            OpenCallback = args.OpenCallback;

            if (OpeningAudioClip != null)
            {
                _gameController.AudioController.PlayAudioClip(AudioClipType.Effect, OpeningAudioClip, false);
            }

            if (levelUpParams.IsMaxBetWillShown)
            {
                MaxBetUnlock.gameObject.SetActive(true);
                MaxBetText.text = levelUpParams.MaxBet.ToString("n0");
            }
            else
            {
                MaxBetUnlock.gameObject.SetActive(false);
            }

            base.Open(args);

            LevelUpText.text = levelUpParams.NewLevel.ToString();
            CoinAmountText.text = _giftCoinAmount.ToString("n0");

            // Only package 0 is considered, and the hint is computed only while the user is below
            // the required level of the last machine in list order.
            var slotMachines = _gameController.LobbyController.SlotPackageInfos[0].SlotItemInfos;
            if ((int) _gameController.ActiveUser.Level < slotMachines.Last().RequiredLevel)
            {
                var levelsLeft = CalculateLevelLeftToNextSlotMachine();
                // The hint shows only when a later machine exists, the gap is not zero and the
                // rank is below Ruby.
                if (levelsLeft != 0 && _gameController.ActiveUser.Rank < Ranks.Ruby)
                {
                    LevelLeftToNextSlotText.text = levelsLeft + (levelsLeft == 1 ? " Level to\nnext Slot!" : " Levels to\nnext Slot!");
                    LevelLeftToNextSlotObject.SetActive(true);
                }
            }

            // The nine-second deadline and the collected flag are both reset on every opening.
            _popupWillBeClosedOn = DateTime.Now.AddSeconds(9);
            _isCollected = false;
            CoroutineController.Instance.StartChildCoroutine(AutoClose());

            // The share toggle shows only for users whom SocialController accepts; OnEnable
            // applies its own login and platform-ID check on each activation.
            ShareToggle.gameObject.SetActive(GameController.Instance.SocialController.IsCorrectUser(GameController.Instance.ActiveUser.PlatformUserID));
        }

        /// <summary>
        /// Returns the gap to the first machine, in list order, whose required level is at least
        /// the user's: at level 7 with machines at 1, 5 and 10 it returns 3. A machine at exactly
        /// the current level gives 0, which hides the hint, and 0 is also returned when no machine
        /// qualifies.
        /// </summary>
        private int CalculateLevelLeftToNextSlotMachine()
        {
            foreach (var slotMachine in _gameController.LobbyController.SlotPackageInfos[0].SlotItemInfos)
            {
                if (slotMachine.RequiredLevel >= (int) _gameController.ActiveUser.Level)
                {
                    return slotMachine.RequiredLevel - (int) _gameController.ActiveUser.Level;
                }
            }
            return 0;
        }

        /// <summary>
        /// Subscribed once for the component's lifetime rather than per opening, so the splash
        /// handler also receives events while the popup is inactive.
        /// </summary>
        private void Start()
        {
            ShareToggle.onValueChanged.AddListener(ShareToggleChanged);
            SplashController.IsSplashActive += SplashIsActiveEvent;
        }

        /// <summary>
        /// Hides the popup when a splash starts while it is visible. While it is hidden by a
        /// splash, any later event, whatever its value, shows it again and clears the flag.
        /// </summary>
        private void SplashIsActiveEvent(bool isSplashActive)
        {
            if (gameObject.activeInHierarchy)
            {
                if (isSplashActive)
                {
                    _closedBySplash = true;
                    gameObject.SetActive(false);
                }
            }
            else if (_closedBySplash)
            {
                gameObject.SetActive(true);
                _closedBySplash = false;
            }
        }

        private void OnEnable()
        {
            ShareToggle.gameObject.SetActive(_gameController.SocialController.IsLoggedIn && !string.IsNullOrEmpty(_gameController.ActiveUser.PlatformUserID));
        }

        /// <summary>
        /// Refreshes the button label about once a second with the rounded seconds left, so 8.6 s
        /// shows COLLECT (9). After the deadline it collects unless a collect already happened.
        /// </summary>
        private IEnumerator AutoClose()
        {
            while (_popupWillBeClosedOn.Subtract(DateTime.Now).TotalSeconds > 0)
            {
                CollectButtonText.text = $"COLLECT ({Mathf.RoundToInt((float) _popupWillBeClosedOn.Subtract(DateTime.Now).TotalSeconds)})";
                yield return new WaitForSeconds(1);
            }
            if (!_isCollected)
            {
                CollectButtonClick();
            }
        }

        /// <summary>
        /// Marks the gift as collected before anything else, so AutoClose cannot collect again. It
        /// adds the gift to the current gold, hides the next-slot hint, plays the button sound and
        /// closes the popup. Sharing happens after closing, and only when the toggle is on and the
        /// user is accepted.
        /// </summary>
        public void CollectButtonClick()
        {
            _isCollected = true;
            CoroutineController.Instance.StopCoroutine("AutoClose");

            _gameController.SetGold(_gameController.GetGold() + _giftCoinAmount, 1.5f);
            LevelLeftToNextSlotObject.SetActive(false);

            AudioController.Instance.GeneralButtonAudioSource.Play();
            ClosePopup();

            if (ShareToggle.isOn && GameController.Instance.SocialController.IsCorrectUser(GameController.Instance.ActiveUser.PlatformUserID))
            {
                GameController.Instance.SocialController.StartFacebookShareAction(OpenGraphTypes.LevelUp, new[] {_newUserLevel.ToString()});
            }
        }

        public void ShareToggleChanged(bool toggleValue)
        {
            // The tick image mirrors the toggle state.
            ShareToggleTick.gameObject.SetActive(toggleValue);
        }
    }
}
