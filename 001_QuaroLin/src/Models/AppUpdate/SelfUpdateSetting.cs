using Microsoft.Win32;
using QuaroLin.Models.Utilities;

namespace QuaroLin.Models.AppUpdate
{
    /// <summary>
    /// Set by the run that starts the updater, read and cleared by the next run.
    /// </summary>
    public static class SelfUpdateSetting
    {
        private const string SelfUpdateFlagName = "SelfUpdateFlag";

        public static bool IsSelfUpdateFlagOn()
        {
            return Registry.GetValue(RegistryDefine.DefaultRegKey, SelfUpdateFlagName, null) as string == RegistryDefine.ValueTrue;
        }

        public static void SetSelfUpdateFlag(bool isOn)
        {
            Registry.SetValue(RegistryDefine.DefaultRegKey, SelfUpdateFlagName, isOn ? RegistryDefine.ValueTrue : RegistryDefine.ValueFalse);
        }
    }
}
