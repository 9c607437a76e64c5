/*
 * Switches one quest-day marker between three display states (unfinished, current, finished). Each
 * method sets the active state of all five referenced objects, so the latest call decides what is
 * shown.
 */
using UnityEngine;
using UnityEngine.UI;

 
namespace Assets.Scripts.Controllers.Quest
{
    public class QuestDayController:MonoBehaviour
    {

        /// <summary>
        /// Assigned in the Inspector; the methods use them without null checks.
        /// </summary>
        public GameObject GreenFlag, BrownPoint, CompletedMark;
        public Text NumberText, DayText;

        public  void SetUnfinished()
        {

            GreenFlag.SetActive(false);
            BrownPoint.SetActive(true);
            DayText.gameObject.SetActive(true);
            NumberText.gameObject.SetActive(true);
            NumberText.GetComponent<BetterOutline>().enabled = true;
            DayText.GetComponent<BetterOutline>().enabled = true;
            CompletedMark.SetActive(false);
        }
        public  void SetCurrent()
        {

            GreenFlag.SetActive(true);
            BrownPoint.SetActive(false);
            // Current differs from unfinished only in showing the green flag and turning the text
            // outlines off.
            NumberText.GetComponent<BetterOutline>().enabled = false;
            DayText.GetComponent<BetterOutline>().enabled = false;
            DayText.gameObject.SetActive(true);
            NumberText.gameObject.SetActive(true);
            CompletedMark.SetActive(false);

        }
        public  void SetFinished()
        {

            GreenFlag.SetActive(false);
            BrownPoint.SetActive(false);
            // The texts are hidden here, so their outline state is left as the previous call set
            // it.
            NumberText.gameObject.SetActive(false);
            DayText.gameObject.SetActive(false);
            CompletedMark.SetActive(true);
        }
    }
}
