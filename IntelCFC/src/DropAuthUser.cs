/*
 * Pairs a host name with a thread; a counter lets callers tally per host.
 */
using System.Threading;

namespace Intel.CFC
{
    class DropAuthUser
    {
        internal string HostName
        {
            get;
            set;
        }
        internal Thread DropThread
        {
            get;
            set;
        }
        internal int Counter
        {
            get;
            set;
        }
        internal DropAuthUser(string hostname, Thread dropThread)
        {
            HostName = hostname;
            DropThread = dropThread;
        }
    }
}
