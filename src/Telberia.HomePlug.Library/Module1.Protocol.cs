// The protocol half of the native module that interop.cs does not hold: the WinPcap transport,
// frame headers, replies read into the receive buffer, module exchanges, SHA-256 and HomePlug AV keys.
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Threading;

internal partial class Module1
{
    /// <summary>
    /// The number of bytes BuildEmessageRequest copies from the raw copy at +1556 before padding
    /// them to whole AES blocks.
    /// </summary>
    internal static ushort raw_flash_size;
    internal static unsafe byte* tempMessage;

    // the vendor's local management address: the adapter on the wire answers it
    internal static readonly byte[] Localcast = { 0x00, 0xB0, 0x52, 0x00, 0x00, 0x01 };
    /// <summary>
    /// Salt that HPAVKeyFromPassword joins to the password when deriving the NMK; DakSalt below is
    /// used for the DAK in HPRemotePairing.
    /// </summary>
    internal static readonly byte[] NmkSalt = { 0x08, 0x85, 0x6D, 0xAF, 0x7C, 0xF5, 0x81, 0x86 };
    internal static readonly byte[] DakSalt = { 0x08, 0x85, 0x6D, 0xAF, 0x7C, 0xF5, 0x81, 0x85 };
    /// <summary>
    /// Milliseconds that ReceiveFrame waits for a matching reply.
    /// </summary>
    internal const int ReplyTimeout = 1000;
    /// <summary>
    /// Bytes per request when a PIB or NVM is read or written, 1024; the last chunk takes whatever
    /// is left.
    /// </summary>
    internal const uint PibChunk = 0x400;
    /// <summary>
    /// Where HPLocalPairingNMKPIB writes the 16-byte NMK in the PIB.
    /// </summary>
    internal const int PibNmkOffset = 0x20;
    /// <summary>
    /// Start of the QoS block that HPReadPIB parses and HPWritePIB rewrites.
    /// </summary>
    internal const int PibQosOffset = 0x40;

    /// <summary>
    /// Non-blocking mode, set in OpenHomePlugProtocol, makes pcap_next_ex return 0 at once when
    /// nothing is queued. The drain loop in SendMessage and the polling in ReceiveFrame both depend
    /// on this.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("wpcap", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true)]
    public static extern unsafe int pcap_setnonblock(
      pcap* p0, 
      int p1, 
      sbyte* p2);

    [System.Runtime.InteropServices.DllImport("wpcap", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true)]
    public static extern unsafe void pcap_freecode(
      bpf_program* p0);

    // The protocol object of the C++ code, with the open capture (native width) at +1560 and
    // the card's own address at +1568 behind it.
    internal static unsafe HomePlugProtocol* OpenHomePlugProtocol(string device, byte[] source)
    {
        sbyte* errbuf = stackalloc sbyte[512];
        IntPtr name = Marshal.StringToHGlobalAnsi(device);
        IntPtr expression = Marshal.StringToHGlobalAnsi("ether proto 0x88e1");
        // Snap length 0x5F8 matches the frame and buffer size, with promiscuous mode on and a 1 ms
        // timeout. A null handle leaves pthis null, which callers take as failure.
        pcap* handle = Module1.pcap_open_live((sbyte*)name, 0x5F8, 1, 1, errbuf);
        HomePlugProtocol* pthis = null;
        if (handle != null)
        {
            bpf_program filter;
            // If the filter fails to compile, the capture stays unfiltered and ReceiveFrame's own
            // ethertype check still sorts the frames.
            if (Module1.pcap_compile(handle, &filter, (sbyte*)expression, 1, 0xFFFFFFFF) == 0)
            {
                Module1.pcap_setfilter(handle, &filter);
                // pcap_setfilter keeps its own copy, so the compiled program can be freed once it
                // is set.
                Module1.pcap_freecode(&filter);
            }
            Module1.pcap_setnonblock(handle, 1, errbuf);
            pthis = (HomePlugProtocol*)Module1.@new((uint)sizeof(HomePlugProtocol));
            // After InitProtocolBuffer, the request pointer at +1544 is aimed at the object's own
            // frame at +4. The raw flag, raw frame and raw copy start at 0, so
            // CloseHomePlugProtocol and HPFlashPIBConfigSecurity see no prepared copy.
            Module1.InitProtocolBuffer((AbstractProtocol*)pthis);
            *((int*)((byte*)pthis + 1544)) = (int)((byte*)pthis + 4);
            *((byte*)pthis + 1540) = 0;
            *((int*)((byte*)pthis + 1552)) = 0;
            *((int*)((byte*)pthis + 1556)) = 0;
            *((IntPtr*)((byte*)pthis + 1560)) = (IntPtr)handle;
            Marshal.Copy(source, 0, (IntPtr)((byte*)pthis + 1568), 6);
        }
        // Freed on both the success and the failure path.
        Marshal.FreeHGlobal(name);
        Marshal.FreeHGlobal(expression);
        return pthis;
    }

