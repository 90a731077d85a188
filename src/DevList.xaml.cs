using System;
using System.Collections.Generic;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Navigation;
using System.Windows.Threading;
using Microsoft.Phone.Controls;

namespace BTFileTransfer
{
  public partial class DevList : PhoneApplicationPage
  {
        DispatcherTimer timer;
        int TimerCount;
        bool fDuringRefresh;
        bool fDeviceSelected;
        List<DevDataItem> FoundDevList;

        public DevList()
        {
            InitializeComponent();
            TimerCount = 0;
            timer = new DispatcherTimer();
        }

        private void LayoutRoot_Loaded(object sender, RoutedEventArgs e)
        {
            StartRefresh();
        }

        private void StartRefresh()
        {
            fDuringRefresh = true;
            textBlock1.Visibility = Visibility.Visible;
            textBlock2.Visibility = Visibility.Visible;
            textBlock3.Visibility = Visibility.Visible;
            listBox1.Visibility = Visibility.Collapsed;
            button1.Visibility = Visibility.Collapsed;

            // Search runs for 15 one-second ticks before results are read.
            TimerCount = 15;
            if (TimerCount == 1)
                textBlock3.Text = TimerCount.ToString() + " second left.";
            else
                textBlock3.Text = TimerCount.ToString() + " seconds left.";
            BTIterop.Search_Start();
            // Removing before adding keeps a repeated refresh from attaching the handler twice,
            // which would count down twice per tick.
            timer.Tick -= new EventHandler(TimerCallback);
            timer.Tick += new EventHandler(TimerCallback);
            timer.Interval = new TimeSpan(0, 0, 1);
            timer.Start();
        }

        private void FillListBox()
        {
            FoundDevList = new List<DevDataItem>();
            int count = BTIterop.Search_GetCount();

            // A count of -1 is treated as a failed search and shows an empty list.
            if (count == -1)
            {
                listBox1.ItemsSource = FoundDevList;
                return;
            }

            BT_SEARCH_RES data = new BT_SEARCH_RES();
            for (int i = 0; i < count; ++i)
            {
                if (BTIterop.Search_GetInfo(ref data, i) == true)
                {
                    // The native device index is kept for sending, separate from the one-based
                    // number shown in the name.
                    FoundDevList.Add(new DevDataItem((int)data.Index, (i+1).ToString() + ". " + data.Name, data.Address));
                }
            }

            listBox1.ItemsSource = FoundDevList;
        }

        private void TimerCallback(object sender, EventArgs e)
        {
            TimerCount--;
            if (TimerCount == 0)
            {
                textBlock3.Text = "Obtaining names...";
                // Stopping the timer before the blocking wait keeps further ticks from running
                // while names are fetched.
                timer.Stop();
                BTIterop.Search_Stop();
                // FillListBox must run only after the search has ended, or the count and entries
                // may be incomplete.
                BTIterop.WaitForSearchEnd();
                this.FillListBox();

                fDuringRefresh = false;
                textBlock1.Visibility = Visibility.Collapsed;
                textBlock2.Visibility = Visibility.Collapsed;
                textBlock3.Visibility = Visibility.Collapsed;
                listBox1.Visibility = Visibility.Visible;
                button1.Visibility = Visibility.Visible;

                textBlock3.Text = "";
                return;
            }
            
            if (TimerCount == 1)
                textBlock3.Text = TimerCount.ToString() + " second left.";
            else
                textBlock3.Text = TimerCount.ToString() + " seconds left.";

            timer.Start();
        }

        private void listBox1_Tap(object sender, GestureEventArgs e)
        {
            // Taps during a search are ignored because the list is hidden and not yet filled.
            if (fDuringRefresh == true)
                return;

            DevDataItem ADI = (DevDataItem)listBox1.SelectedItem;
            if (ADI == null)
                return;
            // Marks a send in progress so leaving the page does not cancel it.
            fDeviceSelected = true;
            BTIterop.Send_ProcessFile(ADI.Index, GlobVars.sendFileName);
            // Cleared so the same file is not sent again by a later selection.
            GlobVars.sendFileName = "";
            NavigationService.GoBack();
        }

        private void button1_Click(object sender, RoutedEventArgs e)
        {
            if (fDuringRefresh == false)
            {
                BTIterop.Send_Cancel();
                // Short pause before a new search starts after cancelling the previous send.
                Thread.Sleep(200);
                StartRefresh();
            }
        }

        /// <summary>
        /// Called when a page becomes the active page in a frame.
        /// </summary>
        /// <param name="e">An object that contains the event data.</param>
        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            GlobVars.fNeedDevList = false;
        }

        /// <summary>
        /// Called just before a page is no longer the active page in a frame.
        /// </summary>
        /// <param name="e">An object that contains the event data.</param>
        protected override void OnNavigatingFrom(NavigatingCancelEventArgs e)
        {
            // Leaving without choosing a device cancels whichever operation is still running: the
            // search during a refresh, otherwise a send.
            if (fDeviceSelected == false)
            {
                if (fDuringRefresh == false)
                    BTIterop.Send_Cancel();
                else
                    BTIterop.CancelSearch();
            }

            if (timer != null)
                timer.Stop();
        }
  }

    public class DevDataItem
    {
        public int Index {get; set;}
        public string DevName { get; set;}
        public string DevMAC { get; set; }

        public DevDataItem (int i, string n,string mac)
        {
            this.Index = i;
            this.DevName = n;
            this.DevMAC = mac;
        }
    }
}
