/*
 * Fills a paytable row with a symbol's foreground sprite, sized to a fixed 140x140, and with its
 * pay amounts.
 */
using Assets.Scripts.Model;
using Assets.SlotPerfectKit.Scripts;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.View
{
    public class SymbolDescriptionView : MonoBehaviour
    {
        #region Public Fields

        public Image SymbolImage;
        public Text[] PayInfoTexts; 
        #endregion Public Fields

        #region Public Methodss

        public void Init(Symbol symbol)
        {
            SymbolImage.sprite = symbol.prfab.GetComponent<SymbolManager>().Foreground.sprite;
            SymbolImage.rectTransform.sizeDelta = new Vector2(140,140);

            // The loop walks backwards. With three texts, i = 3, 2, 1 writes reward[3] into text 2
            // labelled "4.", and so on down to reward[1] into text 0 labelled "2.". A zero payout
            // leaves its text empty.
            for (var i = PayInfoTexts.Length; i > 0; i--)
            {
                var payAmount = symbol.reward[i];

                if (payAmount == 0)
                {
                    PayInfoTexts[i - 1].text = string.Empty;
                }
                else
                {
                    PayInfoTexts[i - 1].text = string.Format("{0}. {1}", i + 1, payAmount);
                }
            }
        } 
        #endregion Public Methodss
    }
}
