/*
 * Drives the reward bar shown after the wheel-of-fortune round: it reads the round's prizes from
 * the wheel controller's DTO, then builds a multiplier, a daily bonus and a total on screen as
 * each wheel stops, and grants gold when Collect is pressed. ShowCollectRewardBar must run first,
 * because CalculateRewards fills the prize fields that the SpinIsEnded handlers later pass to
 * IncreaseDailyBonus and IncreaseMultiplier. The total shown is the daily bonus times the
 * multiplier. Once the third wheel stops, it is also multiplied by the status bonus, and Collect
 * is enabled. Collecting waits for the taps controller's claim response, then adds gold and closes
 * or reopens the wheel.
 */
using System;
using Assets.Dranolio.PanLog;
using Assets.Dranolio.PanNumber;
using Assets.Dranolio.PanNavigation.Models;
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.Loading;
using static Assets.Scripts.Controllers.Nav;
using SlotExtraLibrary.Models.Deal;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Wof
{
    public class Wof_CollectRewardsController : MonoBehaviour
    {
        public Text MultiplierText;
        public Text DailyBonusText;
        public Text StatusBonusText;
        public Text TotalRewardText;
        public Toggle ShareToggle;
        public Button CollectButton;
        /// <summary>
        /// Raised from CalculateRewards with the letter multiplier, the first and second wheel
        /// prizes and the third wheel multiplier; the float values are already divided by 100.
        /// </summary>
        public static event Action<float, int, int, float> WofRewardsCollected;

        private readonly PanLog _log = new PanLog("Wof_CollectRewardsController", DebugLevels.Log);

        private WofController _wofController
        {
            get { return GameController.Instance.WofController; }
        }

        private GameController _gameController
        {
            get { return GameController.Instance; }
        }

        private WofDTO _wofDto;

        /// <summary>
        /// Running sum of the multipliers; reset to 0 each round and grown only by values of 1 or
        /// more.
        /// </summary>
        private float _multiplier;
        /// <summary>
        /// Sum of the first and second wheel prizes added so far; the base that the multipliers
        /// scale.
        /// </summary>
        private long _dailyBonus;

        private float _letterPrize;
        private int _wof1Prize;
        private int _wof2Prize;
        private float _wof3Prize;

        /// <summary>
        /// Read from the user's rank benefits in CalculateRewards and applied last, after the third
        /// wheel stops.
        /// </summary>
        private float _statusBonusMultiplier;

        /// <summary>
        /// Mirrors ShareToggle; starts true in Start and decides in HandleCollect whether a share
        /// is started.
        /// </summary>
        private bool _isShareActive;

        private _2dxFX_Shiny_Reflect _collectButtonShine;
        private LTDescr _collectButtonTween;

        private bool _isClaimed;

        private PanNumber _dailyBonusPanNumber;
        private PanNumber _totalRewardPanNumber;

        private void Start()
        {
            _isShareActive = true;
            ShareToggle.onValueChanged.AddListener(ShareButtonClick);
            _dailyBonusPanNumber = new PanNumber(DailyBonusText);
            _totalRewardPanNumber = new PanNumber(TotalRewardText);
            _collectButtonShine = CollectButton.GetComponent<_2dxFX_Shiny_Reflect>();
            // Subscribes to each wheel view's spin end, so SpinIsStopped runs as each wheel
            // finishes.
            foreach (var wofView in _wofController.WofViews)
            {
                wofView.SpinIsEnded += SpinIsStopped;
            }
        }

        /// <summary>
        /// While the total counter is rolling and sound is on, keeps the earn-money sound playing;
        /// on any other frame it stops it, which also ends the sound started in CollectButtonClick.
        /// </summary>
        private void Update()
        {
            _dailyBonusPanNumber.Update();
            _totalRewardPanNumber.Update();
            if (_totalRewardPanNumber.InChange && _gameController.AudioController.SoundStatus == SoundStatus.On)
            {
                if (!AudioController.Instance.EarnMoneyAudioSource.isPlaying) AudioController.Instance.EarnMoneyAudioSource.Play();
            }
            else if (AudioController.Instance.EarnMoneyAudioSource.isPlaying)
                AudioController.Instance.EarnMoneyAudioSource.Stop();
        }

        /// <summary>
        /// Resets the round's running values and converts the DTO's prizes. Letter and third-wheel
        /// values come in hundredths: letter prizes of 150 and 50 sum to 200 and become a 2.00
        /// multiplier, and a third-wheel prize of 125 becomes 1.25.
        /// </summary>
        private void CalculateRewards()
        {
            _wofDto = _wofController.WofDTO;

            _letterPrize = 0;
            _dailyBonus = 0;
            _multiplier = 0;


            // With more than one letter prize they are summed; with exactly one, that value is
            // used.
            if (_wofDto.letterPrize.Length > 1)
            {
                for (var i = 0; i < _wofDto.letterPrize.Length; i++)
                {
                    _letterPrize += _wofDto.letterPrize[i];
                }
            }
            else
            {
                _letterPrize = _wofDto.letterPrize[0];
            }

            _letterPrize = _letterPrize / 100f;

            // Non-positive prizes become 0; the second and third wheels may have a null or empty
            // array, while the first is read directly.
            _wof1Prize = _wofDto.firstWofPrize[0] > 0 ? _wofDto.firstWofPrize[0] : 0;
            _wof2Prize = _wofDto.secondWofPrize != null && _wofDto.secondWofPrize.Length > 0 && _wofDto.secondWofPrize[0] > 0 ? _wofDto.secondWofPrize[0] : 0;
            _wof3Prize = _wofDto.thirdWofPrize != null && _wofDto.thirdWofPrize.Length > 0 && _wofDto.thirdWofPrize[0] > 0 ? _wofDto.thirdWofPrize[0] / 100f : 0;


            // Stores the last claimed values, and a 0 prize falls back to the first configured
            // value of that wheel. The third wheel is stored in its raw hundredths, not as the
            // divided _wof3Prize.
            PlayerPrefs.SetInt("LastClaimedWof1Reward", _wof1Prize <= 0 ? _wofController.WofData.firstWofValues.data[0] : _wof1Prize);
            PlayerPrefs.SetInt("LastClaimedWof2Reward", _wof2Prize <= 0 ? _wofController.WofData.secondWofValues.data[0] : _wof2Prize);
            PlayerPrefs.SetInt("LastClaimedWof3Reward", _wof3Prize <= 0 ? _wofController.WofData.thirdWofValues.data[0] : _wofDto.thirdWofPrize[0]);


            // Handlers get the values before any animation has run.
            if (WofRewardsCollected != null)
                WofRewardsCollected(_letterPrize, _wof1Prize, _wof2Prize, _wof3Prize);


            //Status bonus multiplier
            _statusBonusMultiplier = (float)_gameController.CurrentRankBenefits.BonusPrizes;
        }

        /// <summary>
        /// Entry point for the bar. Prizes are computed first, and the button and bonus texts are
        /// hidden. After the half-second slide to y -53, the letter prize becomes the first
        /// multiplier.
        /// </summary>
        public void ShowCollectRewardBar()
        {
            _log.Write("ShowCollectRewardBar", string.Empty);
            CalculateRewards();
            CollectButton.interactable = false;
            StatusBonusText.gameObject.SetActive(false);
            DailyBonusText.gameObject.SetActive(false);
            ShareToggle.gameObject.SetActive(false);
            _wofController.CollectRewardsController.gameObject.SetActive(true);
            LeanTween.moveY(gameObject.GetComponent<RectTransform>(), -53, .5f).setEase(LeanTweenType.easeOutExpo).setOnComplete(() => { IncreaseMultiplier(_letterPrize); });
        }

        /// <summary>
        /// The first two wheels add to the daily bonus. The third adds to the multiplier and, one
        /// second later, shows the status bonus and then enables Collect, so Collect is only usable
        /// after the third wheel stops.
        /// </summary>
        private void SpinIsStopped(WofTypes wofType)
        {
            _log.Write("SpinIsStopped: " + wofType, string.Empty);

            switch (wofType)
            {
                case WofTypes.Wof1:
                    IncreaseDailyBonus(_wof1Prize);
                    break;
                case WofTypes.Wof2:
                    IncreaseDailyBonus(_wof2Prize);
                    break;
                case WofTypes.Wof3:
                    IncreaseMultiplier(_wof3Prize);
                    _gameController.DoAfterGivenTime(1, () => SetStatusBonus(_statusBonusMultiplier, EnableCollectButton));
                    break;
            }
        }

        /// <summary>
        /// A zero bonus returns before the text is shown. Otherwise the total uses the multiplier
        /// so far: a daily bonus of 500 with a 2.00 multiplier rolls the total to 1000.
        /// </summary>
        private void IncreaseDailyBonus(long bonus)
        {
            if(bonus==0)
                return;

            _log.Write("Increase daily bonus: "+bonus, string.Empty);
            DailyBonusText.gameObject.SetActive(true);
            _dailyBonus += bonus;
            _dailyBonusPanNumber.ChangeTo(_dailyBonus);
            _totalRewardPanNumber.ChangeTo(Mathf.RoundToInt(_dailyBonus * _multiplier));
            LeanTween.scale(DailyBonusText.gameObject, Vector2.one * 1.5f, .3f).setEase(LeanTweenType.easeOutExpo)
                .setOnComplete(() =>
                {
                    _gameController.DoAfterGivenTime(0.2f, () =>
                    {
                        LeanTween.scale(DailyBonusText.gameObject, Vector2.one, .2f).setEase(LeanTweenType.easeInExpo);
                    });
                });
        }

        /// <summary>
        /// While nothing has been added yet, the incoming value is written to the text, even if it
        /// is below 1 and then ignored. A value of 1 or more is added at once, but the text shows
        /// the new sum only after the grow animation; onComplete runs after the shrink.
        /// </summary>
        private void IncreaseMultiplier(float multiplier, Action onComplete = null)
        {
            if (_multiplier < float.Epsilon)
                MultiplierText.text = multiplier.ToString("n2");
            //Ignore multipliers lower than 1
            if (multiplier < 1)
                return;
            _multiplier += multiplier;
            MultiplierText.gameObject.SetActive(true);
            AudioController.Instance.PlayAudioClip(AudioClipType.Effect, _wofController.WofLettersController.LetterOpenAudioClip);
            LeanTween.scale(MultiplierText.gameObject, Vector2.one * 1.5f, .3f).setEase(LeanTweenType.easeOutExpo)
                .setOnComplete(() =>
                {
                    MultiplierText.text = _multiplier.ToString("n2");
                    _gameController.DoAfterGivenTime(0.2f,
                        () =>
                        {
                            LeanTween.scale(MultiplierText.gameObject, Vector2.one, .2f)
                                .setEase(LeanTweenType.easeInExpo).setOnComplete(onComplete);
                        });
                });
            // Before any daily bonus is in, the total is left alone.
            if (_dailyBonus > 0)
                _totalRewardPanNumber.ChangeTo(Mathf.RoundToInt(_dailyBonus * _multiplier));
        }

        /// <summary>
        /// Scales the total by the status multiplier as the last factor: a 1000 daily bonus times
        /// 2.5 times 1.1 gives 2750. onComplete runs only after the grow and shrink animations,
        /// which is when SpinIsStopped enables Collect.
        /// </summary>
        private void SetStatusBonus(float statusBonusMultiplier, Action onComplete = null)
        {
            StatusBonusText.gameObject.SetActive(true);

            _statusBonusMultiplier = statusBonusMultiplier;
            StatusBonusText.text = _statusBonusMultiplier.ToString("n2");
            AudioController.Instance.PlayAudioClip(AudioClipType.Effect, _wofController.WofLettersController.LetterOpenAudioClip);
            LeanTween.scale(StatusBonusText.gameObject, Vector2.one * 1.5f, .3f).setEase(LeanTweenType.easeOutExpo)
                .setOnComplete(() =>
                {
                    _gameController.DoAfterGivenTime(0.2f,
                        () =>
                        {
                            LeanTween.scale(StatusBonusText.gameObject, Vector2.one, .2f)
                                .setEase(LeanTweenType.easeInExpo).setOnComplete(() =>
                                {
                                    if (onComplete != null)
                                        onComplete();
                                });
                        });
                });

            _totalRewardPanNumber.ChangeTo(Mathf.RoundToInt((_dailyBonus * _multiplier) * _statusBonusMultiplier));
        }

        private void EnableCollectButton()
        {
            // Share is offered only to a logged-in user with a platform id.
            ShareToggle.gameObject.SetActive(_gameController.SocialController.IsLoggedIn && !string.IsNullOrEmpty(_gameController.ActiveUser.PlatformUserID));
            AudioController.Instance.PlayAudioClip(AudioClipType.Effect, _wofController.WofLettersController.LetterOpenAudioClip);
            CollectButton.interactable = true;
            _collectButtonShine.enabled = true;
            // The pulsing tween loops forever. Its handle is kept so DisableCollectButton can
            // cancel it, which requires this method to have run first.
            _collectButtonTween = LeanTween.scale(CollectButton.gameObject, new Vector3(0.95f, 0.9f, 1), .8f)
                .setFrom(new Vector3(0.85f, 0.8f, 1))
                .setRepeat(-1)
                .setLoopPingPong();
        }

        /// <summary>
        /// If the claim request sent on the first tap has already returned, collects now; otherwise
        /// HandleCollect waits on the static WofPrizeClaimed event.
        /// </summary>
        public void CollectButtonClick()
        {
            DisableCollectButton();
            //Play counting sound here
            if (AudioController.Instance.SoundStatus == SoundStatus.On)
                AudioController.Instance.EarnMoneyAudioSource.Play();
            _log.Write("CollectButtonClick -> IsWofPrizeClaimed: " + _gameController.WofController.TapsController.IsWofPrizeClaimed, string.Empty);
            if (_gameController.WofController.TapsController.IsWofPrizeClaimed)
            {
                HandleCollect();
                return;
            }
            Wof_TapsController.WofPrizeClaimed += HandleCollect;
        }

        private void HandleCollect()
        {
            _log.Write("HandleCollect", string.Empty);
            // Unsubscribes first, so one claim event collects only once.
            Wof_TapsController.WofPrizeClaimed -= HandleCollect;
            // The gold granted is the DTO's totalPrize, not the on-screen total.
            _gameController.SetGold(_gameController.GetGold() + Convert.ToInt32(_wofDto.totalPrize), 1);
            if (!_wofController.IsThereAnySpin())
                _wofController.HideTapController();
            HideCollectRewardBar();
            // With spins left, the wheel is reopened with LoadLobby as its callback. Otherwise the
            // wheel is hidden and the extra-spin hook is armed.
            if (GameController.Instance.WofController.IsThereAnySpin())
            {
                GameController.Instance.WofController.OpenWof(_gameController.LobbyController.LoadLobby);
                return;
            }

            _wofController.HideWof();
            CampaignController.ShowExtraSpin += CampaignControllerOnShowExtraSpin;

            //Share Facebook here
            if (_isShareActive && _gameController.SocialController.IsCorrectUser(_gameController.ActiveUser.PlatformUserID))
            {
                _gameController.SocialController.StartFacebookShareAction(OpenGraphTypes.WOF, new[] { Convert.ToInt32(_wofDto.totalPrize).ToString() });
            }
        }

        /// <summary>
        /// One-shot handler: removes itself, then queues the extra-spin store popup only after the
        /// first session and when no daily spin remains; a purchase shows the in-game loading
        /// screen.
        /// </summary>
        private void CampaignControllerOnShowExtraSpin()
        {
            CampaignController.ShowExtraSpin -= CampaignControllerOnShowExtraSpin;
            if (_gameController.SessionCount > 1 && !_gameController.WofController.IsThereDailySpin())
            {
                //If extra spin campaign is active, show extra spin popup
                Popup.Register(new ExtraSpinParams()
                {
                    ExtraSpinProduct = _gameController.ClientConfigData.StoreProducts.Find(s => s.ProductType == ProductType.ExtraSpin),
                    NavigationType = NavigationType.Queue,
                    CloseCallback = status =>
                    {
                        if (status)
                        {
                            Debug.Log("Extra spin bought. Wof_CollectRewards.");
                            LoadingController.Instance.ShowInGameLoading();
                        }
                    }
                });
            }
        }

        private void DisableCollectButton()
        {
            ShareToggle.gameObject.SetActive(false);
            CollectButton.interactable = false;
            LeanTween.cancel(_collectButtonTween.id);
            _collectButtonShine.enabled = false;
        }

        /// <summary>
        /// Slides the bar back to y -155. Afterwards the taps panel stays visible only if a daily
        /// spin remains and no extra spin does.
        /// </summary>
        private void HideCollectRewardBar()
        {
            LeanTween.moveY(gameObject.GetComponent<RectTransform>(), -155, .5f).setEase(LeanTweenType.easeOutExpo).setOnComplete(() =>
            {
                _wofController.TapsController.gameObject.SetActive(_wofController.IsThereDailySpin() && !_wofController.IsThereExtraSpin());
            });
        }

        /// <summary>
        /// Reads the toggle directly; the argument carries the same state.
        /// </summary>
        public void ShareButtonClick(bool isActive)
        {
            _isShareActive = ShareToggle.isOn;
        }
    }
}
