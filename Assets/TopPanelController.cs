using Assets.Dranolio.PanFacebook;
using Assets.Dranolio.PanLog;
using Assets.Dranolio.PanNavigation.Models;
using Assets.Dranolio.PanNumber;
using Assets.Scripts;
using Assets.Scripts.Controllers;
using ParticlePlayground;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

// ReSharper disable once CheckNamespace
public class TopPanelController : MonoBehaviour
{
    public Text BudgetText; // the Text we are updating the budget to.

    public AudioSource EarnMoneyAudioSource; // An audio source to play the slot machine gaining sound in.

    public Image LevelFill; // The xp bar images

    public GameObject LevelBar;
    public GameObject AvatarHolder;

    // ReSharper disable once InconsistentNaming

    //The primary piggy bank fill image
    public Image PigBankFill;

    public GameObject PiggyBankButtonGameObject; // gameobject of the piggy bank initial button
    public GameObject PiggyBankXpBarGameObject; // gameobject of the piggy bank xp bar
    public GameObject StoreButtonGameObject; // gameobject of the store button
    public GameObject MenuButton; // gameobject of the hamburger menu Button
    public PlaygroundParticlesC[] DiamodParticles; // Particles animating the level up process

    public Text XpText; // The text showing the current amount of player's xp.
    public Text LevelText; // Text showing the player's number.
    public Text LevelSummaryText;
    public RectTransform LevelDetails; // UI elements containing level info
    public Image DefaultAvatar;
    public Image FbImage;
    public Image VIPCrown;

    public Texture2D FbProfileImageTexture; // texture of the fbImage

    [HideInInspector] public PanNumber Gold; // the number we use to convert the budget count up\down

    private GameController _gameController; //Super Controller
    private PayTableController _payTableController; // Responsible to control PayTable
    private SlotMachineDTO _currentSlot; // Current Slot we are playing.
    private LevelController _levelController; // The current level controller.
    private long _currentLevelCap; // the current player's level xp maximum (in order to calculate the fill lever)
    private long _currentPigBankCap; // the current player's pig bank maximum (in order to calculate the fill lever)
    private int _deltaLevelUp; // How many times the user have level up between current level and last known level
    private int _particleIndex; // we calculate particle look by comparing with this index
    private bool _isLevelDetailsActive; // if level details are displayed.

    private bool _isAvailable; // Is actually used to play sound, we use this only we are sure the gold screen is increasing.

    private readonly PanLog _log = new PanLog(typeof(TopPanelController).Name, DebugLevels.Log); // Used to log.

    private bool _isLoggedIn; // This is only used to if there is a user registered to fb or not.  

    private int _levelSummaryLevel = 0;

    private int _playerProfileTargetActiveTabIndex = 0; // Target active tab index for player's profile when they click on image. (will be used after we open the profile screen.)

    /// <summary>
    /// This variable will hold the activity status(whether the buttons are interactive or not) of the 
    /// top menu buttons.
    /// </summary>
    public bool IsButtonsActive { get; set; }

    /// <summary>
    /// Called first
    /// </summary>
    private void Start()
    {
        // Get Game Controller from game singleton.
        _gameController = GameController.Instance;
        _gameController.GoldChanged += OnGoldChanged;
        _gameController.GeneralDataReceived += OnGeneralDataReceived;
        FacebookController.OverrideAccountToFacebookCompleted += OnFacebookOperationCompleted;

        _levelController = _gameController.LevelController;
        _levelController.XpChanged += OnXpChanged;
        _levelController.PigBankChanged += OnPigBankChanged;
        _levelController.LevelUp += OnLevelUp;
        _gameController.StoreController.SubscriptionVerified += StoreControllerOnSubscriptionVerified;
        _gameController.FacebookController.CurrentUserImageFetched += GetProfileImageResponseEvent;

        PanFB.LoggedInCompleted += PanFbOnLoggedInCompleted;
        PanFB.UserLoggedOut += OnUserLoggedOut;
        _payTableController = _gameController.PayTableController;
        // Gold must exist before the first Update, since Update calls it every frame. 1.5 seconds
        // is the default count-up time, the same value used outside a slot.
        Gold = new PanNumber(BudgetText, 1.5f);
        LevelFill.fillAmount = 0;
        PigBankFill.fillAmount = 0;

        IsButtonsActive = true;
    }