    /// <summary>
    /// The capture handle is read from the object before DeleteAbstractProtocol releases it. The
    /// raw copy at +1556 is freed only when it is set.
    /// </summary>
    internal static unsafe void CloseHomePlugProtocol(HomePlugProtocol* pthis)
    {
        Module1.FreeProtocolBuffer((AbstractProtocol*)pthis);
        if (*((int*)((byte*)pthis + 1556)) != 0)
        {
            Module1.DeleteArray((void*)*((int*)((byte*)pthis + 1556)));
        }
        Module1.pcap_close((pcap*)*((IntPtr*)((byte*)pthis + 1560)));
        Module1.DeleteAbstractProtocol((AbstractProtocol*)pthis, 1);
    }

    /// <summary>
    /// Null until the first SendMessage allocates it.
    /// </summary>
    internal static unsafe byte* ReceiveBuffer(HomePlugProtocol* pthis)
    {
        return (byte*)*((int*)((byte*)pthis + 1532));
    }

    // Sends the request frame to the destination, padded to the Ethernet minimum, after dropping
    // what is still queued from earlier exchanges; the reply's buffer is made here.
    internal static unsafe bool SendMessage(HomePlugProtocol* pthis, byte[] destination)
    {
        pcap* handle = (pcap*)*((IntPtr*)((byte*)pthis + 1560));
        byte* frame = (byte*)*((int*)((byte*)pthis + 1544));
        pcap_pkthdr* header;
        byte* data;
        // Because the capture is non-blocking, this loop ends as soon as the queue is empty.
        // Without it, frames left from an earlier exchange would be taken as this request's reply.
        while (Module1.pcap_next_ex(handle, &header, &data) == 1)
        {
        }
        // Ethernet header: the destination, then the card's own address from +1568 as source, then
        // ethertype 0x88E1 in network order.
        Marshal.Copy(destination, 0, (IntPtr)frame, 6);
        Module1.memcpy(frame + 6, (byte*)pthis + 1568, 6);
        frame[12] = 0x88;
        frame[13] = 0xE1;
        // Allocated here when none is set yet, so ReceiveBuffer is non-null after any send.
        if (*((int*)((byte*)pthis + 1532)) == 0)
        {
            *((int*)((byte*)pthis + 1532)) = (int)Module1.@new(0x5F8);
        }
        // The length a Build call left at +1536 is raised to 60, the Ethernet minimum without
        // checksum. An 18-byte bridge info request therefore goes out as 60 bytes.
        int length = Math.Max(60, (int)*((ushort*)((byte*)pthis + 1536)));
        return Module1.pcap_sendpacket(handle, frame, length) == 0;
    }

    // Waits for a frame of the message type and copies it to the buffer; the captured length, 0 on time-out.
    internal static unsafe int ReceiveFrame(HomePlugProtocol* pthis, byte* buffer, int type)
    {
        pcap* handle = (pcap*)*((IntPtr*)((byte*)pthis + 1560));
        // caplen follows the timestamp in pcap_pkthdr. On Windows the timestamp is two 32-bit
        // fields, so caplen is at offset 8; elsewhere the two fields are native width.
        int lengthOffset = Environment.OSVersion.Platform == PlatformID.Win32NT ? 8 : 2 * IntPtr.Size;
        Stopwatch watch = Stopwatch.StartNew();
        // Frames of other types are consumed and dropped, not kept for a later call.
        while (watch.ElapsedMilliseconds < ReplyTimeout)
        {
            pcap_pkthdr* header;
            byte* data;
            int result = Module1.pcap_next_ex(handle, &header, &data);
            // A capture error ends the wait at once and is reported like a time-out.
            if (result < 0)
            {
                return 0;
            }
            if (result == 0)
            {
                Thread.Sleep(1);
                continue;
            }
            // Capped at 0x5F8 so the copy fits a buffer of the module's frame size.
            int length = Math.Min(*((int*)((byte*)header + lengthOffset)), 0x5F8);
            // Byte 14 is the version, and bytes 15-16 hold the message type in little-endian
            // order.
            if (length >= 20 && data[12] == 0x88 && data[13] == 0xE1 && *((ushort*)(data + 15)) == type)
            {
                Module1.memcpy(buffer, data, (uint)length);
                return length;
            }
        }
        return 0;
    }

