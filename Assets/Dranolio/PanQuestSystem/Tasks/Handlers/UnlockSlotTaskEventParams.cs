/*
 * Carries the data of a slot unlock to task handlers: the unlocked slot's info and the time of the
 * unlock.
 */
using System;

using Assets.Scripts.Model;
using Newtonsoft.Json;


namespace Assets.Dranolio.PanQuestSystem.Tasks.Handlers
{
    public class UnlockSlotTaskEventParams : TaskEventParams
    {
        public UnlockSlotTaskEventParams()
        {
        }

        public SlotItemInfo UnlockedSlot;
        public DateTime UnlockTime;
    }
}
