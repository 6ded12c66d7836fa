/*
 * Pairs a numeric Id and name with a combined set of Features flags, which RoleManager tests to
 * decide what a holder may do.
 */
using Intel.CFC.Interfaces;

namespace Intel.CFC.ModeratedMeetings
{
    public class Role : IRole
    {
        public string Name { get; set; }
        public int Id { get; set; }

        public Features Features { get; set; }

        public Role() { }

        public Role(int id, string name)
        {
            Id = id;
            Name = name;
        }

        public void ActivateAllFeatures()
        {
            // Assigns rather than adds: any flags set earlier are replaced by this fixed union.
            this.Features = Features.AnnotateLocally | Features.AnnotateRemotely | Features.DisconnectOtherUsers | Features.LockSession | Features.Plugins | Features.Present | Features.ReceiveFiles | Features.RemoteView | Features.SendFiles | Features.TakeOver | Features.UpdateAvatar | Features.UpdateUsername;
        }
    }
}
