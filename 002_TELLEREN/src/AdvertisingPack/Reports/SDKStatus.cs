// The status of an SDK report entry.
namespace AdvertisingPack.Reports
{
    public enum SDKStatus
    {
        INITED,
        FAILED
    }
}
