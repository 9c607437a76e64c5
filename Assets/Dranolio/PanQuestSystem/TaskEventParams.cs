/*
 * Empty base type that task handlers downcast to their own event parameter classes.
 */
using Newtonsoft.Json;

namespace Assets.Dranolio.PanQuestSystem
{
    public class TaskEventParams
    {
    }
}
