using System.Linq;
using HomePlugDevice;
using Xunit;

namespace Telberia.HomePlug.Library.Tests
{
    [Collection("device")]
    public class FirmwareTests
    {
        private readonly DeviceFixture fixture;

        public FirmwareTests(DeviceFixture fixture)
        {
            this.fixture = fixture;
        }

        /// <summary>
        /// One byte is changed after MakePib, so SealPib must run last for the checksum to cover
        /// the change; a single flipped bit is enough for HPCheckPIBFile to refuse the file.
        /// </summary>
        private static byte[] NewPib()
        {
            byte[] pib = Device.MakePib(DeviceFixture.DeviceMac, Device.Key("UPGRADEDNETWORK", Device.NmkSalt));
            pib[Device.QosOffset] = 3;
            Device.SealPib(pib);
            return pib;
        }

        // as BGWorker_FWUpgrade_DoWork runs it without config security
        [Fact]
        public void FirmwareUpgradeWritesBothFilesFlashesAndWaitsForTheReboot()
        {
            // The version string passed here is what HPGetHFID must report after the reboot.
            byte[] pib = NewPib(), nvm = Device.MakeNvm("HPAV-2.0.0-upgrade", 2500);
            string pibPath = DeviceFixture.WriteFile(pib), nvmPath = DeviceFixture.WriteFile(nvm);
            ProxyDataController proxy = fixture.Open();
            // The reboot count is taken before any call, so the assert below measures exactly what
            // this sequence caused.
            int status = 0, reboots = fixture.Device.Reboots;
            string version = null;
            // Both files are checked before anything is written to the card.
            Assert.True(proxy.HPCheckPIBFile(pibPath));
            Assert.True(proxy.HPCheckNVMFile(nvmPath));
            Assert.True(proxy.HPWritePIB(pibPath));
            Assert.True(proxy.HPWriteNVM(nvmPath, false));
            // status must come back 0 for a successful flash, and the reboot has to finish before
            // the version can be read.
            Assert.True(proxy.HPFlashNVM(ref status));
            Assert.True(proxy.HPWaitForReboot());
            Assert.True(proxy.HPGetHFID(ref version));
            proxy.Close();
            Assert.Equal(0, status);
            Assert.Equal(reboots + 1, fixture.Device.Reboots);
            // Byte-for-byte equality shows the library sent the files unchanged.
            Assert.Equal(pib, fixture.Device.Pib);
            Assert.Equal(nvm, fixture.Device.Nvm);
            Assert.Equal("HPAV-2.0.0-upgrade", version);
        }

        [Fact]
        public void FactoryResetRestoresTheFactoryPib()
        {
            fixture.Device.Pib = NewPib();
            ProxyDataController proxy = fixture.Open();
            Assert.True(proxy.HPFactoryReset());
            Assert.True(proxy.HPWaitForReboot());
            proxy.Close();
            Assert.Equal(fixture.Device.FactoryPib, fixture.Device.Pib);
        }

        [Fact]
        public void FilesWithABrokenLengthOrChecksumAreRefused()
        {
            // No openHP: checking a file needs no open card.
            ProxyDataController proxy = new ProxyDataController();
            byte[] pib = NewPib(), nvm = Device.MakeNvm("HPAV-2.0.0-broken", 2500);
            // Dropping the last four bytes breaks the length check.
            Assert.False(proxy.HPCheckPIBFile(DeviceFixture.WriteFile(pib.Take(pib.Length - 4).ToArray())));
            // A valid PIB given to the NVM check is still refused.
            Assert.False(proxy.HPCheckNVMFile(DeviceFixture.WriteFile(pib)));
            // One flipped bit in each image must break its checksum.
            pib[100] ^= 1;
            nvm[100] ^= 1;
            Assert.False(proxy.HPCheckPIBFile(DeviceFixture.WriteFile(pib)));
            Assert.False(proxy.HPCheckNVMFile(DeviceFixture.WriteFile(nvm)));
            // A missing file gives false rather than an exception.
            Assert.False(proxy.HPCheckPIBFile("/nonexistent/file.pib"));
        }

        // config security: a plain commit and one with a wrong NVAK are refused, the right NVAK commits
        [Fact]
        public void ConfigSecurityCommitsOnlyWithTheNvak()
        {
            byte[] pib = NewPib();
            string path = DeviceFixture.WriteFile(pib);
            // A clone, so later writes to the device's Pib cannot change the FactoryPib array that
            // the assert at 279 compares against.
            fixture.Device.Pib = (byte[])fixture.Device.FactoryPib.Clone();
            // The key is the bytes 01 to 10; the hex string at 280 spells it, while 277 differs
            // only in its last byte.
            fixture.Device.Nvak = Enumerable.Range(1, 16).Select(i => (byte)i).ToArray();
            ProxyDataController proxy = fixture.Open();
            int status = 0;
            try
            {
                Assert.True(proxy.HPWritePIB(path));
                // With an NVAK set, a plain flash is refused and status reads 1.
                Assert.False(proxy.HPFlashPIB(ref status));
                Assert.Equal(1, status);
                Assert.False(proxy.HPFlashPIBConfigSecurity("0102030405060708090A0B0C0D0E0FFF", ref status));
                Assert.False(proxy.HPFlashPIBConfigSecurity("not a key", ref status));
                // Neither refused commit may have changed the stored PIB.
                Assert.Equal(fixture.Device.FactoryPib, fixture.Device.Pib);
                Assert.True(proxy.HPFlashPIBConfigSecurity("0102030405060708090A0B0C0D0E0F10", ref status));
                Assert.True(proxy.HPWaitForReboot());
                Assert.Equal(pib, fixture.Device.Pib);
            }
            finally
            {
                proxy.Close();
                fixture.Device.Nvak = null;
            }
        }
    }
}
