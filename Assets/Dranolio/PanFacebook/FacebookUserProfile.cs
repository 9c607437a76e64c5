namespace Assets.Dranolio.PanFacebook
{
    /// <summary>
    /// The logged-in Facebook user as the graph's "me" answers it. Email stays null without the
    /// email permission.
    /// </summary>
    public class FacebookUserProfile
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Email { get; set; }
    }
}
