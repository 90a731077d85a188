using System.Runtime.InteropServices;

namespace BTFileTransfer
{
    /// <summary>
    /// Managed declaration of the native helper's COM interface, in the form BTIterop calls it.
    /// </summary>
    [ComImport, Guid("30C42BFC-1E53-45EF-9E4A-DFCE5FF08145"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IDFTBTInterface
    {
        /// <summary>
        /// In an IUnknown-based interface, declaration order fixes the vtable slots. Reordering,
        /// inserting or removing a member sends every later call to the wrong native method.
        /// </summary>
        void DebugLog([MarshalAs(UnmanagedType.LPWStr)] string str);
        void GetState(ref BT_STATUS status);
        void IsAppInstalled(ref uint result);
        void IsDriversReady(ref uint result);
        void InstallApp(ref uint result);
        void UnInstallApp(ref uint result);
        void WaitForSearchEnd();
        void CancelRecv();
        void CancelSend();
        void ProcessSend(int index, [MarshalAs(UnmanagedType.LPWStr)] string path);
        void SearchStart();
        void SearchStop();
        void GetSearchCount(ref int count);
        // Returns the native result itself: zero when the entry was read.
        [PreserveSig]
        int GetSearchInfo(ref BT_SEARCH_RES data, int index);
        void LoadSettings(ref BT_SETTINGS settings);
        void SaveSettings(ref BT_SETTINGS settings);
        void FindFileFirst([MarshalAs(UnmanagedType.LPWStr)] string path, ref FIND_FILE_INFO ffi, ref uint handle);
        void FindFileNext(uint handle, ref FIND_FILE_INFO ffi, ref uint result);
        /// <summary>
        /// This returns the native result itself rather than throwing on failure.
        /// </summary>
        [PreserveSig]
        uint FindFileClose(uint handle);
    }

    // Strings travel as fixed MAX_PATH arrays of wide characters inside the structs.
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct BT_STATUS
    {
        /// <summary>
        /// With sequential layout, field order and types must mirror the native struct exactly. The
        /// int fields carry 0 for false and nonzero for true.
        /// </summary>
        public int RXActive;
        public int TXActive;
        public uint RXDataSize;
        public uint TXProgress;
        /// <summary>
        /// SizeConst 260 inlines 260 wide characters (520 bytes). A longer string is truncated when
        /// marshalled.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
        public string RXName;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
        public string TXName;
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct BT_SEARCH_RES
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
        public string Name;
        /// <summary>
        /// Index sits between the two inline strings, so moving it shifts the native offsets of
        /// both.
        /// </summary>
        public uint Index;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
        public string Address;
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct BT_SETTINGS
    {
        public int fRecvEnable;
        public int fAutoInstall;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
        public string RecvDir;
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct FIND_FILE_INFO
    {
        public int IsDir;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
        public string Name;
    }
}
