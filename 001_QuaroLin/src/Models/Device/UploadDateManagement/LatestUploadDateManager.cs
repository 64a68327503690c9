/*
 * Keeps two registry subkeys under the default key, with one value per printer name in each. Dates
 * are written in the round-trip "o" format and read back with RoundtripKind, so the DateTime.Now
 * that gets written comes back as the same local time. The support state is stored as the enum's
 * name. A missing or unreadable value reads as a null date or as UnconfirmedNever, and
 * NeedUpdateChecker treats both of these as not due.
 */
using System;
using System.Globalization;
using Microsoft.Win32;
using QuaroLin.Models.Utilities;

namespace QuaroLin.Models.Device.UploadDateManagement
{
    /// <summary>
    /// UnconfirmedNever comes first, so it is the enum's default of zero and is also what a printer
    /// with no stored value reads as.
    /// </summary>
    public enum SupportedState
    {
        UnconfirmedNever, //一度も確認していない
        Unconfirmed,      //確認に失敗した
        Supported,
        NotSupported,
    }

    public interface ILatestUploadDateManager
    {
        DateTime? GetLatestUploadDate(string printerName);
        void SetLatestUploadDate(string printerName, DateTime date);
        SupportedState GetSupportedState(string printerName);
        void SetSupportedState(string printerName, SupportedState state);
    }

    /// <summary>
    /// Keeps per printer its last upload date and support state in the registry, one value per
    /// printer name, so they last between runs.
    /// </summary>
    public class LatestUploadDateManager : ILatestUploadDateManager
    {
        /// <summary>
        /// The constructor is private, so this is the only instance.
        /// </summary>
        public static LatestUploadDateManager Instance { get; } = new LatestUploadDateManager();

        private static string UploadDateKey { get; } = RegistryDefine.DefaultRegKey + @"\LatestUploadDate";
        private static string SupportedStateKey { get; } = RegistryDefine.DefaultRegKey + @"\SupportedState";

        private LatestUploadDateManager()
        {
        }

        public DateTime? GetLatestUploadDate(string printerName)
        {
            var value = Registry.GetValue(UploadDateKey, printerName, null) as string;
            // A missing value (null) or text that is not a date gives null, and the printer then
            // counts as never uploaded.
            return DateTime.TryParse(value, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out var date) ? date : (DateTime?)null;
        }

        public void SetLatestUploadDate(string printerName, DateTime date)
        {
            // The "o" text keeps the DateTime's kind, which is why the read side parses with
            // RoundtripKind.
            Registry.SetValue(UploadDateKey, printerName, date.ToString("o"));
        }

        public SupportedState GetSupportedState(string printerName)
        {
            var value = Registry.GetValue(SupportedStateKey, printerName, null) as string;
            // The name written by SetSupportedState parses back to the same value, and a null
            // value fails to parse.
            return Enum.TryParse(value, out SupportedState state) ? state : SupportedState.UnconfirmedNever;
        }

        public void SetSupportedState(string printerName, SupportedState state)
        {
            // Registry.SetValue creates the subkey the first time a value is written.
            Registry.SetValue(SupportedStateKey, printerName, state.ToString());
        }
    }
}
