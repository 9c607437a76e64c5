/*
 * Controls one letter tile of the Wof game: an attract shake animation, and a tap that spends a
 * tap, reveals the next prize multiplier and fades the tile image out. Shared state comes from
 * Wof_LettersController (prize list, selected item, audio) and Wof_TapsController (remaining
 * taps). Both are cached in Start, which must run before the tile is tapped.
 */
using System.Collections;
using System.Linq;
using Assets.Dranolio.PanLog;
using Assets.Scripts.Controllers;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Wof
{
    public class LetterItem : MonoBehaviour
    {
        public Text LetterText;
        public Image LetterImage;
        public Animator LetterAttractAnimator;
        public bool IsAnimating;
        public Color SelectedColor, NormalColor;
        public bool IsRevealed;
        private readonly PanLog _log = new PanLog("LetterItem", DebugLevels.Log);
        private Wof_LettersController _wofLettersController;
        private Wof_TapsController _wofTapsController;

        private void Start()
        {
            _wofLettersController = GameController.Instance.WofController.WofLettersController;
            _wofTapsController = GameController.Instance.WofController.TapsController;
        }

        /// <summary>
        /// Restores full image alpha after a reveal faded it, so a re-enabled tile shows its image
        /// again.
        /// </summary>
        private void OnEnable()
        {
            IsRevealed = false;
            LetterImage.color = Color.white;
        }

        private void OnDisable()
        {
            IsRevealed = false;
            ResetLetterItem();
            LetterText.color = NormalColor;
        }
        
        public void PlayAttractAnimation()
        {
            // Started by name so that ResetLetterItem can stop it with StopCoroutine using the
            // same string.
            StartCoroutine("PlayAnimCoroutine");
            LetterText.color = NormalColor;
        }

        private IEnumerator PlayAnimCoroutine()
        {
            // A call made while a shake is already running ends here.
            if (IsAnimating) yield break;

            yield return new WaitForSeconds(0.5f);
            IsAnimating = true;
            LetterAttractAnimator.SetTrigger("Shake");
            LetterAttractAnimator.enabled = true;

            yield return new WaitForSeconds(1f);
            StopAttractAnimation();
        }

        public void StopAttractAnimation()
        {
            IsAnimating = false;
            LetterAttractAnimator.enabled = false;

            _wofLettersController.AnimationStopped();
            ResetLetterItem();
        }

        public void LetterItemClick()
        {
            // IsRevealed is set in MakeRewardVisible as soon as the fade starts, so taps during
            // the fade are ignored too.
            if (IsRevealed || _wofTapsController.RemainingTaps <= 0) return;

            GameController.Instance.WofController.SkipButton.SetActive(false);

            // Prizes are handed out in list order, whichever tile is tapped. The value is in
            // hundredths, so 250 shows as "x2.5".
            var prize = _wofLettersController.LetterPrize.First();
            _wofLettersController.LetterPrize.Remove(prize);
            _wofTapsController.LetterItemClicked();

            ResetLetterItem();
            LetterText.text = "x" + (prize / 100f).ToString("n1");
            LetterText.color = SelectedColor;
            _wofLettersController.SelectedLetterItem = this;
            _wofLettersController.StopLetterAnimations();

            MakeRewardVisible(() =>
            {
                _wofLettersController.FireLetterItemClickAction();
            });
            AudioController.Instance.PlayAudioClip(AudioClipType.Effect, _wofLettersController.LetterOpenAudioClip);
        }

        public void MakeRewardVisible(System.Action onComplete = null)
        {
            // Clears any rotation or scale the shake left on the text before the prize is shown.
            LetterText.transform.rotation = Quaternion.identity;
            LetterText.transform.localScale = Vector3.one;
            // The letters controller's click action fires only once the 0.6 second fade of the
            // tile image completes.
            LeanTween.alpha(LetterImage.rectTransform, 0, 0.6f).setEase(LeanTweenType.easeInCirc).setOnComplete(onComplete);

            IsRevealed = true;
        }

        public void ResetLetterItem()
        {
            IsAnimating = false;
            StopCoroutine("PlayAnimCoroutine");
            LetterAttractAnimator.ResetTrigger("Shake");
            gameObject.transform.localRotation = Quaternion.identity;
            gameObject.transform.localScale = Vector3.one;
        }
    }
}