    /// <summary>
    /// Normal Game Loop
    /// </summary>
    private void Update()
    {
        // Advances the displayed budget one frame toward its target. Gold.InChange below stays
        // true while the count is still moving.
        Gold.Update(); // Update the Gold Count.

        // Check if we need to play the soundsource.
        if (_isAvailable && Gold.InChange && _gameController.AudioController.SoundStatus == SoundStatus.On && _gameController.IsInGame)
        {
            // play it
            if (!EarnMoneyAudioSource.isPlaying) EarnMoneyAudioSource.Play();
        }
        else
        {
            // stop it.
            if (EarnMoneyAudioSource.isPlaying) EarnMoneyAudioSource.Stop();
        }
    }

    private void OnGeneralDataReceived ()
    {
        _log.Write("OnGeneralDataReceived IsVip: " + _gameController.ActiveUser.IsVIP, string.Empty);
        VIPCrown.gameObject.SetActive(_gameController.ActiveUser.IsVIP);

        _currentLevelCap = _levelController.GetCurrentLevelCap();
        _currentPigBankCap = _levelController.GetCurrentPigBankCap();

        // Cancels running tweens so an older, slower tween cannot overwrite the fill that is set
        // below.
        LeanTween.cancel(LevelFill.gameObject); // STOP ALL LEVEL FILL TWEENS!
        LeanTween.cancel(PigBankFill.gameObject); // STOP ALL PIG BANK FILL TWEENS!

        ChangeLevelFill(_levelController.GetCurrentXp());
        ChangePigBankFill(_gameController.ActiveUser.PiggyBank);

        UpdateLevelSummary((int)GameController.Instance.ActiveUser.Level);
    }

    private void OnFacebookOperationCompleted(bool isSuccessful)
    {
        if (!isSuccessful)
        {
            return;
        }

        OnGeneralDataReceived();
    }

    private void OnLevelUp(int level, int oldLevel)
    {
        // Read by XpChanged, which sets it back to 0 as it takes the count, so a level-up out of a
        // spin (a claimed quest, which changes no pig bank) is counted once.
        _deltaLevelUp = level - oldLevel;
        // Reloaded at every level-up, since a claimed quest's is followed by no pig bank change.
        _currentPigBankCap = _levelController.GetCurrentPigBankCap();
        // The handler removes itself, so each level-up keeps this subscription only until the next
        // lobby open.
        LobbyController.LobbyOpened += LobbyControllerOnLobbyOpened;
    }

    /// <summary>
    /// The function will set the top panel's level details.
    /// </summary>
    /// <param name="level"></param>
    private void UpdateLevelSummary(int level)
    {
        _levelSummaryLevel = level;
        LevelSummaryText.text = $"Lv. {level}";

    }

    private void OnXpChanged(long xp)
    {
        // The per-level animation takes about 1 second per level, so it runs as a coroutine
        // instead of blocking the event.
        CoroutineController.Instance.StartChildCoroutine(XpChanged(xp));
    }

    private IEnumerator XpChanged(long xp)
    {
        LeanTween.cancel(LevelFill.gameObject); // STOP ALL LEVEL FILL TWEENS!

        // Taken once: the next xp change counts only the level-ups after this one.
        var levelCount = _deltaLevelUp;
        _deltaLevelUp = 0;

        // Each gained level fills to full in 0.5 s, bumps the shown level, reloads the cap, then
        // drains to empty over 0.5 s. For 2 levels that is about 2 s before the final fill.
        while (levelCount > 0)
        {
            LeanTween.value(LevelFill.gameObject, LevelFill.fillAmount, 1f, 0.5f).setOnUpdate(value =>
            {
                LevelFill.fillAmount = value;
            });
            yield return new WaitForSeconds(0.5f);
            // Counts up from the last shown level, one step per gained level.
            UpdateLevelSummary(++_levelSummaryLevel);
            levelCount--;
            // Reloaded so that the final ChangeLevelFill divides by the new level's cap.
            _currentLevelCap = _levelController.GetCurrentLevelCap();

            LeanTween.value(LevelFill.gameObject, LevelFill.fillAmount, 0f, 0.4f).setOnUpdate(value =>
            {
                LevelFill.fillAmount = value;
            });
            yield return new WaitForSeconds(0.5f);
        }

        // after everything is completed, finish the animation with fill amount.
        ChangeLevelFill((long)_gameController.ActiveUser.Xp);
    }

