/*
 * Drives one HomePlug adapter over a WinPcap capture. getAllNIC lists cards, and openHP creates
 * the protocol object that every adapter call needs. Each operation has a Module1 Build or Prepare
 * call lay a request into that object's frame, SendMessage send it to Localcast, and a receive
 * call read the reply into the shared receive buffer; most exchanges then call FreeProtocolBuffer.
 * PIB changes read the whole PIB, edit it in memory and write it back in PibChunk pieces. Under
 * config security, the writes leave a prepared commit that HPFlashPIBConfigSecurity encrypts and
 * sends.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;
using System.Threading;

namespace Telberia.HomePlug.Library
{
    // The managed face of the library: one HomePlug adapter, reached through the chosen network card.
    public unsafe class ProxyDataController
    {
        /// <summary>
        /// Null until openHP succeeds and again after Close. Adapter calls check it, directly or
        /// through a helper, before touching the object.
        /// </summary>
        private HomePlugProtocol* protocol;

        public NICArrayDotNet getAllNIC()
        {
            NICArrayDotNet array = new NICArrayDotNet();
            pcap_if* all;
            sbyte* errbuf = stackalloc sbyte[512];
            // On a pcap_findalldevs error the result has success false and an empty NIC array.
            if (Module1.pcap_findalldevs(&all, errbuf) != 0)
            {
                return array;
            }
            List<NICDataDotNet> nics = new List<NICDataDotNet>();
            for (pcap_if* device = all; device != null; device = device->next)
            {
                NICDataDotNet nic = new NICDataDotNet();
                nic.name = new string(device->name);
                // A card without a description shows its device name instead.
                nic.description = device->description != null ? new string(device->description) : nic.name;
                nics.Add(nic);
            }
            // Names are copied into managed strings before the device list is freed.
            Module1.pcap_freealldevs(all);
            array.NIC = nics.ToArray();
            array.nicCount = array.NIC.Length;
            array.success = true;
            return array;
        }

        public bool openHP(NICDataDotNet nic)
        {
            // Closing first lets openHP be called again without keeping the earlier capture open.
            Close();
            byte[] source = new byte[6];
            foreach (NetworkInterface card in NetworkInterface.GetAllNetworkInterfaces())
            {
                // The card's own address comes from the .NET interface whose Name equals the pcap
                // device name, or whose Id ends it. The last match wins; with no match, the source
                // stays six zero bytes.
                if (nic.name == card.Name || nic.name.EndsWith(card.Id))
                {
                    byte[] address = card.GetPhysicalAddress().GetAddressBytes();
                    Array.Copy(address, source, Math.Min(6, address.Length));
                }
            }
            // Returns false when the capture cannot be opened, leaving protocol null.
            protocol = Module1.OpenHomePlugProtocol(nic.name, source);
            return protocol != null;
        }

        public void Close()
        {
            if (protocol != null)
            {
                Module1.CloseHomePlugProtocol(protocol);
                protocol = null;
            }
        }

        // the software version confirm (0xA001) of the adapter, left in the receive buffer
        private byte* RequestStatus()
        {
            if (protocol == null)
            {
                return null;
            }
            Module1.PrepareStatusRequest(protocol);
            byte* reply = null;
            // On success the confirm stays in the receive buffer, and the caller must read it and
            // then call FreeProtocolBuffer. On failure the buffer is freed here and null is
            // returned.
            if (Module1.SendMessage(protocol, Module1.Localcast) && Module1.ReceiveMessage(protocol, (message*)Module1.ReceiveBuffer(protocol), 0xA001))
            {
                reply = Module1.ReceiveBuffer(protocol);
            }
            else
            {
                Module1.FreeProtocolBuffer((AbstractProtocol*)protocol);
            }
            return reply;
        }

        /// <summary>
        /// Six address bytes as 17 colon-separated hex characters.
        /// </summary>
        private static string MacText(byte* address)
        {
            sbyte* text = stackalloc sbyte[18];
            return new string(Module1.hexdecode(address, 6, text, 18));
        }

        public bool getDeviceMAC(ref string mac)
        {
            byte* reply = RequestStatus();
            if (reply == null)
            {
                return false;
            }
            // Bytes 6-11 of the confirm are its Ethernet source, the adapter's own address. On
            // failure mac is left unchanged.
            mac = MacText(reply + 6);
            Module1.FreeProtocolBuffer((AbstractProtocol*)protocol);
            return true;
        }

        public bool HPGetHFID(ref string version)
        {
            byte* reply = RequestStatus();
            if (reply == null)
            {
                return false;
            }
            // Byte 22 gives the text's length and the text starts at byte 23; trailing NULs within
            // that length are dropped.
            version = new string((sbyte*)reply, 23, reply[22]).TrimEnd('\0');
            Module1.FreeProtocolBuffer((AbstractProtocol*)protocol);
            return true;
        }

        // true once the adapter, after going quiet, answers again; false after 60 seconds
        public bool HPWaitForReboot()
        {
            Stopwatch watch = Stopwatch.StartNew();
            bool quiet = false;
            // A missed reply marks the adapter quiet, and the first answer after that returns
            // true. Answers before any silence wait only 100 ms and poll again, so an adapter that
            // never goes quiet runs the full 60 seconds and yields false.
            while (protocol != null && watch.ElapsedMilliseconds < 60000)
            {
                Module1.PrepareStatusRequest(protocol);
                if (!Module1.SendMessage(protocol, Module1.Localcast) || !Module1.WaitForResponse(protocol))
                {
                    quiet = true;
                }
                else if (quiet)
                {
                    return true;
                }
                else
                {
                    Thread.Sleep(100);
                }
            }
            return false;
        }

        private static byte[] ReadFile(string path)
        {
            try
            {
                // Any read error, including a missing file, becomes null, so the checks return
                // false.
                return System.IO.File.ReadAllBytes(path);
            }
            catch (Exception)
            {
                return null;
            }
        }

        // a PIB: its header's length (+4) is the file's, and the checksum over it all holds
        public bool HPCheckPIBFile(string path)
        {
            byte[] pib = ReadFile(path);
            // Needs at least PibQosOffset + 28 = 92 bytes, so the QoS block HPReadPIB parses fits,
            // and the length at +4 must equal the file's. checksum_32 over every byte, stored
            // checksum included, must then come out 0.
            if (pib == null || pib.Length < Module1.PibQosOffset + 28 || BitConverter.ToUInt32(pib, 4) != pib.Length)
            {
                return false;
            }
            fixed (byte* data = pib)
            {
                return Module1.checksum_32(data, (uint)pib.Length, 0) == 0;
            }
        }

        // an NVM image: a 16-byte header (+4 image length, +8 image checksum, its own checksum over
        // the header) and the image behind it
        public bool HPCheckNVMFile(string path)
        {
            byte[] nvm = ReadFile(path);
            // Example: a 1040-byte file must carry 1024 at +4.
            if (nvm == null || nvm.Length < 16 || BitConverter.ToUInt32(nvm, 4) != nvm.Length - 16)
            {
                return false;
            }
            fixed (byte* data = nvm)
            {
                // checksum_32 over the 16-byte header must be 0, and over the image it must equal
                // the value stored at +8.
                return Module1.checksum_32(data, 16, 0) == 0
                    && Module1.checksum_32(data + 16, (uint)nvm.Length - 16, 0) == *((uint*)(data + 8));
            }
        }

        private bool WriteFile(string path, bool pib)
        {
            if (protocol == null)
            {
                return false;
            }
            IntPtr name = Marshal.StringToHGlobalAnsi(path);
            // 0x8000 is the CRT binary flag, read-only by default. The file's length comes from
            // seeking to its end (origin 2).
            int file = Module1._open((sbyte*)name, 0x8000, 0);
            Marshal.FreeHGlobal(name);
            if (file < 0)
            {
                return false;
            }
            uint length = (uint)Module1._lseek(file, 0, 2);
            bool written = true;
            // A 2500-byte file goes as 1024, 1024 and 452 bytes at offsets 0, 1024 and 2048. The
            // loop stops after the first chunk that fails. An empty file sends nothing and returns
            // true.
            for (uint offset = 0; written && offset < length; offset += Module1.PibChunk)
            {
                uint chunk = Math.Min(Module1.PibChunk, length - offset);
                if (pib)
                {
                    // The Queue call builds the request for this chunk, TryWritePib's result
                    // decides whether the loop goes on, and the buffer is freed before the next
                    // chunk.
                    Module1.QueuePibWrite(protocol, file, chunk, offset);
                }
                else
                {
                    Module1.QueueNvmWrite(protocol, file, chunk, offset);
                }
                written = Module1.TryWritePib(protocol, chunk, offset);
                Module1.FreeProtocolBuffer((AbstractProtocol*)protocol);
            }
            // Closed on success and failure alike.
            Module1._close(file);
            return written;
        }

        public bool HPWritePIB(string path)
        {
            return WriteFile(path, true);
        }

        // with config security the commit of firmware and PIB is made ready for HPFlashPIBConfigSecurity
        public bool HPWriteNVM(string path, bool configsec)
        {
            bool written = WriteFile(path, false);
            if (written && configsec)
            {
                Module1.BuildFlashNvmRequest(protocol, true);
            }
            return written;
        }

        private bool ReadPibChunk(byte[] pib, uint length, uint offset)
        {
            if (protocol == null)
            {
                return false;
            }
            Module1.BuildReadPibRequest(protocol, length, offset);
            bool read = Module1.TryReadPib(protocol, length, offset);
            if (read)
            {
                // Data starts at byte 32 of the confirm and must be copied before
                // FreeProtocolBuffer below.
                Marshal.Copy((IntPtr)(Module1.ReceiveBuffer(protocol) + 32), pib, (int)offset, (int)length);
            }
            Module1.FreeProtocolBuffer((AbstractProtocol*)protocol);
            return read;
        }

        // the header first for the PIB's length, then the whole PIB in chunks
        private byte[] ReadPib()
        {
            // The 12-byte header holds the PIB length at +4. The resize keeps those bytes, and the
            // loop then rereads from offset 0. A length of 5000 gives five reads, the last of 904
            // bytes; a length of 0 returns an empty array.
            byte[] pib = new byte[12];
            if (!ReadPibChunk(pib, 12, 0))
            {
                return null;
            }
            Array.Resize(ref pib, (int)BitConverter.ToUInt32(pib, 4));
            for (uint offset = 0; offset < pib.Length; offset += Module1.PibChunk)
            {
                if (!ReadPibChunk(pib, Math.Min(Module1.PibChunk, (uint)pib.Length - offset), offset))
                {
                    return null;
                }
            }
            return pib;
        }

        private bool WritePib(byte[] pib)
        {
            bool written = true;
            fixed (byte* data = pib)
            {
                // The checksum is updated over the edited PIB before any chunk goes out, so every
                // chunk carries final bytes. The array stays pinned for the whole loop because
                // each request is built from it.
                Module1.UpdatePibChecksum(data, (uint)pib.Length);
                for (uint offset = 0; written && offset < pib.Length; offset += Module1.PibChunk)
                {
                    uint chunk = Math.Min(Module1.PibChunk, (uint)pib.Length - offset);
                    Module1.BuildWritePibRequest(protocol, chunk, offset, data + offset);
                    written = Module1.TryWritePib(protocol, chunk, offset);
                    Module1.FreeProtocolBuffer((AbstractProtocol*)protocol);
                }
            }
            return written;
        }

        public bool HPReadPIB(QOSGUIDotNet qos)
        {
            byte[] pib = ReadPib();
            if (pib == null)
            {
                return false;
            }
            QosGuiInfo info;
            // QosGuiInfo is read as 26 ints in layout order: 0-3 priorities, 4-7 TTLs, 8 TOS flag,
            // 9 VLAN flag, 10-17 VLAN map, 18-25 TOS map.
            int* values = (int*)&info;
            fixed (byte* data = pib)
            {
                // ParseQos reads the block at PibQosOffset.
                Module1.ParseQos(protocol, data + Module1.PibQosOffset, &info);
            }
            qos.UniCastPriority = values[0];
            qos.McastPriority = values[1];
            qos.IGMPPriority = values[2];
            qos.AVStreamPriority = values[3];
            qos.EnableTOSOver = values[8] != 0;
            qos.EnableVLANOver = values[9] != 0;
            for (int i = 0; i < 4; i++)
            {
                qos.PriorityTTL[i] = values[4 + i];
            }
            for (int i = 0; i < 8; i++)
            {
                qos.VLANPriority[i] = values[10 + i];
                qos.TOS[i] = values[18 + i];
            }
            return true;
        }

        // the QoS block put back as ParseQos reads it
        public bool HPWritePIB(QOSGUIDotNet qos, bool configsec)
        {
            byte[] pib = ReadPib();
            if (pib == null)
            {
                return false;
            }
            // QoS block layout: bytes 0-3 are the priorities as single bytes, 4-19 the four TTLs
            // as 4-byte BitConverter ints, 20 the TOS flag, 21 the VLAN flag, and 24 and 26 the
            // two maps. Bytes 22-23 keep their read values.
            int at = Module1.PibQosOffset;
            pib[at] = (byte)qos.UniCastPriority;
            pib[at + 1] = (byte)qos.McastPriority;
            pib[at + 2] = (byte)qos.IGMPPriority;
            pib[at + 3] = (byte)qos.AVStreamPriority;
            for (int i = 0; i < 4; i++)
            {
                Array.Copy(BitConverter.GetBytes(qos.PriorityTTL[i]), 0, pib, at + 4 + i * 4, 4);
            }
            pib[at + 20] = (byte)(qos.EnableTOSOver ? 1 : 0);
            pib[at + 21] = (byte)(qos.EnableVLANOver ? 1 : 0);
            int vlan = 0, tos = 0;
            // Each entry keeps its low 2 bits, with entry i at bits 2i. VLANPriority {3, 0, 1, 0,
            // ...} packs to 0x13, and a value of 5 is stored as 1.
            for (int i = 0; i < 8; i++)
            {
                vlan |= (qos.VLANPriority[i] & 3) << (i * 2);
                tos |= (qos.TOS[i] & 3) << (i * 2);
            }
            Array.Copy(BitConverter.GetBytes((ushort)vlan), 0, pib, at + 24, 2);
            Array.Copy(BitConverter.GetBytes((ushort)tos), 0, pib, at + 26, 2);
            // All other bytes go back as ReadPib returned them.
            bool written = WritePib(pib);
            if (written && configsec)
            {
                // Without config security nothing is committed here; that is left to HPFlashPIB.
                Module1.BuildFlashPibRequest(protocol, true);
            }
            return written;
        }

        // sends the built request and reads the status of its confirm
        private bool Confirm(ref int status)
        {
            int code = 0;
            // With no adapter or a failed send, no confirm is awaited. status keeps the caller's
            // value unless a confirm arrived, and success also requires code 0.
            bool confirmed = protocol != null && Module1.SendMessage(protocol, Module1.Localcast) && Module1.TryGetErrorCode(protocol, &code);
            if (protocol != null)
            {
                Module1.FreeProtocolBuffer((AbstractProtocol*)protocol);
            }
            status = confirmed ? code : status;
            return confirmed && code == 0;
        }

        public bool HPFlashNVM(ref int status)
        {
            if (protocol != null)
            {
                // Built to be sent now. When protocol is null, Confirm fails by itself.
                Module1.BuildFlashNvmRequest(protocol, false);
            }
            return Confirm(ref status);
        }

        public bool HPFlashPIB(ref int status)
        {
            if (protocol != null)
            {
                Module1.BuildFlashPibRequest(protocol, false);
            }
            return Confirm(ref status);
        }

        // the commit made ready by the writes (the PIB's when none is) sent encrypted with the NVAK
        public bool HPFlashPIBConfigSecurity(string nvak, ref int status)
        {
            byte[] key = new byte[16];
            // hexencode turns the NVAK text into bytes; anything other than 16 bytes ends the call
            // before the adapter is touched. A null NVAK is read as empty.
            IntPtr text = Marshal.StringToHGlobalAnsi(nvak ?? "");
            uint keyLength;
            fixed (byte* data = key)
            {
                keyLength = Module1.hexencode(data, 16, (sbyte*)text);
            }
            Marshal.FreeHGlobal(text);
            if (protocol == null || keyLength != 16)
            {
                return false;
            }
            // With no prepared commit at +1556, the PIB's commit is prepared now.
            if (*((int*)((byte*)protocol + 1556)) == 0)
            {
                Module1.BuildFlashPibRequest(protocol, true);
            }
            Module1.BuildEmessageRequest(protocol, key);
            // The prepared copy is freed and cleared once encrypted, so the next config-security
            // write starts afresh.
            Module1.DeleteArray((void*)*((int*)((byte*)protocol + 1556)));
            *((int*)((byte*)protocol + 1556)) = 0;
            int code = 0;
            bool confirmed = Module1.SendMessage(protocol, Module1.Localcast) && Module1.TryGetErrorCode(protocol, &code);
            // ConfirmEmessage runs before confirmed is tested, even when the send or the status
            // read failed.
            confirmed = Module1.ConfirmEmessage(protocol) && confirmed;
            status = confirmed ? code : status;
            return confirmed && code == 0;
        }

        public bool HPFactoryReset()
        {
            // The confirm's status is discarded; only success is reported.
            int status = 0;
            if (protocol != null)
            {
                Module1.BuildFactoryDefaultsRequest(protocol);
            }
            return Confirm(ref status);
        }

        public bool HPLocalPairing(HPAVKeyLocal key)
        {
            int status = 0;
            if (protocol != null)
            {
                // Local pairing: the NMK comes from the network password with NmkSalt and no DAK
                // is given, so byte 20 of the request is 1.
                Module1.BuildSetKeyRequest(protocol, Module1.HPAVKeyFromPassword(key.network_key, Module1.NmkSalt), null);
            }
            return Confirm(ref status);
        }

        public bool HPRemotePairing(HPAVKeyRemote key)
        {
            int status = 0;
            if (protocol != null)
            {
                // Remote pairing adds a DAK from the device password with DakSalt, which makes
                // byte 20 of the request 0.
                Module1.BuildSetKeyRequest(protocol, Module1.HPAVKeyFromPassword(key.network_key, Module1.NmkSalt),
                    Module1.HPAVKeyFromPassword(key.remote_device_password, Module1.DakSalt));
            }
            return Confirm(ref status);
        }

        // config security: the NMK goes into the PIB, whose commit HPFlashPIBConfigSecurity sends
        public bool HPLocalPairingNMKPIB(string key)
        {
            byte[] pib = ReadPib();
            if (pib == null)
            {
                return false;
            }
            // The 16-byte NMK goes at PibNmkOffset, and the rest of the PIB is written back
            // unchanged.
            Array.Copy(Module1.HPAVKeyFromPassword(key, Module1.NmkSalt), 0, pib, Module1.PibNmkOffset, 16);
            bool written = WritePib(pib);
            if (written)
            {
                Module1.BuildFlashPibRequest(protocol, true);
            }
            return written;
        }

        // 0 join, 1 leave, 2 status; AVLNStatus 0 in a network with others, -1 no answer, -2 not connected
        public bool HPPushButton(int action, ref int AVLNStatus)
        {
            if (protocol == null)
            {
                return false;
            }
            // action maps by value onto PB_ACTION: 0 Join, 1 Leave, 2 Status.
            Module1.BuildPbEncRequest(protocol, (PB_ACTION)action);
            bool answered = Module1.SendMessage(protocol, Module1.Localcast)
                && Module1.ReceiveConfigMessage(protocol, (messageconfigsecurity*)Module1.ReceiveBuffer(protocol), 0x8001);
            byte* reply = Module1.ReceiveBuffer(protocol);
            // Byte 17 of the 0x8001 confirm is the result, with 0 meaning success. A nonzero byte
            // 18 gives AVLNStatus 0 and a zero gives -2; with no confirm, AVLNStatus is -1 and the
            // call returns false.
            bool success = answered && reply[17] == 0;
            AVLNStatus = !answered ? -1 : reply[18] != 0 ? 0 : -2;
            Module1.FreeProtocolBuffer((AbstractProtocol*)protocol);
            return success;
        }

        public NetworkGUINet HPRemoteDeviceInfoCheckDeviceConnected()
        {
            NetworkGUINet info = new NetworkGUINet();
            byte* reply = RequestStatus();
            if (reply == null)
            {
                return info;
            }
            *((byte*)protocol + 1540) = (byte)(reply[21] >= 4 ? 1 : 0);
            Module1.FreeProtocolBuffer((AbstractProtocol*)protocol);
            networksGUI* networks = (networksGUI*)Module1.@new((uint)sizeof(networksGUI));
            // Zeroed so the count byte reads 0 if the list reader fills nothing.
            Module1.memset(networks, 0, (uint)sizeof(networksGUI));
            Module1.BuildNetworkInfoRequest(protocol);
            if (Module1.SendMessage(protocol, Module1.Localcast))
            {
                // HasRawBuffer picks the AR7400 list reader or the other one; either one fills
                // networks and reports success.
                info.success = Module1.HasRawBuffer(protocol) ? Module1.ReadNetworkListAr7400(protocol, networks) : Module1.ReadNetworkList(protocol, networks);
            }
            if (info.success)
            {
                // The count comes from the first byte and is capped at 30, the room networksGUI
                // has. Each entry is 108 bytes, starting at offset 4.
                info.stationCount = Math.Min((int)*((byte*)networks), 30);
                info.stations = new StationGUINet[info.stationCount];
                for (int i = 0; i < info.stationCount; i++)
                {
                    stationGUI* station = (stationGUI*)((byte*)networks + 4 + i * sizeof(stationGUI));
                    byte[] address = new byte[6];
                    fixed (byte* data = address)
                    {
                        // The station's MAC text at +0 is parsed into six bytes so the bridge info
                        // request is addressed to that station.
                        Module1.hexencode(data, 6, (sbyte*)station);
                    }
                    Module1.BuildBridgeInfoRequest(protocol);
                    // If the send fails, the entry is still reported from what the list reader
                    // filled in.
                    if (Module1.SendMessage(protocol, address))
                    {
                        Module1.ReadBridgeInfo(protocol, station);
                    }
                    StationGUINet entry = new StationGUINet();
                    entry.MAC = new string((sbyte*)station);
                    entry.TEI = *((int*)((byte*)station + 20));
                    entry.TXRate = *((int*)((byte*)station + 96));
                    entry.RXRate = *((int*)((byte*)station + 100));
                    // At most 4 bridged addresses fit between +24 and +96, 18 bytes of text each.
                    entry.BridgedMAC = new string[Math.Min(*((int*)((byte*)station + 104)), 4)];
                    for (int n = 0; n < entry.BridgedMAC.Length; n++)
                    {
                        entry.BridgedMAC[n] = new string((sbyte*)station + 24 + n * 18);
                    }
                    info.stations[i] = entry;
                }
            }
            // Freed after its data is copied out, on both the success and the failure path.
            Module1.delete(networks);
            return info;
        }
    }
}
