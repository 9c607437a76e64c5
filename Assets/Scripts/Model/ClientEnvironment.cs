namespace Assets.Scripts.Model
{
    /// <summary>
    /// Which servers the client talks to (ClientEnvironmentController).
    /// </summary>
    public enum ClientEnvironment
    {
        Development,
        Test,
        Release
    }
}
