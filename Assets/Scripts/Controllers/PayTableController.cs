/*
 * Runs a slot machine's pay table popup, which has pages stepped with left and right arrows,
 * symbol description views and three Spine animations for the bonus, scatter and wild symbols.
 * InitPayTable fills the views from the symbol list and loads the three skeletons from the last
 * three symbols. CheckAndSetNewPos sizes and places those skeletons per machine name, and they are
 * then put on the UI sorting layer. ShowPayTable registers the popup and opens page 0. The arrow
 * handlers move one page at a time and disable an arrow at its end, and opening page 1 replays the
 * special symbol animations. HidePayTable closes the popup, hides the open page and starts the
 * slot's win display coroutine.
 */
using System.Collections.Generic;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Controllers
{
    public class PayTableController : MonoBehaviour
    {
        /// <summary>
        /// Only one page is active at a time; the arrows stop at index 0 and at Pages.Length - 1.
        /// </summary>
        public Transform[] Pages;
        public Button LeftButton;
        public Button RightButton;
        public View.SymbolDescriptionView[] SymbolDescriptionViews;

        /// <summary>
        /// Index of the page currently shown. OpenPage hides the page at this index before moving
        /// it, so the index must always name the visible page.
        /// </summary>
        private int _currentPage;

        /// <summary>
        /// True while the popup is open; both ShowPayTable and HidePayTable check it.
        /// </summary>
        private bool _active;
        /// <summary>
        /// These skeletons get their data from the last three symbols in list order: bonus,
        /// scatter, wild.
        /// </summary>
        public SkeletonAnimation Bonus;
        public SkeletonAnimation Scatter;
        public SkeletonAnimation Wild;

        public void ShowPayTable()
        {
            // Returning early keeps a second popup from being registered while one is already
            // open.
            if (_active) return;

            _active = true;
            _currentPage = 0;
            LeftButton.interactable = false;
            RightButton.interactable = true;
            OpenPage(0);
            Nav.Popup.Register(Dranolio.PanNavigation.Models.ContentType.PayTable, Dranolio.PanNavigation.Models.NavigationType.CANCEL);
        }

        public void HidePayTable()
        {
            // Returning early means the sound, the win display coroutine and Nav.Popup.Close run
            // once per show.
            if (!_active) return;
            AudioController.Instance.GeneralButtonAudioSource.Play();
            _active = false;
            GameController.Instance.CurrentSceneSlotGame.Slot.StartShowWinsCoroutine(false);
            Nav.Popup.Close();
            // This hide is needed because the next ShowPayTable sets _currentPage to 0 before
            // OpenPage runs, so OpenPage would hide page 0 rather than the page left open.
            Pages[_currentPage].gameObject.SetActive(false);
        }

        public void InitPayTable(List<Model.Symbol> symbols)
        {
            // Each view takes the symbol at its own index, so the list needs at least as many
            // symbols as there are views.
            for (var i = 0; i < SymbolDescriptionViews.Length; i++)
            {
                SymbolDescriptionViews[i].Init(symbols[i]);
            }

            // The last three symbols are taken as bonus, scatter and wild. For example, with 12
            // symbols count is 11, so they are symbols 9, 10 and 11. Fewer than three symbols
            // leaves no valid index.
            var count = symbols.Count - 1;
            
            // Each asset comes from the Spine animation on the SymbolManager of that symbol's
            // prefab.
            Bonus.skeletonDataAsset = symbols[count-2].prfab.GetComponent<Assets.SlotPerfectKit.Scripts.SymbolManager>().SymbolAnimation.skeletonDataAsset;
            Scatter.skeletonDataAsset = symbols[count-1].prfab.GetComponent<Assets.SlotPerfectKit.Scripts.SymbolManager>().SymbolAnimation.skeletonDataAsset;
            Wild.skeletonDataAsset = symbols[count].prfab.GetComponent<Assets.SlotPerfectKit.Scripts.SymbolManager>().SymbolAnimation.skeletonDataAsset;
            
            // Placement and scale are set first; Initialize(true) then rebuilds each skeleton from
            // the asset just assigned, since changing the asset alone does not reload it.
            CheckAndSetNewPos();
            Bonus.Initialize(true);
            Scatter.Initialize(true);
            Wild.Initialize(true);
            SetSortingOrder(Bonus);
            SetSortingOrder(Scatter);
            SetSortingOrder(Wild);
        }

        public void CheckAndSetNewPos()
        {
            // Branches match the machine name exactly and case-sensitively. Any scale or position
            // a branch leaves unset keeps the value it held before this call, from the scene or
            // from a machine placed earlier.
            if (GameController.Instance.CurrentSlotMachine.Name.Equals("EgyptSlot"))
            {
                Bonus.transform.localScale = new Vector3(140, 140, 1);
                Scatter.transform.localScale = new Vector3(160, 160, 1);
                Wild.transform.localScale = new Vector3(140, 140, 1);

                Bonus.transform.localPosition = new Vector3(-95, -83.5f);
                Scatter.transform.localPosition = new Vector3(-90, -83.5f);
                Wild.transform.localPosition = new Vector3(-120, -90);
            }
            else if (GameController.Instance.CurrentSlotMachine.Name.Equals("CasinoSlot"))
            {
                // Bonus keeps its previous position here.
                Bonus.transform.localScale = new Vector3(160, 160, 1);
                Scatter.transform.localScale = new Vector3(160, 160, 1);
                Wild.transform.localScale = new Vector3(160, 160, 1);

                Scatter.transform.localPosition = new Vector3(-110, -83.5f);
                Wild.transform.localPosition = new Vector3(-126.8f, -83.5f);

            }
            else if (GameController.Instance.CurrentSlotMachine.Name.Equals("FruitsSlot"))
            {
                Bonus.transform.localScale = new Vector3(140, 140, 1);
                Scatter.transform.localScale = new Vector3(140, 140, 1);
                Wild.transform.localScale = new Vector3(140, 140, 1);

                Bonus.transform.localPosition = new Vector3(-80, -83.5f, 1);
                Scatter.transform.localPosition = new Vector3(-105, -83.5f, 1);
                Wild.transform.localPosition = new Vector3(-90, -70, 1);
            }
            else if (GameController.Instance.CurrentSlotMachine.Name.Equals("CrystalSlot"))
            {
                Bonus.transform.localScale = new Vector3(160, 160, 1);
                Scatter.transform.localScale = new Vector3(160, 160, 1);
                Wild.transform.localScale = new Vector3(160, 160, 1);

                Bonus.transform.localPosition = new Vector3(-108, -83.5f, 1);
                Scatter.transform.localPosition = new Vector3(-110, -83.5f, 1);
                Wild.transform.localPosition = new Vector3(-126.8f, -83.5f, 1);

            }
            else if (GameController.Instance.CurrentSlotMachine.Name.Equals("VikingsSlot"))
            {
                // Only Wild is moved; Bonus and Scatter keep their previous positions.
                Bonus.transform.localScale = new Vector3(90, 90, 1);
                Scatter.transform.localScale = new Vector3(90, 90, 1);
                Wild.transform.localScale = new Vector3(90, 90, 1);
                Wild.transform.localPosition = new Vector3(-120, -83.5f, 0);

            }
            else if (GameController.Instance.CurrentSlotMachine.Name.Equals("PussInBootsSlot"))
            {
                Bonus.transform.localScale = new Vector3(100, 100, 1);
                Scatter.transform.localScale = new Vector3(100, 100, 1);
                Wild.transform.localScale = new Vector3(100, 100, 1);

                Bonus.transform.localPosition = new Vector3(-94.3f, -86.5f, 0);
                Scatter.transform.localPosition = new Vector3(-108.51f, -86.7f, 0);
                Wild.transform.localPosition = new Vector3(-130, -85.8f, 0);

            }
            else if (GameController.Instance.CurrentSlotMachine.Name.Equals("MafiaSlot"))
            {
                Bonus.transform.localScale = new Vector3(90, 90, 0);
                Scatter.transform.localScale = new Vector3(85, 85, 1);
                Wild.transform.localScale = new Vector3(80, 80, 1);
                
                Bonus.transform.localPosition = new Vector3(-90, -83.5f, 1);
                Scatter.transform.localPosition = new Vector3(-100, -83.5f, 0);
                Wild.transform.localPosition = new Vector3(-83.5f, -83.5f, 0);
            }
            else if (GameController.Instance.CurrentSlotMachine.Name.Equals("BeeSlot"))
            {
                // Only Wild changes; Bonus and Scatter keep both their previous scale and
                // position.
                Wild.transform.localScale = new Vector3(95, 95, 1);
                Wild.transform.localPosition = new Vector3(-120, -83.5f, 0);
            }
            else if (GameController.Instance.CurrentSlotMachine.Name.Equals("GreekSlot"))
            {
                // Bonus and Scatter keep their previous positions.
                Bonus.transform.localScale = new Vector3(90, 90, 1);
                Scatter.transform.localScale = new Vector3(100, 100, 1);
                Wild.transform.localScale = new Vector3(100, 100, 1);
                Wild.transform.localPosition = new Vector3(-117, -83.5f, 0);
            }
            else if (GameController.Instance.CurrentSlotMachine.Name.Equals("PiratesSlot"))
            {
                Bonus.transform.localScale = new Vector3(110, 110, 1);
                Scatter.transform.localScale = new Vector3(110, 110, 1);
                Wild.transform.localScale = new Vector3(110, 110, 1);
                Bonus.transform.localPosition = new Vector3(-108.51f, -83.5f, 0);
                Scatter.transform.localPosition = new Vector3(-108.51f, -83.5f, 0);
                Wild.transform.localPosition = new Vector3(-100, -83.5f, 0);

            }
            else if (GameController.Instance.CurrentSlotMachine.Name.Equals("CatsSlot"))
            {
                Bonus.transform.localScale = new Vector3(100, 100, 1);
                Scatter.transform.localScale = new Vector3(100, 100, 1);
                Wild.transform.localScale = new Vector3(100, 100, 1);
                Bonus.transform.localPosition = new Vector3(-108.51f, -83.5f, 0);
                Scatter.transform.localPosition = new Vector3(-108.51f, -83.5f, 0);
                Wild.transform.localPosition = new Vector3(-108.51f, -83.5f, 0);

            }
            else if (GameController.Instance.CurrentSlotMachine.Name.Equals("WesternSlot"))
            {
                // Bonus keeps its previous position.
                Bonus.transform.localScale = new Vector3(100, 100, 1);
                Scatter.transform.localScale = new Vector3(100, 100, 1);
                Wild.transform.localScale = new Vector3(90, 90, 1);
                Scatter.transform.localPosition = new Vector3(-108.51f, -83.5f, 0);
                Wild.transform.localPosition = new Vector3(-140, -110f, 0);
            }
            else if (GameController.Instance.CurrentSlotMachine.Name.Equals("PinupSlot"))
            {
                Bonus.transform.localScale = new Vector3(100, 100, 1);
                Scatter.transform.localScale = new Vector3(100, 100, 1);
                Wild.transform.localScale = new Vector3(90, 90, 1);
                Bonus.transform.localPosition = new Vector3(-108.51f, -75, 0);
                Scatter.transform.localPosition = new Vector3(-108.51f, -75, 0);
                Wild.transform.localPosition = new Vector3(-105, -70, 0);
            }
            else if (GameController.Instance.CurrentSlotMachine.Name.Equals("RedHoodSlot"))
            {
                // Bonus and Scatter keep their previous positions.
                Bonus.transform.localScale = new Vector3(100, 100, 1);
                Scatter.transform.localScale = new Vector3(100, 100, 1);
                Wild.transform.localScale = new Vector3(100, 100, 1);
                Wild.transform.localPosition = new Vector3(-120, -83.5f, 0);
            }
            else if (GameController.Instance.CurrentSlotMachine.Name.Equals("WitchSlot"))
            {
                // Only scales are set; all three keep their previous positions.
                Bonus.transform.localScale = new Vector3(100, 100, 1);
                Scatter.transform.localScale = new Vector3(100, 100, 1);
                Wild.transform.localScale = new Vector3(100, 100, 1);
            }
            else if (GameController.Instance.CurrentSlotMachine.Name.Equals("DragonSlot"))
            {
                // No scale is set, and Scatter keeps its previous position.
                Bonus.transform.localPosition = new Vector3(-100, -83.5f, 0);
                Wild.transform.localPosition = new Vector3(-120, -83.5f, 0);

            }
            else if (GameController.Instance.CurrentSlotMachine.Name.Equals("AztecSlot"))
            {
                // The two-argument Vector3 leaves z at 0. Scatter keeps its previous scale.
                Bonus.transform.localScale = new Vector3(100, 100);
                Wild.transform.localScale = new Vector3(100, 100);
                
                Bonus.transform.localPosition = new Vector3(-100, -75, 0);
                Scatter.transform.localPosition = new Vector3(-108.51f, -77.5f, 0);
                Wild.transform.localPosition = new Vector3(-125, -75, 0);
            }
            else if (GameController.Instance.CurrentSlotMachine.Name.Equals("HoneySlot"))
            {
                // Bonus keeps its previous scale and position.
                Scatter.transform.localScale = new Vector3(95, 95, 1);
                Wild.transform.localScale = new Vector3(90, 90, 1);
                Scatter.transform.localPosition = new Vector3(-108.51f, -75, 0);
                Wild.transform.localPosition = new Vector3(-113.8f, -78.2f, 0);
            }
            else if (GameController.Instance.CurrentSlotMachine.Name.Equals("DraculaSlot"))
            {
                // Scatter keeps its previous position.
                Bonus.transform.localScale = new Vector3(100, 100, 1);
                Scatter.transform.localScale = new Vector3(100, 100, 1);
                Wild.transform.localScale = new Vector3(100, 100, 1);
                Bonus.transform.localPosition = new Vector3(-83.5f, -83.5f, 0);
                Wild.transform.localPosition = new Vector3(-140, -85, 0);

            }
            else if (GameController.Instance.CurrentSlotMachine.Name.Equals("FarmSlot"))
            {
                Bonus.transform.localScale = new Vector3(110, 110, 1);
                Scatter.transform.localScale = new Vector3(110, 110, 1);
                Wild.transform.localScale = new Vector3(110, 110, 1);
                Bonus.transform.localPosition = new Vector3(-108.51f, -83.5f, 0);
                Scatter.transform.localPosition = new Vector3(-108.51f, -83.5f, 0);
                Wild.transform.localPosition = new Vector3(-120f, -75, 0);

            }
            else if (GameController.Instance.CurrentSlotMachine.Name.Equals("TrickOrSweetSlot"))
            {
                Bonus.transform.localScale = new Vector3(100, 100, 1);
                Scatter.transform.localScale = new Vector3(105, 105, 1);
                Wild.transform.localScale = new Vector3(100, 100, 1);
                Bonus.transform.localPosition = new Vector3(-110f, -83.5f, 0);
                Scatter.transform.localPosition = new Vector3(-108.51f, -83.5f, 0);
                Wild.transform.localPosition = new Vector3(-128, -87.5f, 0);

            }
            else if (GameController.Instance.CurrentSlotMachine.Name.Equals("RichAndFamousSlot"))
            {
                Bonus.transform.localScale = new Vector3(100, 100, 1);
                Scatter.transform.localScale = new Vector3(105, 105, 1);
                Wild.transform.localScale = new Vector3(105, 105, 1);
                Bonus.transform.localPosition = new Vector3(-108.51f, -83.5f, 0);
                Scatter.transform.localPosition = new Vector3(-108.51f, -183.5f, 0);
                Wild.transform.localPosition = new Vector3(-130, -95f, 0);

            }
            else
            {
                // An unlisted name overwrites all six values, so nothing from an earlier machine
                // carries over.
                var defaultPos = new Vector3(-108.51f, -83.5f, 0);
                var defaultScale = new Vector3(110, 110, 1);
                Bonus.transform.localScale = defaultScale;
                Scatter.transform.localScale = defaultScale;
                Wild.transform.localScale = defaultScale;
                Bonus.transform.localPosition = defaultPos;
                Scatter.transform.localPosition = defaultPos;
                Wild.transform.localPosition = defaultPos;
            }
        }
        private void SetSortingOrder(SkeletonAnimation skeletonAnimation)
        {
            var meshRenderer = skeletonAnimation.gameObject.GetComponent<MeshRenderer>();
            // Spine skeletons draw through a MeshRenderer rather than a UI graphic. They therefore
            // get the UI sorting layer and order 1300 on the renderer itself to sort against other
            // renderers.
            meshRenderer.sortingOrder = 1300;
            meshRenderer.sortingLayerName = "UI";
        }

        private void OpenPage(int i)
        {
            // OpenPage does no bounds check, so callers keep i inside Pages; the arrow states are
            // what enforce this.
            Pages[_currentPage].gameObject.SetActive(false);
            _currentPage = i;
            Pages[_currentPage].gameObject.SetActive(true);
            // Opening page 1 restarts the bonus, scatter and wild animations; other pages leave
            // them untouched.
            if(i == 1)
            {
                AnimatePayTableSpecialSymbols();
            }
        }

        public void OnRightButtonClicked()
        {
            AudioController.Instance.GeneralButtonAudioSource.Play();
            LeftButton.interactable = true;
            var newPage = _currentPage + 1;
            // With 4 pages, moving from page 2 gives newPage 3, which reaches Pages.Length - 1 and
            // disables the right arrow on the last page. The disabled button is the only upper
            // limit on paging.
            if (newPage >= Pages.Length - 1)
            {
                RightButton.interactable = false;
            }
            OpenPage(newPage);
        }

        public void OnLeftButtonClicked()
        {
            AudioController.Instance.GeneralButtonAudioSource.Play();
            RightButton.interactable = true;
            var newPage = _currentPage - 1;
            // Moving from page 1 to 0 disables the left arrow, mirroring the check on the right
            // arrow.
            if (newPage <= 0)
            {
                LeftButton.interactable = false;
            }
            OpenPage(newPage);
        }

        private void AnimatePayTableSpecialSymbols()
        {
            // A time scale of 1 makes the skeletons play at normal speed. Initialize(true)
            // rebuilds each one, so its animation starts again whenever page 1 opens.
            Bonus.timeScale = 1;
            Scatter.timeScale = 1;
            Wild.timeScale = 1;
            Bonus.Initialize(true);
            Scatter.Initialize(true);
            Wild.Initialize(true);
        }
    }
}
