using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using Xunit;

namespace BTFileTransfer.Tests
{
    // BTIterop is static and holds one native helper, so its tests run one at a time, each over
    // a BT_STUB_DIR of its own.
    [Collection("BTIterop")]
    public class BTIteropTests : IDisposable
    {
        string root;

        public BTIteropTests()
        {
            // Each test gets a fresh folder, so files left by another test can't affect it.
            root = Path.Combine(Path.GetTempPath(), "bt-stub-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(root);
            // The variable is process-wide and the stub reads it on every call, so the already
            // created helper works over this folder.
            Environment.SetEnvironmentVariable("BT_STUB_DIR", root);
            // These are two devices: index 0 is Phone A and index 1 is Laptop B.
            File.WriteAllText(Path.Combine(root, "devices.txt"), "Phone A;00:11:22:33:44:55\nLaptop B;66:77:88:99:AA:BB\n");
        }

        public void Dispose()
        {
            Directory.Delete(root, true);
        }

        string Write(string relativePath, byte[] content)
        {
            string path = Path.Combine(root, relativePath);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllBytes(path, content);
            return path;
        }

        static void Search()
        {
            BTIterop.Search_Start();
            // Stopping first lets WaitForSearchEnd return at once instead of waiting out the
            // 10.24-second inquiry.
            BTIterop.Search_Stop();
            BTIterop.WaitForSearchEnd();
        }

        [Fact]
        public void SearchListsTheDevicesInRangeAndRefusesAnIndexPastTheEnd()
        {
            Search();
            BT_SEARCH_RES data = new BT_SEARCH_RES();

            Assert.Equal(2, BTIterop.Search_GetCount());
            Assert.True(BTIterop.Search_GetInfo(ref data, 1));
            Assert.Equal("Laptop B", data.Name);
            Assert.Equal(1, (int)data.Index);
            Assert.Equal("66:77:88:99:AA:BB", data.Address);
            // Index 2 equals the count, one past the last device.
            Assert.False(BTIterop.Search_GetInfo(ref data, 2));
        }

        [Fact]
        public void CancelSearchStopsARunningSearch()
        {
            BTIterop.Search_Start();
            Stopwatch watch = Stopwatch.StartNew();

            BTIterop.CancelSearch();
            BTIterop.WaitForSearchEnd();

            // Five seconds is well under the 10.24-second inquiry, so passing shows the cancel
            // ended the search early.
            Assert.True(watch.Elapsed < TimeSpan.FromSeconds(5));
        }

        [Fact]
        public void WithInteropOffTheDevicePageRunsOnPlaceholdersWithoutTheHelper()
        {
            // The private static field is reached by name, so renaming ibti breaks this test.
            FieldInfo helper = typeof(BTIterop).GetField("ibti", BindingFlags.NonPublic | BindingFlags.Static);
            object native = helper.GetValue(null);
            // As when fEnableIntrop is false at start: the helper is never created.
            BTIterop.fEnableIntrop = false;
            helper.SetValue(null, null);
            try
            {
                Search();
                Assert.Equal(2, BTIterop.Search_GetCount());
                BTIterop.Send_ProcessFile(0, "\\My Documents\\a.txt");
                BTIterop.Send_Cancel();
                BTIterop.Receive_Cancel();
                BTIterop.CancelSearch();
            }
            finally
            {
                // The helper is restored in finally, so later tests get it back even when an
                // assertion fails.
                helper.SetValue(null, native);
                BTIterop.fEnableIntrop = true;
            }
        }

        [Fact]
        public void SentFileArrivesAtTheDevice()
        {
            Write("phone/My Documents/a.txt", new byte[] { 1, 2, 3 });
            Search();

            BTIterop.Send_ProcessFile(1, "\\My Documents\\a.txt");
            // Three bytes fit in one 64 KiB block, so a single poll finishes the send at 100%.
            BTIterop.UpdateData();

            Assert.Equal(new byte[] { 1, 2, 3 }, File.ReadAllBytes(Path.Combine(root, "sent", "66:77:88:99:AA:BB", "a.txt")));
            Assert.Equal("a.txt", BTIterop.Send_GetFileName());
            Assert.Equal(100, BTIterop.Send_GetPercent());
            Assert.False(BTIterop.Send_IsActive());
        }

        [Fact]
        public void ReceivedFileLandsInTheReceiveFolderOnlyWhileReceivingIsOn()
        {
            string offered = Write("incoming/b.txt", new byte[] { 4, 5, 6, 7 });
            BTIterop.Setting_SetRecvFolder("\\Inbox\\");

            BTIterop.Setting_ToggleRecv(false);
            // With receiving off, the offered file stays in incoming/.
            BTIterop.UpdateData();
            Assert.True(File.Exists(offered));

            BTIterop.Setting_ToggleRecv(true);
            BTIterop.UpdateData();
            Assert.False(File.Exists(offered));
            Assert.Equal(new byte[] { 4, 5, 6, 7 }, File.ReadAllBytes(Path.Combine(root, "phone", "Inbox", "b.txt")));
            Assert.Equal("b.txt", BTIterop.Receive_GetFileName());
            Assert.Equal(4, BTIterop.Receive_GetDataSize());
            Assert.False(BTIterop.Receive_IsActive());
        }

        [Fact]
        public void CancelStopsASendAndAReceiveUnderWay()
        {
            // 200 KiB takes four 64 KiB blocks, so after one poll the send stands at 64/200 = 32%
            // and both transfers are still under way.
            byte[] large = new byte[200 * 1024];
            Write("phone/My Documents/big.bin", large);
            string offered = Write("incoming/big.bin", large);
            BTIterop.Setting_SetRecvFolder("");
            BTIterop.Setting_ToggleRecv(true);
            Search();

            BTIterop.Send_ProcessFile(0, "\\My Documents\\big.bin");
            BTIterop.UpdateData();
            Assert.True(BTIterop.Send_IsActive());
            Assert.True(BTIterop.Receive_IsActive());
            Assert.InRange(BTIterop.Send_GetPercent(), 1, 99);

            BTIterop.Send_Cancel();
            BTIterop.Receive_Cancel();
            BTIterop.UpdateData();

            Assert.False(BTIterop.Send_IsActive());
            Assert.False(BTIterop.Receive_IsActive());
            Assert.False(File.Exists(Path.Combine(root, "sent", "00:11:22:33:44:55", "big.bin")));
            Assert.False(File.Exists(offered));
            // Settings live in the shared helper and would carry over into the next test.
            BTIterop.Setting_ToggleRecv(false);
        }

        [Fact]
        public void SettingsRoundTripAndAnEmptyFolderReadsAsMyDocuments()
        {
            BTIterop.Setting_ToggleRecv(true);
            BTIterop.Setting_ToggleAutoInstall(false);
            Assert.True(BTIterop.Setting_GetRecv());
            Assert.False(BTIterop.Setting_GetAutoInstall());

            BTIterop.Setting_ToggleRecv(false);
            BTIterop.Setting_ToggleAutoInstall(true);
            BTIterop.Setting_SetRecvFolder("\\Inbox\\");
            Assert.False(BTIterop.Setting_GetRecv());
            Assert.True(BTIterop.Setting_GetAutoInstall());
            Assert.Equal("\\Inbox\\", BTIterop.Setting_GetRecvFolder());

            BTIterop.Setting_SetRecvFolder("");
            // An empty folder reads back as \My Documents\, the folder a receive also falls back
            // to.
            Assert.Equal("\\My Documents\\", BTIterop.Setting_GetRecvFolder());
        }

        [Fact]
        public void FolderListingMarksFoldersAndClosesItsHandle()
        {
            Directory.CreateDirectory(Path.Combine(root, "phone", "My Documents", "Music"));
            Write("phone/My Documents/a.txt", new byte[] { 1 });
            FIND_FILE_INFO ffi = new FIND_FILE_INFO();
            uint handle = 0;
            List<string> entries = new List<string>();

            Assert.True(BTIterop.FindFile_First("\\My Documents\\*", ref ffi, ref handle));
            do
            {
                entries.Add(ffi.Name + ":" + ffi.IsDir);
            } while (BTIterop.FindFile_Next(handle, ref ffi) == true);

            // Ordinal order puts uppercase before lowercase, so "Music" comes before "a.txt".
            Assert.Equal(new[] { "Music:1", "a.txt:0" }, entries);
            Assert.NotEqual(0u, BTIterop.FindFile_Close(handle));
            // A second close of the same handle finds nothing open and reports 0.
            Assert.Equal(0u, BTIterop.FindFile_Close(handle));
            // A missing folder yields no entries, so no handle is opened.
            Assert.False(BTIterop.FindFile_First("\\Missing\\*", ref ffi, ref handle));
        }

        [Fact]
        public void InstallAndUnInstallChangeWhatIsAppInstalledReports()
        {
            Assert.True(BTIterop.IsDriversReady());

            Assert.True(BTIterop.InstallApp());
            Assert.True(BTIterop.IsAppInstalled());

            Assert.True(BTIterop.UnInstallApp());
            Assert.False(BTIterop.IsAppInstalled());
        }
    }
}
