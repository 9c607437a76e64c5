/*
 * Runs a jackpot wheel-of-fortune sequence of up to three wheels on top of a slot game.
 * ShowJackpotWofCoroutine raises the open event and waits until the slot and its overlays are
 * idle. On the next fixed update it loads each wheel view with its values and the server's reward
 * indexes, then shows the panel. The minor wheel spins first. When a view raises SpinIsEnded,
 * SpinningIsFinishedAction either slides to the next wheel and spins it when the reward is -1, or
 * opens a claim popup whose close callback hides the panel. JackpotWofData and JackpotResponse
 * must be set before the coroutine starts.
 */
using Assets.Dranolio.PanLog;
using Assets.Dranolio.PanNavigation.Models;
using Assets.Scripts.Controllers;
using Assets.Scripts.Jackpot;
using Assets.Scripts.Jackpot.JackpotWof;
using Assets.Scripts.Model.DTO;
using SlotExtraLibrary;
using System;
using System.Collections;
using UnityEngine;

public class Jackpot_WofController : MonoBehaviour
{
    private readonly PanLog _log = new PanLog("WofController", DebugLevels.Log);

    /// <summary>
    /// Captured when the spin prizes are set, and written as the jackpot's startDate only when a
    /// wheel lands on its own jackpot.
    /// </summary>
    private DateTime _jackpotDate;

    public event Action JackpotOpenEvent;

    public event Action JackpotClosedEvent;

    /// <summary>
    /// Static, so it is raised for every instance with the response's win type and total prize each
    /// time a claim popup opens, whatever the wheel showed.
    /// </summary>
    public static event Action<JackpotTypes, long> JackpotRewardClaimed;

    /// <summary>
    /// Each view's SpinIsEnded is wired to SpinningIsFinishedAction in InitializeJackpotWof.
    /// </summary>
    public Jackpot_WofView MinorWofView;
    public Jackpot_WofView MajorWofView;
    public Jackpot_WofView GrandWofView;

    /// <summary>
    /// Read by Jackpot_WofReward.SetReward to draw wheel slots; KeyRewardImage marks slots with
    /// value -1.
    /// </summary>
    public Sprite MinorRewardImage;
    public Sprite MajorRewardImage;
    public Sprite GrandRewardImage;
    public Sprite KeyRewardImage;

    public AudioClip WofAudioClip;

    public GameObject WofCircleParticle;
    public GameObject WinObjects;


    public AudioSource JackpotAudioSource;

    public bool IsActive { get; set; }
    public bool IsInitialized { get; set; }
    public Jackpot_WofData JackpotWofData { get; set; }
    public JackpotResponseDTO JackpotResponse { get; set; }
    /// <summary>
    /// IsWofSpinning and IsWofSpinned are set to true by Jackpot_WofView.SpinWof, not by this
    /// class.
    /// </summary>
    public bool IsWofSpinning { get; set; }
    public bool IsWofSpinned { get; set; }
    public long TotalPrize { get; set; }
    /// <summary>
    /// Jackpot_WofView.SpinWof reads this to choose which response index the wheel lands on, so it
    /// must be set before a view's SpinWof runs.
    /// </summary>
    public JackpotWofTypes CurrentSpinningWof { get; set; }

    private GameController _gameController { get { return GameController.Instance; } }

    /// <summary>
    /// Undoes the button lock from OnEnable; HideJackpot reaches this by deactivating the object.
    /// </summary>
    void OnDisable()
    {
        StopCoroutine("ShowJackpotWofCoroutine");
        GameController.Instance.CurrentSceneSlotGame.ButtonEnable(true);
    }

    void OnEnable()
    {
		GameController.Instance.CurrentSceneSlotGame.ButtonEnable(false);
    }

	/// <summary>
	/// Guarded by IsInitialized, because subscribing a second time would run
	/// SpinningIsFinishedAction twice for each spin end.
	/// </summary>
	public void InitializeJackpotWof()
	{
        if (IsInitialized)
		{
			return;
		}

        _log.Write("Initialize Jackpot Wof", string.Empty);

        MinorWofView.SpinIsEnded += SpinningIsFinishedAction;
        MajorWofView.SpinIsEnded += SpinningIsFinishedAction;
        GrandWofView.SpinIsEnded += SpinningIsFinishedAction;

        IsInitialized = true;
	}

