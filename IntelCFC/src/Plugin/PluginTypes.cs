using System;

namespace Intel.CFC.Plugin
{
    /// <summary>
    /// The UI that a plug-in shows.
    /// </summary>
    [Serializable]
    public class PluginUI
    {
    }

    /// <summary>
    /// What a plug-in is told about a user.
    /// </summary>
    public class UserInfo
    {
        public Guid UniqueId { get; set; }

        /// <summary>
        /// Null for a user with no role.
        /// </summary>
        public int? RoleId { get; set; }
    }
}
