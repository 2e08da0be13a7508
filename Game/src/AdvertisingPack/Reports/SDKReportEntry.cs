/*
 * One line of an SDK report: a name, a status and free text, each fixed by the constructor.
 */
namespace AdvertisingPack.Reports
{
    public class SDKReportEntry
    {
        public readonly string name;
        public readonly SDKStatus status;
        public readonly string text;

        public SDKReportEntry(string name, SDKStatus status, string text)
        {
            this.name = name;
            this.status = status;
            this.text = text;
        }
    }
}
