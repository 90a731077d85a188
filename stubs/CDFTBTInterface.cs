// Stand-in for the native helper and its Bluetooth radio, which can't be had here. It works over
// the folder named by BT_STUB_DIR: phone/ holds the phone's files, devices.txt the devices in
// range (one "Name;Address" a line), sent/<Address>/ what each device received, and incoming/
// the files that devices offer to the phone.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using Microsoft.Phone.InteropServices;

namespace BTFileTransfer
{
    [Guid("CD34CB65-DC7E-4601-A0C9-518C5D518DBA")]
    public class CDFTBTInterface : IDFTBTInterface
    {
        const uint INVALID_HANDLE = 0xffffffff;
        // One block of a transfer moves each time the phone polls the state.
        const int BLOCK_SIZE = 64 * 1024;
        // An inquiry of the radio ends by itself after 8 x 1.28 seconds.
        static readonly TimeSpan InquiryLength = TimeSpan.FromSeconds(10.24);

        class Transfer
        {
            public string Source;
            public string Target;
            public long Length;
            public long Done;
        }

        BT_SETTINGS settings;
        bool fInstalled;
        List<string[]> devices = new List<string[]>();
        ManualResetEvent searchEnded = new ManualResetEvent(true);
        DateTime searchDeadline;
        Dictionary<uint, Queue<string>> finds = new Dictionary<uint, Queue<string>>();
        uint nextHandle = 1;
        Transfer send;
        Transfer recv;

        public CDFTBTInterface()
        {
            if (ComBridge.IsRegistered(typeof(CDFTBTInterface).GUID) == false)
                throw new InvalidOperationException("Class not registered");
            settings.RecvDir = "";
        }

        static string Root()
        {
            return Environment.GetEnvironmentVariable("BT_STUB_DIR");
        }

        // "\My Documents\a.txt" becomes BT_STUB_DIR/phone/My Documents/a.txt.
        static string Local(string phonePath)
        {
            return Path.Combine(Root(), "phone", phonePath.TrimStart('\\').Replace('\\', Path.DirectorySeparatorChar));
        }

        // Copies the next block; true while the transfer is still under way.
        static bool Step(Transfer t)
        {
            using (FileStream src = File.OpenRead(t.Source))
            using (FileStream dst = new FileStream(t.Target, FileMode.Append))
            {
                byte[] buffer = new byte[BLOCK_SIZE];
                src.Position = t.Done;
                int read = src.Read(buffer, 0, BLOCK_SIZE);
                dst.Write(buffer, 0, read);
                t.Done += read;
            }
            return t.Done < t.Length;
        }

        static Transfer Start(string source, string targetDir)
        {
            Directory.CreateDirectory(targetDir);
            Transfer t = new Transfer();
            t.Source = source;
            t.Target = Path.Combine(targetDir, Path.GetFileName(source));
            t.Length = new FileInfo(source).Length;
            File.WriteAllBytes(t.Target, new byte[0]);
            return t;
        }

        static bool UnderWay(Transfer t)
        {
            return t != null && t.Done < t.Length;
        }

        // A cancelled transfer leaves no part of its file behind and is no longer reported.
        static Transfer Cancel(Transfer t)
        {
            if (UnderWay(t) == false)
                return t;
            File.Delete(t.Target);
            return null;
        }

        public void DebugLog(string str)
        {
            Debug.WriteLine(str);
        }

        public void GetState(ref BT_STATUS status)
        {
            if (UnderWay(send) == true)
                Step(send);

            string incoming = Path.Combine(Root(), "incoming");
            if (UnderWay(recv) == false && settings.fRecvEnable != 0 && Directory.Exists(incoming) == true)
            {
                string offered = Directory.GetFiles(incoming).OrderBy(f => f, StringComparer.Ordinal).FirstOrDefault();
                if (offered != null)
                {
                    string dir = settings.RecvDir;
                    if (dir == "")
                        dir = "\\My Documents\\";
                    recv = Start(offered, Local(dir));
                }
            }
            // A received file leaves incoming/ once all of it has arrived.
            if (recv != null && File.Exists(recv.Source) == true && Step(recv) == false)
                File.Delete(recv.Source);

            status.TXActive = UnderWay(send) ? 1 : 0;
            status.TXProgress = 0;
            if (send != null)
                status.TXProgress = send.Length == 0 ? 100u : (uint)(send.Done * 100 / send.Length);
            status.TXName = send == null ? "" : Path.GetFileName(send.Source);
            status.RXActive = UnderWay(recv) ? 1 : 0;
            status.RXDataSize = recv == null ? 0u : (uint)recv.Done;
            status.RXName = recv == null ? "" : Path.GetFileName(recv.Source);
        }

