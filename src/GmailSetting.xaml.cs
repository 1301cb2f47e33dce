/*
 * Hosts the Jingle sign-in form and keeps the media player in static fields, so the static Play
 * method can reach it. The constructor creates and starts the player and signs into the LAN domain
 * with fixed credentials. It also fills the account list from setting.ini and the save checkbox
 * from the registry. Status notifications arrive in OnLanDomainStatusChange and
 * OnJingleDomainStatusChange, which set isLogined and isAccountError and pass each state to
 * UpdateJingleStatusAction through the dispatcher. btLogin_Click reads isLogined to choose between
 * logging out and logging in, and it first saves a new account name when asked to.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;

using PeerMedia;
using TalviVel;
using System.Diagnostics;
using Microsoft.Win32;


namespace DraveRia
{
	/// <summary>
	/// GmailSetting.xaml 的互動邏輯
	/// </summary>
	public partial class GmailSetting : Window
	{
        /// <summary>
        /// Static and assigned on every constructor call, so Play and m_pCommandManager refer to
        /// the player of the most recently built GmailSetting.
        /// </summary>
        public static PMPlayerManaged m_pPMPlayer;
        private BelongingsManagerManaged m_pBelongingsManager;
        public static CommandManagerManaged m_pCommandManager;
        /// <summary>
        /// Account names split from the comma-separated Gmail/Account value of setting.ini. The
        /// array may hold empty entries, and each loop here skips them.
        /// </summary>
        public String[] GmailAccountList;
        /// <summary>
        /// Delegate type used to pass a status through Dispatcher.Invoke in UpdateJingleStatus.
        /// </summary>
        private delegate void UpdateJingleStatusDelegate(PMDomainStatus Status);

        /// <summary>
        /// These names are given to LoginDomain as the channel for status reports, and the
        /// constructor subscribes handlers under the same strings, so each pair must match.
        /// </summary>
        public String PM_NOTIFICATION_DOMAIN_STATUS_CHANGE = "PM_Notification_Domain_Status_Changed";
        public String LIVEDOMAIN_LAN = "LiveDomain_Lan";
        public String PM_NOTIFICATION_JINGLEDOMAIN_STATUS_CHANGE = "PM_Notification_JingleDomain_Status_Changed";
        public String LIVEDOMAIN_JINGLE = "LiveDomain_Jingle";
        public String LogPath;

        /// <summary>
        /// Set only by OnJingleDomainStatusChange. isLogined turns the login button into a logout
        /// button, and isAccountError decides what a later Logout status displays.
        /// </summary>
        public static Boolean isLogined = false;
        public static Boolean isAccountError = false;
        //TEST account user
        public String TestUserName = "lan.testuser@example.com";
        public String TestUserPassword = "<TEST_ACCOUNT_PASSWORD>";
        /// <summary>
        /// Scratch buffer for the rebuilt account list in btLogin_Click. It starts as null, which
        /// string concatenation treats as empty, and it is reset to empty after each write.
        /// </summary>
        private String SaveAccount;

		public GmailSetting()
		{
			this.InitializeComponent();

            // Handlers are registered before the LAN login is started below, so the status
            // notifications it produces find their handler already in place.
            NotificationManagerManaged nnm = NotificationManagerManaged.defaultNotificationManager();
            nnm.AddNotification(PM_NOTIFICATION_DOMAIN_STATUS_CHANGE, new NotificationHandler(OnLanDomainStatusChange));
            nnm.AddNotification(PM_NOTIFICATION_JINGLEDOMAIN_STATUS_CHANGE, new NotificationHandler(OnJingleDomainStatusChange));
            nnm.AddNotification("Notification_CheckPoints", new NotificationHandler(ConnectShowVideo));

            LogPath = InitWindow.SettingFolder + "PMPlayer.log";
            Dictionary<string, object> data = new Dictionary<string, object>();
            data.Add("VALUE", LogPath);
            nnm.PostNotification("PM_Player_Config_LogFile", data);
            m_pPMPlayer = new PMPlayerManaged();
            m_pPMPlayer.Init();
            m_pBelongingsManager = m_pPMPlayer.GetBelongingsManager();
            m_pCommandManager = m_pPMPlayer.GetCommandManager();
            // Signs into the LAN domain with the fixed test account. Its status changes come back
            // through OnLanDomainStatusChange, which starts the belongings scan on login.
            m_pPMPlayer.LoginDomain(LIVEDOMAIN_LAN, TestUserName, TestUserPassword, PM_NOTIFICATION_DOMAIN_STATUS_CHANGE);
            
           // The checkbox is set from the registry before its Checked and Unchecked handlers are
           // attached below, so loading the stored value does not write it straight back. A
           // missing key leaves the checkbox at its XAML default.
           RegistryKey rk = Registry.CurrentUser.OpenSubKey(InitWindow.RegKey, true);
           if (rk != null)
           {             
               cbSaveLoginData.IsChecked = Convert.ToBoolean(rk.GetValue("SaveGmailAccount", false));
               rk.Close();
           }
               cbSaveLoginData.Checked += new RoutedEventHandler(cbSaveLoginData_Checked);
               cbSaveLoginData.Unchecked += new RoutedEventHandler(cbSaveLoginData_Unchecked);
               btLogin.Click += new RoutedEventHandler(btLogin_Click);
               GetIniFile myIni = new GetIniFile(InitWindow.SettingFolder + "setting.ini");

               // A missing value gives an empty string, which Split turns into one empty entry, so
               // nothing is added. For "a,,b," only a and b reach the drop-down.
               string mystrvalue = myIni.GetStrValue("Gmail", "Account", String.Empty);
               GmailAccountList = mystrvalue.Split(',');

               for (int i = 0; i < GmailAccountList.Length; i++)
               {
                   if (GmailAccountList[i]!="")
                       cbGmailUseName.Items.Add(GmailAccountList[i]);
               }
              
               // The player service is started only when a process with the name checked in
               // CheckProcessExist is already running.
               if (CheckProcessExist())
               {
                   m_pPMPlayer.StartService(); 
               }
               ResetLanguage();
               ChangeFontSize();
               myIni.Dispose();
        }

        /// <summary>
        /// Returns true when at least one process with that name exists. GetProcessesByName matches
        /// the process name without its .exe extension.
        /// </summary>
        private Boolean CheckProcessExist()
        {
           Process[] targetProcess = Process.GetProcessesByName("ScreenShare Diagnostics");
            if (targetProcess.Length == 0)
            {
                return false;
            }
            return true;
        }

        // 按下登入
        void btLogin_Click(object sender, RoutedEventArgs e)
        {
            // The same button logs in and out. When isLogined is set, the click only requests the
            // Jingle logout, and the resulting Logout status clears isLogined and relabels the
            // button.
            if (isLogined)
            {
                m_pPMPlayer.LogoutDomain(LIVEDOMAIN_JINGLE);
                return;
            }
            // Saving happens before the login attempt and does not depend on its success, so a
            // mistyped name is still added to setting.ini when the box is checked.
            if (cbSaveLoginData.IsChecked == true)
            {
                SetInifile mysetini = new SetInifile(InitWindow.SettingFolder + "setting.ini");
                
                bool isExist = false;

                if (cbGmailUseName.Text != "")
                {
                    
                    // The comparison is exact and case-sensitive, so a name that differs only in
                    // letter case counts as new.
                    for (int i = 0; i < GmailAccountList.Length; i++)
                    {
                        if (GmailAccountList[i] != "")
                        {
                            if (cbGmailUseName.Text == GmailAccountList[i])
                            {
                                isExist = true;
                                break;
                            }
                        }
                    }
                    if (isExist == false)
                    {
                        // Rebuilds the whole list with the new name last. With stored "a,b" and
                        // typed "c", SaveAccount becomes "a,b,c", GmailAccountList is reset from
                        // it, and "c" joins the drop-down.
                        for (int i = 0; i < GmailAccountList.Length; i++)
                        {
                            if ((GmailAccountList[i] != "") && (GmailAccountList[i] != cbGmailUseName.Text))
                            {
                                SaveAccount =  SaveAccount + GmailAccountList[i] + ",";
                            }                                              
                        }
                        if (cbGmailUseName.Text != "")
                        {
                            SaveAccount = SaveAccount + cbGmailUseName.Text;
                            GmailAccountList = SaveAccount.Split(',');
                            cbGmailUseName.Items.Add(cbGmailUseName.Text);
                        }
                        // Only the Gmail/Account value is written, and only when the name is new.
                        // UpdateFile runs whether or not anything was set.
                        mysetini.SetStrValue("Gmail", "Account", SaveAccount);
                        SaveAccount = String.Empty;
                    }
                   
                }
                mysetini.UpdateFile();
            }
            // The password goes straight from the password box to the player and is not kept here.
            // The result comes back as notifications to OnJingleDomainStatusChange.
            m_pPMPlayer.LoginDomain(LIVEDOMAIN_JINGLE, cbGmailUseName.Text, txGmailPasswd.Password, PM_NOTIFICATION_JINGLEDOMAIN_STATUS_CHANGE);
        }

        // 是否儲存 GMail 的帳號密碼
        void cbSaveLoginData_Unchecked(object sender, RoutedEventArgs e)
        {
            // Both checkbox handlers store the checkbox's current state under SaveGmailAccount,
            // which the constructor reads back. If the registry key does not exist, nothing is
            // stored.
            RegistryKey rk = Registry.CurrentUser.OpenSubKey(InitWindow.RegKey, true);
            if (rk != null)
            {
               rk.SetValue("SaveGmailAccount" , cbSaveLoginData.IsChecked );
               rk.Close();
            }           
        }

        // 是否儲存 GMail 的帳號密碼
        void cbSaveLoginData_Checked(object sender, RoutedEventArgs e)
        {
            RegistryKey rk = Registry.CurrentUser.OpenSubKey(InitWindow.RegKey, true);
            if (rk != null)
            {
                rk.SetValue("SaveGmailAccount", cbSaveLoginData.IsChecked);
                rk.Close();
            }
        }

        // 播放影片
        public static void Play(BelongingsRecordManaged Record)
        {
            // Relies on a GmailSetting having been constructed first, since only the constructor
            // assigns m_pPMPlayer.
            m_pPMPlayer.PlayMedia( Record );
        }

        // LAN連線狀態改變
        private void OnLanDomainStatusChange(Dictionary<string, Object> theData)
        {
            // The status travels under the STATE key. Only Login and LogoutStarted do anything,
            // starting or stopping the belongings scan; every other status is ignored.
            PMDomainStatus status = (PMDomainStatus)theData["STATE"];

            switch (status )
            {
                case PMDomainStatus.PMDomainStatus_Login:       //在 LAN 登入
                   m_pBelongingsManager.StartScanBelongings();
                    break;
                case PMDomainStatus.PMDomainStatus_LogoutStarted:      //在 LAN 登出
                    m_pBelongingsManager.StopScanBelongings();
                    break;               
            }
        }

        //一次用基於 GTalk XMPP 協定的登入

        private void UpdateJingleStatusAction( PMDomainStatus Status )
        {
            // Runs on the window's dispatcher thread through UpdateJingleStatus. The button is
            // disabled during the started states, so no second request can be sent while a login
            // or logout is in progress.
            switch (Status)
            {
                
                case PMDomainStatus.PMDomainStatus_LoginStarted:    //在 Jingle 登入
                    InitWindow.MainPanel.lbServerStatus.Content = InitWindow.MainPanel.GetLanuageString("Connecting", "Connecting");
                    InitWindow.MainPanel.lbServerStatus.Foreground = Brushes.Goldenrod;
                    btLogin.IsEnabled = false;
                    break;
                case PMDomainStatus.PMDomainStatus_Login:           //在 Jingle 登入
                    InitWindow.MainPanel.lbServerStatus.Content = InitWindow.MainPanel.GetLanuageString("Connected", "Connected");
                    InitWindow.MainPanel.lbServerStatus.Foreground = Brushes.Blue;
                    btLogin.Content = InitWindow.MainPanel.GetLanuageString("Logout", "Logout");
                    btLogin.IsEnabled = true;
                    break;
                case PMDomainStatus.PMDomainStatus_Logout:          //在 Jingle 登出
                    // If isAccountError is still set when Logout arrives, the account error text
                    // stays and the discovery panel is left as it is. Otherwise the server list,
                    // server selection and setting controls are reset and MainPanel.Record is
                    // cleared.
                    if (!isAccountError)
                    {
                        InitWindow.MainPanel.lbServerStatus.Content = InitWindow.MainPanel.GetLanuageString("Disconnected", "Disconnected");
                        InitWindow.MainPanel.lbServerStatus.Foreground = Brushes.Red;
                        InitWindow.SetupWindowSF.DiscoverySF.ServerRecord.Clear();
                        InitWindow.SetupWindowSF.DiscoverySF.cbSelectServer.Items.Clear();
                        InitWindow.SetupWindowSF.DiscoverySF.cbSelectServer.IsEnabled = true;
                        InitWindow.SetupWindowSF.DiscoverySF.lbWantedFeature.Visibility = Visibility.Hidden;
                        InitWindow.SetupWindowSF.DiscoverySF.cbWantedFeature.Visibility = Visibility.Hidden;

                       

                        InitWindow.SetupWindowSF.DiscoverySF.btSetting.Content = InitWindow.MainPanel.GetLanuageString("Setting", "Setting");
                        InitWindow.SetupWindowSF.DiscoverySF.btSetting.Visibility = Visibility.Hidden;
                        InitWindow.MainPanel.Record = null;

                    }
                    else
                    {
                        InitWindow.MainPanel.lbServerStatus.Content = InitWindow.MainPanel.GetLanuageString("AccountError", "Account error");
                        InitWindow.MainPanel.lbServerStatus.Foreground = Brushes.Red;

                    }
                    btLogin.Content = InitWindow.MainPanel.GetLanuageString("Login", "Login");
                    btLogin.IsEnabled = true;
                    break;
                case PMDomainStatus.PMDomainStatus_LogoutStarted:   //在 Jingle 登出
                    InitWindow.MainPanel.lbServerStatus.Content = InitWindow.MainPanel.GetLanuageString("Disconnecting", "Disconnecting");
                    InitWindow.MainPanel.lbServerStatus.Foreground = Brushes.Goldenrod;
                    btLogin.IsEnabled = false;
                    break;

                case PMDomainStatus.PMDomainStatus_AccountError:   //在 Jingle 帳號錯誤
                    InitWindow.MainPanel.lbServerStatus.Content = InitWindow.MainPanel.GetLanuageString("AccountError", "Account error");
                    InitWindow.MainPanel.lbServerStatus.Foreground = Brushes.Red;
                    btLogin.Content = InitWindow.MainPanel.GetLanuageString("Login", "Login");
                    btLogin.IsEnabled = true;
                    break;
            }
        }

        public void UpdateJingleStatus( PMDomainStatus Status )
        {
            // Invoke is synchronous, so the notifying thread waits until UpdateJingleStatusAction
            // has run on the UI thread. The notification handlers reach the controls only through
            // this call.
            this.Dispatcher.Invoke(
                new UpdateJingleStatusDelegate(UpdateJingleStatusAction),
                Status
            );
        }

        //一次用基於 GTalk XMPP 協定

        private void OnJingleDomainStatusChange(Dictionary<string, Object> theData)
        {
            // Flags are updated before the UI call, so btLogin_Click sees the new state.
            // isAccountError is cleared only by a successful Login, so it survives a Logout that
            // comes after an account error.
            PMDomainStatus status = (PMDomainStatus)theData["STATE"];

            switch (status)
            {
                   
                case PMDomainStatus.PMDomainStatus_LoginStarted:   //在 Jingle 登入
                UpdateJingleStatus(status);   
                    break;
                    
                case PMDomainStatus.PMDomainStatus_Login:          //在 Jingle 登入
                    isLogined = true;
                    isAccountError = false;
                    m_pBelongingsManager.StartScanBelongings();
                    UpdateJingleStatus(status);
                    break;
                    
                case PMDomainStatus.PMDomainStatus_Logout:          //在 Jingle 登出
                    isLogined = false;                    
                    UpdateJingleStatus(status);
                    break;
                    
                case PMDomainStatus.PMDomainStatus_LogoutStarted:         //在 Jingle 登出
                    m_pBelongingsManager.StopScanBelongings();
                    UpdateJingleStatus(status);
                    break;

                case PMDomainStatus.PMDomainStatus_AccountError:   //在 Jingle 帳號錯誤
                    isAccountError = true;
                    UpdateJingleStatus(status);
                    break;
            }
        }
       
        private  void ConnectShowVideo(Dictionary<string, Object> theData)
        {
            Debug.WriteLine("連線 ConnectShowVideo");

            // The checkpoint value travels under the CHECKPOINT key. Only SignalConnected is
            // handled, and other checkpoint values do nothing.
            PMCheckPointType status = (PMCheckPointType)theData["CHECKPOINT"];

            if (status == PMCheckPointType.PMCheckPointType_SignalConnected)
            {               
                // When the process is gone, the message box is shown on the notifying thread
                // before the UI work is queued, and the setup window is later restored to the
                // screen.
                Process[] targetProcess = Process.GetProcessesByName("ScreenShare Diagnostics");
                if (targetProcess.Length == 0)
                {
                   
                    MessageBox.Show("Lost Connect", "Connect Error", MessageBoxButton.OK, MessageBoxImage.Exclamation,MessageBoxResult.OK);
                }
                // ApplicationIdle priority lets pending UI work finish first. targetProcess is
                // captured by the delegate, so the process check above is reused and not repeated.
                this.Dispatcher.Invoke(delegate()
                {

                    InitWindow.MainPanel.StopStreaming();
                    InitWindow.MainPanel.Hide();
                    if (targetProcess.Length == 0)
                    {
                        InitWindow.SetupWindowSF.ShowInTaskbar = true;

                        InitWindow.SetupWindowSF.WindowState = System.Windows.WindowState.Normal;
                        
                        // Centers the setup window on the primary screen. With a 1920-pixel-wide
                        // screen and a 400-wide window, Left is 960 - 200 = 760.
                        InitWindow.SetupWindowSF.Left = (System.Windows.SystemParameters.PrimaryScreenWidth / 2d) - (InitWindow.SetupWindowSF.Width / 2d);
                        InitWindow.SetupWindowSF.Top = (System.Windows.SystemParameters.PrimaryScreenHeight / 2d) - (InitWindow.SetupWindowSF.Height / 2d);

                    }
                    // The discovery server list and login code are cleared, and the scan is
                    // stopped and started again, so the list is refilled from scratch.
                    InitWindow.SetupWindowSF.DiscoverySF.ServerRecord.Clear();
                    InitWindow.SetupWindowSF.DiscoverySF.cbSelectServer.Items.Clear(); 
                    InitWindow.SetupWindowSF.DiscoverySF.tbLoginCode.Text="";
                    m_pBelongingsManager.StopScanBelongings();
                     m_pBelongingsManager.StartScanBelongings();

                }, DispatcherPriority.ApplicationIdle);               
            }
        }

        public void  ChangeFontSize()
        {
            // All six form controls get the same fixed size of 12.
            lbGmailUserName.FontSize = 12;
            lbGmailPasswd.FontSize = 12;
            cbSaveLoginData.FontSize = 12;
            btLogin.FontSize = 12;
            cbGmailUseName.FontSize = 12;
            txGmailPasswd.FontSize = 12;
        }

        public void LoadImage()
        {
           
        }
        
        public void ResetLanguage()
        {
            // Each label is looked up by key through MainPanel.GetLanuageString, which is also
            // given an English text for that key.
            lbGmailUserName.Content = InitWindow.MainPanel.GetLanuageString("GmailUserName", "User Name");
            lbGmailPasswd.Content = InitWindow.MainPanel.GetLanuageString("GmailPasswd", "Password");
            cbSaveLoginData.Content = InitWindow.MainPanel.GetLanuageString("SaveAccount", "Save Account");
            btLogin.Content = InitWindow.MainPanel.GetLanuageString("Login", "Login");
        }

	}
}
