using System;
using System.Windows;
using System.Windows.Navigation;
using System.Windows.Threading;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Tasks;

namespace BTFileTransfer
{
    public partial class MainPage : PhoneApplicationPage
    {
        DispatcherTimer timer;
        PhotoChooserTask photoChooser;

        public MainPage()
        {
            InitializeComponent();
            DataContext = App.ViewModel;

            if (BTIterop.IsFake() == true)
                textFake.Visibility = Visibility.Visible;

            // Created with the page so that its result still arrives after the app is reactivated.
            photoChooser = new PhotoChooserTask();
            photoChooser.Completed += new EventHandler<PhotoResult>(photoChooser_Completed);

            // The timer ticks once a second. It runs only between OnNavigatedTo and
            // OnNavigatedFrom, so polling stops while another page is shown.
            timer = new DispatcherTimer();
            timer.Tick += new EventHandler(TimerCallback);
            timer.Interval = new TimeSpan(0, 0, 1);
        }

        private void LayoutRoot_Loaded(object sender, RoutedEventArgs e)
        {
            // Loaded fires on every return to the page, but the data is loaded only once per
            // ViewModel.
            if (App.ViewModel.IsDataLoaded == false)
                App.ViewModel.LoadData();
        }

        private void TimerCallback(object sender, EventArgs e)
        {
            // This is polled before the receive and send getters below are read, as the tests also
            // do.
            BTIterop.UpdateData();

            if (BTIterop.Receive_IsActive() == true)
            {
                textRecv.Text = "Receiving " + BTIterop.Receive_GetFileName() + ": " + BTIterop.Receive_GetDataSize().ToString() + " bytes";
                buttonCancelRecv.Visibility = Visibility.Visible;
            }
            else
            {
                textRecv.Text = "Not receiving.";
                buttonCancelRecv.Visibility = Visibility.Collapsed;
            }

            if (BTIterop.Send_IsActive() == true)
            {
                textSend.Text = "Sending " + BTIterop.Send_GetFileName() + ": " + BTIterop.Send_GetPercent().ToString() + "%";
                buttonCancelSend.Visibility = Visibility.Visible;
            }
            else
            {
                textSend.Text = "Not sending.";
                buttonCancelSend.Visibility = Visibility.Collapsed;
            }
        }

        private void ShowSettings()
        {
            // Settings are re-read on each navigation, so a folder applied in OnNavigatedTo shows
            // at once.
            checkRecv.IsChecked = BTIterop.Setting_GetRecv();
            checkAutoInstall.IsChecked = BTIterop.Setting_GetAutoInstall();
            textFolder.Text = "Receive folder: " + BTIterop.Setting_GetRecvFolder();
            ShowHelperState();
        }

        private void ShowHelperState()
        {
            textHelper.Text = "Drivers ready: " + BTIterop.IsDriversReady().ToString() + ", installed: " + BTIterop.IsAppInstalled().ToString();
        }

        private void buttonCancelRecv_Click(object sender, RoutedEventArgs e)
        {
            BTIterop.Receive_Cancel();
        }

        private void buttonCancelSend_Click(object sender, RoutedEventArgs e)
        {
            BTIterop.Send_Cancel();
        }

        private void buttonSend_Click(object sender, RoutedEventArgs e)
        {
            photoChooser.Show();
        }

        private void photoChooser_Completed(object sender, PhotoResult e)
        {
            if (e.TaskResult == TaskResult.OK)
            {
                GlobVars.sendFileName = e.OriginalFileName;
                // The page cannot navigate from here; OnNavigatedTo opens the device list.
                GlobVars.fNeedDevList = true;
            }
        }

        private void checkRecv_Click(object sender, RoutedEventArgs e)
        {
            // IsChecked is bool?, so an indeterminate (null) box counts as false.
            BTIterop.Setting_ToggleRecv(checkRecv.IsChecked == true);
        }

        private void checkAutoInstall_Click(object sender, RoutedEventArgs e)
        {
            BTIterop.Setting_ToggleAutoInstall(checkAutoInstall.IsChecked == true);
        }

        private void buttonFolder_Click(object sender, RoutedEventArgs e)
        {
            NavigationService.Navigate(new Uri("/SelectDir.xaml", UriKind.Relative));
        }

        private void buttonInstall_Click(object sender, RoutedEventArgs e)
        {
            BTIterop.InstallApp();
            // The label is refreshed so it reports the state after the install.
            ShowHelperState();
        }

        private void buttonUnInstall_Click(object sender, RoutedEventArgs e)
        {
            BTIterop.UnInstallApp();
            ShowHelperState();
        }

        /// <summary>
        /// Applies a folder chosen in SelectDir and opens the device list for a chosen picture.
        /// </summary>
        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            if (GlobVars.fGotNewReceiveFolder == true)
            {
                BTIterop.Setting_SetRecvFolder(GlobVars.recvFolderPath);
                // The flag is cleared after applying, so a later return to this page doesn't apply
                // the same folder again.
                GlobVars.fGotNewReceiveFolder = false;
            }
            // This runs after the folder is applied, so the label shows the new folder.
            ShowSettings();
            timer.Start();

            // DevList clears the flag on arrival; navigating is deferred until this navigation ends.
            if (GlobVars.fNeedDevList == true)
                Dispatcher.BeginInvoke(() => NavigationService.Navigate(new Uri("/DevList.xaml", UriKind.Relative)));
        }

        protected override void OnNavigatedFrom(NavigationEventArgs e)
        {
            // Polling stops while the page is away; OnNavigatedTo starts it again.
            timer.Stop();
        }
    }
}
