/*
 * Defines the two lock states a hub can be in.
 */
namespace Intel.CFC.LockMeetings
{
    public static class LockMeetingsDefinitions
    {
        public enum HubLockStatus
        {
            Unlocked,
            Locked
        }
    }
}