	public IEnumerator ShowJackpotWofCoroutine()
	{
        if (JackpotOpenEvent != null)
		{
			JackpotOpenEvent();
		}

		yield return new WaitForSeconds(1);

        // The wheel waits until no reel spin, splash, popup, bonus game, double game or payment
        // screen is active, so it never opens over another flow.
        yield return new WaitUntil(() =>
                                   !_gameController.CurrentSceneSlotGame.Slot.SpinController.InSpin &&
                                   !_gameController.SplashController.IsActive &&
                                   Nav.Popup.ActivePopupView == null &&
									!_gameController.CurrentSceneSlotGame.Slot.InBonusGame &&
                                   !_gameController.DoubleGame.gameObject.activeInHierarchy &&
                                   !_gameController.PaymentSceneController.IsOpened);
        
        IsActive = true;
		IsWofSpinning = false;

        GameController.Instance.CurrentSceneSlotGame.Slot.HideWins();
        GameController.Instance.CurrentSceneSlotGame.Slot.HideAllLines();
        // Assigning the views' JackpotWofValue must come before SetWofSpinPrizes, which indexes
        // into those values; SetWofSlotPrizesValues reads JackpotWofData directly.
        _gameController.DoAfterFixedUpdate(() =>
        {
            if (!IsInitialized)
            {
                InitializeJackpotWof();
            }
            MinorWofView.JackpotWofValue = JackpotWofData.MinorWofValues;
            MajorWofView.JackpotWofValue = JackpotWofData.MajorWofValues;
            GrandWofView.JackpotWofValue = JackpotWofData.GrandWofValues;

            SetWofSlotPrizesValues();
            SetWofSpinPrizes();

            ShowJackpot();
        });
	}

	void ShowJackpot()
	{
        _log.Write("Show Jackpot", string.Empty);

        gameObject.SetActive(true);
        GameController.Instance.TopPanelController.SetTopMenuButtonsInteractabilities(false);
		GameController.Instance.CurrentSceneSlotGame.ButtonEnable(false);

		// Slide animations move the wheels, so each show starts again from the stored positions.
		MinorWofView.transform.localPosition = MinorWofView.InitialPosition;
		MajorWofView.transform.localPosition = MajorWofView.InitialPosition;
		GrandWofView.transform.localPosition = GrandWofView.InitialPosition;

		// Slot music is swapped for the mini-game clip here, and HideJackpot swaps it back.
		_gameController.AudioController.StopAudioClip(AudioClipType.Slot);
		AudioController.Instance.PlayAudioClip(AudioClipType.MiniGame, JackpotAudioSource.clip);

		IsWofSpinned = false;
		SpinCanStart();
	}

	/// <summary>
	/// Reverses ShowJackpot: it restores audio, raises the closed event, re-enables the top menu
	/// and deactivates the object.
	/// </summary>
	public void HideJackpot()
	{
        IsActive = false;
		IsWofSpinning = false;

		_gameController.AudioController.StopAudioClip(AudioClipType.MiniGame);
        JackpotAudioSource.Stop();
		AudioController.Instance.PlayAudioClip(AudioClipType.Slot, null);

        FireJackpotClosedEvent();

        StopCoroutine("ShowJackpotWofCoroutine");
        GameController.Instance.TopPanelController.SetTopMenuButtonsInteractabilities(true);
		gameObject.SetActive(false);
	}

	/// <summary>
	/// Only the minor wheel is unlocked here; the other wheels are unlocked in SpinNextWof when
	/// their turn comes.
	/// </summary>
	public void SpinCanStart()
	{
		MinorWofView.CompletedImage.gameObject.SetActive(false);
		MinorWofView.LockObjects.gameObject.SetActive(false);

        CurrentSpinningWof = JackpotWofTypes.MinorWof;

		ArrangeAnimationsAndParticles(true);
        _gameController.DoAfterGivenTime(1f, MinorWofView.SpinWof);
	}

	public void SetWofSpinPrizes()
	{
		_jackpotDate = GameController.SlotDateTimeNow;
        _log.Write("JACKPOT DATE :: " + _jackpotDate, string.Empty);
        
        // The first index is used without a check, so it must be within MinorWofValues.data. Later
        // wheels take part only when their index is 0 or more, so a negative value leaves that
        // wheel inactive with its old Reward.
        MinorWofView.Reward = MinorWofView.JackpotWofValue.data[JackpotResponse.firstJackpotWofRewardIndex];

		if (JackpotResponse.secondJackpotWofRewardIndex >= 0)
		{
			MajorWofView.Reward = MajorWofView.JackpotWofValue.data[JackpotResponse.secondJackpotWofRewardIndex];
			MajorWofView.IsActive = true;
		}

		if (JackpotResponse.thirdJackpotWofRewardIndex >= 0)
		{
			GrandWofView.Reward = GrandWofView.JackpotWofValue.data[JackpotResponse.thirdJackpotWofRewardIndex];
			GrandWofView.IsActive = true;
		}

		// The total comes straight from the response and is not summed from the wheel rewards.
		TotalPrize = JackpotResponse.totalJackpotPrize;

        _log.Write("!!! MinorWof Wof Reward :: " + MinorWofView.Reward, string.Empty);
        _log.Write("!!! MajorWof Wof Reward :: " + MajorWofView.Reward, string.Empty);
        _log.Write("!!! GrandWof Wof Reward :: " + GrandWofView.Reward, string.Empty);
        _log.Write("Total Prize :: " + JackpotResponse.totalJackpotPrize, string.Empty);
	}

