using System;
using Intel.CFC.ModeratedMeetings;

namespace Intel.CFC.Protocol
{
    /// <summary>
    /// What the hub tells the participants about a user. Role stays null until one is given.
    /// </summary>
    [Serializable]
    public class UserDetails
    {
        public Guid uniqueId { get; set; }
        public Role Role { get; set; }
    }
}
