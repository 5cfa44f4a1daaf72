using System.Linq;
using HomePlugDevice;
using Xunit;

namespace Telberia.HomePlug.Library.Tests
{
    [Collection("device")]
    public class NetworkTests
    {
        private readonly DeviceFixture fixture;

        public NetworkTests(DeviceFixture fixture)
        {
            this.fixture = fixture;
        }

        // as buttonApplyPNN_Click runs: local, remote with the device password, and with config security
        [Fact]
        public void NetworkPasswordReachesTheLocalAndTheRemoteAdapter()
        {
            ProxyDataController proxy = fixture.Open();
            // Local pairing changes the Nmk of the adapter itself.
            Assert.True(proxy.HPLocalPairing(new HPAVKeyLocal { network_key = "LocalNetwork1" }));
            Assert.Equal(Device.Key("LocalNetwork1", Device.NmkSalt), fixture.Device.Nmk);
            // The device password chooses the remote station: REMOTEDEVICE2 belongs to
            // Stations[1], so only that station's key changes.
            Assert.True(proxy.HPRemotePairing(new HPAVKeyRemote { network_key = "RemoteNetwork2", remote_device_password = "REMOTEDEVICE2" }));
            Assert.Equal(Device.Key("RemoteNetwork2", Device.NmkSalt), fixture.Device.Stations[1].Nmk);
            // No station has this password, so the call gives false.
            Assert.False(proxy.HPRemotePairing(new HPAVKeyRemote { network_key = "RemoteNetwork3", remote_device_password = "WRONGPASSWORD" }));
            fixture.Device.Nvak = Enumerable.Repeat((byte)0xAB, 16).ToArray();
            int status = 0;
            try
            {
                Assert.True(proxy.HPLocalPairingNMKPIB("SecuredNetwork4"));
                // The same key written with colons is accepted, as the plain hex form is in
                // FirmwareTests.
                Assert.True(proxy.HPFlashPIBConfigSecurity("AB:AB:AB:AB:AB:AB:AB:AB:AB:AB:AB:AB:AB:AB:AB:AB", ref status));
                Assert.True(proxy.HPWaitForReboot());
            }
            finally
            {
                proxy.Close();
                fixture.Device.Nvak = null;
            }
            // The key is checked only after the config-security flash and reboot.
            Assert.Equal(Device.Key("SecuredNetwork4", Device.NmkSalt), fixture.Device.Nmk);
        }

        // as buttonSimulatePushButton_Click runs each action
        [Fact]
        public void PushButtonJoinsLeavesAndTellsTheStatus()
        {
            ProxyDataController proxy = fixture.Open();
            // Starting at 10 shows whether each call really wrote its status.
            int joined = 10, left = 10, rejoined = 10;
            try
            {
                // Action 0 joins; action 2 then writes the status into joined, which must be 0.
                Assert.True(proxy.HPPushButton(0, ref joined));
                Assert.True(proxy.HPPushButton(2, ref joined));
                // After action 1 and the reboot it waits for, action 2 must report -2.
                Assert.True(proxy.HPPushButton(1, ref left));
                Assert.True(proxy.HPWaitForReboot());
                Assert.True(proxy.HPPushButton(2, ref left));
            }
            finally
            {
                // Rejoining in finally leaves the network as later tests expect; its result is
                // ignored.
                proxy.HPPushButton(0, ref rejoined);
                proxy.Close();
            }
            Assert.Equal(0, joined);
            Assert.Equal(-2, left);
        }

        // as BGWorker_ShowRemoteDevices_DoWork reads the list, in both layouts of network info
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void DevicesOfTheNetworkWithRatesAndBridgedAddresses(bool ar7400)
        {
            fixture.Device.Ar7400 = ar7400;
            ProxyDataController proxy = fixture.Open();
            NetworkGUINet info = proxy.HPRemoteDeviceInfoCheckDeviceConnected();
            proxy.Close();
            // Reset before the asserts, so a failed assert cannot leave the other layout on for
            // later tests.
            fixture.Device.Ar7400 = false;
            Assert.True(info.success);
            Assert.Equal(2, info.stationCount);
            Assert.Equal("00:B0:52:00:00:22   TEI 2   TX 80 Mbit/s   RX 70 Mbit/s   00:11:22:33:44:55", info.stations[0].ToString());
            // Station 1 has five bridged addresses, but only the first four appear:
            // 00:11:22:33:44:AA is missing.
            Assert.Equal("00:B0:52:00:00:33   TEI 3   TX 120 Mbit/s   RX 110 Mbit/s   00:11:22:33:44:66, 00:11:22:33:44:77, 00:11:22:33:44:88, 00:11:22:33:44:99", info.stations[1].ToString());
        }
    }
}