	public void SetWofSlotPrizesValues()
	{
		MinorWofView.DefineWofSlotsRewardsValues(JackpotWofData.MinorWofValues.data);
		MajorWofView.DefineWofSlotsRewardsValues(JackpotWofData.MajorWofValues.data);
		GrandWofView.DefineWofSlotsRewardsValues(JackpotWofData.GrandWofValues.data);
	}

	private void SpinningIsFinishedAction(JackpotWofTypes jackpotWofType)
	{
		_log.Write("Spinning is finished: " + jackpotWofType, string.Empty);
        ArrangeAnimationsAndParticles(false);

		switch (jackpotWofType)
		{
			case JackpotWofTypes.MinorWof:
				MinorWofView.CompletedImage.gameObject.SetActive(true);

				// A -1 (key) result moves on to the next wheel. The popup is registered at 0 s,
				// closed at 1.5 s, and the slide runs at 2.5 s. SpinNextWof runs at 2 s, restarts
				// the particles at 3.3 s and spins at 3.5 s.
				if (MinorWofView.Reward == -1)
				{
					CurrentSpinningWof = JackpotWofTypes.MajorWof;

					Nav.Popup.Register(ContentType.Wof, NavigationType.Pop);
					GameController.Instance.DoAfterGivenTime(1.5f, () =>
					{
						Nav.Popup.ActivePopupView.ClosePopup();

						GameController.Instance.DoAfterGivenTime(1f, () =>
                        {
							_gameController.AudioController.PlayAudioClip(AudioClipType.Effect, GameController.Instance.JackpotController.WheelSlideAudioClip);

							// The wheels rotate positions: minor leaves to the right, major comes
							// to the center and grand moves to the left.
							MinorWofView.PlayNextWheelAnimation(JackpotWofPositionAnimTypes.CenterToRight);
							MajorWofView.PlayNextWheelAnimation(JackpotWofPositionAnimTypes.LeftToCenter);
							GrandWofView.PlayNextWheelAnimation(JackpotWofPositionAnimTypes.RightToLeft);
						});
					});

					GameController.Instance.DoAfterGivenTime(2f, () =>
					{
						SpinNextWof(CurrentSpinningWof);
					});
				}
				else if (MinorWofView.Reward == (int)JackpotTypes.Minor)
				{
					// Landing on the wheel's own jackpot code passes true, so ShowClaimRewardPopup
					// also stamps the jackpot's start date.
					ShowClaimRewardPopup(true, jackpotWofType);
				}
				else
				{
					ShowClaimRewardPopup();
				}
				break;
			case JackpotWofTypes.MajorWof:
				MajorWofView.CompletedImage.gameObject.SetActive(true);

				if (MajorWofView.Reward == -1)
				{
					CurrentSpinningWof = JackpotWofTypes.GrandWof;

					Nav.Popup.Register(ContentType.Wof, NavigationType.Pop);
					GameController.Instance.DoAfterGivenTime(1.5f, () =>
					{
						Nav.Popup.ActivePopupView.ClosePopup();

						GameController.Instance.DoAfterGivenTime(1f, () =>
                        {
							_gameController.AudioController.PlayAudioClip(AudioClipType.Effect, GameController.Instance.JackpotController.WheelSlideAudioClip);
							// The second slide is the first one shifted by one position, which
							// brings grand to the center.
							MinorWofView.PlayNextWheelAnimation(JackpotWofPositionAnimTypes.RightToLeft);
							MajorWofView.PlayNextWheelAnimation(JackpotWofPositionAnimTypes.CenterToRight);
							GrandWofView.PlayNextWheelAnimation(JackpotWofPositionAnimTypes.LeftToCenter);
						});
					});

					GameController.Instance.DoAfterGivenTime(2f, () =>
					{
						SpinNextWof(CurrentSpinningWof);
					});
				}
				else if (MajorWofView.Reward == (int)JackpotTypes.Major)
				{
					ShowClaimRewardPopup(true, jackpotWofType);
				}
				else
				{
					ShowClaimRewardPopup();
				}
				break;
			case JackpotWofTypes.GrandWof:
				// Grand is the last wheel, so every result ends in a claim popup.
				IsWofSpinning = false;
				GrandWofView.CompletedImage.gameObject.SetActive(CurrentSpinningWof == JackpotWofTypes.GrandWof);

				if (GrandWofView.Reward == (int)JackpotTypes.Grand)
				{
					ShowClaimRewardPopup(true, jackpotWofType);
				}
				else
				{
					ShowClaimRewardPopup();
				}
				break;
		}
	}

