/*
 * Builds a share payload for an unlocked machine: it stores the object info and hands QueryBuilder
 * a query fragment that names the machine only when machineId is positive, else an empty one.
 */
using SlotExtraLibrary.Models.OpenGraph;

namespace Assets.Scripts.Model.OpenGraph
{
    public class OpenGraphObjectUnlock : FacebookShareOpenGraph
    {
        public OpenGraphObjectUnlock(OpenGraphObjectInfo openGraphObjectInfo, int machineId)
        {
            OpenGraphObjectInfo = openGraphObjectInfo;

            var queryParam = string.Empty;

            if (machineId > 0)//is new machine
            {
                queryParam += $"&machineType={string.Format("Slot_Machine_{0}", machineId)}";
            }

            QueryBuilder(queryParam, false);
        }
    }
}
