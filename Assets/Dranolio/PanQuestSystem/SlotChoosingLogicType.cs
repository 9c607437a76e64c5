namespace Assets.Dranolio.PanQuestSystem
{
    /// <summary>
    /// How the server chose the slot of a task. It travels on the wire as its number and is only
    /// carried through; the slot itself is given by SlotId (-1 for any slot).
    /// </summary>
    public enum SlotChoosingLogicType
    {
    }
}