	/// <summary>
	/// A wheel spins only when its value list is non-empty and SetWofSpinPrizes marked it active.
	/// For grand, CurrentSpinningWof was already set by SpinningIsFinishedAction.
	/// </summary>
	private void SpinNextWof(JackpotWofTypes wofType)
	{
		_gameController.DoAfterGivenTime(1.3f, () =>
		{
			ArrangeAnimationsAndParticles(true);
		});

		switch (wofType)
		{
			case JackpotWofTypes.MajorWof:
				if (JackpotWofData.MajorWofValues.data.Count > 0 && MajorWofView.IsActive)
				{
					MajorWofView.ArrangeLockObjects(false);

                    CurrentSpinningWof = JackpotWofTypes.MajorWof;

					_gameController.DoAfterGivenTime(1.5f, MajorWofView.SpinWof);
				}
				break;
			case JackpotWofTypes.GrandWof:
				if (JackpotWofData.GrandWofValues.data.Count > 0 && GrandWofView.IsActive)
				{
					GrandWofView.ArrangeLockObjects(false);

					_gameController.DoAfterGivenTime(1.5f, GrandWofView.SpinWof);
				}
				break;
		}
	}

	/// <summary>
	/// The popup type and the claimed-event data come from the response's winJackpotType, not from
	/// the wheel parameters.
	/// </summary>
	void ShowClaimRewardPopup(bool isRewardJackpot = false, JackpotWofTypes wofType = JackpotWofTypes.MinorWof)
	{
		var winJackpotType = (JackpotTypes) JackpotResponse.winJackpotType;

		if (JackpotRewardClaimed != null)
		{
			JackpotRewardClaimed(winJackpotType, JackpotResponse.totalJackpotPrize);
		}

		if (isRewardJackpot)
		{
			var jackpotDataDto = GameController.Instance.JackpotController.GetJackpotData(BE.SceneSlotGame.Instance.Slot.SlotMachine.Id);
			// wofType is cast to an index into values, so the JackpotWofTypes order must match
			// the order of values.
			jackpotDataDto.values[(int)wofType].startDate = _jackpotDate;
		}

		// Closing either popup hides the panel and re-enables the slot buttons.
		Action<bool> closeCallBack = status =>
		{
			HideJackpot();
			GameController.Instance.CurrentSceneSlotGame.ButtonEnable(true);
		};

		// A None win opens the plain claim popup; any other type opens the winner popup.
		if (winJackpotType == JackpotTypes.None)
		{
			Nav.Popup.Register(new JackpotWofClaimParams
			{
				RewardAmount = JackpotResponse.totalJackpotPrize,
				JackpotType = JackpotTypes.None,
				CloseCallback = closeCallBack
			});
		}
		else
		{
			Nav.Popup.Register(new JackpotWinnerParams
			{
				RewardAmount = JackpotResponse.totalJackpotPrize,
				JackpotType = winJackpotType,
				CloseCallback = closeCallBack
			});
		}
	}

	private void FireJackpotClosedEvent()
	{
		if (JackpotClosedEvent != null)
		{
			JackpotClosedEvent();
		}
	}

	private void ArrangeAnimationsAndParticles(bool isActive)
	{
        _log.Write("Arrange animations and particles start", string.Empty);
		if (isActive)
		{
			// The tween ping-pongs WinObjects' local Y between its current value and 198 every 0.7
			// s until it is cancelled.
			LeanTween.moveLocalY(WinObjects, 198f, 0.7f).setFrom(WinObjects.transform.localPosition.y).setLoopType(LeanTweenType.pingPong);
		}
		else
		{
			// Cancelling is needed because the ping-pong loop has no end of its own.
			LeanTween.cancel(WinObjects);   
		}

        _log.Write("Arrange animations and particles start1", string.Empty);

        WinObjects.SetActive(isActive);
		WofCircleParticle.SetActive(isActive);
        _log.Write("Arrange animations and particles end", string.Empty);
	}
}
