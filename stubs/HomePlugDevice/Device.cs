// Stand-in for the HomePlug AV adapter (a device, which is not rebuilt here). It opens a network
// interface through WinPcap (libpcap on Linux) and answers the management frames (ethertype 0x88E1)
// that Telberia.HomePlug.Library sends, from its own state: its address, chip and firmware, the PIB
// and NVM bytes it holds, its keys, its network and the other stations in it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using System.Threading;

namespace HomePlugDevice
{
    /// <summary>
    /// Emulates an adapter's management-message side. Start opens the interface with a filter for
    /// the HomePlug ethertype and starts a background thread, Run polls for frames without
    /// blocking, and Answer builds zero or more reply frames from the device's public state. Answer
    /// runs under a lock on the Device, which callers that change Pib, Stations or other fields
    /// while it runs can also take. Module writes pile up per module number in a private buffer,
    /// and only a later successful commit, plain or inside an NVAK-encrypted emessage, checks their
    /// length field and checksum and swaps them into Pib or Nvm. Successful commits, factory reset
    /// and leaving the network set a reboot, after which every frame is dropped for
    /// RebootMilliseconds and Reboots counts up.
    /// </summary>
    public class Station
    {
        public byte[] Mac;
        public byte Tei;
        public ushort TxRate;
        public ushort RxRate;
        public string DevicePassword;
        public byte[] Nmk;
        public List<byte[]> Bridged = new List<byte[]>();
    }

    public class Device : IDisposable
    {
        public static readonly byte[] Localcast = { 0x00, 0xB0, 0x52, 0x00, 0x00, 0x01 };
        public static readonly byte[] NmkSalt = { 0x08, 0x85, 0x6D, 0xAF, 0x7C, 0xF5, 0x81, 0x86 };
        public static readonly byte[] DakSalt = { 0x08, 0x85, 0x6D, 0xAF, 0x7C, 0xF5, 0x81, 0x85 };
        public const int NmkOffset = 0x20;
        public const int QosOffset = 0x40;

        public byte[] Mac;
        public bool Ar7400;
        public byte[] Pib;
        public byte[] FactoryPib;
        public byte[] Nvm;
        public byte[] Dak;
        public byte[] Nvak;
        public bool Member = true;
        public List<Station> Stations = new List<Station>();
        public int RebootMilliseconds = 2000;
        public int Reboots;

        private readonly Dictionary<int, byte[]> written = new Dictionary<int, byte[]>();
        private DateTime silentUntil;
        private IntPtr handle;
        private Thread thread;
        private volatile bool running;

        public Device(byte[] mac, string devicePassword)
        {
            Mac = mac;
            Dak = Key(devicePassword, DakSalt);
            FactoryPib = MakePib(mac, Key("HomePlugAV", NmkSalt));
            Pib = (byte[])FactoryPib.Clone();
            Nvm = MakeNvm("HPAV-1.0.0-factory", 3000);
        }

        public byte[] Nmk { get { return Slice(Pib, NmkOffset, 16); } }

        // the firmware's version text opens its image
        public string Version
        {
            get { return Encoding.ASCII.GetString(Nvm, 16, 64).Split('\0')[0]; }
        }

        // HomePlug AV key from a password: PBKDF1 with SHA-256, 1000 rounds, the first 16 bytes
        public static byte[] Key(string password, byte[] salt)
        {
            using (SHA256 sha = SHA256.Create())
            {
                byte[] digest = sha.ComputeHash(Encoding.ASCII.GetBytes(password).Concat(salt).ToArray());
                for (int round = 1; round < 1000; round++)
                {
                    digest = sha.ComputeHash(digest);
                }
                return Slice(digest, 0, 16);
            }
        }

        public static uint Checksum(byte[] data, int offset, int length)
        {
            uint sum = 0;
            for (int i = 0; i + 4 <= length; i += 4)
            {
                sum ^= BitConverter.ToUInt32(data, offset + i);
            }
            return ~sum;
        }

        public static byte[] Slice(byte[] data, int offset, int length)
        {
            byte[] part = new byte[length];
            Array.Copy(data, offset, part, 0, length);
            return part;
        }

