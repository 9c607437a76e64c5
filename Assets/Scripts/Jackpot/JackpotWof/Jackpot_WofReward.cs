/*
 * Draws one wheel slot from its value. -1 shows the key sprite, and a value equal to the Minor,
 * Major or Grand jackpot code shows that jackpot's sprite. Any other value counts as coins and is
 * shown as shortened text. Sprites come from the wheel controller reached through
 * GameController.Instance, so that controller must exist when SetReward runs.
 */
using Assets.Scripts.Controllers;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Jackpot.JackpotWof
{
	public class Jackpot_WofReward : MonoBehaviour
	{
		public Text RewardText;
		public SpriteRenderer RewardImage;

        private Jackpot_WofController _jackpotWofController
        {
            get { return GameController.Instance.JackpotWofController; }
        }

		public void SetReward(int reward)
		{
			if (reward == -1)
			{
                RewardText.gameObject.SetActive(false);
				RewardImage.gameObject.SetActive(true);
				RewardImage.sprite = _jackpotWofController.KeyRewardImage;
            }
            else if (reward == (int)JackpotTypes.Minor ||
                     reward == (int)JackpotTypes.Major  ||
                     reward == (int)JackpotTypes.Grand )
            {
				// The cast is safe here because the condition above already matched one of the
				// three jackpot codes.
				var jackpotType = (JackpotTypes)reward;

                RewardText.gameObject.SetActive(false);
                RewardImage.gameObject.SetActive(true);
				
				switch (jackpotType)
				{
					case JackpotTypes.Minor:
						if (RewardImage != null)
						{
							RewardImage.sprite = _jackpotWofController.MinorRewardImage;
						}
						break;
					case JackpotTypes.Major:
						if (RewardImage != null)
						{
							RewardImage.sprite = _jackpotWofController.MajorRewardImage;
						}
						break;
					case JackpotTypes.Grand:
						if (RewardImage != null)
						{
							RewardImage.sprite = _jackpotWofController.GrandRewardImage;
						}
						break;
				}
            }
            else
			{
				if (RewardText != null)
				{
					RewardText.gameObject.SetActive(true);
				}
				if (RewardImage != null)
				{
					RewardImage.gameObject.SetActive(false);
				}

				// The coin value is the slot value times the jackpot multiplier, truncated by the
				// cast; for example 5 with a multiplier of 1000 gives 5000, which MinifyLong
				// shortens for display.
				double coinsAmount = reward * GameController.Instance.JackpotController.GetJackpotData(-1).coinsRewardMultiplier;
				RewardText.text = SlotExtraUtils.MinifyLong((long)coinsAmount);
            }
		}
	}
}
