/*
 * Displays one jackpot's continuously growing amount for a slot, where SlotId -1 means the current
 * slot, re-reading the jackpot value each time the object is enabled.
 */
using Assets.Scripts.Model.DTO;
using Assets.Scripts.Controllers;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Jackpot {
    public class JackpotView : MonoBehaviour {
        public JackpotTypes JackpotType;
        public Text JackpotValueText;
        public Image DisabledBackground;
        public int SlotId = -1;

        private JackpotValueDTO _jackpotValue;
        private long _jackpotAmount;

        private void OnEnable() {
            _jackpotValue = GameController.Instance.JackpotController.GetJackpotValues(JackpotType, SlotId);
        }

        private void LateUpdate() {
            if (_jackpotValue == null) return;
            // Adds elapsed seconds since startDate times increaseAmountPerSecond to startValue and
            // truncates the result; for example, 1000 plus 30 s at 5 per second gives 1150, shown
            // with group separators.
            _jackpotAmount = (long)(_jackpotValue.startValue + GameController.SlotDateTimeNow.Subtract(_jackpotValue.startDate).TotalSeconds * _jackpotValue.increaseAmountPerSecond);
            JackpotValueText.text = _jackpotAmount.ToString("n0");
        }
    }
}