        private static void Put(byte[] data, int offset, uint value, int size)
        {
            Array.Copy(BitConverter.GetBytes(value), 0, data, offset, size);
        }

        // PIB: +4 length, +8 checksum, +16 MAC, +0x20 NMK, +0x40 QoS (priorities, TTLs, flags, VLAN and TOS maps)
        public static byte[] MakePib(byte[] mac, byte[] nmk)
        {
            byte[] pib = new byte[0x600];
            Put(pib, 0, 1, 4);
            Put(pib, 4, (uint)pib.Length, 4);
            Array.Copy(mac, 0, pib, 16, 6);
            Array.Copy(nmk, 0, pib, NmkOffset, 16);
            byte[] qos = { 1, 1, 3, 2 };
            Array.Copy(qos, 0, pib, QosOffset, 4);
            for (int i = 0; i < 4; i++)
            {
                Put(pib, QosOffset + 4 + i * 4, (uint)(2000 + i * 1000), 4);
            }
            pib[QosOffset + 20] = 1;
            Put(pib, QosOffset + 24, 0xFA50, 2);
            Put(pib, QosOffset + 26, 0xFA50, 2);
            SealPib(pib);
            return pib;
        }

        public static void SealPib(byte[] pib)
        {
            Put(pib, 8, 0, 4);
            Put(pib, 8, Checksum(pib, 0, pib.Length), 4);
        }

        // NVM: 16-byte header (+4 image length, +8 image checksum, +12 so that the header's checksum is 0), the image
        public static byte[] MakeNvm(string version, int size)
        {
            byte[] nvm = new byte[16 + size];
            Encoding.ASCII.GetBytes(version).CopyTo(nvm, 16);
            for (int i = 80; i < nvm.Length; i++)
            {
                nvm[i] = (byte)(i * 7);
            }
            Put(nvm, 0, 1, 4);
            Put(nvm, 4, (uint)size, 4);
            Put(nvm, 8, Checksum(nvm, 16, size), 4);
            Put(nvm, 12, Checksum(nvm, 0, 12), 4);
            return nvm;
        }

        private static bool ValidPib(byte[] pib)
        {
            return pib != null && pib.Length >= 12 && BitConverter.ToUInt32(pib, 4) == pib.Length && Checksum(pib, 0, pib.Length) == 0;
        }

        private static bool ValidNvm(byte[] nvm)
        {
            return nvm != null && nvm.Length >= 16 && BitConverter.ToUInt32(nvm, 4) == nvm.Length - 16
                && Checksum(nvm, 0, 16) == 0 && Checksum(nvm, 16, nvm.Length - 16) == BitConverter.ToUInt32(nvm, 8);
        }

        public void Start(string device)
        {
            byte[] errbuf = new byte[512];
            handle = pcap_open_live(device, 2048, 1, 1, errbuf);
            if (handle == IntPtr.Zero)
            {
                throw new InvalidOperationException(Encoding.ASCII.GetString(errbuf).Split('\0')[0]);
            }
            IntPtr program = Marshal.AllocHGlobal(16);
            if (pcap_compile(handle, program, "ether proto 0x88e1", 1, 0xFFFFFFFF) == 0)
            {
                pcap_setfilter(handle, program);
                pcap_freecode(program);
            }
            Marshal.FreeHGlobal(program);
            pcap_setnonblock(handle, 1, errbuf);
            running = true;
            thread = new Thread(Run) { IsBackground = true };
            thread.Start();
        }

        public void Dispose()
        {
            running = false;
            if (thread != null)
            {
                thread.Join();
                pcap_close(handle);
                thread = null;
            }
        }

