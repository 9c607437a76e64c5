/*
 * Spend share object. An amount above zero appends "&amount=N", so 500 gives "&amount=500", while
 * zero or less adds nothing; ReturnUrl is then built with isPost false.
 */
using Assets.Scripts.Controllers;
using SlotExtraLibrary.Models.OpenGraph;

namespace Assets.Scripts.Model.OpenGraph {
    public class OpenGraphObjectSpend : FacebookShareOpenGraph
    {
        public OpenGraphObjectSpend(OpenGraphObjectInfo openGraphObjectInfo, int amount)
        {
            OpenGraphObjectInfo = openGraphObjectInfo;

            var openGraphQuery = string.Empty;

            if (amount > 0)
            {
                openGraphQuery += $"&amount={amount}";
            }

            QueryBuilder(openGraphQuery);
        }


    }
}