    private void OnPigBankChanged(long pigBank)
    {
        LeanTween.cancel(PigBankFill.gameObject); // STOP ALL PIG FILL TWEENS 

        // After a spin's level-up the pig bank first fills to full. Only then is the real amount
        // shown.
        if (_levelController.IsLevelUp)
        {
            LeanTween.value(PigBankFill.gameObject, PigBankFill.fillAmount, 1f, 0.5f).setOnUpdate(value =>
            {
                PigBankFill.fillAmount = value;
            }).setOnComplete(() =>
            {
                ChangePigBankFill(_gameController.ActiveUser.PiggyBank); // since pig bank will always change when we call an xp change, update this accordingly.
            });
        }
        else
        {
            ChangePigBankFill(_gameController.ActiveUser.PiggyBank); // since pig bank will always change when we call an xp change, update this accordingly.
        }
    }

    /// <summary>
    /// Changes the level fill according to current xp.
    /// </summary>
    /// <param name="xp"></param>
    private void ChangeLevelFill(long xp)
    {
        // The ratio of xp to the level cap. For example, 300 xp with a 1200 cap gives 0.25. This
        // is float division, so a cap of 0 does not throw.
        var fillAmount = xp / (float)_currentLevelCap;

        DiamodParticles[_particleIndex].emit = false;
        DiamodParticles[_particleIndex].loop = false;

        // Alternates between particle systems 0 and 1, so DiamodParticles needs at least two
        // entries. The old one stops emitting while the new one starts.
        _particleIndex = (_particleIndex + 1) % 2;

        DiamodParticles[_particleIndex].emit = true;
        DiamodParticles[_particleIndex].loop = true;

        // Fewer particles are masked as the bar fills. A fill of 0.25 gives 25 - 6 = 19, because
        // the product is truncated. The scatter width becomes 2 × 0.25 = 0.5.
        DiamodParticles[_particleIndex].particleMask = 25 - (int)(fillAmount * 25);
        DiamodParticles[_particleIndex].sourceScatterMax = new Vector3(2 * fillAmount, 0.3f, 0);

        DiamodParticles[_particleIndex].RefreshScatter();

        // the actual wait.
        _gameController.DoAfterFixedUpdate(() =>
        {
            // The bar tween starts only after the next fixed update, after the particle change
            // above.
            LeanTween.value(LevelFill.gameObject, LevelFill.fillAmount, fillAmount, 1.5f).setOnUpdate(value =>
            {
                LevelFill.fillAmount = value;
            });
        });
    }

    /// <summary>
    /// Changes the pig bank fill according to current bank amount.
    /// </summary>
    /// <param name="bankAmount"></param>
    private void ChangePigBankFill(long bankAmount)
    {
        // For example, a bank of 500 with a cap of 2000 tweens to 0.25 over 0.5 s.
        var fillAmount = bankAmount / (float)_currentPigBankCap;

        LeanTween.value(PigBankFill.gameObject, PigBankFill.fillAmount, fillAmount, 0.5f).setOnUpdate(value =>
        {
            PigBankFill.fillAmount = value;
        });
    }

