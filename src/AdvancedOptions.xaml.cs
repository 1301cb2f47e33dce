/*
 * Edits the panel's display and encoder options. The constructor copies the panel's current fields
 * into the controls. OK parses the two number boxes, writes every control back to the panel's
 * fields and has the panel post and then save them. Cancel closes without touching the panel, and
 * ResetLanguage sets the captions from the panel's language strings.
 */
using System;
using System.Windows;

namespace DraveRia
{
    /// <summary>
    /// Shows the options that RestoreSetting restores; OK posts and saves them.
    /// </summary>
    public partial class AdvancedOptions : Window
    {
        public AdvancedOptions()
        {
            InitializeComponent();
            btOK.Click += new RoutedEventHandler(btOK_Click);
            btCancel.Click += new RoutedEventHandler(btCancel_Click);

            PanelForm MainPanel = InitWindow.MainPanel;
            cbDisableAero.IsChecked = MainPanel.bDisableAero;
            cbEnableHWEncoder.IsChecked = MainPanel.bEnableHWEncoder;
            cbHWEncoder.SelectedIndex = MainPanel.iHWEncIdx;
            tbFPSConstraint.Text = MainPanel.iFPSConstraint.ToString();
            tbBitRate.Text = MainPanel.iEO_BitRate.ToString();
            cbProfile.SelectedIndex = MainPanel.iEO_ProfileIdx;
            cbDisableOverlayBlending.IsChecked = MainPanel.bDisableOverlayBlending;

            ResetLanguage();
        }

        /// <summary>
        /// A limit or bit rate that is not a whole number is refused, and the window stays open.
        /// </summary>
        void btOK_Click(object sender, RoutedEventArgs e)
        {
            int FPSConstraint, BitRate;
            // Both boxes are trimmed, so " 30 " passes as 30 while "29.97" or an empty box is
            // refused. Only the parse is checked, so zero or a negative number is accepted as
            // typed. A bad limit stops the check before the bit rate is parsed.
            if (!int.TryParse(tbFPSConstraint.Text.Trim(), out FPSConstraint) || !int.TryParse(tbBitRate.Text.Trim(), out BitRate))
            {
                MessageBox.Show(InitWindow.MainPanel.GetLanuageString("NotANumber", "Please enter a whole number."), this.Title, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return;
            }

            PanelForm MainPanel = InitWindow.MainPanel;
            MainPanel.bDisableAero = cbDisableAero.IsChecked == true;
            MainPanel.bEnableHWEncoder = cbEnableHWEncoder.IsChecked == true;
            // With nothing selected, SelectedIndex is -1, and Math.Max stores 0, the first item;
            // the profile index below is handled the same way.
            MainPanel.iHWEncIdx = Math.Max(cbHWEncoder.SelectedIndex, 0);
            MainPanel.iFPSConstraint = FPSConstraint;
            MainPanel.iEO_BitRate = BitRate;
            MainPanel.iEO_ProfileIdx = Math.Max(cbProfile.SelectedIndex, 0);
            MainPanel.bDisableOverlayBlending = cbDisableOverlayBlending.IsChecked == true;

            // The panel's fields already hold the new values when these run, and the window closes
            // only after both calls return.
            MainPanel.PostSetting();
            MainPanel.SaveSetting();
            this.Close();
        }

        void btCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        public void ResetLanguage()
        {
            this.Title = InitWindow.MainPanel.GetLanuageString("AdvancedOptions", "Advanced Options");
            cbDisableAero.Content = InitWindow.MainPanel.GetLanuageString("DisableAero", "Disable Aero");
            cbEnableHWEncoder.Content = InitWindow.MainPanel.GetLanuageString("HWEncoder", "Hardware Encoder");
            lbHWEncoder.Content = InitWindow.MainPanel.GetLanuageString("Encoder", "Encoder");
            lbFPSConstraint.Content = InitWindow.MainPanel.GetLanuageString("FPSConstraint", "FPS Limit");
            lbBitRate.Content = InitWindow.MainPanel.GetLanuageString("BitRate", "Bit Rate");
            lbProfile.Content = InitWindow.MainPanel.GetLanuageString("EncoderProfile", "Encoder Profile");
            cbDisableOverlayBlending.Content = InitWindow.MainPanel.GetLanuageString("DisableOverlayBlending", "Disable Overlay Blending");
            btCancel.Content = InitWindow.MainPanel.GetLanuageString("Cancel", "Cancel");
        }
    }
}
