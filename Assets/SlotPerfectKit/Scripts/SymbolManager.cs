/*
 * Controls how one reel symbol looks: its foreground sprite, an optional Spine skeleton and a
 * particle frame. SetAnimation turns the frame on or off, and for plain symbols it plays a
 * LeanTween scale pulse. SetState picks either a plain symbol or one part of a three-part long
 * symbol and then reapplies the current blur mode. The blur field remembers that mode between
 * calls, and ChangeToBlur and ChangeToNormal swap between the blurred sprite and the normal image
 * or skeleton.
 */
using Assets.Dranolio.PanLog;
using ParticlePlayground;
using Spine.Unity;
using UnityEngine;

namespace Assets.SlotPerfectKit.Scripts
{
    public class SymbolManager : MonoBehaviour
    {
        readonly PanLog _log = new PanLog("SymbolManager", DebugLevels.Log);
        public PlaygroundParticlesC Frame;
        public SpriteRenderer Foreground;
        public SkeletonAnimation SymbolAnimation;
        public Sprite SymbolImage;
        public Sprite[] LongSymbolParts;
        public Sprite[] LongSymbolBlurParts;
        public Sprite ForegroundBlurImage;

        /// <summary>
        /// 0 means a plain symbol; values 1 to 3 select LongSymbolParts[State - 1].
        /// </summary>
        [HideInInspector]
        public int State;
        private bool blur;
        public Vector3 InitialScale;

        private bool _isAnimating;

        /// <summary>
        /// The scale recorded here is the one every pulse and reset returns to.
        /// </summary>
        public void Awake()
        {
            Foreground.sprite = SymbolImage;
            InitialScale = Foreground.transform.localScale;
        }

        /// <summary>
        /// Calling it again with the same value does nothing, so repeated hide calls are cheap and
        /// a running pulse is not restarted. A pulse grows to 1.1× over 0.4 s and shrinks back over
        /// 0.2 s, twice, for 1.2 s in all.
        /// </summary>
        public void SetAnimation(bool show)
        {
            if (_isAnimating == show) return;
            _isAnimating = show;
            Frame.gameObject.SetActive(show);
            if (show && State == 0)
            {
                LeanTween.scale(Foreground.gameObject, InitialScale * 1.1f, 0.4f).setEase(LeanTweenType.easeOutBack).setOnComplete(() =>
                {
                    LeanTween.scale(Foreground.gameObject, InitialScale * 1f, 0.2f).setEase(LeanTweenType.easeInCubic).setOnComplete(() =>
                    {
                        LeanTween.scale(Foreground.gameObject, InitialScale * 1.1f, 0.4f).setEase(LeanTweenType.easeOutBack).setOnComplete(() =>
                        {
                            LeanTween.scale(Foreground.gameObject, InitialScale * 1f, 0.2f).setEase(LeanTweenType.easeInCubic);
                        });
                    });
                });
            }
            else
            {
                // Runs on hide, and on show for long-symbol parts, so scale is always back to the
                // start value; a pulse still running is cancelled so it can't grow the sprite again.
                LeanTween.cancel(Foreground.gameObject);
                Foreground.transform.localScale = InitialScale;
            }
        }

        public void ShowSpineAnimation()
        {
            // Sets normal speed and reinitializes, so the skeleton animation plays from its start.
            SymbolAnimation.timeScale = 1;
            SymbolAnimation.Initialize(true);
        }

        public void SetState(int state)
        {
            // Any set of parts other than exactly three forces a plain symbol; with three parts,
            // state 2 uses LongSymbolParts[1].
            State = (LongSymbolParts.Length != 3) ? 0 : state;
            if (blur)
            {
                ChangeToBlur();
            }
            else
            {
                ChangeToNormal();
            }
        }

        /// <summary>
        /// Calls SetAnimation(false) first, so the frame and pulse are gone before the blurred
        /// sprite appears. With a skeleton, the foreground is shown and the skeleton is hidden.
        /// </summary>
        public void ChangeToBlur()
        {
            blur = true;

            SetAnimation(false);
            if (State == 0)
            {
                if (SymbolAnimation != null)
                {
                    ChangeSymbolToBlur();
                }
                
                Foreground.sprite = ForegroundBlurImage;
            }
            else
            {
                if (SymbolAnimation != null)
                {
                    ChangeSymbolToBlur();
                }

                Foreground.sprite = LongSymbolBlurParts[State - 1];
            }
        }

        public void ChangeToNormal()
        {
            // With a skeleton, the sprite is still assigned but stays hidden while the skeleton
            // shows and restarts.
            blur = false;

            if (State == 0)
            {
                if (SymbolAnimation != null)
                {
                    ChangeSymbolToNormal();
                }
                
                Foreground.sprite = SymbolImage;
            }
            else
            {
                if (SymbolAnimation != null)
                {
                    ChangeSymbolToNormal();
                }

                Foreground.sprite = LongSymbolParts[State - 1];

            }
        }

        private void ChangeSymbolToBlur()
        {
            Foreground.gameObject.SetActive(true);
            SymbolAnimation.gameObject.SetActive(false);
        }

        private void ChangeSymbolToNormal()
        {
            Foreground.gameObject.SetActive(false);
            SymbolAnimation.gameObject.SetActive(true);
            ShowSpineAnimation();
        }
    }
}