    /// <summary>
    /// Both return false at once when the buffer is null.
    /// </summary>
    internal static unsafe bool ReceiveMessage(HomePlugProtocol* pthis, message* buffer, int type)
    {
        return buffer != null && Module1.ReceiveFrame(pthis, (byte*)buffer, type) != 0;
    }

    internal static unsafe bool ReceiveConfigMessage(HomePlugProtocol* pthis, messageconfigsecurity* buffer, int type)
    {
        return buffer != null && Module1.ReceiveFrame(pthis, (byte*)buffer, type) != 0;
    }

    // A fragmented reply (MMV 1): byte 17 holds the fragment count less one and the fragment number;
    // the fragments' bodies from byte 19 on are joined in the buffer.
    internal static unsafe bool ReceiveMessageFragment(HomePlugProtocol* pthis, messagefragment* buffer, int type)
    {
        byte* target = (byte*)buffer;
        int first = target == null ? 0 : Module1.ReceiveFrame(pthis, target, type);
        // Fails unless the first matching frame is fragment 0.
        if (first < 20 || (target[17] & 0x0F) != 0)
        {
            return false;
        }
        // Example: byte 17 = 0x20 gives three fragments, numbered 0 to 2.
        int count = (target[17] >> 4) + 1;
        byte* fragment = (byte*)Module1.NewArray(0x5F8);
        int received = 1;
        for (; received < count; received++)
        {
            int length = Module1.ReceiveFrame(pthis, fragment, type);
            // Each later body is placed as if every fragment had the first one's size. With a
            // 60-byte first frame (41-byte body), fragment 1 lands at 60 and fragment 2 at 101.
            int offset = 19 + received * (first - 19);
            // A missing or short frame, a fragment out of order, or a body running past 0x5F8
            // stops the loop; received then stays below count and the result is false.
            if (length < 20 || (fragment[17] & 0x0F) != received || offset + length - 19 > 0x5F8)
            {
                break;
            }
            Module1.memcpy(target + offset, fragment + 19, (uint)(length - 19));
        }
        Module1.DeleteArray(fragment);
        return received == count;
    }

    // Sends the built module request and checks the confirm (the request's type + 1): status 0,
    // the same length and offset, and for a read the checksum of the data it carries.
    internal static unsafe bool ExchangePib(HomePlugProtocol* pthis, uint length, uint offset)
    {
        byte* frame = (byte*)*((int*)((byte*)pthis + 1544));
        // The confirm's type is the request's type + 1, read from the frame the Build call left.
        int type = *((ushort*)(frame + 15));
        if (!Module1.SendMessage(pthis, Localcast))
        {
            return false;
        }
        byte* reply = Module1.ReceiveBuffer(pthis);
        if (Module1.ReceiveFrame(pthis, reply, type + 1) == 0)
        {
            return false;
        }
        // Reply layout: byte 20 status, 22 length, 24 offset, 28 checksum, 32 data. The
        // checksum_32 comparison is made only for a 0xA024 request.
        return reply[20] == 0 && *((ushort*)(reply + 22)) == length && *((uint*)(reply + 24)) == offset
            && (type != 0xA024 || Module1.checksum_32(reply + 32, length, 0) == *((uint*)(reply + 28)));
    }

    // A chunk of the file at the offset into a write-module request for the module (1 firmware, 2 PIB).
    internal static unsafe void QueueFileOperation(HomePlugProtocol* pthis, int module, int file, uint length, uint offset)
    {
        // Zero-filled first, so a short read leaves zeros past the end of the file.
        byte* chunk = (byte*)Module1.NewArray(length);
        Module1.memset(chunk, 0, length);
        // Absolute seek (origin 0) to the chunk's own offset.
        Module1._lseek(file, (int)offset, 0);
        Module1._read(file, chunk, length);
        // BuildWritePibRequest lays out the request, then byte 20 is overwritten with the module
        // number.
        Module1.BuildWritePibRequest(pthis, length, offset, chunk);
        *((byte*)*((int*)((byte*)pthis + 1544)) + 20) = (byte)module;
        Module1.DeleteArray(chunk);
    }

