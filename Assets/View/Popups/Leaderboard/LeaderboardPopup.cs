/*
 * Weekly leaderboard popup that shows a long list through a small pool of recycled rows.
 * InitializeContent asks LeaderboardController for fresh data and waits for its one-shot response.
 * On success with the week still running, Open builds the first rows and starts the reset
 * countdown and the star animation; otherwise it closes and shows an info popup. OnValueChanged,
 * hooked to the scroll view, moves the row that scrolled out at one edge to the other edge and
 * refills it, with _place and _contentSize changing by one row at a time. Close stops the
 * countdown, and AfterClosed recycles every row and restores the layout for the next opening.
 */
using System;
using System.Collections;
using System.Linq;
using Assets;
using Assets.Dranolio.PanLog;
using Assets.Dranolio.PanNavigation.Models;
using Assets.Dranolio.PanObjectPool;
using Assets.Scripts;
using Assets.Scripts.Controllers;
using Assets.Scripts.Model;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;
using Vector2 = UnityEngine.Vector2;
using Vector3 = UnityEngine.Vector3;

namespace View.Popups.Leaderboard
{
    public class LeaderboardPopup : AsyncPopupView
    {
        private readonly PanLog _log = new PanLog(typeof(LeaderboardPopup).Name);

        private LeaderboardController _leaderboardController => GameController.Instance.LeaderboardController;
        private GameController _gameController => GameController.Instance;

        public LeaderboardElement CurrentElement;
        /// <summary>
        /// _threshold[0] is the extra distance past the viewport top, and _threshold[1] past the
        /// bottom, before a row is moved.
        /// </summary>
        [SerializeField] private float[] _threshold = new float[2];
        [SerializeField] private GameObject _content;
        [SerializeField] private RectTransform _viewport;
        [SerializeField] private ScrollRect _scrollRect;
        [SerializeField] private Text _timeText;
        [SerializeField] private Text _poolPrizeText;
        [SerializeField] private GameObject _prefab;
        [SerializeField] private PanObjectPoolManager _panObjectPoolManager;
        [SerializeField] private int _minChildSize;
        private int _serializedMinChildSize;
        /// <summary>
        /// One-based place of the next row to load at the bottom, that is, one past the last loaded
        /// place.
        /// </summary>
        [SerializeField] private int _place = 1;

        /// <summary>
        /// World corners in Unity's order: bottom-left, top-left, top-right, bottom-right. Index 0
        /// is therefore a bottom edge and index 1 a top edge.
        /// </summary>
        private Vector3[] _viewportAnchors = new Vector3[4];
        private Vector3[] _firstChildAnchors = new Vector3[4];
        private Vector3[] _lastChildAnchors = new Vector3[4];

        private float _prefabHeight;
        private Vector2 _contentSize;
        private GameObject _firstElement;
        private GameObject _lastElement;

        private bool _isClosing;
        /// <summary>
        /// Set when the list has fewer entries than _minChildSize; every entry then has a row and
        /// OnValueChanged moves nothing.
        /// </summary>
        private bool _smallerThanExpected;
        private bool _leaderboardResponseReceived;
        private bool _leaderboardResponseSuccess;

        private DateTime _nextResetTime;

        /// <summary>
        /// Polls every 0.1 s until the handler flags a response; this loop has no time limit.
        /// </summary>
        protected override IEnumerator InitializeContent()
        {
            yield return CoroutineController.Instance.StartChildCoroutine(base.InitializeContent());

            _leaderboardResponseReceived = false;
            _leaderboardController.OnLeaderboardResponseReceived += LeaderboardControllerOnOnLeaderboardResponseReceived;
            _leaderboardController.RePopulateLeaderboard();

            while (!_leaderboardResponseReceived)
            {
                yield return new WaitForSeconds(0.1f);
            }
        }

        /// <summary>
        /// Unsubscribes itself so each request is answered once; the stored success value decides
        /// in Open whether the list is shown.
        /// </summary>
        private void LeaderboardControllerOnOnLeaderboardResponseReceived(bool success)
        {
            _leaderboardController.OnLeaderboardResponseReceived -= LeaderboardControllerOnOnLeaderboardResponseReceived;
            _leaderboardResponseReceived = true;
            _leaderboardResponseSuccess = success;
        }

