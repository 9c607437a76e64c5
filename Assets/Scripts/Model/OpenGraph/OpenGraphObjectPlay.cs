/*
 * Play share object. A non-empty miniGameType appends "&miniGameType=" plus the value, so "bonus"
 * gives "&miniGameType=bonus"; ReturnUrl is then built with isPost false.
 */
using Assets.Scripts.Controllers;
using SlotExtraLibrary.Models.OpenGraph;

namespace Assets.Scripts.Model.OpenGraph {
    public class OpenGraphObjectPlay : FacebookShareOpenGraph
    {
        public OpenGraphObjectPlay(OpenGraphObjectInfo openGraphObjectInfo, string miniGameType)
        {
            OpenGraphObjectInfo = openGraphObjectInfo;

            var openGraphQuery = string.Empty;

            if (!string.IsNullOrEmpty(miniGameType))
            {
                openGraphQuery += $"&miniGameType={miniGameType}";
            }

            QueryBuilder(openGraphQuery);
        }


    }
}
