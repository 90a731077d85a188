using System;
using System.Linq;


namespace BTFileTransfer
{
    /// <summary>
    /// Static wrapper over the native helper; when fEnableIntrop is false most calls return fixed
    /// placeholder results instead of reaching the native side.
    /// </summary>
    public static class BTIterop
    {
        //          Setup objects and globals
        private static IDFTBTInterface ibti;
        /// <summary>
        /// Read by the static constructor, so changing it after the class is first used does not
        /// register or create the native object.
        /// </summary>
        public static bool fEnableIntrop = true;

        //          Static constructor
        static BTIterop()
        {
            if (fEnableIntrop == true)
            {
                // Registration must precede creating CDFTBTInterface, or the COM object cannot be
                // instantiated.
                Microsoft.Phone.InteropServices.ComBridge.RegisterComDll("BELVEVIO_BTInterop.dll", new Guid("CD34CB65-DC7E-4601-A0C9-518C5D518DBA"));
                ibti = new CDFTBTInterface();
                ibti.DebugLog("Hello world");
            }
        }

        //          State cached from the native side
        private static bool RXActive = false;
        private static bool TXActive = false;
        private static int RXDataSize = 0;
        private static int TXProgress = 0;
        private static string RXName;
        private static string TXName;


        /// <summary>
        /// True only when the native helper is disabled and results are placeholders.
        /// </summary>
        public static bool IsFake()
        {

            if (fEnableIntrop == true)
                return false;
            return true;
        }

        /// <summary>
        /// Copies one native status snapshot into the cached fields; the Receive_ and Send_ getters
        /// return stale values until this runs again.
        /// </summary>
        public static void UpdateData()
        {
            if (fEnableIntrop == false)
                return;

            BT_STATUS tmp_status = new BT_STATUS();
            ibti.GetState(ref tmp_status);

            // The native side reports flags as integers; any nonzero value means active.
            if (tmp_status.RXActive == 0)
                RXActive = false;
            else
                RXActive = true;

            if (tmp_status.TXActive == 0)
                TXActive = false;
            else
                TXActive = true;


            // Narrowing casts; native values beyond int range would not be preserved.
            RXDataSize = (int)tmp_status.RXDataSize;
            TXProgress = (int)tmp_status.TXProgress;
            RXName     = tmp_status.RXName;
            TXName     = tmp_status.TXName;
        }

        //                  Controls connection with desktop
        public static bool IsAppInstalled()
        {
            uint result = 0;

            if (fEnableIntrop == false)
                return true;

            ibti.IsAppInstalled(ref result);

            // The native call reports success through a nonzero out value.
            if (result != 0)
                return true;
            return false;
        }

        public static bool IsDriversReady()
        {          
            uint result = 0;

            if (fEnableIntrop == false)
                return true;
            
            ibti.IsDriversReady(ref result);

            if (result != 0)
                return true;
            return false;
        }

        public static bool InstallApp()
        {
            uint result = 0;

            if (fEnableIntrop == false)
                return true;

            ibti.InstallApp(ref result);

            if (result != 0)
                return true;
            return false;
        }

        public static bool UnInstallApp()
        {
            uint result = 0;

            if (fEnableIntrop == false)
                return true;

            ibti.UnInstallApp(ref result);

            if (result != 0)
                return true;
            return false;
        }

        /// <summary>
        /// Like the other calls that reach the native side, this returns at once when interop is
        /// disabled, as ibti is never assigned then.
        /// </summary>
        public static void WaitForSearchEnd()
        {
            if (fEnableIntrop == false)
                return;

            ibti.WaitForSearchEnd();
        }

        public static void CancelSearch()
        {
            Search_Stop();
        }

        //              Check connection states
        public static bool Receive_IsActive()
        {
            return RXActive;
        }

        public static int Receive_GetDataSize()
        {
            return RXDataSize;
        }

        public static string Receive_GetFileName()
        {
            return RXName;
        }

        public static void Receive_Cancel()
        {
            if (fEnableIntrop == false)
                return;

            ibti.CancelRecv();
        }

        public static bool Send_IsActive()
        {
            return TXActive;
        }

        public static int Send_GetPercent()
        {
            return TXProgress;    
        }

        public static string Send_GetFileName()
        {
            return TXName;
        }

        public static void Send_Cancel()
        {
            if (fEnableIntrop == false)
                return;

            ibti.CancelSend();
        }

        public static void Send_ProcessFile(int index, string str)
        {
            if (fEnableIntrop == false)
                return;

            ibti.ProcessSend(index, str);
        }

