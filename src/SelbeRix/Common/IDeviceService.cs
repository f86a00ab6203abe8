/*
 * Device facts as read-only properties: ids, type, model, OS version, country, elapsed realtime
 * and a test flag, plus SetDeviceTest.
 */
namespace SelbeRix.Common
{
    public interface IDeviceService
    {
        string DeviceId { get; }

        string DeviceUuid { get; }

        string GoogleAdId { get; }

        int DeviceType { get; }

        string CountryCode { get; }

        int ElapsedRealtime { get; }

        bool IsTestDevice { get; }

        void SetDeviceTest();

        string DeviceModel { get; }

        int DeviceModelClass { get; }

        string OSVersion { get; }
    }
}
