// Stand-in for the enterprise server, a server this project can't have. It hosts the library's
// own CCServiceSoap contract with WCF over BasicHttpBinding, at the Address setting of its
// App.config. It issues moderator tokens for the e-mails of the ModeratorEmails setting and
// "sends" each one by writing it on its console, where a user reads it as the mail; it checks
// the tokens it issued. GetVersion and Ping answer; every other operation is a fault.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.ServiceModel;
using Intel.CFC.EnterpriseServerReference;
using KeyValuePair = Intel.CFC.EnterpriseServer.KeyValuePair;

namespace EnterpriseServerStandIn
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class EnterpriseServerStandIn : CCServiceSoap
    {
        private readonly HashSet<string> moderatorEmails;
        private readonly Dictionary<Guid, string> issuedTokens = new Dictionary<Guid, string>();

        public EnterpriseServerStandIn(IEnumerable<string> moderatorEmails)
        {
            this.moderatorEmails = new HashSet<string>(moderatorEmails, StringComparer.OrdinalIgnoreCase);
        }

        public static void Main()
        {
            var address = ConfigurationManager.AppSettings["Address"];
            var emails = ConfigurationManager.AppSettings["ModeratorEmails"].Split(',').Select(x => x.Trim()).Where(x => x.Length > 0);

            using (var host = new ServiceHost(new EnterpriseServerStandIn(emails), new Uri(address)))
            {
                host.AddServiceEndpoint(typeof(CCServiceSoap), new BasicHttpBinding(), "");
                host.Open();
                Console.WriteLine("Enterprise server stand-in listening on " + address + "; Enter or the end of input stops it.");
                Console.ReadLine();
            }
        }

        public int GetVersion()
        {
            return 1;
        }

        public string Ping(string pingData)
        {
            return pingData;
        }

        public RequestModeratorTokenResult RequestModeratorToken(string moderatorEmail)
        {
            var email = moderatorEmail?.Trim();
            if (email == null || !moderatorEmails.Contains(email))
            {
                return new RequestModeratorTokenResult { Status = RequestSatus.UknownEmail };
            }

            var token = Guid.NewGuid();
            lock (issuedTokens)
            {
                issuedTokens[token] = email;
            }
            Console.WriteLine("Mail to " + email + ": your moderator token is " + token);
            return new RequestModeratorTokenResult { Status = RequestSatus.TokenSentSuccessfully };
        }

        public ValidateModeratorTokenResult ValidateModeratorTokenEmail(Guid moderatorToken, string moderatorEmail)
        {
            string email;
            lock (issuedTokens)
            {
                issuedTokens.TryGetValue(moderatorToken, out email);
            }
            return new ValidateModeratorTokenResult { Success = email != null && string.Equals(email, moderatorEmail?.Trim(), StringComparison.OrdinalIgnoreCase) };
        }

        public ValidateModeratorTokenResult ValidateModeratorToken(Guid moderatorToken)
        {
            lock (issuedTokens)
            {
                return new ValidateModeratorTokenResult { Success = issuedTokens.ContainsKey(moderatorToken) };
            }
        }

        private static FaultException NotServed(string operation)
        {
            return new FaultException("The enterprise server stand-in does not serve " + operation + ".");
        }

        public KeyValuePair[] GetProfile(string fqdn) { throw NotServed("GetProfile"); }
        public PinLookupResponse LookupPin(string Pin) { throw NotServed("LookupPin"); }
        public CheckInResponse RequestPin(CheckInRequest request) { throw NotServed("RequestPin"); }
        public SimpleResponse RemoveMeeting(Guid meetingId) { throw NotServed("RemoveMeeting"); }
        public MeetingResponse GetMeetingInformation(Guid meetingId) { throw NotServed("GetMeetingInformation"); }
        public SimpleResponse CleanMeetings(int timeDiff) { throw NotServed("CleanMeetings"); }
        public SimpleResponse AddHubToMeeting(Guid meetingId, string fqdn, string currentPin) { throw NotServed("AddHubToMeeting"); }
        public SimpleResponse RemoveHubFromMeeting(Guid meetingId, string fqdn, string currentPin) { throw NotServed("RemoveHubFromMeeting"); }
        public SimpleResponse RemoveHubAndItsMeetings(string fqdn, string currentPin) { throw NotServed("RemoveHubAndItsMeetings"); }
        public MeetingHubResponse GetHub(Guid meetingId, string fqdn) { throw NotServed("GetHub"); }
        public MeetingHubResponse GetHubByFQDN(string fqdn) { throw NotServed("GetHubByFQDN"); }
        public MeetingHubListResponse GetMeetingHubsByMeeting(Guid meetingId) { throw NotServed("GetMeetingHubsByMeeting"); }
        public MeetingHubPropertiesResponse GetPropertiesByHub(string fqdn) { throw NotServed("GetPropertiesByHub"); }
        public string LogMetric(string FQDN, string logType, DateTime StartTime, DateTime EndTime) { throw NotServed("LogMetric"); }
    }
}
