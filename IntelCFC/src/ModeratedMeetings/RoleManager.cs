/*
 * Keeps role assignments for the users of a moderated meeting, looking users up by uniqueId and
 * roles by Id in the Users and Roles lists passed to the constructor, which are stored by
 * reference rather than copied. Every answer is a RoleManagerResult whose Success flag and Status
 * report the outcome instead of throwing. Assigning a role also records the role Id against the
 * user's reconnect Id in the CFCRx singleton, and CleanAllRoles clears both places, so the two
 * stay in step. Moderator authentication depends on Mode and, in strict mode, on the check-in
 * service.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Intel.CFC.Interfaces;
using Intel.CFC.Protocol;

namespace Intel.CFC.ModeratedMeetings
{
    public class RoleManager : IRoleManager
    {
        public List<CFC_User> Users { get; set; }
        public List<Role> Roles { get; set; }

        public ModeratedMode Mode { get; set; }

        public ICheckInService CheckInService { get; set; }

        public RoleManager(List<CFC_User> users, List<Role> roles, ModeratedMode moderatedMode, ICheckInService checkInService)
        {
            Users = users;
            Roles = roles;
            Mode = moderatedMode;
            CheckInService = checkInService;
        }

        /// <summary>
        /// The role is checked before the user, so when both are unknown the status is
        /// UknownRoleId. Find returns the first match, so duplicate Ids resolve to the earliest
        /// entry.
        /// </summary>
        public RoleManagerResult UpdateRole(int roleId, Guid userId)
        {
            var result = new RoleManagerResult();

            var role = Roles.Find(x => x.Id == roleId);
            if (role == null)
            {
                result.Success = false;
                result.Status = RoleManagerResultStatus.UknownRoleId;
                return result;
            }

            var user = Users.Find(x => x.User_Details.uniqueId == userId);
            if (user == null)
            {
                result.Success = false;
                result.Status = RoleManagerResultStatus.UnkownUserId;
                return result;
            }

            user.User_Details.Role = role;

            result.Success = true;
            result.Status = RoleManagerResultStatus.Success;

            // Runs only after both lookups succeed, so the reconnect record never gets a role Id
            // that was not assigned to the user.
            CFCInstance.Instance.CFCRx.AddRoleIdToReconnectId(user.ReconnectId, roleId);

            return result;
        }

        public RoleManagerResult IsUserInRole(int roleId, Guid userId)
        {
            var result = new RoleManagerResult();

            var role = Roles.Find(x => x.Id == roleId);
            if (role == null)
            {
                result.Success = false;
                result.Status = RoleManagerResultStatus.UknownRoleId;
                return result;
            }

            var user = Users.Find(x => x.User_Details.uniqueId == userId);
            if (user == null)
            {
                result.Success = false;
                result.Status = RoleManagerResultStatus.UnkownUserId;
                return result;
            }

            // A user with no role, or with another role, gets Success false with Status None,
            // which separates "not in this role" from an unknown Id.
            if (user.User_Details.Role == null || user.User_Details.Role.Id != roleId)
            {
                result.Success = false;
                result.Status = RoleManagerResultStatus.None;
                return result;
            }

            result.Success = true;
            result.Status = RoleManagerResultStatus.Success;

            return result;
        }

        public RoleManagerResult IsFeatureAllowed(Features feature, Guid userId)
        {
            var result = new RoleManagerResult();

            var user = Users.Find(x => x.User_Details.uniqueId == userId);
            if (user == null)
            {
                result.Success = false;
                result.Status = RoleManagerResultStatus.UnkownUserId;
                return result;
            }

            // Every bit of the requested feature must be set: asking for Present | SendFiles when
            // the role has only Present fails, and a missing role denies everything. Callers must
            // read Success, since Status is Success for both outcomes.
            if (user.User_Details.Role == null || (user.User_Details.Role.Features & feature) != feature)
            {
                result.Success = false;
                result.Status = RoleManagerResultStatus.Success;
                return result;
            }

            result.Success = true;
            result.Status = RoleManagerResultStatus.Success;
            return result;
        }

        public RoleManagerResult AuthenticateModerator(string token, Guid userId)
        {
            // Starts as NotAuthorized, so Unmanaged and any mode without its own case leave this
            // denial in place.
            var result = new RoleManagerResult() { Success = false, Status = RoleManagerResultStatus.NotAuthorized };

            switch (Mode)
            {
                case ModeratedMode.Strict:
                    result = ValidateToken(token, userId);
                    break;
                case ModeratedMode.Unmanaged:
                    break;
                // Self-promotion succeeds only while no user holds role Id 2; the token is not
                // looked at in this mode.
                case ModeratedMode.Selfpromoted:
                    if (!IsThereAnyModerators())
                    {
                        result = new RoleManagerResult() { Success = true, Status = RoleManagerResultStatus.Success };
                    }
                    break;
                default:
                    break;
            }

            return result;
        }

        public RoleManagerResult ValidateToken(string token, Guid userId)
        {
            var user = Users.Find(x => x.User_Details.uniqueId == userId);
            if (user == null)
            {
                return new RoleManagerResult { Success = false, Status = RoleManagerResultStatus.UnkownUserId };
            }

            Guid result;
            // TryParse sets result to Guid.Empty when the token is null or unparsable, so the
            // check below rejects malformed tokens without calling the check-in service.
            Guid.TryParse(token, out result);

            if (result == Guid.Empty)
            {
                return new RoleManagerResult { Success = false, Status = RoleManagerResultStatus.NotAuthorized };
            }

            // The service's verdict is mapped onto Success or NotAuthorized; no other status comes
            // from this point.
            var EESResult = CheckInService.ValidateModeratorToken(result);

            var roleManagerResult = new RoleManagerResult();

            if (EESResult.Success)
            {
                roleManagerResult.Status = RoleManagerResultStatus.Success;
                roleManagerResult.Success = true;
            }
            else
            {
                roleManagerResult.Status = RoleManagerResultStatus.NotAuthorized;
                roleManagerResult.Success = false;
            }

            return roleManagerResult;
        }

        public bool IsThereAnyModerators()
        {
            // True when at least one user's role has Id 2; users with no role are skipped by the
            // null check.
            return Users.Any(x => x.User_Details.Role != null && x.User_Details.Role.Id == 2);
        }

        public void CleanAllRoles()
        {
            // Clearing roles on users and in the reconnect-Id record together keeps both
            // consistent with what UpdateRole wrote.
            Users.ForEach(x => x.User_Details.Role = null);
            CFCInstance.Instance.CFCRx.CleanRoleIdsFromReconnectIds();
        }
    }
}
