// Starts the HomePlug adapter stand-in alone:
//   HomePlugDevice.exe INTERFACE [--ar7400] [--nvak HEX32] [--station MAC,TEI,TX,RX,DEVICEPASSWORD[,BRIDGEDMAC...]]...
using System;
using System.Linq;
using System.Threading;

namespace HomePlugDevice
{
    public static class Program
    {
        private static byte[] Bytes(string hex)
        {
            hex = hex.Replace(":", "");
            return Enumerable.Range(0, hex.Length / 2).Select(i => Convert.ToByte(hex.Substring(i * 2, 2), 16)).ToArray();
        }

        public static void Main(string[] args)
        {
            Device device = new Device(Bytes("00:B0:52:AA:BB:01"), "DEVICEPASSWORD");
            for (int i = 1; i < args.Length; i++)
            {
                if (args[i] == "--ar7400")
                {
                    device.Ar7400 = true;
                }
                else if (args[i] == "--nvak")
                {
                    device.Nvak = Bytes(args[++i]);
                }
                else if (args[i] == "--station")
                {
                    string[] parts = args[++i].Split(',');
                    Station station = new Station { Mac = Bytes(parts[0]), Tei = byte.Parse(parts[1]), TxRate = ushort.Parse(parts[2]), RxRate = ushort.Parse(parts[3]), DevicePassword = parts[4] };
                    station.Bridged.AddRange(parts.Skip(5).Select(Bytes));
                    device.Stations.Add(station);
                }
            }
            device.Start(args[0]);
            Console.WriteLine("HomePlug adapter stand-in on {0}, firmware {1}; Ctrl+C stops it", args[0], device.Version);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
