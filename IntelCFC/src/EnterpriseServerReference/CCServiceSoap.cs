/*
 * Declares the enterprise server's WCF service contract and the response types its operations
 * return. CCServiceSoapClient is partial and implements ICheckInService, so it can be handed to
 * anything that needs the moderator token request and check. Only two response types carry members
 * here: RequestModeratorTokenResult holds a RequestSatus status, and ValidateModeratorTokenResult
 * holds a success flag.
 */
namespace Intel.CFC.EnterpriseServerReference {
    using System;
    using System.ServiceModel;
    using Intel.CFC.Interfaces;
    using KeyValuePair = Intel.CFC.EnterpriseServer.KeyValuePair;

    /// <summary>
    /// The enterprise server's service contract.
    /// </summary>
    [ServiceContract]
    public interface CCServiceSoap {

        [OperationContract]
        int GetVersion();

        [OperationContract]
        string Ping(string pingData);

        /// <summary>
        /// KeyValuePair is the alias for Intel.CFC.EnterpriseServer.KeyValuePair declared above,
        /// not the generic struct from System.Collections.Generic.
        /// </summary>
        [OperationContract]
        KeyValuePair[] GetProfile(string fqdn);

        [OperationContract]
        PinLookupResponse LookupPin(string Pin);

        [OperationContract]
        CheckInResponse RequestPin(CheckInRequest request);

        [OperationContract]
        SimpleResponse RemoveMeeting(Guid meetingId);

        [OperationContract]
        MeetingResponse GetMeetingInformation(Guid meetingId);

        [OperationContract]
        SimpleResponse CleanMeetings(int timeDiff);

        [OperationContract]
        SimpleResponse AddHubToMeeting(Guid meetingId, string fqdn, string currentPin);

        [OperationContract]
        SimpleResponse RemoveHubFromMeeting(Guid meetingId, string fqdn, string currentPin);

        [OperationContract]
        SimpleResponse RemoveHubAndItsMeetings(string fqdn, string currentPin);

        [OperationContract]
        MeetingHubResponse GetHub(Guid meetingId, string fqdn);

        [OperationContract]
        MeetingHubResponse GetHubByFQDN(string fqdn);

        [OperationContract]
        MeetingHubListResponse GetMeetingHubsByMeeting(Guid meetingId);

        [OperationContract]
        MeetingHubPropertiesResponse GetPropertiesByHub(string fqdn);

        [OperationContract]
        string LogMetric(string FQDN, string logType, DateTime StartTime, DateTime EndTime);

        /// <summary>
        /// This and ValidateModeratorToken(Guid) are the two operations that ICheckInService also
        /// declares; ValidateModeratorTokenEmail is not part of that interface.
        /// </summary>
        [OperationContract]
        RequestModeratorTokenResult RequestModeratorToken(string moderatorEmail);

        [OperationContract]
        ValidateModeratorTokenResult ValidateModeratorTokenEmail(Guid moderatorToken, string moderatorEmail);

        [OperationContract]
        ValidateModeratorTokenResult ValidateModeratorToken(Guid moderatorToken);
    }

    /// <summary>
    /// The client is the check-in service that issues and checks moderator tokens.
    /// </summary>
    public partial class CCServiceSoapClient : ICheckInService {
    }

    public class PinLookupResponse {
    }

    public class CheckInResponse {
    }

    public class CheckInRequest {
    }

    public class SimpleResponse {
    }

    public class MeetingResponse {
    }

    public class MeetingHubResponse {
    }

    public class MeetingHubListResponse {
    }

    public class MeetingHubPropertiesResponse {
    }

    public class RequestModeratorTokenResult {
        public RequestSatus Status { get; set; }
    }

    public class ValidateModeratorTokenResult {
        public bool Success { get; set; }
    }

    /// <summary>
    /// Lists the same four outcomes as ModTokenRequestedResponse, in the same order, so the numeric
    /// values of the two enums line up.
    /// </summary>
    public enum RequestSatus {
        TokenSentSuccessfully,
        UknownEmail,
        EmailServiceDown,
        InternalError
    }
}
