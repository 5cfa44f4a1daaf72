/*
 * Plain field-only carriers that ProxyDataController fills or reads: the card list, the PIB's QoS
 * settings, pairing passwords and the station list of the network. Arrays start empty or at fixed
 * sizes so callers can index them without null checks.
 */
namespace Telberia.HomePlug.Library
{
    public class NICDataDotNet
    {
        public string name;
        public string description;
    }

    public class NICArrayDotNet
    {
        public bool success;
        public int nicCount;
        public NICDataDotNet[] NIC = new NICDataDotNet[0];
    }

    public class QOSGUIDotNet
    {
        public int UniCastPriority;
        public int McastPriority;
        public int IGMPPriority;
        public int AVStreamPriority;
        public bool EnableTOSOver;
        public bool EnableVLANOver;
        /// <summary>
        /// ProxyDataController indexes four TTLs and eight entries per map, so shorter arrays put
        /// in here make HPReadPIB and HPWritePIB throw.
        /// </summary>
        public int[] PriorityTTL = new int[4];
        public int[] VLANPriority = new int[8];
        public int[] TOS = new int[8];
    }

    public class HPAVKeyLocal
    {
        public string network_key;
    }

    public class HPAVKeyRemote
    {
        public string network_key;
        public string remote_device_password;
    }

    public class StationGUINet
    {
        public string MAC;
        public int TEI;
        public int TXRate;
        public int RXRate;
        public string[] BridgedMAC;

        public override string ToString()
        {
            // string.Join throws on a null BridgedMAC, so that array must be set, even if empty,
            // before ToString runs.
            return string.Format("{0}   TEI {1}   TX {2} Mbit/s   RX {3} Mbit/s   {4}", MAC, TEI, TXRate, RXRate, string.Join(", ", BridgedMAC));
        }
    }

    public class NetworkGUINet
    {
        public bool success;
        public int stationCount;
        public StationGUINet[] stations = new StationGUINet[0];
    }
}
