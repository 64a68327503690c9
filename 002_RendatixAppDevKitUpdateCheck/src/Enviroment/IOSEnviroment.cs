namespace Rendatix.AppDevKit.UpdateCheck.Enviroment
{
    /// <summary>
    /// The PC's language and OS version that the update requests carry.
    /// </summary>
    public interface IOSEnviroment
    {
        string Locale { get; }

        string OSVersion { get; }
    }
}
