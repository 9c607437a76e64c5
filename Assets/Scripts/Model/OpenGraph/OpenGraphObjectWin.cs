/*
 * Builds a share payload for a win by storing the object info and handing QueryBuilder a query
 * fragment that holds only the parameters carrying a value.
 */
using Assets.Scripts.Model.OpenGraph;
using SlotExtraLibrary.Models.OpenGraph;

namespace Assets.Scripts.Model.OpenGraph
{
    public class OpenGraphObjectWin : FacebookShareOpenGraph
    {
        public OpenGraphObjectWin(OpenGraphObjectInfo openGraphObjectInfo, int amount, string winType, int machineId = -1)
        {
            OpenGraphObjectInfo = openGraphObjectInfo;

            string queryParam = string.Empty;

            if (amount > 0)
            {
                queryParam += $"&amount={amount}";
            }

            if (!string.IsNullOrEmpty(winType))
            {
                queryParam += $"&winType={winType}";
            }

            if (machineId > 0)//is new machine
            {
                // With amount 500, winType Big and machineId 3 the fragment is
                // &amount=500&winType=Big&machineType=Slot_Machine_3; the default machineId of -1
                // leaves the machine part out.
                queryParam += $"&machineType={string.Format("Slot_Machine_{0}", machineId)}";
            }

            QueryBuilder(queryParam, false);
        }
    }
}
