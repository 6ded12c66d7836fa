using System;
using System.Collections.Generic;
using System.Linq;
using Intel.CFC.ModeratedMeetings;
using Intel.CFC.Protocol;
using Xunit;

namespace Intel.CFC.Tests
{
    /// <summary>
    /// Moderated meetings as the hub runs them: users and roles, with the check-in service
    /// reached through the enterprise-server stand-in. Role 2 is the moderator.
    /// </summary>
    [Collection("StandIn")]
    public class RoleManagerTests
    {
        private readonly StandInFixture standIn;
        private readonly List<CFC_User> users;
        private readonly List<Role> roles;

        public RoleManagerTests(StandInFixture standIn)
        {
            this.standIn = standIn;
            // xUnit builds a new instance for each test, so every test gets users with fresh
            // ReconnectIds and uniqueIds.
            users = Enumerable.Range(0, 2).Select(i => new CFC_User { ReconnectId = Guid.NewGuid(), User_Details = new UserDetails { uniqueId = Guid.NewGuid() } }).ToList();
            var moderator = new Role(2, "Moderator");
            moderator.ActivateAllFeatures();
            roles = new List<Role> { new Role(1, "Participant") { Features = Features.Present | Features.SendFiles }, moderator };
        }

        private RoleManager Manager(ModeratedMode mode)
        {
            return new RoleManager(users, roles, mode, standIn.CreateClient());
        }

        private Guid User(int index)
        {
            return users[index].User_Details.uniqueId;
        }

        [Fact]
        public void StrictModeAcceptsOnlyATokenTheServiceIssued()
        {
            var manager = Manager(ModeratedMode.Strict);
            standIn.CreateClient().RequestModeratorToken(StandInFixture.ModeratorEmail);
            var token = standIn.ReadMailedToken();

            var accepted = manager.AuthenticateModerator(token.ToString(), User(0));
            Assert.True(accepted.Success);
            Assert.Equal(RoleManagerResultStatus.Success, accepted.Status);

            // A random GUID, an empty string and text that isn't a GUID are all refused with
            // NotAuthorized, not with an exception.
            foreach (var refused in new[] { Guid.NewGuid().ToString(), "", "not a token" })
            {
                var result = manager.AuthenticateModerator(refused, User(0));
                Assert.False(result.Success);
                Assert.Equal(RoleManagerResultStatus.NotAuthorized, result.Status);
            }
            // A token the service issued is still refused with UnkownUserId when the user id is
            // not one of the manager's users.
            Assert.Equal(RoleManagerResultStatus.UnkownUserId, manager.AuthenticateModerator(token.ToString(), Guid.NewGuid()).Status);
        }

        [Fact]
        public void SelfpromotionWorksOnlyWhileThereIsNoModeratorAndUnmanagedNeverAdmits()
        {
            var manager = Manager(ModeratedMode.Selfpromoted);
            // In Selfpromoted mode, a null token is accepted while no user holds role 2.
            Assert.True(manager.AuthenticateModerator(null, User(0)).Success);

            // Once user 0 holds role 2, a second user's self-promotion is refused.
            manager.UpdateRole(2, User(0));
            var refused = manager.AuthenticateModerator(null, User(1));
            Assert.False(refused.Success);
            Assert.Equal(RoleManagerResultStatus.NotAuthorized, refused.Status);

            var unmanaged = Manager(ModeratedMode.Unmanaged);
            // The roles are cleared first, so no moderator exists, and Unmanaged mode still
            // refuses.
            unmanaged.CleanAllRoles();
            Assert.Equal(RoleManagerResultStatus.NotAuthorized, unmanaged.AuthenticateModerator(null, User(0)).Status);
        }

        [Fact]
        public void UpdateRoleGivesTheRoleAndRecordsItUnderTheReconnectId()
        {
            var manager = Manager(ModeratedMode.Strict);

            // The role id is checked before the user id: role 9 doesn't exist, so UknownRoleId
            // comes back even though the user is unknown too.
            Assert.Equal(RoleManagerResultStatus.UknownRoleId, manager.UpdateRole(9, Guid.NewGuid()).Status);
            Assert.Equal(RoleManagerResultStatus.UnkownUserId, manager.UpdateRole(2, Guid.NewGuid()).Status);
            var result = manager.UpdateRole(2, User(0));

            Assert.True(result.Success);
            // The record is keyed by ReconnectId, not by uniqueId.
            Assert.Equal(2, CFCInstance.Instance.CFCRx.RoleIdsByReconnectId[users[0].ReconnectId]);
            Assert.True(manager.IsUserInRole(2, User(0)).Success);
            var other = manager.IsUserInRole(1, User(0));
            Assert.False(other.Success);
            // For a known user in another role, the answer is false with status None, not an error
            // status.
            Assert.Equal(RoleManagerResultStatus.None, other.Status);
            Assert.Equal(RoleManagerResultStatus.UnkownUserId, manager.IsUserInRole(2, Guid.NewGuid()).Status);
            Assert.True(manager.IsThereAnyModerators());
        }

        [Fact]
        public void FeaturesAreAllowedOnlyWhenTheRoleHoldsEveryBit()
        {
            var manager = Manager(ModeratedMode.Strict);
            manager.UpdateRole(2, User(0));
            manager.UpdateRole(1, User(1));
            var combined = Features.SendFiles | Features.LockSession | Features.UpdateUsername;

            // The moderator holds every bit, so a combined request of three features passes.
            Assert.True(manager.IsFeatureAllowed(combined, User(0)).Success);
            Assert.True(manager.IsFeatureAllowed(Features.Present | Features.SendFiles, User(1)).Success);
            var denied = manager.IsFeatureAllowed(combined, User(1));
            Assert.False(denied.Success);
            // Participant lacks LockSession and UpdateUsername, so the answer is false, while the
            // status stays Success because the user was found.
            Assert.Equal(RoleManagerResultStatus.Success, denied.Status);

            manager.CleanAllRoles();
            // After CleanAllRoles the user has no role, and even Present is refused.
            Assert.False(manager.IsFeatureAllowed(Features.Present, User(1)).Success);
            Assert.Equal(RoleManagerResultStatus.UnkownUserId, manager.IsFeatureAllowed(Features.Present, Guid.NewGuid()).Status);
        }

        [Fact]
        public void CleanAllRolesClearsTheUsersRolesAndTheRecord()
        {
            var manager = Manager(ModeratedMode.Strict);
            manager.UpdateRole(2, User(0));
            manager.UpdateRole(1, User(1));

            manager.CleanAllRoles();

            Assert.All(users, x => Assert.Null(x.User_Details.Role));
            // CleanAllRoles also empties the process-wide record of role ids by ReconnectId.
            Assert.Empty(CFCInstance.Instance.CFCRx.RoleIdsByReconnectId);
            Assert.False(manager.IsThereAnyModerators());
        }
    }
}