        protected override void Open(NavParams navParams)
        {
            _isClosing = false;
            var leaderboardOverrideParams = (LeaderboardOverrideParams) navParams;
            _nextResetTime = leaderboardOverrideParams.NextResetTime;

            // The list is built only after a successful response and while the week's reset time
            // is still ahead of the game clock.
            if (_leaderboardResponseSuccess && _nextResetTime > GameController.SlotDateTimeNow)
            {
                base.Open(navParams);
                ResetScroll();
                SetCurrentElement();

                // A short list lowers _minChildSize below; each opening starts from the set size.
                if (_serializedMinChildSize == 0) _serializedMinChildSize = _minChildSize;
                _minChildSize = _serializedMinChildSize;
                PanObjectPoolManager.CreatePool(_prefab, _minChildSize);

                // With 10 rows configured and 6 entries, only 6 rows are built and recycling is
                // switched off.
                if (_minChildSize > _leaderboardController.LeaderboardUserDataList.Count)
                {
                    _minChildSize = _leaderboardController.LeaderboardUserDataList.Count;
                    _smallerThanExpected = true;
                }

                _prefabHeight = _prefab.GetComponent<RectTransform>().rect.height;
                _contentSize = _content.GetComponent<RectTransform>().sizeDelta;
                // Content height is one row per live row: 10 rows of 80 units give 800.
                _contentSize.y = _minChildSize * _prefabHeight;
                _content.GetComponent<RectTransform>().sizeDelta = _contentSize;

                // Fills places 1 to _minChildSize, leaving _place one past the last.
                for (var i = 0; i < _minChildSize; i++)
                {
                    var go = _prefab.Spawn(_content.transform);
                    FillElement(go.GetComponent<LeaderboardElement>(), _place);
                    ++_place;
                }

                // The first and last children are the rows that OnValueChanged watches and moves.
                _firstElement = _content.transform.GetChild(0).gameObject;
                _lastElement = _content.transform.GetChild(_minChildSize - 1).gameObject;

                _poolPrizeText.text = _leaderboardController.PoolPrize.ToString("n0");

                // Row corners are captured in AfterOpened, once opening has completed.
                Opened += AfterOpened;
                StartLeaderboardPopupCoroutine();
                StartStarCoroutine();
                return;
            }
            // On a failed response or an expired week, the popup closes and tells the player that
            // prizes are still being handed out.
            Close();
            Nav.Popup.Register(new GeneralInfoParams
            {
                Header = "THE WEEK HAS ENDED",
                MainText = "Prize distribution still continues. Please try again in a few seconds.",
                Button1Action = () => { Nav.Popup.ActivePopupView.ClosePopup(); Nav.Popup.Close(ContentType.GeneralInfo); },
                Button1Text = "OK",
                IsCloseable = true
            });
        }

        protected override void Close()
        {
            // This flag stops OnValueChanged from moving rows while closing; AfterClosed runs on
            // the Closed event.
            _isClosing = true;
            base.Close();
            Closed += AfterClosed;
            StopLeaderboardPopupCoroutine();
        }

        /// <summary>
        /// Caches the viewport corners used by every later scroll check. It also turns the grid
        /// layout off so rows can be placed by hand through anchoredPosition; the layout stays on
        /// if closing has already begun.
        /// </summary>
        private void AfterOpened()
        {
            _firstElement.GetComponent<RectTransform>().GetWorldCorners(_firstChildAnchors);
            _lastElement.GetComponent<RectTransform>().GetWorldCorners(_lastChildAnchors);
            Opened -= AfterOpened;

            _content.GetComponent<GridLayoutGroup>().enabled = _isClosing;
            _viewport.GetWorldCorners(_viewportAnchors);
        }

        /// <summary>
        /// Returns every spawned row to the pool and turns the grid layout back on so the next
        /// opening lays rows out itself. It also resets the scroll position, _place and the
        /// short-list flag.
        /// </summary>
        private void AfterClosed(bool result)
        {
            Closed -= AfterClosed;
            _prefab.RecycleAll();
            _content.GetComponent<GridLayoutGroup>().enabled = true;
            ResetScroll();
            _smallerThanExpected = false;

            Nav.Popup.Close(ContentType.Leaderboard);
        }

