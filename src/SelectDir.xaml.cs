using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using Microsoft.Devices;


namespace BTFileTransfer
{
    public partial class SelectDir : PhoneApplicationPage
    {
        List<ListDirItem> ListCurItems;
        string strCurDir;

        public SelectDir()
        {
            InitializeComponent();
            strCurDir = "\\";

        }

        /// <summary>
        /// The saved folder is normalised to end with a backslash so names can be appended
        /// directly, e.g. "\\Docs" becomes "\\Docs\\".
        /// </summary>
        private void LayoutRoot_Loaded(object sender, RoutedEventArgs e)
        {
            strCurDir = BTIterop.Setting_GetRecvFolder();

            if (strCurDir.Length > 0)
                if (strCurDir[strCurDir.Length-1] != '\\')
                    strCurDir = strCurDir + '\\';

            UpdateItems();
            listBox1.ItemsSource = ListCurItems;
        }

        private void UpdateItems()
        {
            List<ListDirItem> tmpL = new  List<ListDirItem>();

            uint handle = 0;
            FIND_FILE_INFO ffi = new FIND_FILE_INFO();

            // The "*" pattern lists every entry in strCurDir; only directories are kept below.
            if (BTIterop.FindFile_First(strCurDir + "*", ref ffi, ref handle) == true)
            {
                do
                {
                    if (ffi.IsDir == 1)
                    {
                        tmpL.Add(new ListDirItem(ffi.Name));
                    }
                } while (BTIterop.FindFile_Next(handle, ref ffi) == true);

                // Closed only when First succeeded, since there is no open handle otherwise.
                BTIterop.FindFile_Close(handle);
            }

            // Sort runs before the "<..>" entry is inserted so that entry always stays first.
            tmpL.Sort();
            // The root has no parent, so it gets no up entry.
            if (strCurDir != "\\")
                tmpL.Insert(0, new ListDirItem("<..>"));

            ListCurItems = tmpL;
        }

        private void listBox1_Tap(object sender, GestureEventArgs e)
        {
            ListDirItem ADI = (ListDirItem)listBox1.SelectedItem;
            if (ADI == null) return;

            VibrateController.Default.Start(TimeSpan.FromMilliseconds(40)); //Note: Duration is limited to 5000 ms

            if (ADI.ItemName != "<..>")
            {
                strCurDir = strCurDir + ADI.ItemName + '\\';
            }
            else
            {
                if (strCurDir.Length > 0)
                {
                    int index;
                    // Going up from "\\A\\B\\": dropping the trailing separator gives "\\A\\B",
                    // then cutting at the last one and re-adding it gives "\\A\\".
                    index = strCurDir.LastIndexOf('\\');
                    if (index != -1)
                    {
                        strCurDir = strCurDir.Remove(index);
                    }

                    index = strCurDir.LastIndexOf('\\');
                    if (index != -1)
                    {
                        strCurDir = strCurDir.Remove(index) + '\\';
                    }
                }
            }

            UpdateItems();
            listBox1.ItemsSource = ListCurItems;
        }

        private void buttonSelect_Click(object sender, RoutedEventArgs e)
        {
            GlobVars.recvFolderPath = strCurDir;
            GlobVars.fGotNewReceiveFolder = true;
            // Returning sets flags only; the previous page is expected to apply the new folder.
            NavigationService.GoBack();
        }
    }
    /// <summary>
    /// Directory entry ordered by a culture-sensitive comparison of its name.
    /// </summary>
    public class ListDirItem : System.IComparable<ListDirItem>
    {
        public string ItemName { get; set; }

        public ListDirItem (string n)
        {
            this.ItemName  = n;
        }

        public int CompareTo(ListDirItem obj)
        {
            return this.ItemName.CompareTo(obj.ItemName);
        }
    }
}
