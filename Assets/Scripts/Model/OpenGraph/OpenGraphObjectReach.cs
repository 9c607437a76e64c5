/*
 * Level share object. A level above zero appends "&level=N", so level 12 gives "&level=12", while
 * zero or less adds nothing; ReturnUrl is then built with isPost false.
 */
using SlotExtraLibrary.Models.OpenGraph;

namespace Assets.Scripts.Model.OpenGraph {
    public class OpenGraphObjectReach : FacebookShareOpenGraph
    {
        public OpenGraphObjectReach(OpenGraphObjectInfo openGraphObjectInfo, int level)
        {
            OpenGraphObjectInfo = openGraphObjectInfo;

            var openGraphQuery = string.Empty;

            if (level > 0)
            {
                openGraphQuery += $"&level={level}";
            }

            QueryBuilder(openGraphQuery);
        }


    }
}