    /// <summary>
    /// Change the gold count on the top screen.
    /// Usually, header_Gold Change only, except after playing a few games.
    /// Also Gold is updated using a number so that other sources may affect that number. (for animation purposes)
    /// </summary>
    /// <param name="newGold"></param>
    /// <param name="speed"></param>
    private void OnGoldChanged(long newGold, float speed)
    {
        // The coin sound in Update is allowed only when the new total is above the displayed one.
        _isAvailable = Gold.Current < newGold;
        if (GameController.Instance.CurrentSlotGame != null)
        {
            // The count-up time is twice the win-to-bet ratio, capped at 10 s. A win of 1500 on a
            // bet of 500 takes 6 s, and 10000 on 500 takes 10 s.
            Gold.IncreaseTime = Mathf.Min((float)_gameController.CurrentSlotGame.TotalSpinWin / _gameController.CurrentSlotGame.TotalBet * 2.0f, 10.0f);

            // Any speed other than 1 replaces the ratio-based time. A speed of exactly 1 means the
            // ratio is used.
            if (speed != 1f)
            {
                Gold.IncreaseTime = speed;
            }
        }
        else
        {
            // Outside a slot the time is always 1.5 s, whatever speed was passed.
            Gold.IncreaseTime = 1.5f;
        }
        Gold.ChangeTo(newGold);
    }

    public void CancelCoinTextAnimation()
    {
        // if _game controller is null, return fast.
        if (_gameController.CurrentSlotGame == null || _gameController.CurrentSlotGame.TotalSpinWin <= 0) return;

        // pass if sceneslotgame is null.
        if (_gameController.CurrentSceneSlotGame != null)
        {
            Gold.ClearAllAnimations();
            _gameController.CurrentSceneSlotGame.Win.ClearAllAnimations();
        }
    }

