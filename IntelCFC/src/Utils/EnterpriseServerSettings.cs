/*
 * Holds enterprise server configuration: the run mode, the list of server hosts with their
 * certificate public keys, and the default stand-alone key/value pairs.
 */
using System.Collections.Generic;

namespace Intel.CFC.Utils
{
    public class EnterpriseServerSettings
    {
        public CFCRunMode RunMode { get; set; }

        public List<EnterpriseServerHost> Hosts { get; set; }

        public List<Intel.CFC.EnterpriseServer.KeyValuePair> DefaultStandAloneValues { get; set; }

        /// <summary>
        /// Defaults to enterprise mode with empty, non-null lists, so callers can add items without
        /// null checks.
        /// </summary>
        public EnterpriseServerSettings()
        {
            this.Hosts = new List<EnterpriseServerHost>();
            this.RunMode = CFCRunMode.Enterprise;
            this.DefaultStandAloneValues = new List<Intel.CFC.EnterpriseServer.KeyValuePair>();
        }
    }

    public class EnterpriseServerHost
    {
        public EnterpriseServerHost()
        {
        }

        public string ServerHost { get; set; }

        public string CertificatePublicKey { get; set; }
    }
}
