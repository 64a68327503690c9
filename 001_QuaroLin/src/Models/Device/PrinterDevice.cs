using Rendatix.AppDevKit.Query2.LibraryInterface.Win32W;

namespace QuaroLin.Models.Device
{
    public interface IPrinterDevice
    {
        PrinterBasicInformation BasicInformation { get; }

        bool IsOnline();
    }

    /// <summary>
    /// One printer of the Windows printer list, as the printer library gives it.
    /// </summary>
    public class PrinterDevice : IPrinterDevice
    {
        public PrinterBasicInformation BasicInformation { get; }

        public PrinterDevice(PrinterBasicInformation basicInformation)
        {
            BasicInformation = basicInformation;
        }

        public bool IsOnline()
        {
            return Win32WPrinter.IsOnline(BasicInformation.PrinterName);
        }
    }
}
