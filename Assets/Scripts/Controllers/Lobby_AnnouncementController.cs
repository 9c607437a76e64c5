/*
 * Runs the lobby announcement banner: a slider that auto-advances between a reward slide, which
 * opens the wheel, and a Facebook login slide, with a wheel countdown or a remaining-spin badge on
 * the reward slide. WofCountDown either shows the spin count or counts down the 24 hours after the
 * last claim. The _isWofCoroutineWorking flag is true only while that countdown ticks, and while
 * it is set a tap may offer an extra-spin purchase instead of opening the wheel. Both loops run on
 * CoroutineController; they stop on pause, focus loss and disable and restart on resume, and a
 * swipe pauses autoslide for 2 seconds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Dranolio.PanFacebook;
using Assets.Dranolio.PanLog;
using Assets.Dranolio.PanNavigation.Models;
using Assets.Scripts.Controllers.Loading;
using Assets.Scripts.Wof;
using SlotExtraLibrary.Models.Deal;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

namespace Assets.Scripts.Controllers
{
    public class Lobby_AnnouncementController : MonoBehaviour
    {
        public Text CountDownText;
        public Text FbLoginPrize;
        public Text WofSpinCountText;

        public GameObject WofSpinCountObject;
        public GameObject WofCountDownObject;
        public GameObject FbLoginSlideObject;
        public GameObject DailyRewardObject;
        public HorizontalScrollSnap HorizontalScrollSnap;

        public List<Image> PageCircles;

        /// <summary>
        /// True only while WofCountDown is counting down. It guards StartWofCountdown against a
        /// second copy and marks the wheel as not yet available.
        /// </summary>
        private bool _isWofCoroutineWorking = false;
        private bool _isSliding = false;
        /// <summary>
        /// Cleared for 2 seconds after a swipe, so the autoslide loop ends at its next check.
        /// </summary>
        private bool _slideAllow;
        /// <summary>
        /// Set to -1 so the first Update always paints the page circles.
        /// </summary>
        private int _currentPage = -1;
        private Coroutine _wofCountdownCoroutine;
        private Coroutine _slideCoroutine;

        private GameController _gameController { get { return GameController.Instance; } }


        private void Start()
        {
            DailyRewardObject.GetComponent<Button>().onClick.AddListener(DailyRewardButtonClick);
            FbLoginSlideObject.GetComponent<Button>().onClick.AddListener(FbLoginButtonClick);
            PanFB.LoggedInCompleted += PanFbOnLoggedInCompleted;
            HorizontalScrollSnap.SliderSwipedEvent += SliderSwipedEvent;
            WofController.WofClosed += WofClosed;
            _gameController.UserController.WofSpinCountChanged += OnWofSpinCountChanged;
            FbLoginPrize.text = _gameController.ClientConfigData.FbCoinAmount.ToString("n0");
        }

        /// <summary>
        /// Removes the handlers Start added to the static and game-wide events, so a destroyed banner
        /// is neither kept alive nor called.
        /// </summary>
        private void OnDestroy()
        {
            PanFB.LoggedInCompleted -= PanFbOnLoggedInCompleted;
            WofController.WofClosed -= WofClosed;
            _gameController.UserController.WofSpinCountChanged -= OnWofSpinCountChanged;
        }

        /// <summary>
        /// Pausing stops both loops and resuming restarts them; the flags in the start methods keep
        /// a pause and focus pair from doubling a loop.
        /// </summary>
        private void OnApplicationPause(bool isPaused)
        {
            if (isPaused == true)
            {
                StopWofCountdown();
                StopSlideCoroutine();
            }
            else
            {
                StartWofCountdown();
                StartSlideCoroutine();
            }
        }

        private void OnApplicationFocus(bool hasFocused)
        {
            if (hasFocused == true)
            {
                StartWofCountdown();
                StartSlideCoroutine();
            }
            else
            {
                StopWofCountdown();
                StopSlideCoroutine();
            }
        }

        private void OnEnable()
        {
            LobbyController.Instance.LobbyAnnouncementController = this;
            FacebookController.OverrideAccountToFacebookCompleted += OnOverrideAccountToFacebookCompleted;
            _slideAllow = true;
            // Reset so StartWofCountdown is never blocked by a flag left over from an earlier run.
            _isWofCoroutineWorking = false;
            StartWofCountdown();
            if (_gameController.SocialController.IsCorrectUser(_gameController.ActiveUser.PlatformUserID) == true)
            {
                DisableLobbyAnnouncementSlider();
            }
            else
            {
                StartSlideCoroutine();
            }
        }

        private void OnOverrideAccountToFacebookCompleted(bool isSuccess)
        {
            if (isSuccess == true)
            {
                // Stops and then starts, because StartWofCountdown returns early while a countdown
                // runs; the restart rereads the claim date for the overridden account.
                StopWofCountdown();
                StartWofCountdown();

                if (GameController.Instance.WofController.IsThereAnySpin() == true)
                {
                    SetSpinCountObject();
                }
                else
                {
                    HideSpinCountObject();
                }
            }
        }

        private void OnDisable()
        {
            FacebookController.OverrideAccountToFacebookCompleted -= OnOverrideAccountToFacebookCompleted;
            StopWofCountdown();
            StopSlideCoroutine();
        }

        private void Update()
        {
            // Each pass also recolours circle 0, so the last pass decides it. With two circles on
            // page 1, pass 0 whitens circle 0, and pass 1 makes circle 1 yellow and circle 0 white
            // again. On page 0, circle 0 ends up yellow.
            if (HorizontalScrollSnap.CurrentPage != _currentPage)
            {
                _currentPage = HorizontalScrollSnap.CurrentPage;

                for (int i = 0; i < PageCircles.Count; i++)
                {
                    if (i <= _currentPage)
                    {
                        PageCircles[i].color = new Color(1f, 0.92f, 0.016f, 1f);
                        PageCircles[0].color = new Color(1f, 1f, 1f, 1f);
                    }
                    else
                    {
                        PageCircles[i].color = new Color(1f, 1f, 1f, 1f);
                        PageCircles[0].color = new Color(1f, 0.92f, 0.016f, 1f);
                    }
                }
            }
        }

        private void PanFbOnLoggedInCompleted(bool isSuccessful)
        {
            if (isSuccessful == false)
                return;
            DisableLobbyAnnouncementSlider();
            // Runs after the collapse and sets the Facebook slide's visibility again from the
            // current login state.
            CheckFbLoginStatus();
        }

        private void DisableLobbyAnnouncementSlider()
        {
            StopSlideCoroutine();
            // Freezes the slider on screen 0 and hides the Facebook slide and both page circles,
            // so PageCircles must hold at least two entries.
            HorizontalScrollSnap.GetComponent<ScrollRect>().enabled = false;
            HorizontalScrollSnap.StartingScreen = 0;
            HorizontalScrollSnap.enabled = false;
            FbLoginSlideObject.gameObject.SetActive(false);
            PageCircles[0].gameObject.SetActive(false);
            PageCircles[1].gameObject.SetActive(false);
            // Moves the reward slide under the scroll snap's own object, first in order, at a
            // fixed anchored position of (130, 0).
            DailyRewardObject.transform.parent = HorizontalScrollSnap.gameObject.transform;
            DailyRewardObject.GetComponent<RectTransform>().SetAsFirstSibling();
            DailyRewardObject.GetComponent<RectTransform>().anchoredPosition = new Vector3(130, 0, 0);
        }

        private void CheckFbLoginStatus()
        {
            // Shows the Facebook slide when the social login is missing or the platform user ID is
            // null or empty.
            if (_gameController.SocialController.IsLoggedIn == false ||
                string.IsNullOrEmpty(_gameController.ActiveUser.PlatformUserID))
                FbLoginSlideObject.SetActive(true);
            else
                FbLoginSlideObject.SetActive(false);
        }

        public void FbLoginButtonClick()
        {
            AudioController.Instance.GeneralButtonAudioSource.Play();
            _gameController.FacebookController.LoginFacebookWithUserInteraction();
        }

        public void DailyRewardButtonClick()
        {
            AudioController.Instance.GeneralButtonAudioSource.Play();

            // While the countdown runs and no spins are left, a tap offers the ExtraSpin store
            // product, and a successful purchase shows the in-game loading popup. Otherwise the
            // tap opens the wheel.
            if (_isWofCoroutineWorking == true && _gameController.WofController.WofSpinCount == 0)
                Nav.Popup.Register(new ExtraSpinParams
                {
                    ExtraSpinProduct = GameController.Instance.ClientConfigData.StoreProducts.Find(s => s.ProductType == ProductType.ExtraSpin),
                    CloseCallback = status =>
                    {
                        if(status == true)
                        {
                            Debug.LogFormat("ExtraSpin is bought successfully. [IOS ONLY]");
                            LoadingController.Instance.ShowInGameLoading();
                        }
                    }
                });
            else
                GameController.Instance.WofController.OpenWof();
        }

        public void StartWofCountdown()
        {
            if (_isWofCoroutineWorking == true) return;
            // A finished or spin-count run leaves the flag false, so its old handle is stopped
            // before a new run starts.
            if (_wofCountdownCoroutine != null)
                CoroutineController.Instance.StopChildCoroutine(_wofCountdownCoroutine);
            _wofCountdownCoroutine = CoroutineController.Instance.StartChildCoroutine(WofCountDown());
        }

        public void StopWofCountdown()
        {
            // Returns without stopping when no countdown is ticking, for example when WofCountDown
            // ended at once because spins were left.
            if (_isWofCoroutineWorking == false || _wofCountdownCoroutine == null) return;
            CoroutineController.Instance.StopChildCoroutine(_wofCountdownCoroutine);
            _isWofCoroutineWorking = false;
        }

        private IEnumerator WofCountDown()
        {
            // With spins left, the badge shows the count and the run ends without setting
            // _isWofCoroutineWorking.
            if (GameController.Instance.WofController.IsThereAnySpin() == true)
            {
                SetSpinCountObject();
                yield break;
            }

            var timeDiff = GameController.SlotDateTimeNow.Subtract(GameController.Instance.ActiveUser.LastWofClaimDate);
            // More than a full day since the last claim means the wheel is ready, so no countdown
            // runs.
            if (timeDiff.TotalDays > 1)
            {
                StopWofTimerAndActivate();
                yield break;
            }

            // Example: a claim made 20 hours ago gives 4 hours left, so the flag is set and the
            // timer shows 04:00:00, then 03:59:59 a tick later. At exactly 24 hours timeLeft is
            // zero, the loop is skipped and the wheel is activated.
            var timeLeft = TimeSpan.FromHours(24) - timeDiff;
            if (timeLeft.TotalDays > 0)
                _isWofCoroutineWorking = true;
            while (timeLeft.TotalDays > 0)
            {
                SetTimer(timeLeft);
                yield return new WaitForSeconds(1);
                // Counts down one second per tick instead of rereading SlotDateTimeNow; a restart
                // recomputes the time from the clock.
                timeLeft = timeLeft.Subtract(TimeSpan.FromSeconds(1));
            }
            StopWofTimerAndActivate();
        }

        public void StartSlideCoroutine()
        {
            if (_isSliding == true) return;
            _isSliding = true;
            _slideCoroutine = CoroutineController.Instance.StartChildCoroutine(SlideCoroutine());
        }

        public void StopSlideCoroutine()
        {
            if (_isSliding == false || _slideCoroutine == null) return;
            _isSliding = false;
            CoroutineController.Instance.StopChildCoroutine(_slideCoroutine);
        }

        private IEnumerator SlideCoroutine()
        {
            // Advances one screen every 3 seconds. The loop ends at the next check once
            // _slideAllow is false.
            while (_slideAllow == true)
            {
                yield return new WaitForSeconds(3);
                HorizontalScrollSnap.NextScreen();
            }
        }

        public void StopWofTimerAndActivate()
        {
            StopWofCountdown();
            SetSpinCountObject();
        }

        public void SetTimer(TimeSpan timeLeft)
        {
            // With an extra spin available, the countdown is left untouched. Example: 4 h 5 min 9
            // s shows as 04:05:09.
            if (_gameController.WofController.IsThereExtraSpin() == true) return;
            WofCountDownObject.SetActive(true);
            CountDownText.text = string.Format("{0:00}:{1:00}:{2:00}", timeLeft.Hours, timeLeft.Minutes, timeLeft.Seconds);
        }

        private void WofClosed()
        {
            // After the wheel closes, the countdown restarts and the spin badge is hidden.
            StartWofCountdown();
            HideSpinCountObject();
        }

        private void SliderSwipedEvent()
        {
            // Started by name so it can be stopped by name; a second swipe within 2 seconds stops
            // the first copy, so the wait runs from the latest swipe.
            StopCoroutine("SliderSwipeHandlerCoroutine");
            StartCoroutine("SliderSwipeHandlerCoroutine");
        }

        private IEnumerator SliderSwipeHandlerCoroutine()
        {
            // Stops autoslide for 2 seconds after a swipe, then restarts it, so the next advance
            // comes 3 seconds after that.
            _slideAllow = false;
            StopSlideCoroutine();
            yield return new WaitForSeconds(2);
            _slideAllow = true;
            StartSlideCoroutine();
            StopCoroutine("SliderSwipeHandlerCoroutine");
        }

        private void SetSpinCountObject()
        {
            WofSpinCountObject.SetActive(true);
            WofSpinCountText.text = _gameController.WofController.GetRemainingWofSpin().ToString();
            WofCountDownObject.SetActive(false);
        }

        private void HideSpinCountObject()
        {
            WofSpinCountObject.SetActive(false);
        }

        private void OnWofSpinCountChanged(int spinCount)
        {
            // A count of zero leaves the badge as it is.
            if (spinCount > 0)
                SetSpinCountObject();
        }
    }
}