        #region STAR_ANIMATION
        private bool _allowStarAnimation = true;
        public CanvasGroup LeftWhiteStar, RightWhiteStar;

        private float starResizeDuration = 0.8f;
        private float starMaxScale = 1.5f;

        private Coroutine _starAnimationCoroutine;

        /// <summary>
        /// Guarded by the stored coroutine, so repeated calls do not start a second loop.
        /// </summary>
        public void StartStarCoroutine()
        {
            if (_starAnimationCoroutine != null) return;
            _starAnimationCoroutine = CoroutineController.Instance.StartChildCoroutine(StarAnimationCoroutine());
        }

        public void StopStarCoroutine()
        {
            if (_starAnimationCoroutine == null) return;
            CoroutineController.Instance.StopChildCoroutine(_starAnimationCoroutine);
        }

        /// <summary>
        /// Replays the star burst every 4 s while _allowStarAnimation is true.
        /// </summary>
        private IEnumerator StarAnimationCoroutine()
        {
            while (_allowStarAnimation)
            {
                PlayAnimation();
                yield return new WaitForSeconds(4f);
            }
        }

        /// <summary>
        /// Each burst resets both stars to a tenth of their size at full opacity, then grows them
        /// to 1.5 times while fading to zero over 0.8 s. They stay invisible for the remaining 3.2
        /// s of each 4 s cycle.
        /// </summary>
        private void PlayAnimation()
        {
            LeftWhiteStar.transform.localScale = new Vector3(.1f, .1f, .1f);
            LeftWhiteStar.GetComponent<CanvasGroup>().alpha = 1f;
            RightWhiteStar.transform.localScale = new Vector3(.1f, .1f, .1f);
            RightWhiteStar.GetComponent<CanvasGroup>().alpha = 1f;

            LeanTween.scale(LeftWhiteStar.gameObject, Vector3.one * starMaxScale, starResizeDuration);
            LeanTween.alphaCanvas(LeftWhiteStar, 0f, starResizeDuration);
            LeanTween.scale(RightWhiteStar.gameObject, Vector3.one * starMaxScale, starResizeDuration);
            LeanTween.alphaCanvas(RightWhiteStar, 0f, starResizeDuration);
        }
        #endregion

        /// <summary>
        /// Place is one-based, so place 1 reads index 0; even places get the background image,
        /// giving alternating rows.
        /// </summary>
        private void FillElement(LeaderboardElement element, int place)
        {
            var leaderboardUserData = _leaderboardController.LeaderboardUserDataList[place - 1];
            SetElement(ref element, leaderboardUserData);
            element.BackgroundImage.enabled = place % 2 == 0;
        }

        /// <summary>
        /// With no data for the active user, CurrentElement shows their name with no place, zero
        /// coins, place image 4 and no rank change. With data, a zero RankDifference is replaced by
        /// the value saved under PlayerRankingDif, which defaults to 0.
        /// </summary>
        private void SetCurrentElement()
        {
            if (_leaderboardController.ActiveLeaderboardUserData == null)
            {
                CurrentElement.PlaceText.text = string.Empty;
                CurrentElement.NameText.text = _gameController.ActiveUser.UserName;
                CurrentElement.GainedCoinText.text = "0";
                CurrentElement.SetPlaceImage(4);
                CurrentElement.SetRankDifference(0);
            }
            else
            {
                if (_leaderboardController.ActiveLeaderboardUserData.RankDifference == 0)
                {
                    _leaderboardController.ActiveLeaderboardUserData.RankDifference = PlayerPrefs.GetInt("PlayerRankingDif", 0);
                }
                SetElement(ref CurrentElement, _leaderboardController.ActiveLeaderboardUserData);
            }
        }

