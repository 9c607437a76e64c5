using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Controllers;
using UnityEngine;
using UnityEngine.UI;
using SlotExtraLibrary.Helpers.Enums;

namespace Assets.Scripts.Wof
{
    /// <summary>
    /// Fills the rank rows from config and scrolls so the user's own rank is in view.
    /// </summary>
    public class Wof_RankBenefitsController : MonoBehaviour
    {
        public List<Wof_RankBenefitsItem> RankItemsList;
        public ScrollRect ScrollRect;
        public RectTransform ContentPanel;

        #region Unity Functions
        private GameController _gameController
        {
            get { return GameController.Instance; }
        }

        private void OnEnable()
        {
            SetRankItems();
        }
        #endregion

        private void SetRankItems()
        {
            var ranks = _gameController.ClientConfigData.RankBenefits.Keys.ToList();
            // Assumes there are at least as many row items as configured ranks; rows follow the
            // dictionary's key order.
            for (var index = 0; index < _gameController.ClientConfigData.RankBenefits.Count; index++)
            {
                RankItemsList[index].InitializeRankItem(_gameController.ClientConfigData.RankBenefits[ranks[index]]);
            }
        }

        public void SetScroll(RectTransform target)
        {
            // The lowest rank needs no scrolling.
            if (_gameController.ActiveUser.Rank == Ranks.Bronze)
                return;


            // For any rank but the highest, the row before the user's row is scrolled to the top
            // so the user's row is not at the edge.
            var itemIndex = _gameController.ActiveUser.Rank == GameController.Instance.ClientConfigData.RankBenefits.Keys.Max()
                ? target.transform.GetSiblingIndex()
                : target.transform.GetSiblingIndex() - 1;

            var cellSize = ContentPanel.GetComponent<GridLayoutGroup>().cellSize.y;

            // Applied after a fixed update so the layout has positioned the grid first; the 35 is
            // a fixed offset on top of the row height. The position is set, not added to, so
            // repeated calls land on the same row.
            _gameController.DoAfterFixedUpdate(() =>
            {
                ContentPanel.transform.localPosition = new Vector3(ContentPanel.transform.localPosition.x,
                    (itemIndex * cellSize) - 35,
                    0f);
            });
        }
    }
}
