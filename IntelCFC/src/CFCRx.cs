using System;
using System.Collections.Generic;

namespace Intel.CFC
{
    /// <summary>
    /// The hub's record of the role id given to each reconnect id, so that a user who reconnects
    /// can be given back the role held before.
    /// </summary>
    public class CFCRx
    {
        private readonly Dictionary<Guid, int> roleIdsByReconnectId = new Dictionary<Guid, int>();

        /// <summary>
        /// A copy of the record, keyed by reconnect id.
        /// </summary>
        public Dictionary<Guid, int> RoleIdsByReconnectId
        {
            get
            {
                lock (roleIdsByReconnectId)
                {
                    return new Dictionary<Guid, int>(roleIdsByReconnectId);
                }
            }
        }

        /// <summary>
        /// A later role for the same reconnect id replaces the earlier one.
        /// </summary>
        public void AddRoleIdToReconnectId(Guid reconnectId, int roleId)
        {
            lock (roleIdsByReconnectId)
            {
                roleIdsByReconnectId[reconnectId] = roleId;
            }
        }

        public void CleanRoleIdsFromReconnectIds()
        {
            lock (roleIdsByReconnectId)
            {
                roleIdsByReconnectId.Clear();
            }
        }
    }
}