    // The status of the confirm to the request sent last.
    internal static unsafe bool ReadErrorCode(HomePlugProtocol* pthis, int* errorcode)
    {
        byte* frame = (byte*)*((int*)((byte*)pthis + 1544));
        byte* reply = Module1.ReceiveBuffer(pthis);
        // Fails when no send has yet created the buffer; the status is byte 20 of the confirm.
        if (reply == null || Module1.ReceiveFrame(pthis, reply, *((ushort*)(frame + 15)) + 1) == 0)
        {
            return false;
        }
        *errorcode = reply[20];
        return true;
    }

    internal static unsafe bool IsEmessageOfType(emessage* message, int type)
    {
        return message != null && *((ushort*)((byte*)message + 15)) == type;
    }

    /// <summary>
    /// header points at frame byte 14: version 0, the type little-endian at +1, then the first
    /// three bytes of Localcast at +3.
    /// </summary>
    internal static unsafe void SetMessageType(void* header, int type)
    {
        byte* mme = (byte*)header;
        mme[0] = 0;
        *((ushort*)(mme + 1)) = (ushort)type;
        Marshal.Copy(Localcast, 0, (IntPtr)(mme + 3), 3);
    }

    // MMV 1, with the fragment bytes (one fragment) before the vendor OUI
    internal static unsafe void SetRawMessageType(void* header, int type)
    {
        byte* mme = (byte*)header;
        mme[0] = 1;
        *((ushort*)(mme + 1)) = (ushort)type;
        mme[3] = 0;
        mme[4] = 0;
        Marshal.Copy(Localcast, 0, (IntPtr)(mme + 5), 3);
    }

    /// <summary>
    /// Writes extent bytes as uppercase hex pairs joined by ':' and ends with a NUL, within length.
    /// A pair needs room for itself and the NUL; a colon also needs room for the next pair. Six
    /// bytes into 18 give 17 characters plus the NUL.
    /// </summary>
    internal static unsafe sbyte* hexdecode(byte* memory, uint extent, sbyte* buffer, uint length)
    {
        const string digits = "0123456789ABCDEF";
        sbyte* text = buffer;
        while (extent > 0 && length >= 3)
        {
            *text++ = (sbyte)digits[*memory >> 4];
            *text++ = (sbyte)digits[*memory & 15];
            memory++;
            extent--;
            length -= 2;
            if (extent > 0 && length >= 4)
            {
                *text++ = (sbyte)':';
                length--;
            }
        }
        *text = 0;
        return buffer;
    }

    internal static unsafe void BuildSetKeyRequest(HomePlugProtocol* pthis, byte[] nmk, byte[] dak)
    {
        *((short*)((byte*)pthis + 1536)) = 0x40;
        // Length 0x40. Everything from byte 20 to the frame's end (20 + 0x5E4 = 0x5F8) is cleared,
        // so nothing from an earlier request remains. The type is 41040 (0xA050).
        Module1.memset((void*)(*((int*)((byte*)pthis + 1544)) + 0x14), 0, 0x5e4);
        Module1.SetMessageType((void*)(*((int*)((byte*)pthis + 1544)) + 14), 41040);
        byte* request = (byte*)*((int*)((byte*)pthis + 1544));
        // Byte 20 is 1 when only an NMK is sent and 0 when a DAK follows. The NMK goes at 21-36
        // and the DAK at 37-52.
        request[20] = (byte)(dak == null ? 1 : 0);
        Marshal.Copy(nmk, 0, (IntPtr)(request + 21), 16);
        if (dak != null)
        {
            Marshal.Copy(dak, 0, (IntPtr)(request + 37), 16);
        }
    }

    internal static unsafe void BuildBridgeInfoRequest(HomePlugProtocol* pthis)
    {
        *((short*)((byte*)pthis + 1536)) = 0x12;
        Module1.memset((void*)(*((int*)((byte*)pthis + 1544)) + 0x14), 0, 0x5e4);
        byte* request = (byte*)*((int*)((byte*)pthis + 1544));
        // Version 0 and type 0x6020 are written directly; SendMessage pads the 18 bytes to 60.
        request[14] = 0;
        *((ushort*)(request + 15)) = 0x6020;
    }

