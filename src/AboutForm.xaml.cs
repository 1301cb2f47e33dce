/*
 * Fills the about window with the product title from the Company section of Position.ini in the UI
 * folder and with the running assembly's version, captioned in the panel's current language.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows;

using TalviVel;

namespace DraveRia
{
    /// <summary>
    /// Shows the product name, as Position.ini names it, and the program's version.
    /// </summary>
    public partial class AboutForm : Window
    {
        public AboutForm()
        {
            InitializeComponent();

            // Without the file the label keeps the text from the window markup; with the file but
            // no Title key, GetStrValue returns the given default.
            if (File.Exists(InitWindow.UIFolder + "\\Position.ini"))
            {
                GetIniFile mygetini = new GetIniFile(InitWindow.UIFolder + "\\Position.ini");
                lbProductName.Content = mygetini.GetStrValue("Company", "Title", "ScreenShare");
                mygetini.Dispose();
            }
            this.Title = InitWindow.MainPanel.GetLanuageString("About", "About");
            lbVersion.Content = InitWindow.MainPanel.GetLanuageString("Version", "Version") + " " + Assembly.GetExecutingAssembly().GetName().Version;
        }
    }
}