        /// <summary>
        /// Exceptions from the native search are shown to the user instead of propagating to the
        /// page.
        /// </summary>
        public static void Search_Start()
        {
            if (fEnableIntrop == false)
                return;

            try
            {
                ibti.SearchStart();
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show("Search_Start: Exception = " + ex.Message);
            }
        }

        public static void Search_Stop()
        {
            if (fEnableIntrop == false)
                return;

            ibti.SearchStop();
        }

        public static int Search_GetCount()
        {
            int count = 0;
            if (fEnableIntrop == false)
            {
                // Matches the two placeholder devices that Search_GetInfo returns for indexes 0
                // and 1.
                count = 2;
            }
            else
            {
                ibti.GetSearchCount(ref count);
            }
            return count;
        }

        public static bool Search_GetInfo(ref BT_SEARCH_RES data, int index)
        {
            bool ret_state = false;
            if (fEnableIntrop == false)
            {
                // Only indexes 0 and 1 are filled; any other index leaves data unchanged yet still
                // returns true.
                if (index == 0)
                {
                    data.Name  = "Test 1";
                    data.Index = 0;
                }

                if (index == 1)
                {
                    data.Name = "Test 2";
                    data.Index = 1;
                }
                ret_state = true;
            }
            else
            {
                try
                {
                    int res = ibti.GetSearchInfo(ref data, index);
                    // A native result of zero means the entry was read.
                    if (res == 0)
                        ret_state = true;
                }
                catch (Exception ex)
                {
                    System.Windows.MessageBox.Show("Search_GetInfo: Exception = " + ex.Message);
                }
            }

            return ret_state;
        }

        /// <summary>
        /// Read-modify-write keeps the other saved settings; saving a fresh struct would overwrite
        /// them.
        /// </summary>
        public static void Setting_ToggleRecv(bool f)
        {
            BT_SETTINGS tmp = new BT_SETTINGS();

            if (fEnableIntrop == false)
                return;

            ibti.LoadSettings(ref tmp);
            tmp.fRecvEnable = f ? 1 : 0;
            ibti.SaveSettings(ref tmp);
        }

        public static void Setting_ToggleAutoInstall(bool f)
        {
            BT_SETTINGS tmp = new BT_SETTINGS();

            if (fEnableIntrop == false)
                return;

            ibti.LoadSettings(ref tmp);
            tmp.fAutoInstall = f ? 1 : 0;
            ibti.SaveSettings(ref tmp);
        }

        public static void Setting_SetRecvFolder(string str)
        {
            BT_SETTINGS tmp = new BT_SETTINGS();

            if (fEnableIntrop == false)
                return;

            ibti.LoadSettings(ref tmp);
            tmp.RecvDir = str;
            ibti.SaveSettings(ref tmp);
        }

        public static bool Setting_GetRecv()
        {
            BT_SETTINGS tmp = new BT_SETTINGS();

            if (fEnableIntrop == false)
                return true;

            ibti.LoadSettings(ref tmp);
            if (tmp.fRecvEnable != 0)
                return true;
            return false;
        }

        public static bool Setting_GetAutoInstall()
        {
            BT_SETTINGS tmp = new BT_SETTINGS();

            if (fEnableIntrop == false)
                return true;

            ibti.LoadSettings(ref tmp);
            if (tmp.fAutoInstall != 0)
                return true;
            return false;
        }

        public static string Setting_GetRecvFolder()
        {
            BT_SETTINGS tmp = new BT_SETTINGS();

            if (fEnableIntrop == false)
                return "\\My Documents\\";

        ibti.LoadSettings(ref tmp);
        // An empty saved folder falls back to the same default used when interop is off.
        if (tmp.RecvDir == "")
            return "\\My Documents\\";
        return tmp.RecvDir;
        }

        public static bool FindFile_First(string path, ref FIND_FILE_INFO ffi, ref uint handle)
        {
            if (fEnableIntrop == false)
                return false;

            ibti.FindFileFirst(path, ref ffi, ref handle);

            // 0xffffffff is the invalid-handle value; any other handle means at least one entry
            // was found.
            if (handle != 0xffffffff)
                return true;

            return false;
        }

        public static bool FindFile_Next(uint handle, ref FIND_FILE_INFO ffi)
        {
            uint res = 0;
            if (fEnableIntrop == false)
                return false;

            ibti.FindFileNext(handle, ref ffi, ref res);

            // Nonzero from the native call ends the enumeration.
            if (res != 0)
                return false;

            return true;
        }

        public static uint FindFile_Close(uint handle)
        {
            if (fEnableIntrop == false)
                return 0;

            return ibti.FindFileClose(handle);
        }
    }
}
