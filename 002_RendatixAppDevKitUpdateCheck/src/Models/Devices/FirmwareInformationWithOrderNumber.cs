namespace Rendatix.AppDevKit.UpdateCheck.Models.Devices
{
    /// <summary>
    /// A firmware with its order number in an update-tool request.
    /// </summary>
    public class FirmwareInformationWithOrderNumber
    {
        public int OrderNumber { get; }

        public FirmwareInformation FirmwareInformation { get; }

        public FirmwareInformationWithOrderNumber(int orderNumber, FirmwareInformation firmwareInformation)
        {
            this.OrderNumber = orderNumber;
            this.FirmwareInformation = firmwareInformation;
        }
    }
}
