/*
 * Gathers the receivers that the scan reports into a list and a combo box, then logs in to the
 * chosen one. Found notifications arrive on the posting thread and are marshalled to the UI
 * thread, where a repeat of a known address is dropped, so ServerRecord and the combo's items keep
 * the same order. Picking an entry shows the Setting button. Its click copies the login code into
 * the record and the panel, asks the panel to check the code, and waits up to five seconds for the
 * answer before showing the panel or an error.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

using PeerMedia;

namespace DraveRia
{
    /// <summary>
    /// Lists the receivers that the scan finds, checks the login code of the chosen one and opens
    /// the panel for it. Its grid is hosted by the Discovery tab of SetupWindow.
    /// </summary>
    public partial class DiscoveryForm : Window
    {
        /// <summary>
        /// Entry i belongs to item i of cbSelectServer, because AddServer always adds to both and
        /// nothing here removes from either; btSetting_Click indexes this list with the combo's
        /// SelectedIndex.
        /// </summary>
        public List<BelongingsRecordManaged> ServerRecord = new List<BelongingsRecordManaged>();
        private delegate void AddServerDelegate(BelongingsRecordManaged Record);

        public DiscoveryForm()
        {
            InitializeComponent();
            // grBase leaves this window, so SetupWindow can host it.
            this.Content = null;

            cbSelectServer.SelectionChanged += new SelectionChangedEventHandler(cbSelectServer_SelectionChanged);
            btSetting.Click += new RoutedEventHandler(btSetting_Click);

            // The handler is added once per window and is not removed anywhere in this class.
            NotificationManagerManaged nnm = NotificationManagerManaged.defaultNotificationManager();
            nnm.AddNotification("PM_Notification_Belongings_Found", new NotificationHandler(OnBelongingsFound));

            ResetLanguage();
            ChangeFontSize();
        }

        // Posted by the scan thread for every receiver it finds, again on every scan.
        private void OnBelongingsFound(Dictionary<string, Object> theData)
        {
            BelongingsRecordManaged Record = (BelongingsRecordManaged)theData["RECORD"];
            // Dispatcher.Invoke runs AddServer on the UI thread, which owns the combo box, and
            // blocks the posting thread until it has finished.
            this.Dispatcher.Invoke(new AddServerDelegate(AddServer), Record);
        }

        private void AddServer(BelongingsRecordManaged Record)
        {
            // Matching is by address only, so a receiver reported again on every scan, even under
            // a new name, keeps its first entry and first name.
            foreach (BelongingsRecordManaged Server in ServerRecord)
            {
                if (Server.m_Address == Record.m_Address)
                {
                    return;
                }
            }
            ServerRecord.Add(Record);
            cbSelectServer.Items.Add(Record.m_Name);
        }

        void cbSelectServer_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Clearing the selection (index -1) leaves the button as it is; nothing here hides it
            // again.
            if (cbSelectServer.SelectedIndex >= 0)
            {
                btSetting.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// The panel is shown only when the receiver accepts the typed login code within a few
        /// seconds; otherwise the setup window stays with a message.
        /// </summary>
        void btSetting_Click(object sender, RoutedEventArgs e)
        {
            int Selection = cbSelectServer.SelectedIndex;
            if (Selection < 0)
            {
                return;
            }
            BelongingsRecordManaged Record = ServerRecord[Selection];
            Record.m_LoginCode = tbLoginCode.Text;
            InitWindow.MainPanel.Record = Record;
            InitWindow.MainPanel.m_loginCode = tbLoginCode.Text;

            bool isAccepted = false;
            // Resetting before the check keeps a signal left from an earlier command from ending
            // the wait at once.
            InitWindow.MainPanel.m_cmdFinished.Reset();
            // If CheckLoginCode returns false, the wait is skipped. Otherwise WaitOne holds the UI
            // thread for up to 5000 ms, and isAccept is read only when the event was set in time,
            // so a timeout counts as refused.
            if (InitWindow.MainPanel.CheckLoginCode() && InitWindow.MainPanel.m_cmdFinished.WaitOne(5000))
            {
                isAccepted = InitWindow.MainPanel.isAccept;
            }

            if (isAccepted)
            {
                InitWindow.MainPanel.lbServerName.Content = Record.m_Name;
                InitWindow.MainPanel.lbAddress.Content = Record.m_Address;
                InitWindow.SetupWindowSF.WindowState = WindowState.Minimized;
                InitWindow.SetupWindowSF.ShowInTaskbar = false;
                InitWindow.MainPanel.Show();
            }
            else
            {
                // The panel drops the refused receiver, but the typed code stays in m_loginCode
                // and in the record.
                InitWindow.MainPanel.Record = null;
                MessageBox.Show(InitWindow.MainPanel.GetLanuageString("LoginCodeError", "The login code was not accepted."), InitWindow.MainPanel.GetLanuageString("ConnectError", "Connect Error"), MessageBoxButton.OK, MessageBoxImage.Exclamation);
            }
        }

        public void ChangeFontSize()
        {
            // The size is fixed at 12 for each of these controls, whatever their markup says.
            lbSelectServer.FontSize = 12;
            cbSelectServer.FontSize = 12;
            lbWantedFeature.FontSize = 12;
            cbWantedFeature.FontSize = 12;
            lbLoginCode.FontSize = 12;
            tbLoginCode.FontSize = 12;
            btSetting.FontSize = 12;
        }

        public void ResetLanguage()
        {
            lbSelectServer.Content = InitWindow.MainPanel.GetLanuageString("SelectServer", "Receiver");
            lbWantedFeature.Content = InitWindow.MainPanel.GetLanuageString("WantedFeature", "Feature");
            lbLoginCode.Content = InitWindow.MainPanel.GetLanuageString("LoginCode", "Login Code");
            btSetting.Content = InitWindow.MainPanel.GetLanuageString("Setting", "Setting");
        }
    }
}
