/*
 * Wraps one printer so that its diagnosis data can be read through the printer library.
 * PrinterDeviceCommuniationManager calls Create before each read, so every query gets a new
 * service bound to the device it was given, and that service only forwards the call.
 */
using System.Threading;
using System.Threading.Tasks;
using Rendatix.AppDevKit.Query2.LibraryInterface.ETC.Diagnosis;
using Rendatix.AppDevKit.Query2.LibraryInterface.Win32W;

namespace QuaroLin.Models.Device.Communication
{
    public interface ICommunicationToDeviceServiceCreater
    {
        CommunicationToDeviceService Create(IPrinterDevice device);
    }

    public class CommunicationToDeviceServiceCreater : ICommunicationToDeviceServiceCreater
    {
        public CommunicationToDeviceService Create(IPrinterDevice device)
        {
            return new CommunicationToDeviceService(device);
        }
    }

    /// <summary>
    /// Reads one printer's diagnosis data through the printer library.
    /// </summary>
    public class CommunicationToDeviceService
    {
        private IPrinterDevice Device { get; }

        public CommunicationToDeviceService(IPrinterDevice device)
        {
            Device = device;
        }

        public Task<DiagnosisData> QueryDiagnosisDataAsync(bool withRawResponseData, CancellationToken? token = null)
        {
            // The printer is named to the library by its name alone. The token, which may be null,
            // is passed on unchanged.
            return Win32WPrinter.QueryDiagnosisDataAsync(Device.BasicInformation.PrinterName, withRawResponseData, token);
        }
    }
}
