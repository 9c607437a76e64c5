/*
 * Queues splash requests and plays them one at a time over the slot game. Show builds a start
 * action for each request and puts it in a queue. The ControlSplash coroutine waits for an entry,
 * runs it through ShowSplash and waits until the active animator reaches a state tagged "End". It
 * then hides the splash with a LeanTween shrink and restarts itself. The win splash also counts a
 * coin number up while the coin text grows, then pulses it. SkipButtonOnClick and HideCoin cut
 * these tweens short through the shared tween list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Dranolio.PanLog;
using Assets.Dranolio.PanNumber;
using Assets.Scripts.Controllers;
using Assets.Scripts.Model;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class SplashController : MonoBehaviour
{
    #region Privates

    private readonly PanLog _log = new PanLog("SplashController", DebugLevels.Log); 

    /// <summary>
    /// Type of the splash now on screen; it is set in ShowSplash and read by the skip, listener and
    /// hide switches, so it must be assigned before any of those run for a new splash.
    /// </summary>
    private SplashType _currentSplash;
    /// <summary>
    /// Pending requests in arrival order; the entry being shown has already been dequeued, so it is
    /// not counted here.
    /// </summary>
    private Queue<SplashInfo> _splashQueue;

    public Transform WinSplash;
    public Transform WinSplashCoin;
    public Transform CoinFountain;
    public Transform FiveInRowSplash;
    public Transform FreeSpinEndSplash;
    public Transform BonusGameSplash;
    public Transform BonusGameEndSplash;
    public Transform SplashBackground;
    public Transform FreeSpinSplash;
    public Transform JackpotSplash;


    public Transform Shine1;
    public Transform Shine2;

    public _2dxFX_Shiny_Reflect FreeSpinCircleShining;

    public Text FreeSpinEndText;
    public Text BonusGameEndText;
    public Text FreeSpinText;
    public TextMeshProUGUI WinSplashCoinTextMeshPro;
    private Vibrator vibrator;



    /// <summary>
    /// Animator of the splash now on screen. It is set inside each Show method, and ControlSplash
    /// polls it for the "End" tag.
    /// </summary>
    private Animator _currentAnimator;
    private Animator _winSplashAnimator;
    private Animator _coinFountainAnimator;
    private Animator _bonusGameAnimator;
    private Animator _bonusEndAnimator;
    private Animator _freeSpinEndAnimator;
    private Animator _fiveInRowAnimator;
    private Animator _freeSpinAnimator;
    private Animator _jackpotAnimator;

    /// <summary>
    /// Records that ShowSplash hid the slot's win lines, so HideCurrentSplash restores them only
    /// once, after the queue has emptied.
    /// </summary>
    private bool _linesHiddenBySplash;

    /// <summary>
    /// Shared counter for the free-spin-end and bonus-end splashes. Its text target is swapped per
    /// splash, and SplashCoinListener waits for it to finish.
    /// </summary>
    private PanNumber _splashNumber;
    private PanNumber _splashCoinNumber;

    #endregion

    public AudioClip FreeSpinWonAudioClip;
    public AudioClip FreeSpinAudioClip;
    public AudioClip BonusGameAudioClip;
    public AudioClip BonusGameWonAudioClip;
    public AudioClip WinSplashAudioClip;
    public AudioClip WinSplashCoinAudioClip;
    public AudioClip PingPongEffectAudioClip;
    public AudioClip FiveOfAKindAudioClip;
    public AudioClip JackpotAudioClip;

    

    /// <summary>
    /// Static, so listeners need no reference to this component. It is raised true in ShowSplash
    /// and false in HideCurrentSplash for every splash, even when more are queued.
    /// </summary>
    public static Action<bool> IsSplashActive;

    /// <summary>
    /// True from the first ShowSplash until ControlSplash finds the queue empty; while true, Update
    /// spins the two shine objects.
    /// </summary>
    public bool IsActive { get; set; }
    public GameObject SkipButton;
    public GameObject CoreSkipButton;

    public Toggle ShareToggle;

    /// <summary>
    /// Raised by Show on every request at enqueue time, before the splash is actually displayed.
    /// </summary>
    public event Action IncomingSplashAnimation;

    /// <summary>
    /// Raised by ControlSplash whenever it starts with an empty queue, including its first run from
    /// Start.
    /// </summary>
    public event Action AllSplashesEnd;

    /// <summary>
    /// Raised with true after the win, free-spin-end and bonus-end splashes finish shrinking.
    /// </summary>
    public event Action<bool> ShowWinAfterAllSplashesEnd;

    /// <summary>
    /// Every tween started for the win coin text, kept so that skip and HideCoin can cancel the
    /// whole chain by uniqueId.
    /// </summary>
    private List<LTDescr> _coinScaleAnimations;

    /// <summary>
    /// Set by the win tier in ShowWinSplash and read later by CoinScaler and PingPongEffectAnim. A
    /// win with no tier flag keeps the previous values, which start at zero.
    /// </summary>
    private float _increaseTime;
    private float _scaleRatio;

    /// <summary>
    /// Value of the splash being shown, copied in ShowSplash before the start action runs, so the
    /// win splash counts to this splash's amount.
    /// </summary>
    private long _coinAmount;
    /// <summary>
    /// Win amount captured when the win splash starts; HideWinSplash sends it as text with the
    /// share action.
    /// </summary>
    private long _value;
    /// <summary>
    /// Receives the tier flags in the order MegaWin, HugeWin, ExtraWin.
    /// </summary>
    public Action<bool[]> WinTypesAction;

    public GameObject FreeSpinEndTextBackground;
    public GameObject BonusGameWonTextBackground;

    #region MonoBehaviour

    /// <summary>
    /// Creates the counters, queue and animator references, starts the splash loop and shrinks
    /// every splash panel to zero scale. The loop blocks on an empty queue, so the objects created
    /// after it are ready before they are used.
    /// </summary>
    private void Start()
    {
        _splashNumber = new PanNumber();
        _splashCoinNumber = new PanNumber(WinSplashCoinTextMeshPro.GetComponent<TextMeshProUGUI>());

        _splashQueue = new Queue<SplashInfo>();
        _currentSplash = SplashType.None;
        _winSplashAnimator = WinSplash.GetComponent<Animator>();
        _coinFountainAnimator = CoinFountain.GetComponent<Animator>();
        _bonusGameAnimator = BonusGameSplash.GetComponent<Animator>();
        _bonusEndAnimator = BonusGameEndSplash.GetComponent<Animator>();
        _freeSpinEndAnimator = FreeSpinEndSplash.GetComponent<Animator>();
        _fiveInRowAnimator = FiveInRowSplash.GetComponent<Animator>();
        _freeSpinAnimator = FreeSpinSplash.GetComponent<Animator>();
        _jackpotAnimator = JackpotSplash.GetComponent<Animator>();

        // Started by name. Each pass handles one splash and is restarted by name from the hide
        // callbacks, so only one pass runs at a time.
        StartCoroutine("ControlSplash");

        WinSplash.localScale = Vector3.zero;
        FiveInRowSplash.localScale = Vector3.zero;
        FreeSpinEndSplash.localScale = Vector3.zero;
        BonusGameEndSplash.localScale = Vector3.zero;
        FreeSpinSplash.localScale = Vector3.zero;
        JackpotSplash.localScale = Vector3.zero;

        vibrator = new Vibrator();
        _coinScaleAnimations = new List<LTDescr>();
    }

    #region Update

    /// <summary>
    /// Both counters are advanced from here every frame; without this call they would never
    /// progress or report finished.
    /// </summary>
    private void Update()
    {
        _splashNumber.Update();
        _splashCoinNumber.Update();
        if (IsActive)
        {
            // Spins the shines in opposite directions at 16 degrees per second of frame time.
            Shine1.Rotate(0, 0, Time.deltaTime * 16);
            Shine2.Rotate(0, 0, -Time.deltaTime * 16);
        }
    }

    #endregion

    #endregion

    #region Public Methods

    /// <summary>
    /// Enqueues a splash and defers all of its work to a closure that ShowSplash runs when the
    /// entry reaches the front. For WinSplash, spinResult must be non-null because ShowWinSplash
    /// reads its flags. Value feeds the counter and, for FreeSpin, the displayed count.
    /// </summary>
    public void Show(SplashType splashType, long value = 0, SpinResult spinResult = null)
    {
        Action onSplashStart = null;
        // A type with no case here is still queued, with a null action, which ShowSplash skips.
        switch (splashType)
        {

            case SplashType.FiveInRow:
               onSplashStart = () =>
                {
                    AudioController.Instance.FadeOutGameBackgroundMusic(0.1f);
                    AudioController.Instance.PlayAudioClip(AudioClipType.Effect, FiveOfAKindAudioClip, false);
                    GameController.Instance.CurrentSceneSlotGame.ButtonEnable(false);
                    ShowFiveInRow();
                };
                break;

            case SplashType.WinSplash:
                onSplashStart = () =>
                {
                    AudioController.Instance.FadeOutGameBackgroundMusic(0.1f);
                    // Stored when the splash starts rather than when it is queued, so a later Show
                    // call cannot change the shared amount.
                    _value = value;
                    AudioController.Instance.PlayAudioClip(AudioClipType.Effect, WinSplashAudioClip, false, 0f, 1f, true);
                    AudioController.Instance.PlayAudioClip(AudioClipType.Effect, WinSplashCoinAudioClip, false,
                        0f, 1f, true);
                    GameController.Instance.CurrentSceneSlotGame.ButtonEnable(false);
                    ShowWinSplash(spinResult);

                };
                break;

            case SplashType.FreeSpin:
                onSplashStart = () =>
                {
                    AudioController.Instance.FadeOutGameBackgroundMusic(0.1f);
                    AudioController.Instance.PlayAudioClip(AudioClipType.Effect, FreeSpinAudioClip);
                    GameController.Instance.CurrentSceneSlotGame.ButtonEnable(false);
                    ShowFreeSpin(value);
                };
                break;

            case SplashType.FreeSpinEnd:
                onSplashStart = () =>
                {
                    AudioController.Instance.FadeOutGameBackgroundMusic(0.1f);
                    AudioController.Instance.PlayAudioClip(AudioClipType.Effect, FreeSpinWonAudioClip);
                    AudioController.Instance.PlayAudioClip(AudioClipType.Effect, WinSplashCoinAudioClip, false, 0f, 1f, true);
                    GameController.Instance.CurrentSceneSlotGame.ButtonEnable(false);
                    ShowFreeSpinEnd();
                };
                break;

            case SplashType.BonusGameStart:
                onSplashStart = () =>
                {
                    AudioController.Instance.FadeOutGameBackgroundMusic(0.1f);
                    AudioController.Instance.PlayAudioClip(AudioClipType.Effect, BonusGameAudioClip);
                    GameController.Instance.CurrentSceneSlotGame.ButtonEnable(false);
                    ShowBonusStart();
                };
                break;

            case SplashType.BonusGameEnd:
                onSplashStart = () =>
                {
                    AudioController.Instance.FadeOutGameBackgroundMusic(0.1f);
                    AudioController.Instance.PlayAudioClip(AudioClipType.Effect, BonusGameWonAudioClip);
                    AudioController.Instance.PlayAudioClip(AudioClipType.Effect, WinSplashCoinAudioClip, false,
                        0f, 1f, true);
                    GameController.Instance.CurrentSceneSlotGame.ButtonEnable(false);
                    ShowBonusEnd();
                };
                break;

            case SplashType.Jackpot:
                onSplashStart = () =>
                {
                    AudioController.Instance.FadeOutGameBackgroundMusic(0.1f);
                    AudioController.Instance.PlayAudioClip(AudioClipType.Effect, JackpotAudioClip);
                    GameController.Instance.CurrentSceneSlotGame.ButtonEnable(false);
                    ShowJackpot();
                };
                break;

        }

        if (IncomingSplashAnimation != null) IncomingSplashAnimation();

        _splashQueue.Enqueue(new SplashInfo
        {
            SplashType = splashType,
            Value = value,
            ActionToInvoke = onSplashStart
        });

    }

    /// <summary>
    /// Points the loop at the five-in-row animator, restores the panel's scale and fires its Splash
    /// trigger.
    /// </summary>
    private void ShowFiveInRow()
    {

        _currentAnimator = _fiveInRowAnimator;
        FiveInRowSplash.localScale = Vector3.one;


        FiveInRowSplash.gameObject.SetActive(true);
        _fiveInRowAnimator.SetTrigger("Splash");

    }

    /// <summary>
    /// Picks a tier that sets the counting time and final coin scale. It passes the tier flags to
    /// the win and fountain animators and to WinTypesAction. It then counts the coin text from 0 to
    /// _coinAmount while CoinScaler grows it.
    /// </summary>
    private void ShowWinSplash(SpinResult spinResult)
    {
        _currentAnimator = _winSplashAnimator;

        Shine1.gameObject.SetActive(false);
        Shine2.gameObject.SetActive(false);
        // Checked from highest to lowest, and the first true flag wins. For example, ExtraWin
        // gives 20.35 s and scale 1.65, HugeWin 13 s and 1.45, MegaWin 8.65 s and 1.3, and BigWin
        // 3.4 s and 1.25.
        if (spinResult.ExtraWin)
        {
            _log.Write("Extra Win: " + spinResult.ExtraWin);
            _increaseTime = 20.35f;
            _scaleRatio = 1.7f - 0.05f;
        }
        else if (spinResult.HugeWin)
        {
            _log.Write("Huge Win: " + spinResult.HugeWin);
            _increaseTime = 13f;
            _scaleRatio = 1.5f - 0.05f;
        }
        else if (spinResult.MegaWin)
        {
            _log.Write("Mega Win: " + spinResult.MegaWin);
            _increaseTime = 8.65f;
            _scaleRatio = 1.3f;
        }
        else if (spinResult.BigWin)
        {
            _log.Write("Big Win: " + spinResult.BigWin);
            _increaseTime = 3.4f;
            _scaleRatio = 1.25f;
        }
        // The gamble button is disabled during the splash; HideWinSplash enables it again when no
        // auto spins are left.
        if (GameController.Instance.BottomPanelController.GambleButton.gameObject.activeInHierarchy)
        {
            GameController.Instance.BottomPanelController.GambleButton.GetComponentInChildren<Button>().interactable = false;
        }
        
        WinSplash.gameObject.SetActive(true);
        WinSplashCoin.gameObject.SetActive(true);
        WinSplashCoinTextMeshPro.gameObject.SetActive(true);
        _winSplashAnimator.SetTrigger("Splash");
        _winSplashAnimator.SetBool("MegaWin", spinResult.MegaWin);
        _winSplashAnimator.SetBool("HugeWin", spinResult.HugeWin);
        _winSplashAnimator.SetBool("ExtraWin", spinResult.ExtraWin);
        CoinFountain.gameObject.SetActive(true);
        _coinFountainAnimator.SetTrigger("Splash");
        _coinFountainAnimator.SetBool("MegaWin", spinResult.MegaWin);
        _coinFountainAnimator.SetBool("HugeWin", spinResult.HugeWin);
        _coinFountainAnimator.SetBool("ExtraWin", spinResult.ExtraWin);
        _coinFountainAnimator.SetBool("HasEnded", false);

        if (WinTypesAction != null) WinTypesAction(new[] { spinResult.MegaWin, spinResult.HugeWin, spinResult.ExtraWin });

        // Reset to 0 before ChangeTo, so the count starts from zero. IncreaseTime matches the
        // duration of the coin's growth tween in CoinScaler.
        _splashCoinNumber.Current = 0;
        _splashCoinNumber.IncreaseTime = _increaseTime;

        _splashCoinNumber.ChangeTo(_coinAmount);

        WinSplash.localScale = Vector3.one;
        WinSplashCoin.transform.localScale = Vector3.one;

        CoinScaler(WinSplashCoinTextMeshPro.gameObject);
    }

    /// <summary>
    /// Acts only on the win, free-spin-end and bonus-end splashes; any other current type is
    /// ignored.
    /// </summary>
    public void SkipButtonOnClick()
    {
        switch (_currentSplash)
        {
            case SplashType.WinSplash:

                // Cancels the coin scale and pulse chain so that no pending completion restarts a
                // pulse or its sound after the skip.
                foreach (LTDescr item in _coinScaleAnimations)
                {
                    LeanTween.cancel(item.uniqueId);
                }

                _coinScaleAnimations.Clear();

                // The skip button is hidden until the coin reset in the completion below, which
                // limits it to one press per skip.
                SkipButton.gameObject.SetActive(false);
                WinSplash.transform.localScale = Vector3.zero;
                WinSplashCoin.transform.localScale = Vector3.zero;
                WinSplashCoin.gameObject.SetActive(false);
                _winSplashAnimator.SetTrigger("SkipSplash");
                _coinFountainAnimator.SetTrigger("SkipSplash");
                AudioController.Instance.StopAudioClip(AudioClipType.Effect);
                GameController.Instance.TopPanelController.CancelCoinTextAnimation();
                // ControlSplash hides the splash when the animator reaches "End" after the skip
                // trigger; the coin is reset once the panel's shrink time has passed.
                LeanTween.scale(WinSplash.gameObject, Vector3.zero, 0.3f).setOnComplete(() =>
                {
                    _splashCoinNumber.ClearAllAnimations();
                    _splashCoinNumber.Current = 0;
                    WinSplashCoinTextMeshPro.text = string.Empty + 0;
                    GameController.Instance.CurrentSceneSlotGame.ButtonEnable(true);
                    SkipButton.gameObject.SetActive(true);
                });
                break;

            case SplashType.FreeSpinEnd:
                // Clears the counter's animations and fires SkipSplash on the splash's animator.
                _splashNumber.ClearAllAnimations();
                _freeSpinEndAnimator.SetTrigger("SkipSplash");
                break;
            
            case SplashType.BonusGameEnd:
                _splashNumber.ClearAllAnimations();
                _bonusEndAnimator.SetTrigger("SkipSplash");
                break;
        }
    }

    #endregion

    #region Private Methods

    private void ShowFreeSpin(long value)
    {
        _currentAnimator = _freeSpinAnimator;

        FreeSpinSplash.localScale = Vector3.one;
        FreeSpinText.text = string.Empty + value;
        FreeSpinSplash.gameObject.SetActive(true);
        _freeSpinAnimator.SetTrigger("Splash");
    }

    /// <summary>
    /// Counting time is twice the total free-spin win measured in bets, capped at 10 s.
    /// </summary>
    private void ShowFreeSpinEnd()
    {
        _currentAnimator = _freeSpinEndAnimator;

        FreeSpinEndSplash.localScale = Vector3.one;
        _splashNumber.NumberText = FreeSpinEndText;
        // For example, wins 300 on a bet of 100 give 6 s; wins 1000 give 20, which is clamped to
        // 10. A zero bet with a positive win gives infinity, which the clamp also turns into 10.
        _splashNumber.IncreaseTime = GameController.Instance.CurrentSceneSlotGame.Slot.FreeSpinTotalWins / (float)GameController.Instance.CurrentSceneSlotGame.Slot.TotalBet * 2;
        if (_splashNumber.IncreaseTime >= 10)
        {
            _splashNumber.IncreaseTime = 10;
        }

        FreeSpinEndSplash.gameObject.SetActive(true);
        _freeSpinEndAnimator.SetTrigger("Splash");
    }

    private void ShowBonusStart()
    {
        _currentAnimator = _bonusGameAnimator;

        BonusGameSplash.localScale = Vector3.one;
        BonusGameSplash.gameObject.SetActive(true);
        _bonusGameAnimator.SetTrigger("Splash");
    }

    /// <summary>
    /// Same as ShowFreeSpinEnd, but the counting time comes from the bonus game win.
    /// </summary>
    private void ShowBonusEnd()
    {
        _currentAnimator = _bonusEndAnimator;

        BonusGameEndSplash.localScale = Vector3.one;
        _splashNumber.NumberText = BonusGameEndText;
        _splashNumber.IncreaseTime = GameController.Instance.CurrentSceneSlotGame.Slot.RealBonusGameWin / (float)GameController.Instance.CurrentSceneSlotGame.Slot.TotalBet * 2;
        if (_splashNumber.IncreaseTime >= 10)
        {
            _splashNumber.IncreaseTime = 10;
        }

        BonusGameEndSplash.gameObject.SetActive(true);
        _bonusEndAnimator.SetTrigger("Splash");
    }

    /// <summary>
    /// Runs right after _currentSplash is set. StartCoroutine executes it up to its first yield, so
    /// the switch sees the new splash. For the two end splashes, it shows the core skip button and
    /// waits for the counter to finish. It then stops the effect audio and fires "End" before
    /// hiding the button. Other types just end after one frame.
    /// </summary>
    IEnumerator SplashCoinListener()
    {
        switch (_currentSplash)
        {
            case SplashType.FreeSpinEnd:
            {
                CoreSkipButton.SetActive(true);
                yield return new WaitUntil(() => _splashNumber.IsFinished);
                AudioController.Instance.StopAudioClip(AudioClipType.Effect, true);
                _freeSpinEndAnimator.SetTrigger("End");
                CoreSkipButton.SetActive(false);
                break;
            }
            case SplashType.BonusGameEnd:
            {
                CoreSkipButton.SetActive(true);
                yield return new WaitUntil(() => _splashNumber.IsFinished);
                AudioController.Instance.StopAudioClip(AudioClipType.Effect, true);
                _bonusEndAnimator.SetTrigger("End");
                CoreSkipButton.SetActive(false);
                break;
            }

            default:
                yield return null;
                break;
            

        }
    }

    /// <summary>
    /// Raises the static IsSplashActive callback if anything is subscribed.
    /// </summary>
    void FireIsSplashActiveEvent(bool isSplashActive)
    {
        if (IsSplashActive != null)
        {
            IsSplashActive(isSplashActive);
        }
    }

    /// <summary>
    /// Gives a soft vibration, then shows the jackpot panel and fires its Splash trigger.
    /// </summary>
    private void ShowJackpot()
    {
        _currentAnimator = _jackpotAnimator;

        JackpotSplash.localScale = Vector3.one;
        vibrator.Vibrate(Vibrator.Intensity.Soft, 500L);
        JackpotSplash.gameObject.SetActive(true);
        _jackpotAnimator.SetTrigger("Splash");
        
    }

    /// <summary>
    /// Runs once the current animator is in an "End"-tagged state. The shared background, shines
    /// and win lines are restored only when nothing else is queued, so splashes in a row keep the
    /// background up. The per-type hide then decides when the loop continues.
    /// </summary>
    private void HideCurrentSplash(System.Action onComplete)
    {
        if (_splashQueue.Count == 0)
        {
            SplashBackground.gameObject.SetActive(false);
            Shine1.gameObject.SetActive(false);
            Shine2.gameObject.SetActive(false);
            if (_linesHiddenBySplash)
            {
                GameController.Instance.CurrentSceneSlotGame.Slot.StartShowWinsCoroutine(false);
                _linesHiddenBySplash = false;
            }
        }
        // Sent for every hide, so subscribers see false between queued splashes before ShowSplash
        // sends true again.
        FireIsSplashActiveEvent(false);

        switch (_currentSplash)
        {
            case SplashType.FiveInRow:
                HideFiveInRow(onComplete);
                break;

            case SplashType.WinSplash:
                HideWinSplash(onComplete);
                break;
            case SplashType.FreeSpin:
                HideFreeSpin(onComplete);
                break;

            case SplashType.FreeSpinEnd:
                HideFreeSpinEnd(onComplete);
                break;

            case SplashType.BonusGameStart:
                HideBonusGameStarted(onComplete);
                break;

            case SplashType.BonusGameEnd:
                HideBonusEnd(onComplete);
                break;

            case SplashType.Jackpot:
                HideJackpot(onComplete);
                break;
        }
    }

    /// <summary>
    /// Restarts ControlSplash directly after the shrink instead of calling onComplete, so the
    /// ButtonEnable(true) in that callback is not run here.
    /// </summary>
    private void HideJackpot(System.Action onComplete)
    {
        LeanTween.scale(JackpotSplash.gameObject, Vector3.zero, 0.3f).setEase(LeanTweenType.easeInBack).setOnComplete(() =>
        {
            JackpotSplash.gameObject.SetActive(false);
            StartCoroutine("ControlSplash");
        });
    }

    private void HideBonusGameStarted(System.Action onComplete)
    {
        LeanTween.scale(BonusGameSplash.gameObject, Vector3.zero, 0.3f).setEase(LeanTweenType.easeInBack).setOnComplete(() =>
        {
            BonusGameSplash.gameObject.SetActive(false);
            StartCoroutine("ControlSplash");
        });
    }

    /// <summary>
    /// After the shrink, resumes the loop through onComplete and then asks for the win display.
    /// </summary>
    private void HideBonusEnd(System.Action onComplete)
    {
        LeanTween.scale(BonusGameEndSplash.gameObject, Vector3.zero, 0.3f).setEase(LeanTweenType.easeInBack).setOnComplete(() =>
        {
            BonusGameEndSplash.gameObject.SetActive(false);
            onComplete();
            if (ShowWinAfterAllSplashesEnd != null) ShowWinAfterAllSplashesEnd(true);
        });
    }

    private void HideFreeSpinEnd(System.Action onComplete)
    {
        LeanTween.scale(FreeSpinEndSplash.gameObject, Vector3.zero, 0.3f).setEase(LeanTweenType.easeInBack).setOnComplete(
        () =>
        {
            FreeSpinEndSplash.gameObject.SetActive(false);
            onComplete();
            if (ShowWinAfterAllSplashesEnd != null) ShowWinAfterAllSplashesEnd(true);

        });
    }

    private void HideFreeSpin(System.Action onComplete)
    {
        LeanTween.scale(FreeSpinSplash.gameObject, Vector3.zero, 0.3f).setEase(LeanTweenType.easeInBack).setOnComplete(
        () =>
        {
            FreeSpinSplash.gameObject.SetActive(false);
            onComplete();
        });
    }

    /// <summary>
    /// Starts the share action first, but only with the toggle on and the active user accepted by
    /// the social controller. Two 0.3 s shrinks then run: the panel shrink resumes the loop and
    /// restores the bottom controls, and the coin shrink only deactivates the coin.
    /// </summary>
    private void HideWinSplash(System.Action onComplete)
    {
        if (ShareToggle.isOn && GameController.Instance.SocialController.IsCorrectUser(GameController.Instance.ActiveUser.PlatformUserID))
        {
            GameController.Instance.SocialController.StartFacebookShareAction(OpenGraphTypes.BigWin,
                _value.ToString());
        }

        LeanTween.scale(WinSplash.gameObject, Vector3.zero, 0.3f).setEase(LeanTweenType.easeInBack).setOnComplete(() =>
        {
            WinSplash.gameObject.SetActive(false);
            AudioController.Instance.PlayAudioClip(AudioClipType.Slot, null, false, 0f, 0.3f, false);
            onComplete();
            GameController.Instance.CurrentSceneSlotGame.ButtonEnable(true);
            GameController.Instance.BottomPanelController.GambleButton.gameObject.SetActive(true);
            // The gamble button is made interactable again only when no auto spins remain;
            // otherwise it stays as ShowWinSplash left it.
            if (GameController.Instance.BottomPanelController.GambleButton.gameObject.activeInHierarchy && BE.SceneSlotGame.Instance.AutoSpinLeft <= 0)
            {
                GameController.Instance.BottomPanelController.GambleButton.GetComponentInChildren<Button>().interactable = true;
            }
            if (ShowWinAfterAllSplashesEnd != null) ShowWinAfterAllSplashesEnd(true);
        });

        LeanTween.scale(WinSplashCoin.gameObject, Vector3.zero, 0.3f).setEase(LeanTweenType.easeInBack).setOnComplete(() =>
        {
            WinSplashCoin.gameObject.SetActive(false);
        });
    }

    private void HideFiveInRow(System.Action onComplete)
    {
        LeanTween.scale(FiveInRowSplash.gameObject, Vector3.zero, 0.3f).setEase(LeanTweenType.easeInBack).setOnComplete(() => {
            FiveInRowSplash.gameObject.SetActive(false);
            onComplete();
        });
    }

    /// <summary>
    /// Prepares the shared state, then runs the queued closure. The order matters: _currentSplash
    /// must be set before SplashCoinListener starts, and _coinAmount before the action, which reads
    /// it in ShowWinSplash.
    /// </summary>
    private void ShowSplash(SplashInfo splashInfo)
    {
        // Win lines hidden here are restored in HideCurrentSplash only once the queue has drained,
        // through _linesHiddenBySplash.
        if (GameController.Instance.CurrentSceneSlotGame.Slot.AllLinesSet)
        {
            _linesHiddenBySplash = true;
            GameController.Instance.CurrentSceneSlotGame.Slot.HideWins();
            GameController.Instance.CurrentSceneSlotGame.Slot.HideAllLines();
        }

        // Zeroes the shared counter and starts it toward this splash's value. The free-spin-end
        // and bonus-end actions then point it at their own text.
        _splashNumber.Current = 0;

        SplashBackground.gameObject.SetActive(true);

        FireIsSplashActiveEvent(true);
        IsActive = true;
        Shine1.gameObject.SetActive(true);
        Shine2.gameObject.SetActive(true);
        _currentSplash = splashInfo.SplashType;

        _splashNumber.ChangeTo(splashInfo.Value);
        StartCoroutine("SplashCoinListener");
        _coinAmount = splashInfo.Value;
        if (splashInfo.ActionToInvoke != null) splashInfo.ActionToInvoke();
    }

    /// <summary>
    /// Number of splashes still waiting, not counting the one on screen.
    /// </summary>
    public int GetSplashQueueCount()
    {
        return _splashQueue.Count;
    }

    #endregion

    #region Coroutine

    /// <summary>
    /// One pass handles one splash. It reports the end when the queue is empty, waits for a request
    /// and shows it. It then waits for the "End" tag and hides it. The hide callbacks start the
    /// next pass.
    /// </summary>
    private IEnumerator ControlSplash()
    {
        if (_splashQueue.Count == 0)
        {
            IsActive = false;
            if (AllSplashesEnd != null) AllSplashesEnd();
        }


        // Blocks here indefinitely until Show enqueues something; the pass does nothing else
        // meanwhile.
        yield return new WaitWhile(() => _splashQueue.Count == 0);

        ShowSplash(_splashQueue.Dequeue());

        // Polls layer 0 of the animator chosen by the start action every frame. This needs an
        // action that set _currentAnimator.
        yield return new WaitUntil(() => _currentAnimator.GetCurrentAnimatorStateInfo(0).IsTag("End"));

        // This callback starts the next pass and re-enables the slot buttons. Only the hides that
        // call onComplete run it.
        HideCurrentSplash(() =>
        {
            StartCoroutine("ControlSplash");
            GameController.Instance.CurrentSceneSlotGame.ButtonEnable(true);
        });
    }

    /// <summary>
    /// Pops the coin text from 0 to full size in 0.6 s, then grows it to _scaleRatio over
    /// _increaseTime, matching the count, and then starts the pulses. Each tween is recorded as it
    /// is created, so a skip at any stage can cancel it.
    /// </summary>
    private void CoinScaler(GameObject coinText)
    {
        coinText.transform.localScale = Vector3.zero;
        _coinScaleAnimations.Add(LeanTween.scale(coinText, Vector3.one, 0.6f).setOnComplete(() =>
        {
            _coinScaleAnimations.Add(LeanTween.scale(coinText, new Vector2(_scaleRatio, _scaleRatio), _increaseTime).setOnComplete(()=> {
                PingPongEffectAnim(coinText);
            }));
        }));
    }

    /// <summary>
    /// Plays three pulses, each starting after the previous one completes. Each pulse runs from
    /// _scaleRatio to _scaleRatio + 0.25 and back in 0.35 s steps, so MegaWin pulses 1.3 to 1.55.
    /// Each pulse schedules the ping sound 0.35 s after it begins, and the last pulse fades out the
    /// effect audio over 0.3 s.
    /// </summary>
    private void PingPongEffectAnim(GameObject coinText)
    {
        GameController.Instance.DoAfterGivenTime(0.35f, () => {
            AudioController.Instance.PlayAudioClip(AudioClipType.Effect,PingPongEffectAudioClip);
        });
        _coinScaleAnimations.Add(LeanTween.scale(coinText, new Vector3(_scaleRatio + 0.25f, _scaleRatio + 0.25f, 1), 0.35f).setFrom(new Vector3(_scaleRatio, _scaleRatio, 1)).setRepeat(2).setLoopPingPong().setOnComplete(() => {
            GameController.Instance.DoAfterGivenTime(0.35f, () => {
                AudioController.Instance.PlayAudioClip(AudioClipType.Effect, PingPongEffectAudioClip);
            });
            _coinScaleAnimations.Add(LeanTween.scale(coinText, new Vector3(_scaleRatio + 0.25f, _scaleRatio + 0.25f, 1), 0.35f).setFrom(new Vector3(_scaleRatio, _scaleRatio, 1)).setRepeat(2).setLoopPingPong().setOnComplete(() => {
                GameController.Instance.DoAfterGivenTime(0.35f, () => {
                    AudioController.Instance.PlayAudioClip(AudioClipType.Effect, PingPongEffectAudioClip);
                });
                _coinScaleAnimations.Add(LeanTween.scale(coinText, new Vector3(_scaleRatio + 0.25f, _scaleRatio + 0.25f, 1), 0.35f).setFrom(new Vector3(_scaleRatio, _scaleRatio, 1)).setRepeat(2).setLoopPingPong().setOnComplete(() => {
                    AudioController.Instance.StopAudioClip(AudioClipType.Effect, false, 0.3f);
                }));
            }));
        }));
    }
    
    /// <summary>
    /// Cancels the whole coin tween chain, then shrinks the coin text to zero in 0.3 s.
    /// </summary>
    public void HideCoin()
    {
        foreach (var item in _coinScaleAnimations)
        {
            LeanTween.cancel(item.uniqueId);
        }

        _coinScaleAnimations.Clear();

        LeanTween.scale(WinSplashCoinTextMeshPro.gameObject, Vector3.zero, 0.3f);
    }

    public void ShareToggleOnChange()
    {
        Debug.Log("Share toggled.");
    }

    #endregion
}