        private void SetElement(ref LeaderboardElement element, LeaderboardUserData leaderboardUserData)
        {
            // Null data or a null element is logged and leaves the row unchanged.
            if (leaderboardUserData == null)
            {
                _log.Error("Leaderboard Data is null", "SetElement");
                return;
            }
            if (element == null)
            {
                _log.Error("Element is null", "SetElement");
                return;
            }
            element.PlaceText.text = leaderboardUserData.Rank.ToString();

            element.SetPlaceImage(leaderboardUserData.Rank);
            element.NameText.text = leaderboardUserData.UserName;
            element.SetVIPCrown(leaderboardUserData.IsVip);
            // The rank change is forced to 0 for any user other than the active one whose rank is
            // beyond the list length, for example rank 51 in a list of 50. Otherwise the stored
            // RankDifference is shown.
            element.SetRankDifference((_leaderboardController.ActiveLeaderboardUserData == null || leaderboardUserData.UserID != _leaderboardController.ActiveLeaderboardUserData.UserID) && leaderboardUserData.Rank > _leaderboardController.LeaderboardUserDataList.Count ? 0 : leaderboardUserData.RankDifference);
            element.GainedCoinText.text = leaderboardUserData.Score.ToString("N0");
            // A missing texture is taken from the controller's profile image cache when the
            // platform ID is found there, and it is stored on the data for later refills.
            if (leaderboardUserData.FacebookTexture == null && !string.IsNullOrEmpty(leaderboardUserData.PlatformUserID) && _leaderboardController.UserProfileImageDictionary.ContainsKey(leaderboardUserData.PlatformUserID))
            {
                leaderboardUserData.FacebookTexture = _leaderboardController.UserProfileImageDictionary[leaderboardUserData.PlatformUserID];
            }
            
            if (leaderboardUserData.FacebookTexture != null)
            {
                element.FacebookProfileImage.sprite = leaderboardUserData.FacebookTexture.ConvertToSprite();
            }
            // The profile image is hidden when no texture was found.
            element.FacebookProfileImage.gameObject.SetActive(leaderboardUserData.FacebookTexture != null);
        }

        private void ResetScroll()
        {
            // Restarting _place at 1 makes the next build load from the top of the list; a
            // normalized position of 1 is the top of the scroll.
            _place = 1;
            _scrollRect.velocity = Vector2.zero;
            _scrollRect.verticalNormalizedPosition = 1;
        }

        public void OnValueChanged(Vector2 value)
        {
            // Row recycling is skipped while closing, and when every entry already has a row.
            if (_isClosing || _smallerThanExpected)
            {
                return;
            }
            _firstElement.GetComponent<RectTransform>().GetWorldCorners(_firstChildAnchors);
            _lastElement.GetComponent<RectTransform>().GetWorldCorners(_lastChildAnchors);

            // The first row's bottom edge has risen past the viewport top by more than
            // _threshold[0], meaning the user scrolled down.
            if (_firstChildAnchors[0].y > _viewportAnchors[1].y + _threshold[0])
            {
                // This runs only while entries remain below, that is, while the content is still
                // shorter than all entries stacked.
                if (_contentSize.y < _leaderboardController.LeaderboardUserDataList.Count * _prefabHeight)
                {
                    // The new row goes one window height below the old first row, which places it
                    // just under the current last row: with 10 rows of 80 units, a first row at y
                    // -40 sends the new row to -840.
                    var anchor = _firstElement.GetComponent<RectTransform>().anchoredPosition;
                    anchor.y -= _minChildSize * _prefabHeight;

                    _firstElement.Recycle();

                    _lastElement = _prefab.Spawn(_content.transform);
                    _lastElement.GetComponent<RectTransform>().anchoredPosition = anchor;

                    FillElement(_lastElement.GetComponent<LeaderboardElement>(), _place);
                    ++_place;

                    _lastElement.transform.SetAsLastSibling();
                    // Once the old first row is recycled, child 0 is the next row down.
                    _firstElement = _content.transform.GetChild(0).gameObject;

                    // Content grows by one row, so the scroll range keeps pace with the loaded
                    // places.
                    _contentSize.y += _prefabHeight;
                }

                _content.GetComponent<RectTransform>().sizeDelta = _contentSize;
            }

            // The last row's top edge has dropped below the viewport bottom by more than
            // _threshold[1], meaning the user scrolled up.
            if (_lastChildAnchors[1].y < _viewportAnchors[0].y - _threshold[1])
            {
                // This runs only when rows were added below the initial window, that is, while the
                // content is taller than _minChildSize rows.
                if (_contentSize.y > _minChildSize * _prefabHeight)
                {
                    var anchor = _lastElement.GetComponent<RectTransform>().anchoredPosition;
                    anchor.y += _minChildSize * _prefabHeight;

                    _lastElement.Recycle();

                    _firstElement = _prefab.Spawn(_content.transform);
                    _firstElement.GetComponent<RectTransform>().anchoredPosition = anchor;

                    // _place drops by one, then the row is filled with the place just above the
                    // window. With rows 6 to 15 shown and _place at 16, _place becomes 15 and
                    // place 5 is loaded, leaving rows 5 to 14.
                    FillElement(_firstElement.GetComponent<LeaderboardElement>(), (_place -= 1) - _minChildSize);
                    _firstElement.transform.SetAsFirstSibling();

                    _lastElement = _content.transform.GetChild(_minChildSize - 1).gameObject;

                    // Content shrinks by one row, back toward the initial window height.
                    _contentSize.y -= _prefabHeight;
                }

                _content.GetComponent<RectTransform>().sizeDelta = _contentSize;
            }
        }

