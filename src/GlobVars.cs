namespace BTFileTransfer
{
    /// <summary>
    /// Shared state passed between pages across navigation, since pages hand no values to each
    /// other directly.
    /// </summary>
    public static class GlobVars
    {
        public static string sendFileName;
        public static bool fNeedDevList;
        /// <summary>
        /// Set by SelectDir with recvFolderPath; the reader must clear it after applying the
        /// folder.
        /// </summary>
        public static bool fGotNewReceiveFolder;
        public static string recvFolderPath;
        
        static GlobVars()
        {
            fGotNewReceiveFolder = false;
            fNeedDevList = false;
            sendFileName = "";
            recvFolderPath = "";
        }
    }
}
