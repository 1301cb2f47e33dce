// Stand-in for the maker's PeerMedia streaming engine: the values and the record it hands out.
namespace PeerMedia
{
    public enum PMDomainStatus
    {
        PMDomainStatus_LoginStarted,
        PMDomainStatus_Login,
        PMDomainStatus_LogoutStarted,
        PMDomainStatus_Logout,
        PMDomainStatus_AccountError
    }

    public enum PMCheckPointType
    {
        PMCheckPointType_SignalConnected
    }

    public enum PMPlayerError
    {
        PM_SUCCESS = 0,
        PM_AUTHENTICATIONFAILED,
        PM_COMMAND_HANDLERNOTFOUND,
        PM_COMMAND_PARSEERROR,
        PM_FEATURENOTSUPPORT,
        PM_OTHERERROR,
        PM_RESOURCEALREADYOCCUPIED,
        PM_PEERUNREACHABLE
    }

    // Non-zero: the client's CurnRatio 0 means no ratio chosen yet.
    public enum PMSAspectRatio
    {
        PMS_AR_4_3_PANSCAN = 1,
        PMS_AR_4_3_LETTERBOX = 2,
        PMS_AR_16_10 = 3,
        PMS_AR_16_9 = 4
    }

    // A receiver found on the LAN.
    public class BelongingsRecordManaged
    {
        public string m_Name;
        public string m_Address;
        public int m_Port;
        public int m_WantedFeature;
        public string m_LoginCode;
    }
}
