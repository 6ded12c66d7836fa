using System;
using System.Linq;

namespace Intel.CFC.Utils
{
    /// <summary>
    /// Data fields from DNS lookup
    /// </summary>
    public class DnsServiceRecord
    {
        /// <summary>
        /// Plain holder for a host name and port; neither is checked or defaulted beyond the type's
        /// default.
        /// </summary>
        public String hostname { get; set; }
        public int port { get; set; }

    }
}