        private void Run()
        {
            int lengthOffset = Environment.OSVersion.Platform == PlatformID.Win32NT ? 8 : 2 * IntPtr.Size;
            while (running)
            {
                IntPtr header, data;
                int result = pcap_next_ex(handle, out header, out data);
                if (result != 1)
                {
                    Thread.Sleep(1);
                    continue;
                }
                byte[] frame = new byte[Marshal.ReadInt32(header, lengthOffset)];
                Marshal.Copy(data, frame, 0, frame.Length);
                bool reboot;
                List<byte[]> replies;
                lock (this)
                {
                    replies = Answer(frame, out reboot);
                }
                foreach (byte[] reply in replies)
                {
                    pcap_sendpacket(handle, reply, reply.Length);
                }
                if (reboot)
                {
                    // A reboot here is only a quiet period: the capture, the thread and all state
                    // stay as they are, whereas a real adapter restarts its firmware.
                    silentUntil = DateTime.UtcNow.AddMilliseconds(RebootMilliseconds);
                    Reboots++;
                }
            }
        }

        private static byte[] Reply(byte[] request, byte[] source, int type, int length)
        {
            byte[] reply = new byte[Math.Max(60, length)];
            Array.Copy(request, 6, reply, 0, 6);
            Array.Copy(source, 0, reply, 6, 6);
            reply[12] = 0x88;
            reply[13] = 0xE1;
            Put(reply, 15, (uint)type, 2);
            if ((type & 0xF000) == 0xA000)
            {
                Array.Copy(Localcast, 0, reply, 17, 3);
            }
            return reply;
        }

