using System.Collections.Generic;
using System.Linq;
using Rendatix.AppDevKit.Query2.LibraryInterface.Win32W;

namespace QuaroLin.Models.Device
{
    public interface IPrinterEnumerator
    {
        IEnumerable<PrinterDevice> EnumRendatixPrinterDevices();
    }

    /// <summary>
    /// The maker's printers: those of the Windows printer list whose driver is the maker's.
    /// </summary>
    public class PrinterEnumerator : IPrinterEnumerator
    {
        private const string MakerName = "Rendatix";

        public IEnumerable<PrinterDevice> EnumRendatixPrinterDevices()
        {
            return Win32WPrinter.EnumPrinters()
                .Where(p => p.DriverName.Contains(MakerName))
                .Select(p => new PrinterDevice(p));
        }
    }
}
