using System.Reflection;

namespace QuaroLin.Models.PC.App
{
    /// <summary>
    /// The program's version and copyright, as its assembly carries them.
    /// </summary>
    public static class ApplicationVersion
    {
        public static string CopyRight => typeof(ApplicationVersion).Assembly.GetCustomAttribute<AssemblyCopyrightAttribute>()?.Copyright;

        public static string GetByString()
        {
            return typeof(ApplicationVersion).Assembly.GetName().Version.ToString();
        }
    }
}