    /// <summary>
    /// Un toggle the menu.
    /// </summary>
    public void OnMenuClicked()
    {
        // Clears the win lines and win particles before the menu covers the reels.
        if (_gameController.IsInGame)
        {
            _gameController.CurrentSceneSlotGame.Slot.HideAllLines();
            _gameController.CurrentSceneSlotGame.Slot.StopShowWinsCoroutine();
            _gameController.CurrentSceneSlotGame.Slot.HideWinsParticles();

        }

        if (_gameController.TopMenuController.gameObject.activeInHierarchy)
        {
            
            _gameController.TopMenuController.gameObject.SetActive(false);
        }
        else
        {
            // Lines and wins that are still shown are hidden again before the menu opens.
            if (GameController.Instance.CurrentSceneSlotGame != null)
            {
                if (GameController.Instance.CurrentSceneSlotGame.Slot.AllLinesSet ||
                GameController.Instance.CurrentSceneSlotGame.Slot.IsWonLinesShown)
                {
                    GameController.Instance.CurrentSceneSlotGame.Slot.HideWins();
                    GameController.Instance.CurrentSceneSlotGame.Slot.HideAllLines();
                }
            }
            _gameController.TopMenuController.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// toggles pay table opening.
    /// </summary>
    public void OpenPayTable()
    {
        _payTableController.ShowPayTable();
    }

    /// <summary>
    /// On Click 
    /// </summary>
    public void BuyButtonClick()
    {
        GameController.Instance.PaymentSceneController.OpenStore(PaymentPlace.Store);
    }

    /// <summary>
    /// Sets the activity status of the top menu buttons.
    /// </summary>
    public void SetTopMenuButtonsInteractabilities(bool isActive)
    {
        IsButtonsActive = isActive;

        _gameController.TopMenuController.LobbyButton.GetComponent<Button>().interactable = isActive;
        _gameController.TopMenuController.PayTableButton.GetComponent<Button>().interactable = isActive;
        _gameController.TopMenuController.ContactUsButton.GetComponent<Button>().interactable = isActive;
        _gameController.TopMenuController.RateUsButton.GetComponent<Button>().interactable = isActive;

        PiggyBankButtonGameObject.GetComponent<Button>().interactable = isActive;
        PiggyBankXpBarGameObject.GetComponent<Button>().interactable = isActive;
        AvatarHolder.GetComponent<Button>().interactable = isActive;
        StoreButtonGameObject.GetComponent<Button>().interactable = isActive;
        MenuButton.GetComponent<Button>().interactable = isActive;
        LevelBar.GetComponent<Button>().interactable = isActive;
        AvatarHolder.GetComponent<Button>().interactable = isActive;
    }

    public void ShowProfilePopup (int activeTabIndex) {
        // Stored so that a later parameterless ShowProfilePopup reuses this tab.
        _playerProfileTargetActiveTabIndex = activeTabIndex;
        ShowProfilePopup();
    }

    public void ShowProfilePopup () {
        var profileParams = new ProfileParams
        {
            IsMyProfile = true,
            ActiveTabIndex = _playerProfileTargetActiveTabIndex
        };
        Nav.Popup.Register(profileParams);
    }


    private void LobbyControllerOnLobbyOpened()
    {
        LobbyController.LobbyOpened -= LobbyControllerOnLobbyOpened;
    }

    //Called when Piggy Button Is pressed
    public void PiggyButtonClick()
    {
        var piggyBankModalParams = new NavParams(ContentType.PiggyBank)
        {
            CloseCallback = isSucess =>
            {
            }
        };
        Nav.Popup.Register(piggyBankModalParams);
    }

    private void OnUserLoggedOut()
    {
        // Removes itself, so later logouts no longer reach this handler.
        PanFB.UserLoggedOut -= OnUserLoggedOut;
        ToggleFbProfileImage(false);
    }

    private void ToggleFbProfileImage(bool isLoggedIn)
    {
        DefaultAvatar.gameObject.SetActive(!isLoggedIn);
        FbImage.gameObject.SetActive(isLoggedIn);

        // FbProfileImageTexture must already hold the fetched texture.
        // GetProfileImageResponseEvent assigns it before calling this.
        if (isLoggedIn) FbImage.sprite = FbProfileImageTexture.ConvertToSprite();
    }

    #region fb_account_overriding

    private void GetProfileImageResponseEvent(Texture2D texture2D)
    {
        FbProfileImageTexture = texture2D;
        ToggleFbProfileImage(true);
    }

    private void PanFbOnLoggedInCompleted(bool isLoggedIn)
    {
        _isLoggedIn = isLoggedIn;
    }

    #endregion
    
    #region VIP
    private void StoreControllerOnSubscriptionVerified(bool isVip, bool statusChanged)
    {
        _log.Error("StoreControllerOnSubscriptionVerified: isVip " + isVip, string.Empty);
        _log.Error("StoreControllerOnSubscriptionVerified: statusChanged " + statusChanged, string.Empty);

        // Nothing changes unless the VIP status actually flipped.
        if(!statusChanged)
        {
            return;
        }

        _gameController.DoAfterFixedUpdate(() =>
        {
            // Becoming VIP doubles every pig bank cap and losing it halves them. Since the shared
            // caps are rescaled in place, each status change compounds.
            double capMultiplier = isVip ? 2.0 : 0.5;

            VIPCrown.gameObject.SetActive(isVip);

            _log.Error("BEFORE: Current Pig Bank cap is : " + _currentPigBankCap, string.Empty);
            _log.Error("BEFORE: PiggyBank value is : " + _gameController.ActiveUser.PiggyBank, string.Empty);

            foreach(var levelCap in _levelController.GameInfo.LevelCaps)
            {
                // Floor plus the int cast can lose one on an odd cap. For example, 1001 × 0.5
                // gives 500, and doubling that gives back 1000.
                levelCap.pigBankCap = (int)Math.Floor(levelCap.pigBankCap * capMultiplier);
            }

            // Starts from empty so the tween below animates up to the new ratio.
            PigBankFill.fillAmount = 0;
            _currentPigBankCap = _levelController.GetCurrentPigBankCap();
            _gameController.ActiveUser.PiggyBank = Math.Min(_gameController.ActiveUser.PiggyBank,_currentPigBankCap); // User might already have more than new cap so we are normalizing it to cap.

            _log.Error("MINIFIYNG: Piggy: " + _gameController.ActiveUser.PiggyBank + " Cap: " + _currentPigBankCap,string.Empty);
            _log.Error("AFTER: Current Pig Bank cap is : " + _currentPigBankCap, string.Empty);
            _log.Error("AFTER: PiggyBank value is : " + _gameController.ActiveUser.PiggyBank, string.Empty);
            ChangePigBankFill(_gameController.ActiveUser.PiggyBank);
        });
    }
    #endregion
}
