using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace BTFileTransfer
{
    /// <summary>
    /// The native helper's COM class; ComBridge.RegisterComDll must register the DLL under this
    /// class GUID before it is created.
    /// </summary>
    [ComImport, Guid("CD34CB65-DC7E-4601-A0C9-518C5D518DBA"), ClassInterface(ClassInterfaceType.None)]
    public class CDFTBTInterface : IDFTBTInterface
    {
        /// <summary>
        /// Calls on these extern members are forwarded by the runtime to the COM object through
        /// IDFTBTInterface, so each signature must match its declaration there. A void method
        /// without PreserveSig turns a failing HRESULT into a COMException.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        public virtual extern void DebugLog([MarshalAs(UnmanagedType.LPWStr)] string str);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        public virtual extern void GetState(ref BT_STATUS status);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        public virtual extern void IsAppInstalled(ref uint result);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        public virtual extern void IsDriversReady(ref uint result);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        public virtual extern void InstallApp(ref uint result);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        public virtual extern void UnInstallApp(ref uint result);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        public virtual extern void WaitForSearchEnd();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        public virtual extern void CancelRecv();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        public virtual extern void CancelSend();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        public virtual extern void ProcessSend(int index, [MarshalAs(UnmanagedType.LPWStr)] string path);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        public virtual extern void SearchStart();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        public virtual extern void SearchStop();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        public virtual extern void GetSearchCount(ref int count);
        /// <summary>
        /// Like the interface, this keeps the native int result as the return value instead of
        /// converting a failure into an exception. The attribute must agree with the interface
        /// declaration.
        /// </summary>
        [PreserveSig]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        public virtual extern int GetSearchInfo(ref BT_SEARCH_RES data, int index);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        public virtual extern void LoadSettings(ref BT_SETTINGS settings);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        public virtual extern void SaveSettings(ref BT_SETTINGS settings);
        /// <summary>
        /// The handle comes back through ref and is later passed to FindFileNext and FindFileClose.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        public virtual extern void FindFileFirst([MarshalAs(UnmanagedType.LPWStr)] string path, ref FIND_FILE_INFO ffi, ref uint handle);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        public virtual extern void FindFileNext(uint handle, ref FIND_FILE_INFO ffi, ref uint result);
        /// <summary>
        /// This returns the native result directly, so no exception is thrown for a failing close.
        /// </summary>
        [PreserveSig]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        public virtual extern uint FindFileClose(uint handle);
    }
}
