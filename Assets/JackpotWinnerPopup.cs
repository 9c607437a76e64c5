/*
 * Shows a jackpot win: the reward counts up on screen while a money sound plays, and one of three
 * tier images marks the jackpot type. Open sets up the counter and the images, and FixedUpdate
 * then advances the counter and starts or stops the sound. Collect adds the reward to the player's
 * gold, closes the popup and, when the share toggle is on and the active user passes the social
 * check, starts a share carrying the reward amount.
 */
using Assets.Dranolio.PanNavigation.Models;
using Assets.Dranolio.PanNumber;
using Assets.Scripts.Controllers;
using Assets.Scripts.Jackpot;
using UnityEngine;
using UnityEngine.UI;

public class JackpotWinnerPopup : PopupView
{
    #region Fields

    public Text RewardAmountText;

    public Toggle ShareToggle;
    public Image ShareToggleTick;

    public Image GrandJackpotImage;
    public Image MajorJackpotImage;
    public Image MinorJackpotImage;

    /// <summary>
    /// Created anew on each Open and advanced in FixedUpdate.
    /// </summary>
    private PanNumber _rewardAmountPanNumber;
    private long _rewardAmount;

    #endregion

    #region Getter / Setter

    private GameController _gameController
    {
        get { return GameController.Instance; }
    }

    #endregion

    // ReSharper disable once EmptyConstructor
    public JackpotWinnerPopup() { }

    #region MonoBehaviour

    /// <summary>
    /// The counter is stepped on every fixed update. The sound plays only while the number is still
    /// changing, sound is on and the game is in play; in any other case a playing sound is stopped.
    /// The isPlaying check keeps the clip from restarting on every step.
    /// </summary>
    private void FixedUpdate()
    {
        _rewardAmountPanNumber.Update();
        if (_rewardAmountPanNumber.InChange && _gameController.AudioController.SoundStatus == SoundStatus.On && _gameController.IsInGame)
        {
            if (!_gameController.AudioController.EarnMoneyAudioSource.isPlaying)
            {
                _gameController.AudioController.EarnMoneyAudioSource.Play();
            }
        }
        else if (_gameController.AudioController.EarnMoneyAudioSource.isPlaying)
        {
            _gameController.AudioController.EarnMoneyAudioSource.Stop();
        }
    }

    #endregion
    
    protected override void Open(NavParams args)
    {
        base.Open(args);

        var parameters = (JackpotWinnerParams)args;

        _rewardAmount = parameters.RewardAmount;

        CloseCallback = parameters.CloseCallback;
        OpenCallback = parameters.OpenCallback;


        _rewardAmountPanNumber = new PanNumber(RewardAmountText, 3.1f, 1.0f, 1);
        // Only the JackpotWinner content type touches the tier images. All three are hidden first,
        // so a JackpotType other than Grand, Major or Minor leaves none shown.
        if (parameters.ContentType == ContentType.JackpotWinner)
        {
            GrandJackpotImage.gameObject.SetActive(false);
            MajorJackpotImage.gameObject.SetActive(false);
            MinorJackpotImage.gameObject.SetActive(false);
            switch (parameters.JackpotType)
            {
                case JackpotTypes.Grand:

                    GrandJackpotImage.gameObject.SetActive(true);
                    break;
                case JackpotTypes.Major:

                    MajorJackpotImage.gameObject.SetActive(true);
                    break;
                case JackpotTypes.Minor:

                    MinorJackpotImage.gameObject.SetActive(true);
                    break;
            }
        }

        gameObject.SetActive(true);

        // The count-up starts only after the object is active, so FixedUpdate begins advancing it
        // from the next step.
        _rewardAmountPanNumber.ChangeTo(_rewardAmount);

        ShareToggle.gameObject.SetActive(GameController.Instance.SocialController.IsCorrectUser(GameController.Instance.ActiveUser.PlatformUserID));
    }

    public void ShareToggleChanged(bool toggleValue)
    {
        ShareToggleTick.gameObject.SetActive(toggleValue);
    }

    public void CollectButtonClick()
    {
        // The full reward is credited at once, whatever value the counter shows at that moment.
        GameController.Instance.SetGold(GameController.Instance.GetGold() + _rewardAmount);
        ClosePopup();

        // The user check is repeated here, so a share starts only if the user still passes it at
        // collect time.
        if (ShareToggle.isOn && GameController.Instance.SocialController.IsCorrectUser(GameController.Instance.ActiveUser.PlatformUserID))
        {
            GameController.Instance.SocialController
               .StartFacebookShareAction(OpenGraphTypes.Jackpot, new[] { _rewardAmount.ToString() });
        }
    }
}