        /// <summary>
        /// The countdown stops on pause and restarts on resume; restarting recomputes the remaining
        /// time from the clock.
        /// </summary>
        private void OnApplicationPause(bool isPaused)
        {
            if (isPaused)
            {
                StopLeaderboardPopupCoroutine();
            }
            else
            {
                StartLeaderboardPopupCoroutine();
            }
        }

        /// <summary>
        /// Losing focus stops the countdown and regaining focus restarts it, the same way as
        /// pausing and resuming.
        /// </summary>
        private void OnApplicationFocus(bool hasFocused)
        {
            if (hasFocused)
            {
                StartLeaderboardPopupCoroutine();
            }
            else
            {
                StopLeaderboardPopupCoroutine();
            }
        }

        /// <summary>
        /// Holds the running countdown; null means none is running, which lets Start skip
        /// duplicates and Stop return early.
        /// </summary>
        private Coroutine _leaderboardPopupCountdownCoroutine;
        private void StartLeaderboardPopupCoroutine()
        {
            if (_leaderboardPopupCountdownCoroutine != null) return;
            _leaderboardPopupCountdownCoroutine = CoroutineController.Instance.StartChildCoroutine(LeaderboardPopupCountdown());
        }

        private void StopLeaderboardPopupCoroutine()
        {
            if (_leaderboardPopupCountdownCoroutine == null) return;
            CoroutineController.Instance.StopChildCoroutine(_leaderboardPopupCountdownCoroutine);
            _leaderboardPopupCountdownCoroutine = null;
        }

        /// <summary>
        /// Remaining time is read from the game clock once per start, then reduced by one second
        /// per tick. Hours are total hours floored, so 1 day, 2 h, 5 min and 9 s shows 26:05:09.
        /// </summary>
        private IEnumerator LeaderboardPopupCountdown()
        {
            var timeDif = _nextResetTime - GameController.SlotDateTimeNow;
            // If the reset time has already passed, this logs it and ends without calling
            // TimeEnded.
            if (timeDif.TotalSeconds<0)
            {
                _log.Error("Time Dif: " + timeDif);
                yield break;
            }
            while (timeDif.TotalSeconds > 0)
            {
                _timeText.text = $"{Math.Floor(timeDif.TotalHours):00}:{timeDif.Minutes:00}:{timeDif.Seconds:00}";
                yield return new WaitForSeconds(1);
                timeDif = timeDif.Subtract(TimeSpan.FromSeconds(1));
            }
            TimeEnded();
        }

        /// <summary>
        /// Closes the active popup, then shows the week-ended notice; the notice's button only
        /// closes that notice.
        /// </summary>
        private void TimeEnded()
        {
            StopLeaderboardPopupCoroutine();
            _log.Write("Leaderboard countdown has ended.");
            Nav.Popup.CloseAndDo(() =>
            {
                Nav.Popup.Register(new GeneralInfoParams
                {
                    Header = "THE WEEK HAS ENDED",
                    MainText = "Prizes are being distributed. Leaderboard will be available in a few seconds.",
                    Button1Action = () =>
                    {
                        Nav.Popup.ActivePopupView.ClosePopup();
                    },
                    Button1Text = "OK",
                    IsCloseable = true
                });
            });
        }
    }
}
