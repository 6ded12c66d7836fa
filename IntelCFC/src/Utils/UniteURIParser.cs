using System;
using System.Collections.Specialized;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Web;

namespace Intel.CFC.Utils
{
    public class UniteURIParser
    {
        private static UniteURIParser _instance = null;
        private static Object syncObject = new Object();

        public static UniteURIParser Instance
        {
            get
            {
                // The lock lets concurrent first accesses create and parse only once; because
                // parsing runs in the constructor, it also runs under the lock.
                lock (syncObject)
                {
                    if (_instance == null)
                    {
                        _instance = new UniteURIParser();
                    }
                }

                return _instance;
            }
        }

        private UniteURIParser()
        {
            ParseUniteURI();
        }
        /// <summary>
        /// Static, so every ParseNewURI call changes what CurrentURI returns on the single
        /// instance.
        /// </summary>
        private static UniteURI parsedUri = null;
        public UniteURI CurrentURI
        {
            get
            {
                return parsedUri;
            }
        }
        public bool IsGuest
        {
            get
            {
                // A guest link names a remote host, carries a hubCert query parameter and has an
                // explicit port. Example: host "hubpc", port 5000 and hubCert=x give true, while
                // any failed parse yields localhost with port -1 and so false.
                if (CurrentURI != null
                    && !CurrentURI.isLocal
                    && CurrentURI.HasParameter("hubCert")
                    && CurrentURI.Port != -1)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Replaces the current link for every reader; a bad link leaves the localhost result
        /// instead of keeping the previous value.
        /// </summary>
        public void ParseNewURI(Uri newUri)
        {
            ParseUniteURI(newUri);
        }

        /// <summary>
        /// Never throws. Any failure leaves a localhost link with port -1, an empty command and
        /// the query parameters read by then, none if it failed before the query.
        /// </summary>
        private static void ParseUniteURI(Uri inUri = null)
        {
            UniteURI uri = new UniteURI
            {
                Host = "",
                UseDefaultPort = false,
                Port = -1,
                Command = "",
                Parameters = new NameValueCollection()
            };

            try
            {
                Uri launchUri = null;

                if (inUri == null)
                {

                    String[] MyCommandLine = Environment.GetCommandLineArgs();
                    // The prefix test ignores case, and when several arguments match, the last one
                    // wins.
                    foreach (String Parameter in MyCommandLine)
                    {
                        if (Parameter.ToUpperInvariant().StartsWith("INTELUNITE://"))
                        {
                            launchUri = new Uri(Parameter);
                        }
                    }
                }
                else
                {
                    launchUri = inUri;
                }
                if (launchUri == null)
                {
                    launchUri = new Uri("intelunite://localhost/");
                }

                // Command-line values and the built-in default already carry this scheme, so only
                // a Uri passed to ParseNewURI can fail here.
                if (launchUri.Scheme.ToUpperInvariant().CompareTo("INTELUNITE") != 0)
                {
                    throw new Exception("This is not an IntelUnite:// URI");
                }

                uri.Host = launchUri.Host;
                uri.UseDefaultPort = launchUri.IsDefaultPort;
                // For this scheme Uri knows no default port, so a link without one gives Port -1
                // and UseDefaultPort true.
                uri.Port = launchUri.Port;
                // Example: path "/join" gives Command "join".
                uri.Command = launchUri.LocalPath.StartsWith("/") ? launchUri.LocalPath.Substring(1) : launchUri.LocalPath;
                uri.Parameters = HttpUtility.ParseQueryString(launchUri.Query);

                // Only localhost may omit the port; a remote host without one is sent to the catch
                // block.
                if (uri.UseDefaultPort && uri.Host.ToUpperInvariant() != "LOCALHOST")
                {
                    throw new Exception("IntelUnite:// URI is missing port");
                }
            }
            catch (Exception)
            {
                uri.Host = "localhost";
                uri.UseDefaultPort = true;
                uri.Port = -1;
                uri.Command = "";
            }

            parsedUri = uri;
        }

    }
    public class UniteURI
    {
        /// <summary>
        /// Compared without regard to case, so "LocalHost" counts as local.
        /// </summary>
        public bool isLocal { 
            get
            {
                return (Host.ToUpperInvariant() == "LOCALHOST");
            }
        }
        public string Host { get; set; }
        public bool UseDefaultPort { get; set; }
        public int Port { get; set; }
        public string Command { get; set; }
        public NameValueCollection Parameters { get; set; }
        public bool HasParameter(string param)
        {
            // The collection returns null only for an absent key, so a key present with an empty
            // value still counts.
            if (this.Parameters[param] != null)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// A key given several times comes back as its values joined by commas.
        /// </summary>
        public string GetParameterValue(string param, string missingValue = null)
        {
            if (this.Parameters[param] == null)
            {
                return missingValue;
            }
            return this.Parameters[param];
        }
        public override string ToString()
        {
            String str = "";
            str += "Is Local: " + this.isLocal.ToString() + "\r\n";
            str += "    Host: " + this.Host + "\r\n";
            str += "    Port: " + this.Port + "\r\n";
            str += " Command: " + this.Command + "\r\n";

            // Walks by index so Keys[i] and this[i] stay paired.
            for (int i = 0; i < this.Parameters.Count; i++)
            {
                str += "      Parameters: " + this.Parameters.Keys[i] + " = " + this.Parameters[i] + "\r\n";
            }
            return str;
        }
    }
}
