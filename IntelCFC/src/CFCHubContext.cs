/*
 * Plain mutable holder of room-wide hub state: user details, configuration, lock status, supported
 * streamer mask, moderation mode and version.
 */
using Intel.CFC.ModeratedMeetings;
using Intel.CFC.Protocol;
using Intel.CFC.Screen;
using System;
using System.Collections.Generic;
using static Intel.CFC.LockMeetings.LockMeetingsDefinitions;

namespace Intel.CFC
{
    public class CFCHubContext
    {
        /// <summary>
        /// Starts null because no list is created here, so callers must assign one before adding
        /// users.
        /// </summary>
        public List<UserDetails> Users { get; set; }
        public CFCRXConfiguration Config { get; set; }
        public HubLockStatus LockStatus { get; set; }

        /// <summary>
        /// The list of desktopStreamer that are supported in the room.
        /// </summary>
        public short SupportedDesktopStreamersMask { get; set; }
        public ModeratedMode ModeratedMode { get; set; }
        public Version Version { get; set; }
    }
}
