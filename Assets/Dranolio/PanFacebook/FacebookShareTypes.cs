namespace Assets.Dranolio.PanFacebook
{
    /// <summary>
    /// How a share went out: an Open Graph action or a link posted on the wall.
    /// </summary>
    public enum FacebookShareTypes
    {
        ShareAction,
        ShareOnWall
    }
}
