namespace Assets.Scripts.Controllers
{
    /// <summary>
    /// Where the store was opened from: the store button, or a slot that ran out of gold.
    /// </summary>
    public enum PaymentPlace
    {
        Store,
        InGame
    }
}
