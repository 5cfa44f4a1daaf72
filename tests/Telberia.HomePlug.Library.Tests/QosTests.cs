/*
 * These tests check how the library maps QoS settings to and from the device's PIB. One plants a
 * known QoS block in the PIB and reads it through HPReadPIB. The other writes QoS values, flashes,
 * waits for the reboot and reads them back. Both replace fixture.Device.Pib first, so their
 * results do not depend on what earlier tests flashed.
 */
using HomePlugDevice;
using Xunit;

namespace Telberia.HomePlug.Library.Tests
{
    [Collection("device")]
    public class QosTests
    {
        private readonly DeviceFixture fixture;

        public QosTests(DeviceFixture fixture)
        {
            this.fixture = fixture;
        }

        // as QoSRead fills the screen
        [Fact]
        public void ReadPibGivesTheQosOfTheDevice()
        {
            // An all-zero network key is used; only the QoS area matters here.
            byte[] pib = Device.MakePib(DeviceFixture.DeviceMac, new byte[16]);
            // As the asserts read it: four priority bytes, then four little-endian 32-bit TTLs (E8
            // FD 00 00 is 65000, 00 01 00 00 is 256), then flag bytes, then the VLAN and TOS maps,
            // four 2-bit values to a byte from the low bits up, so E4 gives 0,1,2,3 and 1B gives
            // 3,2,1,0.
            byte[] block = { 2, 0, 1, 3, 10, 0, 0, 0, 0xE8, 0xFD, 0, 0, 100, 0, 0, 0, 0, 1, 0, 0, 0, 1, 0, 0, 0xE4, 0x1B, 0x1B, 0xE4 };
            block.CopyTo(pib, Device.QosOffset);
            // Sealed after the block is copied in, so the checksum covers it.
            Device.SealPib(pib);
            fixture.Device.Pib = pib;
            QOSGUIDotNet qos = new QOSGUIDotNet();
            ProxyDataController proxy = fixture.Open();
            Assert.True(proxy.HPReadPIB(qos));
            proxy.Close();
            Assert.Equal(new[] { 2, 0, 1, 3 }, new[] { qos.UniCastPriority, qos.McastPriority, qos.IGMPPriority, qos.AVStreamPriority });
            Assert.Equal(new[] { 10, 65000, 100, 256 }, qos.PriorityTTL);
            Assert.False(qos.EnableTOSOver);
            Assert.True(qos.EnableVLANOver);
            Assert.Equal(new[] { 0, 1, 2, 3, 3, 2, 1, 0 }, qos.VLANPriority);
            Assert.Equal(new[] { 3, 2, 1, 0, 0, 1, 2, 3 }, qos.TOS);
        }

        // as buttonQoSApply_Click runs WritePIB and FlashPIB
        [Fact]
        public void AppliedQosIsWrittenFlashedAndReadBack()
        {
            // A clone, so the library's write cannot alter the device's FactoryPib array.
            fixture.Device.Pib = (byte[])fixture.Device.FactoryPib.Clone();
            QOSGUIDotNet qos = new QOSGUIDotNet { UniCastPriority = 3, McastPriority = 2, IGMPPriority = 1, AVStreamPriority = 0, EnableTOSOver = true, EnableVLANOver = false };
            qos.PriorityTTL = new[] { 65000, 30000, 500, 10 };
            qos.VLANPriority = new[] { 3, 0, 0, 1, 2, 2, 3, 3 };
            qos.TOS = new[] { 2, 0, 0, 1, 2, 2, 3, 3 };
            QOSGUIDotNet back = new QOSGUIDotNet();
            ProxyDataController proxy = fixture.Open();
            int status = 0;
            Assert.True(proxy.HPWritePIB(qos, false));
            Assert.True(proxy.HPFlashPIB(ref status));
            Assert.True(proxy.HPWaitForReboot());
            Assert.True(proxy.HPReadPIB(back));
            proxy.Close();
            Assert.Equal(new[] { 3, 2, 1, 0 }, new[] { back.UniCastPriority, back.McastPriority, back.IGMPPriority, back.AVStreamPriority });
            Assert.True(back.EnableTOSOver);
            Assert.False(back.EnableVLANOver);
            Assert.Equal(qos.PriorityTTL, back.PriorityTTL);
            Assert.Equal(qos.VLANPriority, back.VLANPriority);
            Assert.Equal(qos.TOS, back.TOS);
            // Besides the values read back, the flashed PIB must give 0 from Device.Checksum over
            // its full length, so the library has to leave a consistent checksum after patching
            // the QoS fields.
            Assert.Equal(0u, Device.Checksum(fixture.Device.Pib, 0, fixture.Device.Pib.Length));
        }
    }
}
