/*
 * Outcome of a RoleManager call: a success flag plus status.
 */
namespace Intel.CFC.ModeratedMeetings
{
    public class RoleManagerResult
    {
        public bool Success { get; set; }
        public RoleManagerResultStatus Status { get; set; }
    }
}
