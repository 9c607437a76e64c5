/*
 * Drives one wheel. DefineWofSlotsRewardsValues labels the slots and resets the rotation. SpinWof
 * turns the wheel toward the response index chosen by the controller's CurrentSpinningWof and
 * raises SpinIsEnded with this view's own JackpotWofType when the tween ends.
 * PlayNextWheelAnimation slides the wheel between positions by swapping animator controllers.
 * OnEnable resets the scale, locks the wheel and hides the completed mark.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Controllers;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Jackpot.JackpotWof
{
	public class Jackpot_WofView : MonoBehaviour
	{
		public JackpotWofTypes JackpotWofType;

		/// <summary>
		/// A public delegate field; the controller adds SpinningIsFinishedAction to it.
		/// </summary>
		public Action<JackpotWofTypes> SpinIsEnded;

		public JackpotWofValue JackpotWofValue;

		public List<Jackpot_WofReward> WofRewards;

		public int CurrentSlot { get; set; }
		/// <summary>
		/// Maps slot index to value, rebuilt on every define call so repeated calls never add
		/// duplicate keys.
		/// </summary>
		public Dictionary<int, int> JackpotWofSlotsRewards;

		public GameObject WofWheel;

		public RectTransform LockObjects;
		public RectTransform CompletedImage;
		public GameObject WinObjects;

		/// <summary>
		/// Set to true by the controller only when the response gives this wheel an index of 0 or
		/// more; SpinNextWof refuses to spin a wheel that is not active.
		/// </summary>
		public bool IsActive = false;

		public int Reward { get; set; }
		public int MoveCount { get; set; }
		
		public Animator WofPositionAnimator;
		public RuntimeAnimatorController RightToLeft;
		public RuntimeAnimatorController CenterToRight;
		public RuntimeAnimatorController LeftToCenter;

		public Vector3 InitialPosition;
		public List<Transform> WinParticleTransforms;

        private Jackpot_WofController _jackpotWofController
        {
            get { return GameController.Instance.JackpotWofController; }
        }

        private GameController _gameController
        {
			get { return GameController.Instance; }
        }

		void OnEnable()
		{
			ResetUI();
			ArrangeLockObjects(true);

			if(CompletedImage != null)
			{
				CompletedImage.gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// WofRewards must have at least as many entries as the list, or indexing throws partway
		/// through.
		/// </summary>
		public void DefineWofSlotsRewardsValues(List<int> wofSlotRewards)
		{
			JackpotWofSlotsRewards = new Dictionary<int, int>();

			for (int i = 0; i < wofSlotRewards.Count; i++)
			{
				JackpotWofSlotsRewards.Add(i, wofSlotRewards[i]);
				WofRewards[i].SetReward(wofSlotRewards[i]);
			}

			SetWofPosition();
		}

		private void SetWofPosition()
		{
			WofWheel.transform.rotation = Quaternion.identity;
		}

		public void SpinWof()
		{
			_jackpotWofController.IsWofSpinning = true;
			_jackpotWofController.IsWofSpinned = true;

			_gameController.AudioController.PlayAudioClip(AudioClipType.Effect, GameController.Instance.JackpotController.WheelAudioClip);

			var rewardIndex = 0;
			// The angle is always measured from slot 0, which holds because SetWofPosition reset
			// the rotation to identity.
			CurrentSlot = 0;

			switch (_gameController.JackpotWofController.CurrentSpinningWof)
			{
				case JackpotWofTypes.MinorWof:
					rewardIndex = _jackpotWofController.JackpotResponse.firstJackpotWofRewardIndex;
					break;
				case JackpotWofTypes.MajorWof:
					rewardIndex = _jackpotWofController.JackpotResponse.secondJackpotWofRewardIndex;
					break;
				case JackpotWofTypes.GrandWof:
					rewardIndex = _jackpotWofController.JackpotResponse.thirdJackpotWofRewardIndex;
					break;
			}

			var diff = rewardIndex - CurrentSlot;
			// 32 extra steps are two full turns of 16 slots at 22.5 degrees each. For index 3,
			// MoveCount is 35 and the wheel turns 22.5 × 35 + 2 = 789.5 degrees over 4 seconds.
			MoveCount = diff + 32;

			var totalRot = 22.5f * MoveCount + 2f;

			LeanTween.rotateAroundLocal(WofWheel,
									    Vector3.back,
				                        totalRot,
										4).setEase(LeanTweenType.easeOutExpo)
				.setOnComplete(() =>
				{
					// The view reports its own type, not the controller's CurrentSpinningWof.
					OnSpinEnd(JackpotWofType);
				});
		}

		public void OnSpinEnd(JackpotWofTypes jackpotWofType)
		{
			if(SpinIsEnded != null)
			{
				SpinIsEnded(jackpotWofType);
			}
		}

		public void ArrangeLockObjects(bool isActive)
		{
			// The lock is changed only when both the lock and the completed image are assigned.
			if(LockObjects != null && CompletedImage != null)
			{
				LockObjects.gameObject.SetActive(isActive);
			}
		}

		public void PlayNextWheelAnimation(JackpotWofPositionAnimTypes animType)
		{
			switch (animType)
			{
				case JackpotWofPositionAnimTypes.LeftToCenter:
					WofPositionAnimator.runtimeAnimatorController = LeftToCenter;
					// The state name passed to Play must exist in the controller just assigned.
					WofPositionAnimator.Play("LeftToCenter");
					break;
				case JackpotWofPositionAnimTypes.CenterToRight:
					WofPositionAnimator.runtimeAnimatorController = CenterToRight;
					WofPositionAnimator.Play("CenterToRight");
					break;
				case JackpotWofPositionAnimTypes.RightToLeft:
					WofPositionAnimator.runtimeAnimatorController = RightToLeft;
					WofPositionAnimator.Play("RightToLeft");
					break;
			}
		}

		private void ResetUI()
		{
			// Clearing the controller drops any slide pose; the minor wheel is scaled to 0.9 and
			// the others to 0.55.
			WofPositionAnimator.runtimeAnimatorController = null;
			if (JackpotWofType == JackpotWofTypes.MinorWof)
			{
				gameObject.GetComponent<RectTransform>().localScale = new Vector3(0.9f, 0.9f, 0.9f);
			}
			else
			{
				gameObject.GetComponent<RectTransform>().localScale = new Vector3(0.55f, 0.55f, 0.55f);
			}
		}
	}
}