    // The raw commit request (+1556) encrypted with the NVAK: 0xA048, length, random IV, AES-CBC data.
    internal static unsafe void BuildEmessageRequest(HomePlugProtocol* pthis, byte[] nvak)
    {
        // Rounded up to whole AES blocks with zeros after the raw bytes, since padding is off: 100
        // raw bytes become 112.
        byte[] plain = new byte[(raw_flash_size + 15) & ~15];
        Marshal.Copy((IntPtr)(*((int*)((byte*)pthis + 1556))), plain, 0, raw_flash_size);
        byte[] iv = new byte[16];
        // The 16-byte IV comes from FillRandomBytes after srand is seeded from the current time.
        Module1.srand((uint)Module1.GetTime64(null));
        fixed (byte* random = iv)
        {
            Module1.FillRandomBytes(random, 16);
        }
        byte[] cipher;
        using (Aes aes = Aes.Create())
        {
            aes.Padding = PaddingMode.None;
            // Aes.Create defaults to CBC. The key size follows the NVAK's length, which is 16
            // bytes from HPFlashPIBConfigSecurity.
            cipher = aes.CreateEncryptor(nvak, iv).TransformFinalBlock(plain, 0, plain.Length);
        }
        *((short*)((byte*)pthis + 1536)) = (short)(38 + cipher.Length);
        Module1.memset((void*)(*((int*)((byte*)pthis + 1544)) + 0x14), 0, 0x5e4);
        Module1.SetMessageType((void*)(*((int*)((byte*)pthis + 1544)) + 14), 41032);
        byte* request = (byte*)*((int*)((byte*)pthis + 1544));
        *((ushort*)(request + 20)) = (ushort)cipher.Length;
        Marshal.Copy(iv, 0, (IntPtr)(request + 22), 16);
        Marshal.Copy(cipher, 0, (IntPtr)(request + 38), cipher.Length);
    }

    /// <summary>
    /// One constant per round of SHA256Block's 64-round loop.
    /// </summary>
    private static readonly uint[] Sha256K = {
        0x428a2f98, 0x71374491, 0xb5c0fbcf, 0xe9b5dba5, 0x3956c25b, 0x59f111f1, 0x923f82a4, 0xab1c5ed5,
        0xd807aa98, 0x12835b01, 0x243185be, 0x550c7dc3, 0x72be5d74, 0x80deb1fe, 0x9bdc06a7, 0xc19bf174,
        0xe49b69c1, 0xefbe4786, 0x0fc19dc6, 0x240ca1cc, 0x2de92c6f, 0x4a7484aa, 0x5cb0a9dc, 0x76f988da,
        0x983e5152, 0xa831c66d, 0xb00327c8, 0xbf597fc7, 0xc6e00bf3, 0xd5a79147, 0x06ca6351, 0x14292967,
        0x27b70a85, 0x2e1b2138, 0x4d2c6dfc, 0x53380d13, 0x650a7354, 0x766a0abb, 0x81c2c92e, 0x92722c85,
        0xa2bfe8a1, 0xa81a664b, 0xc24b8b70, 0xc76c51a3, 0xd192e819, 0xd6990624, 0xf40e3585, 0x106aa070,
        0x19a4c116, 0x1e376c08, 0x2748774c, 0x34b0bcb5, 0x391c0cb3, 0x4ed8aa4a, 0x5b9cca4f, 0x682e6ff3,
        0x748f82ee, 0x78a5636f, 0x84c87814, 0x8cc70208, 0x90befffa, 0xa4506ceb, 0xbef9a3f7, 0xc67178f2 };

    /// <summary>
    /// Right rotation. Callers pass 2 to 25, so the left shift stays below 32.
    /// </summary>
    private static uint Rotate(uint value, int bits)
    {
        return (value >> bits) | (value << (32 - bits));
    }

    /// <summary>
    /// Clears the byte count in words 0-1 and sets the eight state words at +8 to their initial
    /// values.
    /// </summary>
    internal static unsafe void SHA256Reset(Sha256State* sha256)
    {
        uint[] initial = { 0x6a09e667, 0xbb67ae85, 0x3c6ef372, 0xa54ff53a, 0x510e527f, 0x9b05688c, 0x1f83d9ab, 0x5be0cd19 };
        uint* state = (uint*)sha256;
        state[0] = 0;
        state[1] = 0;
        for (int i = 0; i < 8; i++)
        {
            state[2 + i] = initial[i];
        }
    }

