namespace Rendatix.AppDevKit.UpdateCheck.Communication
{
    /// <summary>
    /// Whether the update server also offers entries that are released for inspection only.
    /// </summary>
    public enum InspectMode
    {
        Off,
        Enable,
    }
}