        public void IsAppInstalled(ref uint result)
        {
            result = fInstalled ? 1u : 0u;
        }

        public void IsDriversReady(ref uint result)
        {
            result = 1;
        }

        public void InstallApp(ref uint result)
        {
            fInstalled = true;
            result = 1;
        }

        public void UnInstallApp(ref uint result)
        {
            fInstalled = false;
            result = 1;
        }

        public void WaitForSearchEnd()
        {
            TimeSpan left = searchDeadline - DateTime.UtcNow;
            searchEnded.WaitOne(left > TimeSpan.Zero ? left : TimeSpan.Zero);
            searchEnded.Set();
        }

        // A cancelled receive refuses the offered file, so it leaves incoming/ too.
        public void CancelRecv()
        {
            if (UnderWay(recv) == true)
                File.Delete(recv.Source);
            recv = Cancel(recv);
        }

        public void CancelSend()
        {
            send = Cancel(send);
        }

        public void ProcessSend(int index, string path)
        {
            send = Start(Local(path), Path.Combine(Root(), "sent", devices[index][1]));
        }

        public void SearchStart()
        {
            devices = File.ReadAllLines(Path.Combine(Root(), "devices.txt"))
                .Where(line => line.Contains(';'))
                .Select(line => line.Split(';'))
                .ToList();
            searchDeadline = DateTime.UtcNow + InquiryLength;
            searchEnded.Reset();
        }

        public void SearchStop()
        {
            searchEnded.Set();
        }

        public void GetSearchCount(ref int count)
        {
            count = devices.Count;
        }

        public int GetSearchInfo(ref BT_SEARCH_RES data, int index)
        {
            if (index < 0 || index >= devices.Count)
                return 1;
            data.Name = devices[index][0];
            data.Index = (uint)index;
            data.Address = devices[index][1];
            return 0;
        }

        public void LoadSettings(ref BT_SETTINGS settings)
        {
            settings = this.settings;
        }

        public void SaveSettings(ref BT_SETTINGS settings)
        {
            this.settings = settings;
        }

        // The pattern's last part ("*" for all) is matched within the folder before it.
        public void FindFileFirst(string path, ref FIND_FILE_INFO ffi, ref uint handle)
        {
            string local = Local(path);
            string dir = Path.GetDirectoryName(local);
            string[] entries = new string[0];
            if (Directory.Exists(dir) == true)
                entries = Directory.GetFileSystemEntries(dir, Path.GetFileName(local)).OrderBy(e => e, StringComparer.Ordinal).ToArray();
            if (entries.Length == 0)
            {
                handle = INVALID_HANDLE;
                return;
            }
            handle = nextHandle++;
            finds[handle] = new Queue<string>(entries);
            uint result = 0;
            FindFileNext(handle, ref ffi, ref result);
        }

        public void FindFileNext(uint handle, ref FIND_FILE_INFO ffi, ref uint result)
        {
            if (finds.ContainsKey(handle) == false || finds[handle].Count == 0)
            {
                result = 1;
                return;
            }
            string entry = finds[handle].Dequeue();
            ffi.IsDir = Directory.Exists(entry) ? 1 : 0;
            ffi.Name = Path.GetFileName(entry);
            result = 0;
        }

        // Nonzero when an open handle was closed, as the system's FindClose reports.
        public uint FindFileClose(uint handle)
        {
            return finds.Remove(handle) ? 1u : 0u;
        }
    }
}
