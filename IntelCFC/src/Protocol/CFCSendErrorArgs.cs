/*
 * Event arguments that carry the user and the exception from a failed send.
 */
using System;

namespace Intel.CFC.Protocol
{
    public class CFCSendErrorArgs : EventArgs
    {
        public CFC_User User { get; set; }
        public Exception exception { get; set; }

        /// <summary>
        /// Leaves both properties null until they are assigned.
        /// </summary>
        public CFCSendErrorArgs()
        {

        }

        public CFCSendErrorArgs(CFC_User user, Exception ex)
        {
            User = user;
            exception = ex;
        }
    }
}
