// The native types that interop.cs points at. Only the sizes that the module allocates or steps
// through are laid out; the offsets themselves are written in the module's code.
using System.Runtime.InteropServices;

namespace std
{
    /// <summary>
    /// These bodiless types serve only as pointer targets. sizeof gives 1 for each, so nothing is
    /// allocated or stepped through by their size.
    /// </summary>
    internal class locale { internal struct facet { } }
    internal struct ScopedBuffer { }
    internal struct exception { }
    internal struct RecordHandle { }
    internal struct _Container_base_aux { }
    internal struct logic_error { }
    internal struct runtime_error { }
    internal struct _Fac_node { }
    internal struct BufferSlot { }
}

namespace CrtImplementationDetails
{
    internal class Progress { internal enum State { DIAG_UNINITIALIZED, DIAG_INITIALIZED } }
    internal struct LanguageSupport { }
    internal class ThisModule { }
}

internal enum __enative_startup_state { uninitialized, initializing, initialized }
/// <summary>
/// HPPushButton casts its action straight to this enum, so 0, 1 and 2 must stay Join, Leave and
/// Status.
/// </summary>
internal enum PB_ACTION { Join, Leave, Status }

internal struct _EXCEPTION_POINTERS { }
internal struct _IP_ADAPTER_INFO { }
internal struct _ADAPTER { }
internal struct _PACKET_OID_DATA { }
internal struct aes_encrypt_ctx { }
internal struct NativeHandleSlot { }
internal struct NICData { }
internal struct WinPcap { }
internal struct hpavkey_local { }
internal struct pcap { }
/// <summary>
/// Fields follow pcap's device node; a null next ends the list that getAllNIC walks.
/// </summary>
internal unsafe struct pcap_if { public pcap_if* next; public sbyte* name; public sbyte* description; public void* addresses; public uint flags; }
internal unsafe struct bpf_program { public uint bf_len; public void* bf_insns; }
internal struct pcap_pkthdr { }

// HomePlugProtocol: +0 frame pointer, +4 frame (0x5F8), +1532 receive buffer, +1536 request length,
// +1540 raw flag, +1544 request frame, +1552 raw frame, +1556 raw copy, +1560 capture, +1568 own address
[StructLayout(LayoutKind.Sequential, Size = 1576)] internal struct HomePlugProtocol { }
internal struct AbstractProtocol { }
/// <summary>
/// This is the size of the frame at +4 of HomePlugProtocol, so 4 + 0x5F8 = 1532 is where the
/// receive buffer begins.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 0x5F8)] internal struct message { }
internal struct messagefragment { }
internal struct messageconfigsecurity { }
internal struct emessage { }
internal struct vs_rd_mod_request { }
internal struct vs_rd_mod_request_read_pib { }
internal struct vs_wr_mod_request_wr_PIB { }
internal struct vs_mod_nvm_request_flashnvm { }
internal struct ms_pb_enc_request { }
internal struct vs_nw_info_confirm { }
internal struct vs_bridge_info { }
internal struct networks { }
internal struct network { }
internal struct station { }
internal struct networksAR7400 { }
internal struct networkAR7400 { }
internal struct stationAR7400 { }
internal struct header_pib { }
internal struct QosFrame { }
// stationGUI: +0 MAC text, +20 TEI, +24 bridged addresses (18 bytes of text each), +96 TX rate, +100 RX rate, +104 bridged count
[StructLayout(LayoutKind.Sequential, Size = 108)] internal struct stationGUI { }
// networksGUI: +0 station count, +4 up to 30 stationGUI
[StructLayout(LayoutKind.Sequential, Size = 4 + 30 * 108)] internal struct networksGUI { }
// QosGuiInfo: +0 unicast, +4 multicast, +8 IGMP, +12 AV stream priority, +16 four TTLs, +32 TOS and +36 VLAN flags, +40 VLAN map, +72 TOS map
[StructLayout(LayoutKind.Sequential, Size = 104)] internal struct QosGuiInfo { }
// Sha256State: +0 byte count (low, high), +8 eight state words, +40 the 64-byte block
[StructLayout(LayoutKind.Sequential, Size = 104)] internal struct Sha256State { }
