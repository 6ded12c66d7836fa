/*
 * Gathers local network facts and configures TLS for outgoing connections. Two methods list IPv4
 * addresses, one from the DNS host entry and one from interfaces that are up. Both skip text forms
 * starting with 169.254 or 127.0.0.1. A third method builds the host's fully qualified name.
 * SetTlsSettings writes the process-wide ServicePointManager protocol set from registry switches.
 * GetSslProtocols mirrors whatever that set currently holds, so it reflects the registry only when
 * called after SetTlsSettings.
 */
using System;
using System.Net.NetworkInformation;
using Microsoft.Win32;
using System.Net;
using System.Collections.Generic;
using System.Security.Authentication;
using System.Net.Sockets;

namespace Intel.CFC.Utils
{
    public class Network
    {
        /// <summary>
        /// Returns a list of IP Addresses (as string) that are currently asigned to local interfaces.
        /// </summary>
        /// <returns>A list of IP Addresses (as string) that are currently asigned to local interfaces.</returns>
        public static List<string> GetIpAddresses_ByDns_old()
        {
            IPHostEntry host = System.Net.Dns.GetHostEntry(System.Net.Dns.GetHostName());
            List<string> iplist = new List<string>();
            foreach (IPAddress ip in host.AddressList)
            {
                bool exclude = false;
                if (ip.ToString().StartsWith("169.254"))
                {
                    exclude = true;
                }
                if (ip.ToString().StartsWith("127.0.0.1"))
                {
                    exclude = true;
                }
                // Only IPv4 addresses survive; IPv6 addresses, including ::1, are dropped by this
                // family check.
                if (ip.AddressFamily != System.Net.Sockets.AddressFamily.InterNetwork)
                {
                    exclude = true;
                }

                if (!exclude)
                {
                    iplist.Add(ip.ToString());
                }
            }

            return iplist;
        }

        public static List<string> GetIpAddresses()
        {
            List<string> iplist = new List<string>();
            NetworkInterface[] myInterfaces = NetworkInterface.GetAllNetworkInterfaces();
            foreach (NetworkInterface n in myInterfaces)
            {
                // Interfaces that are not up contribute nothing. Each unicast address on an up
                // interface then goes through the same three exclusion rules as the DNS-based
                // method.
                if (n.OperationalStatus == System.Net.NetworkInformation.OperationalStatus.Up)
                {
                    UnicastIPAddressInformationCollection unicast = n.GetIPProperties().UnicastAddresses;
                    foreach (UnicastIPAddressInformation addr in unicast)
                    {
                        bool exclude = false;
                        if (addr.Address.ToString().StartsWith("169.254"))
                        {
                            exclude = true;
                        }
                        if (addr.Address.ToString().StartsWith("127.0.0.1"))
                        {
                            exclude = true;
                        }
                        if (addr.Address.AddressFamily != System.Net.Sockets.AddressFamily.InterNetwork)
                        {
                            exclude = true;
                        }

                        if (!exclude)
                        {
                            iplist.Add(addr.Address.ToString());
                        }
                    }
                }
            }
            return iplist;
        }

        public static string GetLocalhostFqdn()
        {
            IPGlobalProperties ipGlobalProperties = IPGlobalProperties.GetIPGlobalProperties();
            // Trim makes a whitespace-only domain count as absent. Host "pc1" with domain "corp"
            // gives "pc1.corp"; with no domain the result is just "pc1".
            if (ipGlobalProperties.DomainName.Trim() == string.Empty)
            {
                return ipGlobalProperties.HostName;
            }

            return string.Format("{0}.{1}", ipGlobalProperties.HostName, ipGlobalProperties.DomainName);
        }

        /// <summary>
        /// Initializes the network settings. TLS 1.0, 1.1 and 1.2 are enabled unless
        /// disabled through the registry.
        /// </summary>
        public static void SetTlsSettings()
        {
            // Registry.GetValue returns the default 0 when the value is missing but null when the
            // key itself is missing, which is why the checks below test for null before casting to
            // int.
            var Disable_TLS_1_0 = Registry.GetValue("HKEY_LOCAL_MACHINE\\SOFTWARE\\Intel\\Unite", "Disable_TLS_1.0", 0);
            var Disable_TLS_1_1 = Registry.GetValue("HKEY_LOCAL_MACHINE\\SOFTWARE\\Intel\\Unite", "Disable_TLS_1.1", 0);
            var Disable_TLS_1_2 = Registry.GetValue("HKEY_LOCAL_MACHINE\\SOFTWARE\\Intel\\Unite", "Disable_TLS_1.2", 0);

            // All three versions are enabled first, and each switch equal to 1 clears one flag.
            // For example, Disable_TLS_1.0 = 1 alone leaves Tls11 | Tls12, and all three set to 1
            // leave no version flag set.
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
            if(Disable_TLS_1_0 != null && (int)Disable_TLS_1_0 == 1)
            {
                ServicePointManager.SecurityProtocol = ServicePointManager.SecurityProtocol & ~SecurityProtocolType.Tls;
            }
            if (Disable_TLS_1_1 != null && (int)Disable_TLS_1_1 == 1)
            {
                ServicePointManager.SecurityProtocol = ServicePointManager.SecurityProtocol & ~SecurityProtocolType.Tls11;
            }
            if (Disable_TLS_1_2 != null && (int)Disable_TLS_1_2 == 1)
            {
                ServicePointManager.SecurityProtocol = ServicePointManager.SecurityProtocol & ~SecurityProtocolType.Tls12;
            }

            LogManager.Instance.LogString("The following protocols will be used to connect to ranger. ");
            LogManager.Instance.LogString("ServicePointManager.SecurityProtocols: " + ServicePointManager.SecurityProtocol);
        }

        public static SslProtocols GetSslProtocols()
        {
            // A flag is added for each TLS version present in
            // ServicePointManager.SecurityProtocol, so if none of the three is present the result
            // stays None.
            SslProtocols sslProtocols = SslProtocols.None;

            // Set the security protocols to the same as the ServicePointManager
            if ((ServicePointManager.SecurityProtocol & SecurityProtocolType.Tls) == SecurityProtocolType.Tls)
            {
                // Enable TLS 1.0
                sslProtocols |= System.Security.Authentication.SslProtocols.Tls;
            }
            if ((ServicePointManager.SecurityProtocol & SecurityProtocolType.Tls11) == SecurityProtocolType.Tls11)
            {
                // Enable TLS 1.1
                sslProtocols |= System.Security.Authentication.SslProtocols.Tls11;
            }
            if ((ServicePointManager.SecurityProtocol & SecurityProtocolType.Tls12) == SecurityProtocolType.Tls12)
            {
                // Enable TLS 1.2
                sslProtocols |= System.Security.Authentication.SslProtocols.Tls12;
            }

            return sslProtocols;
        }
    }
}
