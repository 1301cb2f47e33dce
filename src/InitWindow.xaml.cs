using System;
using System.IO;
using System.Windows;
using Microsoft.Win32;

namespace DraveRia
{
    /// <summary>
    /// The startup window: it prepares the registry key and the setting folder, then builds the
    /// panel and the setup window once it has rendered.
    /// </summary>
    public partial class InitWindow : Window
    {
        public static string RegKey = "Software\\ScreenShare";
        public static string SettingFolder = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\ScreenShare\\";
        public static string UIFolder = AppDomain.CurrentDomain.BaseDirectory + "UI\\Default";

        public static InitWindow StartupWindow;
        public static PanelForm MainPanel;
        public static SetupWindow SetupWindowSF;

        public InitWindow()
        {
            InitializeComponent();

            Registry.CurrentUser.CreateSubKey(RegKey).Close();
            Directory.CreateDirectory(SettingFolder);

            StartupWindow = this;
            this.ContentRendered += new EventHandler(InitWindow_ContentRendered);
        }

        /// <summary>
        /// The panel comes first, since GmailSetting and SetupWindow read its language strings
        /// while they are built. SetupWindow's constructor closes this window.
        /// </summary>
        void InitWindow_ContentRendered(object sender, EventArgs e)
        {
            MainPanel = new PanelForm();
            SetupWindowSF = new SetupWindow();
            SetupWindowSF.Closed += new EventHandler(SetupWindowSF_Closed);
            SetupWindowSF.Show();
        }

        // Closing the setup window ends the program the way closing the panel does.
        void SetupWindowSF_Closed(object sender, EventArgs e)
        {
            MainPanel.Close();
        }
    }
}
