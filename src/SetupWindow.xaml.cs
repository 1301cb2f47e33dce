/*
 * Builds the setup window as a two-tab control that takes in the sign-in grid of a GmailSetting
 * and the discovery grid of a DiscoveryForm. The field initializers build both forms first, so
 * creating this window also runs GmailSetting's player setup and LAN login. The constructor then
 * moves the sign-in grid and applies the Position.ini styling, localized headers, font sizes and
 * logo. Last, it closes the startup window.
 */
using PeerMedia;
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;




namespace DraveRia
{
	/// <summary>
	/// SetupWindow.xaml 的互動邏輯
	/// </summary>
	public partial class SetupWindow : Window
	{
        public GmailSetting GmailSettingSF = new GmailSetting();
        // Discovery 視窗
        public DiscoveryForm DiscoverySF = new DiscoveryForm();

        #region Init

        public SetupWindow()
        {
            InitializeComponent();
            // GmailSetting's sign-in grid leaves its own window for the Server Setting tab.
            GmailSettingSF.Content = null;
            // A WPF element can have only one logical parent, so grBase is moved only after its
            // own window's Content has been cleared above. Without that step this assignment
            // throws.
            svGmailSetup.Content = GmailSettingSF.grBase;
            tcSetup.SelectionChanged += new SelectionChangedEventHandler(tcSetup_SelectionChanged);
            brBase.MouseLeftButtonDown += new MouseButtonEventHandler(brBase_MouseLeftButtonDown);
            
            ChangeLocation();

            ResetLanguage();
            ChangeFontSize();
            LoadImage();
            InitWindow.StartupWindow.Close();
        }

        #endregion

        #region event

        void brBase_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // 當用戶按下左鍵，MainWindow 可以被拖動
            DragMove();
        }

        #region 換標籤

        /// <summary>
        /// SelectionChanged is a routed event, so selection changes in controls inside the tabs
        /// also land here. Only index 0 does anything, and any exception is swallowed.
        /// </summary>
        void tcSetup_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (tcSetup != null)
            {
                try
                {
                    int Selection = tcSetup.SelectedIndex;

                 
                    // Discovery 標籤
                    if (Selection == 0)
                    {
                        tbDiscoveryServer.Foreground = Brushes.Blue;
                        tbGmailSetting.Foreground = Brushes.Black;
                        svDiscoveryServer.Content = DiscoverySF.grBase;
                    }
                    
                }
                catch { }

                 
            }
        }

        #endregion

        #endregion

        #region function

        public void ChangeFontSize()
        {
            tbGmailSetting.FontSize = 12;
            tbDiscoveryServer.FontSize = 12;
        }

        public void LoadImage()
        {
            #region 載入目錄底圖

            try
            {
                // The logo path is built from the application base directory. A missing or
                // unreadable file is swallowed and leaves the image empty.
                Uri uri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\Company_logo_name.png", UriKind.Absolute);
                ImageSource ims = new BitmapImage(uri);
                imCompanyLogo.Source = ims;
            }
            catch { }

            #endregion
        }

        public void ResetLanguage()
        {
            tbGmailSetting.Header = InitWindow.MainPanel.GetLanuageString("ServerSetting", "Server Setting");
            tbDiscoveryServer.Header = InitWindow.MainPanel.GetLanuageString("Discovery", "Discovery");
        }

        public void ChangeLocation()
        {
            #region 改變項目位置

            // Without Position.ini, the XAML colors, logo layout and title stay unchanged.
            if (!File.Exists(InitWindow.UIFolder + "\\Position.ini"))
            {
                return;
            }

            TalviVel.GetIniFile mygetini = new TalviVel.GetIniFile(InitWindow.UIFolder + "\\Position.ini");

            try
            {
                BrushConverter brushConverter = new BrushConverter();
                // One color string feeds all three backgrounds. An invalid value throws at the
                // first ConvertFrom, and the catch then skips the logo size, margin and title as
                // well.
                String Color = mygetini.GetStrValue("Company", "Color", "#FFF0F0F0");
                brBase.Background = (Brush)brushConverter.ConvertFrom(Color);

                grBase.Background = (Brush)brushConverter.ConvertFrom(Color);
                tcSetup.Background = (Brush)brushConverter.ConvertFrom(Color);

                // With the defaults the logo is 113 wide and 30 high, placed 10 from the left and
                // 4 from the top.
                imCompanyLogo.Height = mygetini.GetIntValue("Company", "Height", 30);
                imCompanyLogo.Width = mygetini.GetIntValue("Company", "Width", 113);
                imCompanyLogo.Margin = new Thickness(mygetini.GetIntValue("Company", "Left", 10), mygetini.GetIntValue("Company", "Top", 4), 0, 0);

                lbProductName.Content =  mygetini.GetStrValue("Company", "Title", "ScreenShare");
                
             }
            catch { }

            #endregion

            // Dispose runs after the catch, so the reader is released even when a value fails to
            // convert.
            mygetini.Dispose();
        }
        #endregion
        }
}