    /// <summary>
    /// Processes one 64-byte block: sixteen big-endian words are expanded to 64, run through 64
    /// rounds, and added into the state at +8.
    /// </summary>
    internal static unsafe void SHA256Block(Sha256State* sha256, byte* block)
    {
        uint* h = (uint*)((byte*)sha256 + 8);
        uint* w = stackalloc uint[64];
        for (int i = 0; i < 16; i++)
        {
            w[i] = (uint)(block[4 * i] << 24 | block[4 * i + 1] << 16 | block[4 * i + 2] << 8 | block[4 * i + 3]);
        }
        for (int i = 16; i < 64; i++)
        {
            uint s0 = Rotate(w[i - 15], 7) ^ Rotate(w[i - 15], 18) ^ (w[i - 15] >> 3);
            uint s1 = Rotate(w[i - 2], 17) ^ Rotate(w[i - 2], 19) ^ (w[i - 2] >> 10);
            w[i] = w[i - 16] + s0 + w[i - 7] + s1;
        }
        uint a = h[0], b = h[1], c = h[2], d = h[3], e = h[4], f = h[5], g = h[6], k = h[7];
        for (int i = 0; i < 64; i++)
        {
            uint t1 = k + (Rotate(e, 6) ^ Rotate(e, 11) ^ Rotate(e, 25)) + ((e & f) ^ (~e & g)) + Sha256K[i] + w[i];
            uint t2 = (Rotate(a, 2) ^ Rotate(a, 13) ^ Rotate(a, 22)) + ((a & b) ^ (a & c) ^ (b & c));
            k = g; g = f; f = e; e = d + t1; d = c; c = b; b = a; a = t1 + t2;
        }
        h[0] += a; h[1] += b; h[2] += c; h[3] += d; h[4] += e; h[5] += f; h[6] += g; h[7] += k;
    }

    internal static unsafe void SHA256Fetch(Sha256State* sha256, byte* digest)
    {
        uint* state = (uint*)sha256;
        // The bit length is taken before padding, because SHA256Write adds the padding to the byte
        // count.
        ulong bits = (((ulong)state[1] << 32) | state[0]) << 3;
        byte* pad = stackalloc byte[72];
        Module1.memset(pad, 0, 72);
        pad[0] = 0x80;
        uint used = state[0] & 63;
        // Pads to 56 mod 64 so the 8-byte length ends a block. With 3 bytes used: 53 padding plus
        // 8, making 64 in all. With 60 used: 60 plus 8, ending the next block. The 72-byte pad
        // covers the largest case, 64 + 8.
        uint padding = (used < 56 ? 56u : 120u) - used;
        for (int i = 0; i < 8; i++)
        {
            pad[padding + i] = (byte)(bits >> (56 - 8 * i));
        }
        Module1.SHA256Write(sha256, pad, padding + 8);
        for (int i = 0; i < 32; i++)
        {
            // Digest words are written out big-endian.
            digest[i] = (byte)(state[2 + i / 4] >> (24 - 8 * (i % 4)));
        }
    }

    // HomePlug AV key from a password: PBKDF1 with SHA-256, 1000 rounds, the first 16 bytes.
    internal static unsafe byte[] HPAVKeyFromPassword(string password, byte[] salt)
    {
        // The password is followed by eight NULs, which the salt then overwrites. ASCII gives one
        // byte per character, so password.Length is the salt's position.
        byte[] text = System.Text.Encoding.ASCII.GetBytes(password + "\0\0\0\0\0\0\0\0");
        Buffer.BlockCopy(salt, 0, text, password.Length, 8);
        Sha256State sha256;
        byte* digest = stackalloc byte[32];
        fixed (byte* input = text)
        {
            Module1.SHA256Reset(&sha256);
            Module1.SHA256Write(&sha256, input, (uint)text.Length);
            Module1.SHA256Fetch(&sha256, digest);
        }
        // The first hash plus 999 rehashes of the 32-byte digest make 1000 rounds; the key is the
        // first 16 bytes of the result.
        for (int round = 1; round < 1000; round++)
        {
            Module1.SHA256Reset(&sha256);
            Module1.SHA256Write(&sha256, digest, 32);
            Module1.SHA256Fetch(&sha256, digest);
        }
        byte[] key = new byte[16];
        Marshal.Copy((IntPtr)digest, key, 0, 16);
        return key;
    }
}
