/*
 * Drives the wheel-of-fortune screen: opening it, fetching the prize result, spinning up to three
 * wheels in sequence and closing it. OpenWof defers its setup to after the next fixed update,
 * initializes the three WofView instances once, lays out their slot values and asks GameController
 * for prizes. The screen is shown at once if a WofDTO is already held, otherwise when
 * GetWofPrizesRequestFinished reports status 200. Each wheel's SpinIsEnded event returns to
 * SpinningIsFinishedAction, which starts the next wheel or, after the third, slides in the rank
 * benefits and spends a spin.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Dranolio.PanLog;
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.Loading;
using Assets.Scripts.Model;
using Assets.Scripts.Wof;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Prize result for one session, filled from the server response and read by SetWofSpinPrizes and
/// the spin chain.
/// </summary>
public class WofDTO
{
    /// <summary>
    /// Letter prizes, copied into the letters controller as a list.
    /// </summary>
    public int[] letterPrize;

    /// <summary>
    /// Only element 0 is used, as the first wheel's reward; this array must have at least one
    /// entry.
    /// </summary>
    public int[] firstWofPrize;

    /// <summary>
    /// Element 0 is the second wheel's reward; null or empty means the second wheel is not spun.
    /// </summary>
    public int[] secondWofPrize;

    /// <summary>
    /// Element 0 is the third wheel's reward; null or empty means the third wheel is not spun.
    /// </summary>
    public int[] thirdWofPrize;

    /// <summary>
    /// Converted by Convert.ToInt32 into TotalPrize, which rounds halves to the nearest even
    /// number, so 2.5 becomes 2.
    /// </summary>
    public double totalPrize;
}

namespace Assets.Scripts.Wof
{
    public class WofController : MonoBehaviour
    {

        private readonly PanLog _log = new PanLog("WofController", DebugLevels.Log);

        /// <summary>
        /// Set by InitializeWof so the view lookups and SpinIsEnded subscriptions happen only once.
        /// </summary>
        [HideInInspector] public bool IsInitialized;

        /// <summary>
        /// True from OpenWof until HideWof; the views' login and logout handlers refresh only while
        /// this is set.
        /// </summary>
        [HideInInspector]
        public bool IsOpened;

        /// <summary>
        /// Set by WofView.SpinWof and cleared only after the third wheel finishes.
        /// </summary>
        public bool IsWofSpinning { get; set; }

        /// <summary>
        /// Reset to false each time the screen is shown and set true when any wheel starts
        /// spinning.
        /// </summary>
        public bool IsWofSpinned { get; set; }

        public bool IsSpinningAllowed { get; set; }

        [HideInInspector]
        public WofData WofData;

        /// <summary>
        /// Null until the first successful prize response; OpenWof uses this to choose between
        /// showing at once and waiting.
        /// </summary>
        [HideInInspector]
        public WofDTO WofDTO;

        /// <summary>
        /// Needs one view for each of Wof1, Wof2 and Wof3; WofViews[0] is also the one whose win
        /// particle is switched on when opening.
        /// </summary>
        public List<WofView> WofViews;

        public GameObject SkipButton;

        public Wof_LettersController WofLettersController;

        public Wof_TapsController TapsController;

        public Wof_CollectRewardsController CollectRewardsController;

        public Wof_RankBenefitsController RankBenefitsController;

        public Text RemainingWofSpinText;

        /// <summary>
        /// Extra spins stored on the active user, not counting the daily spin.
        /// </summary>
        public int WofSpinCount
        {
            get { return _gameController.ActiveUser.WofSpin; }
            set { _gameController.ActiveUser.WofSpin = value; }
        }

        public int TotalPrize;

        public Texture2D FbProfileImageTexture;

        private GameController _gameController
        {
            get { return GameController.Instance; }
        }

        /// <summary>
        /// Raised by HideWof before the screen objects are deactivated.
        /// </summary>
        public static event Action WofClosed;
        public AudioClip WofAudioClip;

        public void Start()
        {
            // OpenWof may have subscribed the handler before the first Start; it is kept once.
            _gameController.GetWofPrizesRequestFinished -= GetWofPrizesRequestFinished;
            _gameController.GetWofPrizesRequestFinished += GetWofPrizesRequestFinished;
            _gameController.UserController.WofSpinCountChanged += OnWofSpinCountChanged;
            _statusBonusInitialPosition = RankBenefitsController.transform.position;
        }

        private WofView _wof1View;
        private WofView _wof2View;
        private WofView _wof3View;
        private Vector3 _lettersInitialPosition;
        private Vector3 _statusBonusInitialPosition;
        /// <summary>
        /// Set when OpenWof has to wait for the prize response, so the response handler shows the
        /// screen; ShowWof clears it.
        /// </summary>
        private bool _autoShowWhenReady;
        private bool _isPrizeListReceived;
        /// <summary>
        /// Callback from OpenWof, run at the end of HideWof; a later OpenWof call replaces it.
        /// </summary>
        private Action _doAfterHide;

        /// <summary>
        /// Caches the letters panel's start position, subscribes to VIP verification and finds each
        /// wheel view by type. List.Find returns null when a type is missing from WofViews, and the
        /// subscriptions that follow would then throw.
        /// </summary>
        public void InitializeWof()
        {
            if (IsInitialized)
                return;

            _log.Write("Initialize Wof");

            _lettersInitialPosition = WofLettersController.transform.position;

            _gameController.StoreController.SubscriptionVerified += StoreControllerOnSubscriptionVerified;
            _wof1View = WofViews.Find(wof => wof.WofType == WofTypes.Wof1);
            _wof2View = WofViews.Find(wof => wof.WofType == WofTypes.Wof2);
            _wof3View = WofViews.Find(wof => wof.WofType == WofTypes.Wof3);

            _wof1View.SpinIsEnded += SpinningIsFinishedAction;
            _wof2View.SpinIsEnded += SpinningIsFinishedAction;
            _wof3View.SpinIsEnded += SpinningIsFinishedAction;

            IsInitialized = true;

        }

        /// <summary>
        /// The main menu is toggled only when no slot game is running or the GameController object
        /// is inactive. The bottom bar is hidden with the others and shown again only in a slot. The
        /// top bar and popups are always toggled.
        /// </summary>
        private void ShowHideBehindPanels(bool shouldShow)
        {
            if (!_gameController.IsInGame ||
                !GameController.Instance.gameObject.activeInHierarchy)
            {
                GameController.Instance.MainMenuController.gameObject.SetActive(shouldShow);
            }

            GameController.Instance.TopPanelController.gameObject.SetActive(shouldShow);
            GameController.Instance.BottomPanelController.gameObject.SetActive(shouldShow && _gameController.IsInGame);

            GameController.Instance.PopupManager.gameObject.SetActive(shouldShow);
        }

        /// <summary>
        /// Setup runs after the next fixed update through GameController. The order inside matters:
        /// InitWof gives each view its controller reference before SetWofSlotPrizesValues positions
        /// the wheels, which reads WofData through that reference.
        /// </summary>
        public void OpenWof(Action doAfterHide = null)
        {
            _gameController.LobbyController.WofOpened = true;
            _log.Write("Open Wof");
            IsOpened = true;
            _doAfterHide = doAfterHide;
            _gameController.DoAfterFixedUpdate(() =>
            {
                if (!IsInitialized)
                {
                    InitializeWof();
                }

                _wof1View.WofValue = WofData.firstWofValues;
                _wof2View.WofValue = WofData.secondWofValues;
                _wof3View.WofValue = WofData.thirdWofValues;

                foreach (var wofView in WofViews)
                {
                    wofView.InitWof();
                }

                _wof2View.VIPCrown.gameObject.SetActive(_gameController.ActiveUser.IsVIP);
                    

                WofLettersController.transform.position = _lettersInitialPosition;
                WofLettersController.ShowParticles();

                TapsController.IsWofPrizeClaimed = false;

                CollectRewardsController.TotalRewardText.text = "0";

                SetWofSlotPrizesValues();
                GetWofPrizes();

                TapsController.TapsCounter = 0;
                // Caps the tap day at 5; for example 7 consecutive logins give day 5 and 3 give
                // day 3.
                TapsController.Day = Mathf.Min(_gameController.ActiveUser.ConsecutiveLogins, 5);
                TapsController.SetTapsFeatures();
                LeanTween.moveY(TapsController.gameObject.GetComponent<RectTransform>(), -53f, 0.5f)
                    .setEase(LeanTweenType.easeOutSine);

                ShowFirstWofViewWinParticle();

                // With a DTO left from an earlier open, the screen appears at once while the new
                // request from GetWofPrizes is still running; without one it waits for the
                // response.
                if (WofDTO == null)
                {
                    _autoShowWhenReady = true;
                    _gameController.GetWofPrizesRequestFinished -= GetWofPrizesRequestFinished;
                    _gameController.GetWofPrizesRequestFinished += GetWofPrizesRequestFinished;

                }
                else
                {
                    ShowWof();
                }

            });

        }

        private void ShowWof()
        {
            _log.Write("Show Wof");
            _autoShowWhenReady = false;
            gameObject.SetActive(true);
            SkipButton.SetActive(true);
            WofLettersController.gameObject.SetActive(true);
            RankBenefitsController.gameObject.SetActive(false);

            IsWofSpinned = false;
            ShowHideBehindPanels(false);

            SetRemainingWofSpinText();



            // The taps panel appears only when the daily spin is ready and no extra spins are
            // stored.
            TapsController.gameObject.SetActive(IsThereDailySpin() && !IsThereExtraSpin());

            if (LoadingController.Instance.IsActive)
                LoadingController.Instance.HideLoading(true);
        }

        /// <summary>
        /// Raises WofClosed first, restores the panels behind, then picks a loading screen: the
        /// initial one while the lobby is not ready, or the slot-opening one when the start-up slot
        /// still has to be loaded.
        /// </summary>
        public void HideWof()
        {
            _log.Write("Hide Wof");
            FireWofClosedEvent();

            gameObject.SetActive(false);
            ShowHideBehindPanels(true);
            IsOpened = false;

            if (!LobbyController.Instance.IsLobbyReady)
            {
                _log.Write("Lobby not ready, show loading");
                LoadingController.Instance.ShowLoading(LoadingController.LoadingType.Initial);
            }

            else if (_gameController.WillLoadEgyptAtStart && _gameController.CurrentSceneSlotGame == null)
                LoadingController.Instance.ShowLoading(LoadingController.LoadingType.OpenSlot);

            // Resets both slid panels so the next open starts from the original layout.
            WofLettersController.transform.position = _lettersInitialPosition;
            RankBenefitsController.transform.position = _statusBonusInitialPosition;
            if (_doAfterHide != null) _doAfterHide();

        }

        private void ShowFirstWofViewWinParticle()
        {
            if (!WofViews[0].WinParticle.gameObject.activeInHierarchy)
                WofViews[0].WinParticle.gameObject.SetActive(true);
        }

        public void SkipButtonClick()
        {
            foreach (var wofView in WofViews)
            {
                wofView.HideParticles();
            }

            foreach (var letterItem in WofLettersController.LetterItems)
            {
                letterItem.StopAttractAnimation();
            }

            WofLettersController.HideParticles();
            HideWof();
        }

        /// <summary>
        /// Begins the spin chain; the first wheel starts after 2 seconds. When no extra spins are
        /// stored the daily spin is the one being used, so its claim time is set to now, which
        /// keeps IsThereDailySpin false for the next 24 hours.
        /// </summary>
        public void SpinCanStart()
        {
            _log.Write("SpinCanStart");
            SkipButton.gameObject.SetActive(false);
            TapsController.gameObject.SetActive(false);
            CollectRewardsController.ShowCollectRewardBar();
            _wof1View.ShowParticles();

            _gameController.DoAfterGivenTime(2f, _wof1View.SpinWof);

            if (!GameController.Instance.WofController.IsThereExtraSpin())
            {
                GameController.Instance.ActiveUser.LastWofClaimDate = GameController.SlotDateTimeNow;
            }

        }


        public void GetWofPrizes()
        {
            _gameController.GetWofPrizes();
        }

        /// <summary>
        /// A non-200 status logs and closes the screen, which also runs the doAfterHide callback.
        /// </summary>
        private void GetWofPrizesRequestFinished(WofDTO wofDto, int statusCode)
        {
            if (statusCode == 200)
            {
                WofDTO = wofDto;
                SetWofSpinPrizes(wofDto);

                if (_autoShowWhenReady)
                {
                    ShowWof();
                }
            }
            else
            {
                _log.Error("Wof Status code not 200, instead: " + statusCode);
                HideWof();
            }
        }

        /// <summary>
        /// Keeps the second wheel's crown in step with VIP status verified after the screen was
        /// opened.
        /// </summary>
        private void StoreControllerOnSubscriptionVerified(bool isVip, bool statusChanged)
        {
            _log.Error("StoreControllerOnSubscriptionVerified: isVip " + isVip);
            _log.Error("StoreControllerOnSubscriptionVerified: statusChanged " + statusChanged);
            _wof2View.VIPCrown.gameObject.SetActive(isVip);

        }

        /// <summary>
        /// firstWofPrize is read without a check, while the other two arrays may be null or empty,
        /// in which case those views keep their previous Reward.
        /// </summary>
        public void SetWofSpinPrizes(WofDTO wofDto)
        {
            WofLettersController.LetterPrize = wofDto.letterPrize.ToList();

            _wof1View.Reward = wofDto.firstWofPrize[0];

            if (wofDto.secondWofPrize != null && wofDto.secondWofPrize.Length > 0)
            {
                _wof2View.Reward = wofDto.secondWofPrize[0];
            }

            if (wofDto.thirdWofPrize != null && wofDto.thirdWofPrize.Length > 0)
            {
                _wof3View.Reward = wofDto.thirdWofPrize[0];
            }

            TotalPrize = Convert.ToInt32(wofDto.totalPrize);
        }

        /// <summary>
        /// Builds each wheel's reward-to-slot map and turns it to its last claimed reward; must run
        /// after InitWof, because the views read WofData through the controller set there.
        /// </summary>
        public void SetWofSlotPrizesValues()
        {
            _wof1View.DefineWofSlotsRewardsValues(WofData.firstWofValues.data);
            _wof2View.DefineWofSlotsRewardsValues(WofData.secondWofValues.data);
            _wof3View.DefineWofSlotsRewardsValues(WofData.thirdWofValues.data);
            WofLettersController.SetLetterValues(WofData.letterValues.data);
        }

        /// <summary>
        /// Each case hides the finished wheel's particles and either starts the next wheel after
        /// 1.5 seconds or, when its prize array is empty, calls that wheel's OnSpinEnd directly, so
        /// the event comes back here for the next type without a spin.
        /// </summary>
        private void SpinningIsFinishedAction(WofTypes wofType)
        {
            _log.Write("Spinning is finished: " + wofType);
            switch (wofType)
            {
                case WofTypes.Wof1:
                    _wof1View.HideParticles();

                    // Assumes WofDTO is set; the spin chain only begins after a successful prize
                    // response. The second and third prize arrays may be missing.
                    if (WofDTO.secondWofPrize != null && WofDTO.secondWofPrize.Length > 0)
                    {
                        _wof2View.ShowParticles();
                        _gameController.DoAfterGivenTime(1.5f, _wof2View.SpinWof);
                    }
                    else
                    {
                        _wof2View.OnSpinEnd(WofTypes.Wof2);
                    }
                    break;

                case WofTypes.Wof2:
                    _wof2View.HideParticles();

                    if (WofDTO.thirdWofPrize != null && WofDTO.thirdWofPrize.Length > 0)
                    {
                        _wof3View.ShowParticles();
                        _gameController.DoAfterGivenTime(1.5f, _wof3View.SpinWof);
                    }
                    else
                    {
                        _wof3View.OnSpinEnd(WofTypes.Wof3);
                    }
                    break;

                case WofTypes.Wof3:
                    _wof3View.HideParticles();
                    
                    // The letters slide to x -320 in 0.3 seconds; then the rank benefits panel
                    // slides to x -163 and the letters are hidden.
                    LeanTween.moveX(WofLettersController.gameObject.GetComponent<RectTransform>(), -320f, 0.3f)
                        .setEase(LeanTweenType.easeOutSine).setOnComplete(() =>
                        {
                            RankBenefitsController.gameObject.SetActive(true);
                            LeanTween
                                .moveX(RankBenefitsController.gameObject.GetComponent<RectTransform>(), -163f, 0.5f)
                                .setEase(LeanTweenType.easeOutSine);
                            WofLettersController.gameObject.SetActive(false);
                        });

                    // One stored spin is taken off when the last wheel ends, whether or not the
                    // second and third wheels turned.
                    GameController.Instance.UserController.ChangeWofSpinCount(-1);
                    IsWofSpinning = false;
                    break;
                default:
                    break;
            }

        }

        private void FireWofClosedEvent()
        {
            if (WofClosed != null)
                WofClosed();
        }

        /// <summary>
        /// Shows stored extra spins plus one when the daily spin is ready; for example 2 stored
        /// spins and a ready daily spin show 3.
        /// </summary>
        public void SetRemainingWofSpinText()
        {
            RemainingWofSpinText.text = IsThereDailySpin() ? (WofSpinCount + 1).ToString() : WofSpinCount.ToString();
        }

        /// <summary>
        /// Same count as SetRemainingWofSpinText, returned as a number.
        /// </summary>
        public int GetRemainingWofSpin()
        {
            return IsThereDailySpin() ? (WofSpinCount + 1) : WofSpinCount;
        }

        /// <summary>
        /// True with any stored spin, otherwise only when the daily spin is ready.
        /// </summary>
        public bool IsThereAnySpin()
        {
            if (WofSpinCount > 0)
                return true;

            return IsThereDailySpin();

        }

        /// <summary>
        /// Ready once a full day has passed since LastWofClaimDate: claimed at 10:00, the
        /// difference reaches zero at 10:00 the next day, and from then on this returns true.
        /// </summary>
        public bool IsThereDailySpin()
        {
            var diff = _gameController.ActiveUser.LastWofClaimDate.AddDays(1) - GameController.SlotDateTimeNow;

            var isReady = diff.TotalSeconds <= 0;

            return isReady;
        }

        public bool IsThereExtraSpin()
        {
            return WofSpinCount > 0;
        }

        /// <summary>
        /// Keeps the on-screen counter current whenever the user's spin count changes.
        /// </summary>
        private void OnWofSpinCountChanged(int amount)
        {
            SetRemainingWofSpinText();
        }

        /// <summary>
        /// Slides the taps panel down to y -155 over 0.5 seconds and deactivates it when the tween
        /// completes.
        /// </summary>
        public void HideTapController()
        {
            LeanTween.moveY(TapsController.gameObject.GetComponent<RectTransform>(), -155f, 0.5f).setEase(LeanTweenType.easeOutSine).setOnComplete(() => TapsController.gameObject.SetActive( false ));

        }
    }
}
