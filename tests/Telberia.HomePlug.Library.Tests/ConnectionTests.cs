using Telberia.HomePlug.Library;
using Xunit;

namespace Telberia.HomePlug.Library.Tests
{
    /// <summary>
    /// Joining the "device" collection is what makes xUnit pass in the one shared DeviceFixture
    /// through the constructor.
    /// </summary>
    [Collection("device")]
    public class ConnectionTests
    {
        private readonly DeviceFixture fixture;

        public ConnectionTests(DeviceFixture fixture)
        {
            this.fixture = fixture;
        }

        [Fact]
        public void AllNicListsTheLoopback()
        {
            // getAllNIC needs no openHP first; the fixture uses the same call to find the loopback
            // entry.
            NICArrayDotNet nics = new ProxyDataController().getAllNIC();
            Assert.True(nics.success);
            // The reported count must agree with the array itself, not only be non-zero.
            Assert.Equal(nics.NIC.Length, nics.nicCount);
            Assert.Contains(nics.NIC, nic => nic.name == "lo" && nic.description == "lo");
        }

        // as the poll thread runs get_Device_MAC and get_fw_version
        [Fact]
        public void DeviceMacAndFirmwareVersionOfTheAdapter()
        {
            ProxyDataController proxy = new ProxyDataController();
            string mac = null, version = null;
            Assert.True(proxy.openHP(fixture.Loopback));
            Assert.True(proxy.getDeviceMAC(ref mac));
            proxy.Close();
            // Reopening for the second read checks that a closed proxy can be opened again on the
            // same NIC.
            Assert.True(proxy.openHP(fixture.Loopback));
            Assert.True(proxy.HPGetHFID(ref version));
            proxy.Close();
            // The expected text is DeviceFixture.DeviceMac written as uppercase hex pairs joined
            // by colons.
            Assert.Equal("00:B0:52:12:34:56", mac);
            Assert.Equal(fixture.Device.Version, version);
        }

        [Fact]
        public void NoDeviceAnsweringGivesNoMacWithinTheDeadline()
        {
            ProxyDataController proxy = new ProxyDataController();
            string mac = null;
            fixture.Device.Dispose();
            try
            {
                System.Diagnostics.Stopwatch watch = System.Diagnostics.Stopwatch.StartNew();
                Assert.True(proxy.openHP(fixture.Loopback));
                Assert.False(proxy.getDeviceMAC(ref mac));
                // The 900 to 3000 ms window requires the MAC read to wait about a second before
                // giving up, neither failing at once nor hanging.
                Assert.InRange(watch.ElapsedMilliseconds, 900, 3000);
                // On failure the ref argument is left as it was passed.
                Assert.Null(mac);
            }
            finally
            {
                proxy.Close();
                // Restarting in finally gives later tests a device again even when an assert above
                // failed.
                fixture.Device.Start("lo");
            }
        }
    }
}
