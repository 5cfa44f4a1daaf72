using System;
using System.Linq;
using HomePlugDevice;
using Telberia.HomePlug.Library;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Telberia.HomePlug.Library.Tests
{
    // One adapter stand-in on lo for all tests; each test opens the card as Window1 does.
    public class DeviceFixture : IDisposable
    {
        /// <summary>
        /// Static, so tests can build PIBs for this MAC through Device helpers without a fixture
        /// instance.
        /// </summary>
        public static readonly byte[] DeviceMac = { 0x00, 0xB0, 0x52, 0x12, 0x34, 0x56 };
        public readonly Device Device = new Device(DeviceMac, "LOCALDEVICEPWD");
        public readonly NICDataDotNet Loopback;

        public DeviceFixture()
        {
            // Kept short because several tests call HPWaitForReboot after every flash, reset or
            // push-button leave.
            Device.RebootMilliseconds = 1500;
            // NetworkTests depends on this order: index 0 is TEI 2 and index 1 is TEI 3, whose
            // password REMOTEDEVICE2 selects it for remote pairing.
            Device.Stations.Add(new Station { Mac = new byte[] { 0x00, 0xB0, 0x52, 0x00, 0x00, 0x22 }, Tei = 2, TxRate = 80, RxRate = 70, DevicePassword = "REMOTEDEVICE1" });
            Device.Stations.Add(new Station { Mac = new byte[] { 0x00, 0xB0, 0x52, 0x00, 0x00, 0x33 }, Tei = 3, TxRate = 120, RxRate = 110, DevicePassword = "REMOTEDEVICE2" });
            Device.Stations[0].Bridged.Add(new byte[] { 0x00, 0x11, 0x22, 0x33, 0x44, 0x55 });
            Device.Stations[1].Bridged.Add(new byte[] { 0x00, 0x11, 0x22, 0x33, 0x44, 0x66 });
            // host takes 0x77, 0x88, 0x99 and 0xAA and stops at 0xBB, so station 1 ends with five
            // bridged addresses and the byte never wraps.
            for (byte host = 0x77; host <= 0xAA; host += 0x11)
            {   // more hosts behind it than the four a station record holds
                Device.Stations[1].Bridged.Add(new byte[] { 0x00, 0x11, 0x22, 0x33, 0x44, host });
            }
            Device.Start("lo");
            // The device is started first; First throws when no interface is named lo, failing
            // setup for the whole collection.
            Loopback = new ProxyDataController().getAllNIC().NIC.First(nic => nic.name == "lo");
        }

        public ProxyDataController Open()
        {
            ProxyDataController proxy = new ProxyDataController();
            // Asserting here fails the calling test directly when the card cannot be opened.
            Assert.True(proxy.openHP(Loopback));
            return proxy;
        }

        public static string WriteFile(byte[] data)
        {
            string path = System.IO.Path.GetTempFileName();
            System.IO.File.WriteAllBytes(path, data);
            return path;
        }

        public void Dispose()
        {
            // Runs once, after the last test of the collection.
            Device.Dispose();
        }
    }

    /// <summary>
    /// The collection name ties this fixture to every class marked [Collection("device")], so xUnit
    /// creates it once and disposes it at the end.
    /// </summary>
    [CollectionDefinition("device")]
    public class DeviceCollection : ICollectionFixture<DeviceFixture>
    {
    }
}
