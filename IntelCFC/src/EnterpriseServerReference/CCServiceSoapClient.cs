namespace Intel.CFC.EnterpriseServerReference {
    using System;
    using KeyValuePair = Intel.CFC.EnterpriseServer.KeyValuePair;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class CCServiceSoapClient : System.ServiceModel.ClientBase<CCServiceSoap>, CCServiceSoap {
        
        public CCServiceSoapClient() {
        }
        
        public CCServiceSoapClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public CCServiceSoapClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public CCServiceSoapClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public CCServiceSoapClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        public int GetVersion() {
            return base.Channel.GetVersion();
        }
        
        public string Ping(string pingData) {
            return base.Channel.Ping(pingData);
        }
        
        public KeyValuePair[] GetProfile(string fqdn) {
            return base.Channel.GetProfile(fqdn);
        }
        
        public PinLookupResponse LookupPin(string Pin) {
            return base.Channel.LookupPin(Pin);
        }
        
        public CheckInResponse RequestPin(CheckInRequest request) {
            return base.Channel.RequestPin(request);
        }
        
        public SimpleResponse RemoveMeeting(System.Guid meetingId) {
            return base.Channel.RemoveMeeting(meetingId);
        }
        
        public MeetingResponse GetMeetingInformation(System.Guid meetingId) {
            return base.Channel.GetMeetingInformation(meetingId);
        }
        
        public SimpleResponse CleanMeetings(int timeDiff) {
            return base.Channel.CleanMeetings(timeDiff);
        }
        
        public SimpleResponse AddHubToMeeting(System.Guid meetingId, string fqdn, string currentPin) {
            return base.Channel.AddHubToMeeting(meetingId, fqdn, currentPin);
        }
        
        public SimpleResponse RemoveHubFromMeeting(System.Guid meetingId, string fqdn, string currentPin) {
            return base.Channel.RemoveHubFromMeeting(meetingId, fqdn, currentPin);
        }
        
        public SimpleResponse RemoveHubAndItsMeetings(string fqdn, string currentPin) {
            return base.Channel.RemoveHubAndItsMeetings(fqdn, currentPin);
        }
        
        public MeetingHubResponse GetHub(System.Guid meetingId, string fqdn) {
            return base.Channel.GetHub(meetingId, fqdn);
        }
        
        public MeetingHubResponse GetHubByFQDN(string fqdn) {
            return base.Channel.GetHubByFQDN(fqdn);
        }
        
        public MeetingHubListResponse GetMeetingHubsByMeeting(System.Guid meetingId) {
            return base.Channel.GetMeetingHubsByMeeting(meetingId);
        }
        
        public MeetingHubPropertiesResponse GetPropertiesByHub(string fqdn) {
            return base.Channel.GetPropertiesByHub(fqdn);
        }
        
        public string LogMetric(string FQDN, string logType, System.DateTime StartTime, System.DateTime EndTime) {
            return base.Channel.LogMetric(FQDN, logType, StartTime, EndTime);
        }
        
        public RequestModeratorTokenResult RequestModeratorToken(string moderatorEmail) {
            return base.Channel.RequestModeratorToken(moderatorEmail);
        }
        
        public ValidateModeratorTokenResult ValidateModeratorTokenEmail(System.Guid moderatorToken, string moderatorEmail) {
            return base.Channel.ValidateModeratorTokenEmail(moderatorToken, moderatorEmail);
        }
        
        public ValidateModeratorTokenResult ValidateModeratorToken(System.Guid moderatorToken) {
            return base.Channel.ValidateModeratorToken(moderatorToken);
        }
    }
}
