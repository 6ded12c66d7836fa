using System;

namespace Intel.CFC.ModeratedMeetings
{
    /// <summary>
    /// What a role allows, one bit each, so a role holds any combination.
    /// </summary>
    [Flags]
    public enum Features
    {
        None = 0,
        AnnotateLocally = 1 << 0,
        AnnotateRemotely = 1 << 1,
        DisconnectOtherUsers = 1 << 2,
        LockSession = 1 << 3,
        Plugins = 1 << 4,
        Present = 1 << 5,
        ReceiveFiles = 1 << 6,
        RemoteView = 1 << 7,
        SendFiles = 1 << 8,
        TakeOver = 1 << 9,
        UpdateAvatar = 1 << 10,
        UpdateUsername = 1 << 11
    }

    /// <summary>
    /// How a user becomes a moderator: with a token (Strict), by asking while there is none
    /// (Selfpromoted), or not at all (Unmanaged).
    /// </summary>
    public enum ModeratedMode
    {
        Strict,
        Unmanaged,
        Selfpromoted
    }

    public enum RoleManagerResultStatus
    {
        None,
        Success,
        UknownRoleId,
        UnkownUserId,
        NotAuthorized
    }
}
