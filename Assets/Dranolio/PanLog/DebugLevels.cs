namespace Assets.Dranolio.PanLog
{
    /// <summary>
    /// Lowest level a PanLog prints: Log prints everything, Warning drops plain writes, Error keeps
    /// only errors.
    /// </summary>
    public enum DebugLevels
    {
        Log,
        Warning,
        Error
    }
}
