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
        public static readonly byte[] DeviceMac = { 0x00, 0xB0, 0x52, 0x12, 0x34, 0x56 };
        public readonly Device Device = new Device(DeviceMac, "LOCALDEVICEPWD");
        public readonly NICDataDotNet Loopback;

        public DeviceFixture()
        {
            Device.RebootMilliseconds = 1500;
            Device.Start("lo");
            Loopback = new ProxyDataController().getAllNIC().NIC.First(nic => nic.name == "lo");
        }

        public void Dispose()
        {
            Device.Dispose();
        }
    }

    [CollectionDefinition("device")]
    public class DeviceCollection : ICollectionFixture<DeviceFixture>
    {
    }
}
