/*
 * Holds report entries in the order Add receives them; readers iterate entries directly.
 */
using System.Collections.Generic;

namespace AdvertisingPack.Reports
{
    public class SDKReport
    {
        public readonly List<SDKReportEntry> entries = new List<SDKReportEntry>();

        public void Add(SDKReportEntry entry)
        {
            entries.Add(entry);
        }
    }
}
