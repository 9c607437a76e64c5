/*
 * Shows a jackpot reward claim with a counting reward number, a money sound while it counts, a
 * tier image and a share toggle. Open builds the counter, sets the share toggle's visibility from
 * the active user's social check and shows the image that matches the jackpot type. FixedUpdate
 * then advances the counter and plays or stops the sound. Collect credits the reward, closes the
 * popup and may start a share of the amount.
 */
using Assets.Dranolio.PanNavigation.Models;
using Assets.Dranolio.PanNumber;
using Assets.Scripts.Controllers;
using Assets.Scripts.Jackpot;
using UnityEngine;
using UnityEngine.UI;

public class JackpotWofRewardClaimPopup : PopupView
{
    #region Fields

    public Text RewardAmountText;

    public Toggle ShareToggle;
    public Image ShareToggleTick;

    public Image GrandJackpotImage;
    public Image MajorJackpotImage;
    public Image MinorJackpotImage;
    
    /// <summary>
    /// Created anew on each Open and read on every fixed step afterwards.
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
    public JackpotWofRewardClaimPopup() { }

    #region MonoBehaviour

    /// <summary>
    /// Each fixed step advances the counter. The earn sound plays while the number is changing,
    /// sound is on and the game is in play, and is stopped as soon as any of these fails, such as
    /// when the count reaches the reward.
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

        var parameters = (JackpotWofClaimParams)args;

        _rewardAmount = parameters.RewardAmount;

        CloseCallback = parameters.CloseCallback;
        OpenCallback = parameters.OpenCallback;

        _rewardAmountPanNumber = new PanNumber(RewardAmountText, 3.1f, 1.0f, 1);

        // The toggle is shown only for a user the social controller accepts; the same check guards
        // the share on collect.
        ShareToggle.gameObject.SetActive(GameController.Instance.SocialController.IsCorrectUser(GameController.Instance.ActiveUser.PlatformUserID));

        // For any other content type the three images keep whatever visibility they already had.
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

        // The count-up starts once the object is active, so the next fixed update begins the
        // animation.
        _rewardAmountPanNumber.ChangeTo(_rewardAmount);
    }

    public void ShareToggleChanged(bool toggleValue)
    {
        ShareToggleTick.gameObject.SetActive(toggleValue);
    }

    public void CollectButtonClick()
    {
        // Gold is credited before the popup closes; the close callback runs once, from OnClosed
        // after the shrink.
        GameController.Instance.SetGold(GameController.Instance.GetGold() + _rewardAmount);
        ClosePopup();

        // The shared text is the raw reward number with no grouping, for example "25000".
        if (ShareToggle.isOn && GameController.Instance.SocialController.IsCorrectUser(GameController.Instance.ActiveUser.PlatformUserID))
        {
            GameController.Instance.SocialController
               .StartFacebookShareAction(OpenGraphTypes.Jackpot, new[] { _rewardAmount.ToString() });
        }
    }
}