        private List<byte[]> Answer(byte[] frame, out bool reboot)
        {
            reboot = false;
            List<byte[]> replies = new List<byte[]>();
            int type = frame.Length >= 60 ? BitConverter.ToUInt16(frame, 15) : 1;
            if ((type & 1) != 0 || DateTime.UtcNow < silentUntil)
            {
                return replies; // confirms (its own among them) and frames while it reboots
            }
            byte[] destination = Slice(frame, 0, 6);
            Station station = Stations.FirstOrDefault(s => s.Mac.SequenceEqual(destination));
            if (station == null && !destination.SequenceEqual(Mac) && !destination.SequenceEqual(Localcast) && destination.Any(b => b != 0xFF))
            {
                return replies;
            }
            byte[] reply;
            int status;
            switch (type)
            {
                case 0xA000: // software version
                    byte[] version = Encoding.ASCII.GetBytes(Version);
                    reply = Reply(frame, Mac, 0xA001, 23 + version.Length);
                    reply[21] = (byte)(Ar7400 ? 4 : 2);
                    reply[22] = (byte)version.Length;
                    version.CopyTo(reply, 23);
                    break;
                case 0xA020: // write module: 1 firmware, 2 PIB
                    int module = frame[20], length = BitConverter.ToUInt16(frame, 22);
                    uint offset = BitConverter.ToUInt32(frame, 24);
                    bool good = (module == 1 || module == 2) && 32 + length <= frame.Length
                        && Checksum(frame, 32, length) == BitConverter.ToUInt32(frame, 28);
                    if (good)
                    {
                        byte[] image;
                        if (offset == 0 || !written.TryGetValue(module, out image))
                        {
                            image = new byte[0];
                        }
                        if (image.Length < offset + length)
                        {
                            Array.Resize(ref image, (int)offset + length);
                        }
                        Array.Copy(frame, 32, image, offset, length);
                        written[module] = image;
                    }
                    reply = Reply(frame, Mac, 0xA021, 28);
                    reply[20] = (byte)(good ? 0 : 1);
                    reply[21] = (byte)module;
                    Array.Copy(frame, 22, reply, 22, 6);
                    break;
                case 0xA024: // read module: the PIB
                    length = BitConverter.ToUInt16(frame, 22);
                    offset = BitConverter.ToUInt32(frame, 24);
                    good = frame[20] == 2 && offset + length <= Pib.Length;
                    reply = Reply(frame, Mac, 0xA025, 32 + length);
                    reply[20] = (byte)(good ? 0 : 1);
                    reply[21] = frame[20];
                    Array.Copy(frame, 22, reply, 22, 6);
                    if (good)
                    {
                        Array.Copy(Pib, offset, reply, 32, length);
                        Put(reply, 28, Checksum(reply, 32, length), 4);
                    }
                    break;
                case 0xA028: // commit module to flash; with config security only through an emessage
                    reboot = Nvak == null && Commit(frame[20]);
                    reply = Reply(frame, Mac, 0xA029, 21);
                    reply[20] = (byte)(reboot ? 0 : 1);
                    break;
                case 0xA048: // emessage: a commit encrypted with the NVAK
                    byte[] inner = Decrypt(frame);
                    reboot = inner != null && BitConverter.ToUInt16(inner, 15) == 0xA028 && Commit(inner[20]);
                    reply = Reply(frame, Mac, 0xA049, 21);
                    reply[20] = (byte)(reboot ? 0 : 1);
                    break;
                case 0xA038: // network info, in the layout of the chip
                    return Ar7400 ? NetworkInfoAr7400(frame) : new List<byte[]> { NetworkInfo(frame) };
                case 0xA050: // set key: 1 the local NMK, 0 a remote station's, proven with its DAK
                    byte[] nmk = Slice(frame, 21, 16);
                    status = 0;
                    if (frame[20] == 1)
                    {
                        Array.Copy(nmk, 0, Pib, NmkOffset, 16);
                        SealPib(Pib);
                    }
                    else
                    {
                        byte[] dak = Slice(frame, 37, 16);
                        Station remote = Stations.FirstOrDefault(s => Key(s.DevicePassword, DakSalt).SequenceEqual(dak));
                        status = remote == null ? 1 : 0;
                        if (remote != null)
                        {
                            remote.Nmk = nmk;
                        }
                    }
                    reply = Reply(frame, Mac, 0xA051, 21);
                    reply[20] = (byte)status;
                    break;
                case 0xA07C: // factory defaults
                    Pib = (byte[])FactoryPib.Clone();
                    reboot = true;
                    reply = Reply(frame, Mac, 0xA07D, 21);
                    break;
                case 0x8000: // push button: 0 join, 1 leave, 2 status
                    if (frame[17] == 0)
                    {
                        // Joining only sets Member. Unlike push-button pairing on a real adapter,
                        // no NMK is exchanged with another station and Pib is left as it is.
                        Member = true;
                    }
                    else if (frame[17] == 1)
                    {
                        Member = false;
                        Array.Copy(Key(Guid.NewGuid().ToString("N"), NmkSalt), 0, Pib, NmkOffset, 16);
                        SealPib(Pib);
                        reboot = true;
                    }
                    reply = Reply(frame, Mac, 0x8001, 19);
                    reply[18] = (byte)(Member && Stations.Count > 0 ? 1 : 0);
                    break;
                case 0x6020: // bridge info, answered by the station addressed
                    List<byte[]> bridged = station != null ? station.Bridged : new List<byte[]>();
                    reply = Reply(frame, station != null ? station.Mac : Mac, 0x6021, 22 + bridged.Count * 6);
                    reply[17] = (byte)(bridged.Count > 0 ? 1 : 0);
                    reply[18] = station != null ? station.Tei : (byte)1;
                    reply[21] = (byte)bridged.Count;
                    for (int i = 0; i < bridged.Count; i++)
                    {
                        bridged[i].CopyTo(reply, 22 + i * 6);
                    }
                    break;
                default:
                    return replies;
            }
            replies.Add(reply);
            return replies;
        }

        // 3 firmware and PIB, 2 the PIB: what was written, when it holds
        private bool Commit(int module)
        {
            byte[] pib, nvm;
            written.TryGetValue(2, out pib);
            written.TryGetValue(1, out nvm);
            if ((module == 2 && !ValidPib(pib)) || (module == 3 && !ValidNvm(nvm)) || (module != 2 && module != 3))
            {
                return false;
            }
            if (module == 3)
            {
                Nvm = nvm;
                written.Remove(1);
            }
            if (ValidPib(pib))
            {
                Pib = pib;
                written.Remove(2);
            }
            return true;
        }

