/*
 * Registry key for the application's settings under the current user hive, and the texts stored
 * for true and false.
 */
namespace QuaroLin.Models.Utilities
{
    public class RegistryDefine
    {
        public static string DefaultRegKey { get; } = @"HKEY_CURRENT_USER\Software\Rendatix\ShindanKun";

        public static string ValueTrue { get; } = "True";
        public static string ValueFalse { get; } = "False";


    }
}
