using System;
using Intel.CFC.EnterpriseServerReference;

namespace Intel.CFC.Interfaces
{
    /// <summary>
    /// A role that users can be given.
    /// </summary>
    public interface IRole
    {
    }

    /// <summary>
    /// Gives roles to users and checks them.
    /// </summary>
    public interface IRoleManager
    {
    }

    /// <summary>
    /// An application that is shared.
    /// </summary>
    public interface IProcess
    {
    }

    /// <summary>
    /// The check-in service that issues and checks moderator tokens.
    /// </summary>
    public interface ICheckInService
    {
        RequestModeratorTokenResult RequestModeratorToken(string moderatorEmail);

        ValidateModeratorTokenResult ValidateModeratorToken(Guid moderatorToken);
    }
}
