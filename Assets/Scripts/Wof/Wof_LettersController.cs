/*
 * Runs the attract animation over the letter tiles, one random unrevealed tile at a time, shows
 * their multipliers, and relays tile clicks through LetterItemClickAction. Each call to
 * AnimationStopped picks the next tile, so the loop lasts until StopLetterAnimations clears
 * _shouldAnimate.
 */
using System.Collections.Generic;
using Assets.Dranolio.PanLog;
using Assets.Scripts.Controllers;
using UnityEngine;
using System;

namespace Assets.Scripts.Wof
{
    public class Wof_LettersController : MonoBehaviour
    {
        public List<LetterItem> LetterItems;
        public ParticleSystem LetterParticleSystem;
        public LetterItem SelectedLetterItem { get; set; }
        private bool _shouldAnimate;
        public List<int> LetterPrize { get; set; }

        public Action LetterItemClickAction;
        public AudioClip LetterOpenAudioClip;
        private readonly PanLog _log = new PanLog("Wof_LettersController", DebugLevels.Log);

        /// <summary>
        /// Enabling restarts the loop and resets the last tile to -1, so any tile can go first.
        /// </summary>
        private void OnEnable()
        {
            _shouldAnimate = true;
            ShowParticles();
            _lastAnimatedLetterNumber = -1;
            AnimateLettersRandomly();

        }

        LetterItem _letterItem;

        private int _lastAnimatedLetterNumber;
        private int _currentLetterNumber;

        private void AnimateLettersRandomly()
        {


            if (!_shouldAnimate)
                return;

            // Range(0, 9) picks indexes 0 to 8, so only the first nine tiles take part. It
            // re-rolls until the pick is neither the previous tile nor revealed.
            do
            {
                _currentLetterNumber = UnityEngine.Random.Range(0, 9);
            }
            while (_lastAnimatedLetterNumber == _currentLetterNumber || LetterItems[_currentLetterNumber].IsRevealed);
            _lastAnimatedLetterNumber = _currentLetterNumber;


            // Moving it to last sibling draws the animated tile above its neighbours.
            LetterItems[_currentLetterNumber].GetComponent<RectTransform>().SetAsLastSibling();
            _letterItem = LetterItems[_currentLetterNumber];
            AnimateLetter(_letterItem);
        }

        private void AnimateLetter(LetterItem letterItem)
        {
            letterItem.PlayAttractAnimation();
        }

        public void AnimationStopped()
        {
            AnimateLettersRandomly();
        }

        public void SetLetterValues(List<int> letterValues)
        {
            for (var i = 0; i < LetterItems.Count; i++)
            {
                // Values are in hundredths, so 150 shows as x1.5. letterValues needs at least as
                // many entries as LetterItems.
                LetterItems[i].LetterText.text = "x" + (letterValues[i] / 100f).ToString("n1");
                LetterItems[i].LetterText.color = Color.white;
            }
        }

        /// <summary>
        /// Stops every tile, then restarts the loop only when no extra spin is pending and taps
        /// remain.
        /// </summary>
        public void StopLetterAnimations()
        {
            _shouldAnimate = false;
            foreach (var item in LetterItems)
            {
                item.StopAttractAnimation();
            }
            if (GameController.Instance.WofController.IsThereExtraSpin())
                return;
            if (GameController.Instance.WofController.TapsController.RemainingTaps <= 0)
                return;

            _shouldAnimate = true;
            AnimateLettersRandomly();
        }

        public void FireLetterItemClickAction()
        {
            if (LetterItemClickAction != null)
                LetterItemClickAction();
        }

        public void ShowParticles()
        {
            LetterParticleSystem.gameObject.SetActive(true);
            LetterParticleSystem.Play(true);
        }

        public void HideParticles()
        {
            LetterParticleSystem.Stop(true);
            LetterParticleSystem.gameObject.SetActive(false);
        }
    }
}