        private byte[] Decrypt(byte[] frame)
        {
            int length = BitConverter.ToUInt16(frame, 20);
            if (Nvak == null || length == 0 || length % 16 != 0 || 38 + length > frame.Length)
            {
                return null;
            }
            using (Aes aes = Aes.Create())
            {
                aes.Padding = PaddingMode.None;
                byte[] inner = aes.CreateDecryptor(Nvak, Slice(frame, 22, 16)).TransformFinalBlock(frame, 38, length);
                return inner.Length > 20 ? inner : null;
            }
        }

        private List<Station> Network()
        {
            return Member ? Stations : new List<Station>();
        }

        // one network: its 17 bytes, the station count, 15 bytes a station (MAC, TEI, bridged address, TX, RX)
        private byte[] NetworkInfo(byte[] frame)
        {
            List<Station> stations = Network();
            byte[] reply = Reply(frame, Mac, 0xA039, 39 + stations.Count * 15);
            reply[20] = 1;
            reply[38] = (byte)stations.Count;
            for (int i = 0; i < stations.Count; i++)
            {
                int at = 39 + i * 15;
                stations[i].Mac.CopyTo(reply, at);
                reply[at + 6] = stations[i].Tei;
                if (stations[i].Bridged.Count > 0)
                {
                    stations[i].Bridged[0].CopyTo(reply, at + 7);
                }
                reply[at + 13] = (byte)stations[i].TxRate;
                reply[at + 14] = (byte)stations[i].RxRate;
            }
            return reply;
        }

        // AR7400: MMV 1, networks from 26, stations from 60 of 24 bytes each, sent in fragments of 64 bytes
        private List<byte[]> NetworkInfoAr7400(byte[] frame)
        {
            List<Station> stations = Network();
            byte[] message = Reply(frame, Mac, 0xA039, 60 + stations.Count * 24);
            message[14] = 1;
            Array.Copy(Localcast, 0, message, 19, 3);
            message[27] = 1;
            message[54] = (byte)stations.Count;
            for (int i = 0; i < stations.Count; i++)
            {
                int at = 60 + i * 24;
                stations[i].Mac.CopyTo(message, at);
                message[at + 6] = stations[i].Tei;
                if (stations[i].Bridged.Count > 0)
                {
                    stations[i].Bridged[0].CopyTo(message, at + 10);
                }
                Put(message, at + 16, stations[i].TxRate, 2);
                Put(message, at + 20, stations[i].RxRate, 2);
            }
            List<byte[]> fragments = new List<byte[]>();
            int body = message.Length - 19, count = (body + 63) / 64;
            for (int i = 0; i < count; i++)
            {
                int length = Math.Min(64, body - i * 64);
                byte[] fragment = new byte[Math.Max(60, 19 + length)];
                Array.Copy(message, 0, fragment, 0, 17);
                fragment[17] = (byte)((count - 1) << 4 | i);
                Array.Copy(message, 19 + i * 64, fragment, 19, length);
                fragments.Add(fragment);
            }
            return fragments;
        }

        [DllImport("wpcap", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr pcap_open_live(string device, int snaplen, int promisc, int timeout, byte[] errbuf);
        [DllImport("wpcap", CallingConvention = CallingConvention.Cdecl)]
        private static extern int pcap_compile(IntPtr handle, IntPtr program, string expression, int optimize, uint netmask);
        [DllImport("wpcap", CallingConvention = CallingConvention.Cdecl)]
        private static extern int pcap_setfilter(IntPtr handle, IntPtr program);
        [DllImport("wpcap", CallingConvention = CallingConvention.Cdecl)]
        private static extern void pcap_freecode(IntPtr program);
        [DllImport("wpcap", CallingConvention = CallingConvention.Cdecl)]
        private static extern int pcap_setnonblock(IntPtr handle, int nonblock, byte[] errbuf);
        [DllImport("wpcap", CallingConvention = CallingConvention.Cdecl)]
        private static extern int pcap_next_ex(IntPtr handle, out IntPtr header, out IntPtr data);
        [DllImport("wpcap", CallingConvention = CallingConvention.Cdecl)]
        private static extern int pcap_sendpacket(IntPtr handle, byte[] data, int length);
        [DllImport("wpcap", CallingConvention = CallingConvention.Cdecl)]
        private static extern void pcap_close(IntPtr handle);
    }
}
