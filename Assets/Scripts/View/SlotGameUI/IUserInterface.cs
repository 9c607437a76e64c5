namespace Assets.Scripts.View.SlotGameUI
{
    /// <summary>
    /// A panel the slot game switches between: the bottom bar, or the free-spin bar.
    /// </summary>
    public interface IUserInterface
    {
        void Show();
        void Hide();
    }
}
