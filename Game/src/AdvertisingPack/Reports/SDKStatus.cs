/*
 * The outcome recorded for one SDK: initialised or failed.
 */
namespace AdvertisingPack.Reports
{
    public enum SDKStatus
    {
        INITED,
        FAILED
    }
}
