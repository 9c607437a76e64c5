namespace Assets.Dranolio.PanNavigation.Models
{
    /// <summary>
    /// How a registered popup waits: Stack entries open before the waiting ones, Queue entries
    /// after them. The other names are the same navigation as Stack under the names the callers
    /// use, so every registered popup reaches the wait list.
    /// </summary>
    public enum NavigationType
    {
        Stack,
        Queue,
        Default = Stack,
        Pop = Stack,
        Page = Stack,
        Popup = Stack,
        Active = Stack,
        CANCEL = Stack
    }
}
