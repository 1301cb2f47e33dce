/*
 * Runs the main control panel window that starts, pauses and stops a media session with the peer
 * in Record and sets how the desktop is captured and shown there. The constructor reads layout and
 * feature switches from ini files, then saved options from the registry, and PostSetting pushes
 * those options to the engine as notifications. Button and menu handlers change shared fields such
 * as m_bExtendedMode, m_bMirrorMainDisplay, CurnRatio and isPlayStreaming, post notifications
 * through the default notification manager and send authorized commands to the peer. Replies
 * arrive in callbacks that set fields and update menus and images on the UI thread through the
 * Dispatcher.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Markup;
using Microsoft.Win32;
using System.Windows.Threading;
using System.Windows.Interop;
using PeerMedia;
using TalviVel;
using System.Threading;

namespace DraveRia
{
    /// <summary>
    /// PanelForm.xaml 的互動邏輯
    /// </summary>
    public partial class PanelForm : Window
    {
        /// <summary>
        /// Copied once, when the type is initialized, from InitWindow.RegKey. RestoreSetting and
        /// SaveSetting open this path, while the constructor's language read uses InitWindow.RegKey
        /// directly, so both reads name the same registry key.
        /// </summary>
        public static string RegKey = DraveRia.InitWindow.RegKey;
        public bool isXP = false;
        public bool isTranspatent = false;
        public int CountryCode;
        /// <summary>
        /// Created and started last in the constructor. It ticks once a second on the UI thread to
        /// refresh the clock label.
        /// </summary>
        protected DispatcherTimer Timer;
        /// <summary>
        /// True only while the session is playing. Paused and stopped both leave it false, and
        /// StartStreaming reads it to choose between starting or resuming and pausing.
        /// </summary>
        public bool isPlayStreaming = false;
        public bool isSetup = false;
        /// <summary>
        /// Non-null whenever a session exists, playing or paused. StartStreaming reads null as the
        /// cue for a new PlayMedia call rather than a resume, and the stop and exit paths close the
        /// window and set the field back to null.
        /// </summary>
        public ShowVideo m_pShowVideo;
        /// <summary>
        /// Static commands. The constructor adds their gestures (Ctrl+F, Ctrl+V and Esc) and binds
        /// each one to a handler on this window.
        /// </summary>
        public static RoutedCommand scShowFPSCommand = new RoutedCommand();
        public static RoutedCommand scShowInternalVerCommand = new RoutedCommand();
        public static RoutedCommand scEscZoomInCommand = new RoutedCommand();
        /// <summary>
        /// IsPresentationMode and IsVideoMode are set as an opposite pair by each handler that
        /// changes them. imSetup reads IsVideoMode to choose which encoder profile number to post.
        /// </summary>
        public bool IsPresentationMode = true;
        public bool IsVideoMode = false;
        /// <summary>
        /// m_bExtendedMode and m_bMirrorMainDisplay together encode the desktop mode. The handlers
        /// here set only three pairs: extend (true, false), mirror main (false, true) and mirror
        /// extend (false, false). Each change posts both flags.
        /// </summary>
        public bool m_bExtendedMode = false;
        /// <summary>
        /// True while a selected desktop area is being mirrored. Each path that changes it also
        /// posts PM_Desktop_MirrorArea with the new value.
        /// </summary>
        public bool m_bMirrorSpecificArea = false;
        public bool m_bMirrorMainDisplay = true;
        /// <summary>
        /// The peer passed to PlayMedia and to every IssueAuthorizedCommand in this class. While it
        /// is null, StartStreaming changes only the Play image.
        /// </summary>
        public PeerMedia.BelongingsRecordManaged Record;        
        /// <summary>
        /// An auto-reset event. OnReturnCheckCode sets it once per reply, and a single wait
        /// consumes that signal, so a caller of CheckLoginCode can wait on it and then read
        /// isAccept.
        /// </summary>
        public AutoResetEvent m_cmdFinished = new AutoResetEvent(false);
        public bool m_bAutoAdj;
	    /// <summary>
	    /// Names the .lng file in the Language folder that GetLanuageString reads. The constructor
	    /// loads it from the registry, with English as the default when the value is absent.
	    /// </summary>
	    public string Language;
	    public bool isAccept = false;
        /// <summary>
        /// Tracks the device volume. Replies that carry a Volume key overwrite it, and the volume
        /// buttons keep it between 1 and 30.
        /// </summary>
        public int Volume_num;
        public bool isMute = false;
        /// <summary>
        /// Holds a PMSAspectRatio value cast to int. Its initial 0 tells OnInitRatio that no ratio
        /// has been chosen or restored yet.
        /// </summary>
        public int CurnRatio = 0;
        /// <summary>
        /// Set from GetRadioBand replies. A band value that matches neither RadioBandEnum case
        /// clears it.
        /// </summary>
        public string RadioBand = "2.4 GHz";
	    /// <summary>
	    /// Created anew each time area mirroring is turned on. It receives this window through
	    /// InstanceRef.
	    /// </summary>
	    public Form1 DesktopAreaSelectionForm;
	    public bool m_bCaptureAreaCreated = false;
	    /// <summary>
	    /// Copied into lbLoginCode each time the window becomes visible.
	    /// </summary>
	    public string m_loginCode;
	    /// <summary>
	    /// Feature switches. FunctionSwitch sets all of them from Functions.ini except
	    /// isAllowAdvanceSetting, and each one is off when its key is missing.
	    /// </summary>
	    public bool isAllowSetResolution = false;
        public bool isAllowAdvanceSetting = true;
        public bool isWebPageSetup = false;
        public bool isDefaultWebPage = false;
        public bool isAllowZoomIn = false;
        public bool isAllowExtendMode = false;

        /// <summary>
        /// Posted as PM_Feature_Video_FPS by PostSetting, and saved and restored under the
        /// FPSConstraint value name.
        /// </summary>
        public int iFPSConstraint = 35;
        /// <summary>
        /// Decides whether SaveSetting writes the options on close and whether RestoreSetting loads
        /// them at start.
        /// </summary>
        public bool m_bAutoSave = false;

        /// <summary>
        /// Holds the last About window opened from here. Opening another closes this one first, so
        /// this window keeps at most one About window open.
        /// </summary>
        private AboutForm af;
        /// <summary>
        /// Flipped by Ctrl+F and sent to the peer as Cal_Statistics.
        /// </summary>
        private bool m_bCalStat = false;
        /// <summary>
        /// Holds the last Advanced Options window, which is replaced the same way as af.
        /// </summary>
        private AdvancedOptions formAdvOpt;

        /// <summary>
        /// When true, starting playback derives the ratio from the captured screen size with
        /// GetTxAspectRatio. The fixed-ratio menu items clear it and AutoRatio_Click sets it again.
        /// </summary>
        public bool m_bAutoRatio = true;

        /// <summary>
        /// Used together with bEnableHWEncoder. PostSetting picks the named filter and encoder only
        /// when the encoder is enabled and this index is 1.
        /// </summary>
        public int iHWEncIdx = 0;
        public bool bEnableHWEncoder = false;
        public bool bDisableAero = false;

        /// <summary>
        /// iEO_BitRate and iEO_ProfileIdx feed PostSetting's OEM option set. Any nonzero bit rate,
        /// including the initial -1, is sent and sets flag bit 2.
        /// </summary>
        public int iEO_BitRate = -1;
        public int iEO_ProfileIdx = 0;

        public int iProfileIdx = 0;
        public int iPresetIdx = 0;
        public int iTuneIdx = 0;
        public int iModeIdx = 0;
        public int iQP = -1;
        public float fIpratio = -1;
        public float fPbratio = -1;
        public int iVBVMaxRate = -1;
        public int iVBVBufferSize = -1;
        public float fCRF = -1;
        public int iIntraRefresh = -1;
        public int iDeblocking = -1;
        public int iUseSlicedThreadIdx = 0;
        public int iBitRate = -1;
        public int iThreadNum = -1;
        /// <summary>
        /// PostSetting posts the opposite of this flag as PM_Desktop_Config_Overlay_Blending, so
        /// true here sends false.
        /// </summary>
        public bool bDisableOverlayBlending = false;
        /// <summary>
        /// Wires the handlers, then loads layout, feature switches, language, images and saved
        /// options, and finally starts the clock. The order matters. Language must be read before
        /// ResetLanguage. FunctionSwitch must run before the menu visibility checks that read its
        /// flags. RestoreSetting comes after FunctionSwitch, so when AutoSave is on, the saved
        /// AutoAdj replaces the value from the ini file.
        /// </summary>
        public PanelForm()
        {
            // Must run first, because every handler below attaches to an element that it creates
            // from XAML.
            InitializeComponent();

            brBase.MouseLeftButtonDown += new MouseButtonEventHandler(brBase_MouseLeftButtonDown);
            brBase.MouseLeave += new MouseEventHandler(brBase_MouseLeave);

            imPlay.MouseEnter += new MouseEventHandler(imPlay_MouseEnter);
            imPlay.MouseLeave += new MouseEventHandler(imPlay_MouseLeave);
            imPlay.MouseLeftButtonDown += new MouseButtonEventHandler(imPlay_MouseLeftButtonDown);

            imSetup.MouseEnter += new MouseEventHandler(imSetup_MouseEnter);
            imSetup.MouseLeave += new MouseEventHandler(imSetup_MouseLeave);
            imSetup.MouseLeftButtonDown += new MouseButtonEventHandler(imSetup_MouseLeftButtonDown);

            imAbout.MouseEnter += new MouseEventHandler(imAbout_MouseEnter);
            imAbout.MouseLeave += new MouseEventHandler(imAbout_MouseLeave);
            imAbout.MouseLeftButtonDown += new MouseButtonEventHandler(imAbout_MouseLeftButtonDown);

            imMin.MouseEnter += new MouseEventHandler(imMin_MouseEnter);
            imMin.MouseLeave += new MouseEventHandler(imMin_MouseLeave);
            imMin.MouseLeftButtonDown += new MouseButtonEventHandler(imMin_MouseLeftButtonDown);

            imClose.MouseLeftButtonDown += new MouseButtonEventHandler(imClose_MouseLeftButtonDown);
            imClose.MouseEnter += new MouseEventHandler(imClose_MouseEnter);
            imClose.MouseLeave += new MouseEventHandler(imClose_MouseLeave);

            this.LocationChanged += new EventHandler(PanelForm_LocationChanged);
            this.Closed += new EventHandler(PanelForm_Closed);

            imVideoMode.MouseEnter += new MouseEventHandler(imVideoMode_MouseEnter);
            imVideoMode.MouseLeave += new MouseEventHandler(imVideoMode_MouseLeave);
            imVideoMode.MouseLeftButtonDown += new MouseButtonEventHandler(imVideoMode_MouseLeftButtonDown);

            imPresentationMode.MouseEnter += new MouseEventHandler(imPresentationMode_MouseEnter);
            imPresentationMode.MouseLeave += new MouseEventHandler(imPresentationMode_MouseLeave);
            imPresentationMode.MouseLeftButtonDown += new MouseButtonEventHandler(imPresentationMode_MouseLeftButtonDown);

            imStop.MouseEnter += new MouseEventHandler(imStop_MouseEnter);
            imStop.MouseLeave += new MouseEventHandler(imStop_MouseLeave);
            imStop.MouseLeftButtonDown += new MouseButtonEventHandler(imStop_MouseLeftButtonDown);

            imMute.MouseEnter += new MouseEventHandler(imMute_MouseEnter);
            imMute.MouseLeave += new MouseEventHandler(imMute_MouseLeave);
            imMute.MouseLeftButtonDown += new MouseButtonEventHandler(imMute_MouseLeftButtonDown);

            imVolumeUp.MouseEnter += new MouseEventHandler(imVolumeUp_MouseEnter);
            imVolumeUp.MouseLeave += new MouseEventHandler(imVolumeUp_MouseLeave);
            imVolumeUp.MouseLeftButtonDown += new MouseButtonEventHandler(imVolumeUp_MouseLeftButtonDown);

            imVolumeDown.MouseEnter += new MouseEventHandler(imVolumeDown_MouseEnter);
            imVolumeDown.MouseLeave += new MouseEventHandler(imVolumeDown_MouseLeave);
            imVolumeDown.MouseLeftButtonDown += new MouseButtonEventHandler(imVolumeDown_MouseLeftButtonDown);

            this.IsVisibleChanged += new DependencyPropertyChangedEventHandler(PanelForm_IsVisibleChanged);

            // The login code label reuses the About button's handlers. Hovering over it swaps the
            // About image, and clicking it opens the About window.
            lbLoginCode.MouseEnter += new MouseEventHandler(imAbout_MouseEnter);
            lbLoginCode.MouseLeave += new MouseEventHandler(imAbout_MouseLeave);
            lbLoginCode.MouseLeftButtonDown += new MouseButtonEventHandler(imAbout_MouseLeftButtonDown);

            // Windows raises this event when monitors are added, removed or reconfigured. The
            // handler runs CheckMonitors again so the Mirror Extend option follows the new monitor
            // count.
            SystemEvents.DisplaySettingsChanged += new EventHandler(SystemEvents_DisplaySettingsChanged);

            // Only the language is read here. When the registry key is missing, Language keeps its
            // unset value and the Status labels fall back to their default texts.
            RegistryKey Pg_RegKey = Registry.CurrentUser.OpenSubKey(InitWindow.RegKey, true);
            if (Pg_RegKey != null)
            {
                //default language
                Language = Convert.ToString(Pg_RegKey.GetValue("Language", "English"));
                Pg_RegKey.Close();
            }

            ChangeLocation();
            // Sets the isAllow and web page flags that the visibility checks below read, and posts
            // the AutoAdj value from the ini file.
            FunctionSwitch();
            // This first call sees the field defaults, which select mirror main, so with one
            // monitor it only hides Mirror Extend. RestoreSetting calls it again after loading any
            // saved mode.
            CheckMonitors();
            ResetLanguage();
            ChangeFontSize();
            LoadImage();

            // Gestures are added to the static commands and bound to this window's handlers.
            // Ctrl+F toggles statistics, Ctrl+V shows the internal version and Esc leaves area
            // mirroring.
            scShowFPSCommand.InputGestures.Add(new KeyGesture(Key.F, ModifierKeys.Control));
            this.CommandBindings.Add(new CommandBinding(scShowFPSCommand, scShowFPS));

            scShowInternalVerCommand.InputGestures.Add(new KeyGesture(Key.V, ModifierKeys.Control));
            this.CommandBindings.Add(new CommandBinding(scShowInternalVerCommand, scShowVersion));

            scEscZoomInCommand.InputGestures.Add(new KeyGesture(Key.Escape));
            this.CommandBindings.Add(new CommandBinding(scEscZoomInCommand, scEscZoomIn));

            // None of the calls above assign isAllowAdvanceSetting, so it still holds its initial
            // true here and the Advanced Options item starts visible.
            if(isAllowAdvanceSetting)
            	this.MenuAdvOptions.Visibility = Visibility.Visible;
	        else
		        this.MenuAdvOptions.Visibility = Visibility.Collapsed;
            // Both flags come from Functions.ini through FunctionSwitch, and both stay off when
            // the file or the key is missing.
            if (isAllowExtendMode)
                this.MenuExtend.Visibility = Visibility.Visible;
            else
                this.MenuExtend.Visibility = Visibility.Collapsed;
	        if (isWebPageSetup)
	            this.MenuWebPage.Visibility = Visibility.Visible;
	        else
		        this.MenuWebPage.Visibility = Visibility.Collapsed;

            // When AutoSave is on, RestoreSetting also posts the loaded options to the engine
            // itself.
            RestoreSetting();

            // A DispatcherTimer raises Tick on the UI thread, so Timer_Tick can set the label
            // directly. The first update arrives after one second, and until then the label shows
            // its XAML content.
            Timer = new DispatcherTimer();
            Timer.Interval = TimeSpan.FromSeconds(1);
            Timer.Tick += new EventHandler(Timer_Tick);
            Timer.Start();
        }

        void SystemEvents_DisplaySettingsChanged(object sender, EventArgs e)
        {
            CheckMonitors();
        }

        /// <summary>
        /// Keeps the Mirror Extend option consistent with the monitor count. With more than one
        /// monitor, the item is shown and nothing else changes. With one monitor, a selected mirror
        /// extend mode (both flags false) is switched to mirror main, posted and recoloured, and
        /// then the item is hidden.
        /// </summary>
        private void CheckMonitors()
        {
            // The Windows Forms SystemInformation.MonitorCount gives the number of display
            // monitors on the desktop.
            int count = System.Windows.Forms.SystemInformation.MonitorCount;
            if (count > 1)
            {
                MirrorExtendDisplay.Visibility = Visibility.Visible;
                return;
            }
            else if ((m_bExtendedMode == false) && (m_bMirrorMainDisplay == false))
            {
                // Both flags false means mirror extend, and other methods in this class then read
                // the second entry of Screen.AllScreens, which needs two screens. Switching to
                // mirror main keeps the capture on the primary screen.
                m_bMirrorMainDisplay = true;

                PeerMedia.NotificationManagerManaged nManager = PeerMedia.NotificationManagerManaged.defaultNotificationManager();

                Dictionary<string, object> Val1 = new Dictionary<string, object>();
                Val1.Add("VALUE", m_bExtendedMode);
                // Extended is posted before MirrorMain, in the same order the menu handlers use.
                nManager.PostNotification("PM_Desktop_Extended", Val1);

                Dictionary<string, object> Val2 = new Dictionary<string, object>();
                Val2.Add("VALUE", m_bMirrorMainDisplay);
                nManager.PostNotification("PM_Desktop_MirrorMain", Val2);

                // change menu display
                MenuExtend.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Black);
                // Only the Mirror item and the Mirror Main item are red, which matches the mode
                // that was just set.
                MenuMirror.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Red);
                MirrorExtendDisplay.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Black);
                MirrorMainDisplay.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Red);
            }
                // Runs only with one monitor, whether or not the fallback above ran, because the
                // multi-monitor branch returns before reaching this line.
                MirrorExtendDisplay.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Reads AutoSave and, when it is true, every saved option, then applies them through
        /// CheckMonitors and PostSetting. If AutoSave has never been written, the current value
        /// (false by default) is stored so later runs find it, and nothing else is loaded.
        /// </summary>
        public void RestoreSetting()
        {
            RegistryKey Pg_RegKey = Registry.CurrentUser.OpenSubKey(RegKey, true);
            if (Pg_RegKey != null)
            {

                object res = Pg_RegKey.GetValue("AutoSave");

                // A null result means the value is absent. A value that is present but false skips
                // loading the options.
                if (res != null)
                {
                    m_bAutoSave = Convert.ToBoolean(Pg_RegKey.GetValue("AutoSave"));
                    if (m_bAutoSave == true)
                    {
                        // An option missing from the key converts to false or 0, because
                        // Convert.ToBoolean and Convert.ToInt32 return those for null. For
                        // example, a missing FPSConstraint gives 0 rather than the default of 35.
                        m_bAutoAdj = Convert.ToBoolean(Pg_RegKey.GetValue("AutoAdj"));
                        m_bMirrorMainDisplay = Convert.ToBoolean(Pg_RegKey.GetValue("MirrorMain"));
                        m_bExtendedMode = Convert.ToBoolean(Pg_RegKey.GetValue("ExtendMode"));
                        bDisableAero = Convert.ToBoolean(Pg_RegKey.GetValue("DisableAero"));
                        bEnableHWEncoder = Convert.ToBoolean(Pg_RegKey.GetValue("EnableHWEncoder"));
                        iHWEncIdx = Convert.ToInt32(Pg_RegKey.GetValue("HWEncIdx"));

                        iFPSConstraint = Convert.ToInt32(Pg_RegKey.GetValue("FPSConstraint"));
                        iEO_BitRate = Convert.ToInt32(Pg_RegKey.GetValue("EO_BitRate"));
                        iEO_ProfileIdx = Convert.ToInt32(Pg_RegKey.GetValue("EO_Profile"));
                        bDisableOverlayBlending = Convert.ToBoolean(Pg_RegKey.GetValue("DisableOverlayBlending"));
                        // A restored nonzero CurnRatio stops OnInitRatio from deriving a ratio
                        // from the device's resolution later on.
                        CurnRatio = Convert.ToInt32(Pg_RegKey.GetValue("AspectRatio"));
                        m_bAutoRatio = Convert.ToBoolean(Pg_RegKey.GetValue("AutoRatio"));
                        // A saved mirror-extend mode needs a second monitor. With one, CheckMonitors
                        // falls back to mirror main, as it does when a monitor is removed.
                        CheckMonitors();

                        // Runs after CheckMonitors, so the mode flags it posts already include any
                        // fallback to mirror main.
                        PostSetting();
                    }
                }
                else
                {
                    // The first write of AutoSave. The saved options are written only later, by
                    // SaveSetting, once AutoSave has been switched on.
                    Pg_RegKey.SetValue("AutoSave", m_bAutoSave);
                }
                Pg_RegKey.Close();
            }
        }

        /// <summary>
        /// RestoreSetting's counterpart: writes AutoSave and, while it is on, every value that
        /// RestoreSetting reads, under the same names.
        /// </summary>
        public void SaveSetting()
        {
            // Opens the key for writing. If the key is missing, nothing is saved.
            RegistryKey Pg_RegKey = Registry.CurrentUser.OpenSubKey(RegKey, true);
            if (Pg_RegKey != null)
            {
                Pg_RegKey.SetValue("AutoSave", m_bAutoSave);
                // With AutoSave off, only the flag itself is stored. The option values from an
                // earlier save stay in the key, but RestoreSetting does not load them.
                if (m_bAutoSave == true)
                {
                    Pg_RegKey.SetValue("AutoAdj", m_bAutoAdj);
                    Pg_RegKey.SetValue("MirrorMain", m_bMirrorMainDisplay);
                    Pg_RegKey.SetValue("ExtendMode", m_bExtendedMode);
                    Pg_RegKey.SetValue("DisableAero", bDisableAero);
                    Pg_RegKey.SetValue("EnableHWEncoder", bEnableHWEncoder);
                    Pg_RegKey.SetValue("HWEncIdx", iHWEncIdx);
                    Pg_RegKey.SetValue("FPSConstraint", iFPSConstraint);
                    Pg_RegKey.SetValue("EO_BitRate", iEO_BitRate);
                    Pg_RegKey.SetValue("EO_Profile", iEO_ProfileIdx);
                    Pg_RegKey.SetValue("DisableOverlayBlending", bDisableOverlayBlending);
                    Pg_RegKey.SetValue("AspectRatio", CurnRatio);
                    Pg_RegKey.SetValue("AutoRatio", m_bAutoRatio);
                }
                Pg_RegKey.Close();
            }
        }

        /// <summary>
        /// Posts the restored or chosen options to the engine.
        /// </summary>
        public void PostSetting()
        {
            // All options go out as separate notifications through the one default manager, most
            // of them as a dictionary with a single VALUE entry.
            PeerMedia.NotificationManagerManaged nManager = PeerMedia.NotificationManagerManaged.defaultNotificationManager();
            
            Dictionary<string, object> Val1 = new Dictionary<string, object>();
            Val1.Add("VALUE", bDisableAero);
            nManager.PostNotification("Desktop_Win_Options_DisableAero", Val1);

            Dictionary<string, object> Val2 = new Dictionary<string, object>();
            Val2.Add("VALUE", iFPSConstraint);
            // Sent as an int, so a value restored as 0 is posted as 0.
            nManager.PostNotification("PM_Feature_Video_FPS", Val2);

            string strFilterName = "Default";
            string strEncoderName = "Default";
            // Only this combination selects the named filter and encoder. Any other index, or the
            // encoder being off, leaves both names as Default.
            if (bEnableHWEncoder == true && iHWEncIdx == 1)
            {
                strFilterName = "VSP_Filter_IPPNV12";
                strEncoderName = "VideoStream_Encoder_Video_MFX264";
            }
            
            Val2 = new Dictionary<string, object>();
            Val2.Add("VALUE", strEncoderName);
            nManager.PostNotification("PM_VSP_VSVideoEncoder_Name", Val2);

            Val2 = new Dictionary<string, object>();
            Val2.Add("VALUE", strFilterName);
            nManager.PostNotification("PM_VSP_VSPFilter_Name", Val2);

            // Collects one bit per option added to Val2: 16384 for a profile and 2 for a bit rate.
            // For example, profile index 2 with bit rate 4000 gives flags 16386, with Profile 2
            // and BitRate 4000. Profile 0 with bit rate 0 sends only Flags 0.
            uint uiFlags = 0;

            Val2 = new Dictionary<string, object>();
            
            // Indexes 1 to 4 are passed through as the profile number. Any other nonzero index
            // sets the flag bit but adds no Profile entry.
            if (iEO_ProfileIdx != 0)
            {
                uiFlags |= 16384;
                if (iEO_ProfileIdx == 1)
                    Val2.Add("PM_VS_VideoEncoder_Option_Profile", 1);
                else if (iEO_ProfileIdx == 2)
                    Val2.Add("PM_VS_VideoEncoder_Option_Profile", 2);
                else if (iEO_ProfileIdx == 3)
                    Val2.Add("PM_VS_VideoEncoder_Option_Profile", 3);
                else if (iEO_ProfileIdx == 4)
                    Val2.Add("PM_VS_VideoEncoder_Option_Profile", 4);
            }

            // The initial -1 is nonzero, so it is sent with bit 2 unless a restored value of 0
            // replaces it.
            if (iEO_BitRate != 0)
            {
                uiFlags |= 2;
                Val2.Add("PM_VS_VideoEncoder_Option_BitRate", iEO_BitRate);
            }
               
            // Flags is stored as the uint built above, not as an int.
            Val2.Add("PM_VS_VideoEncoder_Option_Flags", uiFlags);

            nManager.PostNotification("PM_VS_VideoEncoder_OptionSet_OEM", Val2);  

            Val1 = new Dictionary<string, object>();
            // The engine option means blending is on, so the disable flag is inverted here.
            if (bDisableOverlayBlending)
                Val1.Add("VALUE", false);
            else
                Val1.Add("VALUE", true);
            nManager.PostNotification("PM_Desktop_Config_Overlay_Blending", Val1);

            // The mode flags and the auto adjust flag are posted last, in the same order
            // CheckMonitors and the mode menu items use.
            Dictionary<string, object> Val3 = new Dictionary<string, object>();
            Val3.Add("VALUE", m_bExtendedMode);
            nManager.PostNotification("PM_Desktop_Extended", Val3);

            Dictionary<string, object> Val4 = new Dictionary<string, object>();
            Val4.Add("VALUE", m_bMirrorMainDisplay);
            nManager.PostNotification("PM_Desktop_MirrorMain", Val4);

            Dictionary<string, object> Val5 = new Dictionary<string, object>();
            Val5.Add("VALUE", m_bAutoAdj);
            nManager.PostNotification("PM_Desktop_Auto_Adjust", Val5);
        }

        /// <summary>
        /// Ctrl+F handler. It flips m_bCalStat and sends the new value to the peer as
        /// Cal_Statistics. The reply goes to OnReturnSetRes, which ignores it.
        /// </summary>
        private void scShowFPS(object target, ExecutedRoutedEventArgs e)
        {
            if (m_bCalStat == true)
                m_bCalStat = false;
            else
                m_bCalStat = true;

           
            Dictionary<string, object> inData = new Dictionary<string, object>();
            inData["Cal_Statistics"] = m_bCalStat;

            GmailSetting.m_pCommandManager.IssueAuthorizedCommand(this.Record, "PMS_Command_Cal_Statistics", inData, OnReturnSetRes);

        }

        /// <summary>
        /// Ctrl+V handler. It shows the InternalVersion Version value from Functions.ini in a
        /// message box, and does nothing when the file is missing.
        /// </summary>
        private void scShowVersion(object target, ExecutedRoutedEventArgs e)
        {
            if (File.Exists(InitWindow.UIFolder + "\\Functions.ini"))
            {
                GetIniFile ui_functions = new GetIniFile(InitWindow.UIFolder + "\\Functions.ini");
                String info = "Version: " + ui_functions.GetStrValue("InternalVersion", "Version", "");
                System.Windows.MessageBox.Show(info, "Internal Version");

                // The ini reader is disposed after the message box closes, because Show blocks
                // until the user dismisses it.
                ui_functions.Dispose();

            }

            
        }

        /// <summary>
        /// Esc handler. It acts only while area mirroring is on: it clears the flag, turns both
        /// zoom items black and posts false. Unlike BackToMirror, it leaves the visibility of the
        /// Back to Mirror item unchanged.
        /// </summary>
        private void scEscZoomIn(object target, ExecutedRoutedEventArgs e)
        {	
            if (m_bMirrorSpecificArea)
            {
                m_bMirrorSpecificArea = false;
                MirrorSpecificArea.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Black);
                MenuZoomIn.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Black);

                PeerMedia.NotificationManagerManaged nManager = PeerMedia.NotificationManagerManaged.defaultNotificationManager();

                Dictionary<string, object> Val = new Dictionary<string, object>();
                Val.Add("VALUE", m_bMirrorSpecificArea);
                nManager.PostNotification("PM_Desktop_MirrorArea", Val);
            }
            
        }

        /// <summary>
        /// Each time the window is shown, it refreshes the login code, asks the peer for mute,
        /// volume, radio band and resolution, reloads the images, registers the page command
        /// handlers and colours the mode menu. Hiding it removes those handlers, so each show is
        /// paired with one removal.
        /// </summary>
        private void PanelForm_IsVisibleChanged(Object sender, DependencyPropertyChangedEventArgs e)
        {
            if (this.IsVisible)
            {
                this.lbLoginCode.Content = m_loginCode;
                // These getters ignore their argument. The replies arrive later in OnReturnGetRes,
                // and in OnInitRatio for initRatio.
                this.getAudioMute(0);
                this.getAudioVolume(0);
                this.getRadioBand(0);
                this.initRatio();
	            // Resets the mute image to the unmuted picture. The GetAudioMute reply redraws it
	            // from the peer's real state once that reply is handled.
	            LoadImage();
                SetupCommandListener();
                // In extend mode only Extend is red. Otherwise Mirror is red, together with
                // whichever of Mirror Main or Mirror Extend matches m_bMirrorMainDisplay.
                if (m_bExtendedMode)
                {
                    MenuExtend.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Red);
                    MenuMirror.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Black);
                    MirrorMainDisplay.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Black);
                    MirrorExtendDisplay.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Black);
                }
                else
                {
                    MenuExtend.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Black);
                    MenuMirror.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Red);

                    if (m_bMirrorMainDisplay)
                    {
                        MirrorMainDisplay.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Red);
                        MirrorExtendDisplay.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Black);
                    }
                    else
                    {
                        MirrorMainDisplay.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Black);
                        MirrorExtendDisplay.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Red);
                    }
                }
                // Holds the UI thread for two seconds before the handler returns, so the window
                // neither repaints nor takes input during that time.
                Thread.Sleep(2000);
            }
            else
            {
                RemoveCommandListener();           
            }
            
        }

        /// <summary>
        /// Selects presentation mode locally by swapping both button images and setting the flag
        /// pair. Nothing is posted here. The encoder profile goes out when the setup button or a
        /// mode menu item is used.
        /// </summary>
        private void imPresentationMode_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Uri img = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Buttons\PresentationMode_D.png", UriKind.Absolute);
            ImageSource src = new BitmapImage(img);
            imPresentationMode.Source = src;
            img = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Buttons\VideoMode.png", UriKind.Absolute);
            src = new BitmapImage(img);
            imVideoMode.Source = src;

            IsVideoMode = false;
            IsPresentationMode = true;
        }

        /// <summary>
        /// Shows the down image while presentation mode is selected and the normal image otherwise,
        /// so the selection stays visible after hovering.
        /// </summary>
        private void imPresentationMode_MouseLeave(object sender, MouseEventArgs e)
        {
            Uri img;
            ImageSource src;
            if (IsPresentationMode == true)
            {
                img = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Buttons\PresentationMode_D.png", UriKind.Absolute);
                src = new BitmapImage(img);
                imPresentationMode.Source = src;
            }
            else
            {
                img = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Buttons\PresentationMode.png", UriKind.Absolute);
                src = new BitmapImage(img);
                imPresentationMode.Source = src;
            }
        }

        /// <summary>
        /// Shows the down image on hover whether or not the mode is selected.
        /// </summary>
        private void imPresentationMode_MouseEnter(object sender, MouseEventArgs e)
        {
            Uri img = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Buttons\PresentationMode_D.png", UriKind.Absolute);
            ImageSource src = new BitmapImage(img);
            imPresentationMode.Source = src;
        }

        /// <summary>
        /// The video counterpart of the presentation button: it swaps both images and sets
        /// IsVideoMode true without posting anything.
        /// </summary>
        private void imVideoMode_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Uri img = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Buttons\VideoMode_D.png", UriKind.Absolute);
            ImageSource src = new BitmapImage(img);
            imVideoMode.Source = src;
            img = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Buttons\PresentationMode.png", UriKind.Absolute);
            src = new BitmapImage(img);
            imPresentationMode.Source = src;

            IsVideoMode = true;
            IsPresentationMode = false;
        }

        /// <summary>
        /// Shows the down image while video mode is selected and the normal image otherwise.
        /// </summary>
        private void imVideoMode_MouseLeave(object sender, MouseEventArgs e)
        {
            Uri img;
            ImageSource src;
            if (IsVideoMode == true)
            {
                img = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Buttons\VideoMode_D.png", UriKind.Absolute);
                src = new BitmapImage(img);
                imVideoMode.Source = src;
            }
            else
            {
                img = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Buttons\VideoMode.png", UriKind.Absolute);
                src = new BitmapImage(img);
                imVideoMode.Source = src;
            }
        }

        private void imVideoMode_MouseEnter(object sender, MouseEventArgs e)
        {
            Uri img = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Buttons\VideoMode_D.png", UriKind.Absolute);
            ImageSource src = new BitmapImage(img);
            imVideoMode.Source = src;
        }

        /// <summary>
        /// Closing this window saves the settings and ends the whole process, including the setup
        /// window and any running session.
        /// </summary>
        private void PanelForm_Closed(object sender, System.EventArgs e)
        {
            // Saving must come first, because Environment.Exit ends the process and does not
            // return.
            SaveSetting();
            Environment.Exit(0);
        }

        private void PanelForm_LocationChanged(object sender, System.EventArgs e)
        {
        }


        private void brBase_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove works only while the primary button is down and throws
            // InvalidOperationException otherwise, so the check guards the call.
            if (e.LeftButton == MouseButtonState.Pressed) DragMove();
        }

        private void brBase_MouseLeave(object sender, MouseEventArgs e)
        {
        }

        /// <summary>
        /// Shows the pressed image, then lowers the volume by one and sends it to the peer, unless
        /// that would reach 0. The value is also written to the console.
        /// </summary>
        private void imVolumeDown_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Uri img = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Playback\VolumeDown_P.png", UriKind.Absolute);
            ImageSource src = new BitmapImage(img);
            imVolumeDown.Source = src;

            // The lower bound is 1. At 2, the volume drops to 1 and 1 is sent. At 1, nothing
            // changes and nothing is sent.
            if (Volume_num-1>0)
            {
                Volume_num--;
                setAudioVolume(Volume_num);
            }
            
            Console.WriteLine("Volume = {0}", Volume_num);
        }

        /// <summary>
        /// Leaving restores the normal image, which also undoes the pressed image left by a click.
        /// </summary>
        private void imVolumeDown_MouseLeave(object sender, MouseEventArgs e)
        {
            Uri img = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Playback\VolumeDown.png", UriKind.Absolute);
            ImageSource src = new BitmapImage(img);
            imVolumeDown.Source = src;
        }

        private void imVolumeDown_MouseEnter(object sender, MouseEventArgs e)
        {
            Uri img = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Playback\VolumeDown_O.png", UriKind.Absolute);
            ImageSource src = new BitmapImage(img);
            imVolumeDown.Source = src;
        }

        /// <summary>
        /// Shows the pressed image, then raises the volume by one and sends it, up to a maximum of
        /// 30.
        /// </summary>
        private void imVolumeUp_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Uri img = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Playback\VolumeUp_P.png", UriKind.Absolute);
            ImageSource src = new BitmapImage(img);
            imVolumeUp.Source = src;

            // At 29, the volume becomes 30 and 30 is sent. At 30, nothing changes and nothing is
            // sent.
            if (Volume_num + 1 < 31)
            {
                Volume_num++;

                setAudioVolume(Volume_num);
            }

            Console.WriteLine("Volume = {0}", Volume_num);
        }

        private void imVolumeUp_MouseLeave(object sender, MouseEventArgs e)
        {
            Uri img = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Playback\VolumeUp.png", UriKind.Absolute);
            ImageSource src = new BitmapImage(img);
            imVolumeUp.Source = src;
        }

        private void imVolumeUp_MouseEnter(object sender, MouseEventArgs e)
        {
            Uri img = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Playback\VolumeUp_O.png", UriKind.Absolute);
            ImageSource src = new BitmapImage(img);
            imVolumeUp.Source = src;
        }

        /// <summary>
        /// Sends the opposite of the local isMute state, 0 to unmute and 1 to mute, then flips the
        /// flag and the image. The flag changes without waiting for the reply, which OnReturnSetRes
        /// ignores.
        /// </summary>
        private void imMute_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Uri img;
            if (isMute == true)
            {

                setAudioMute(0);

                img = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Playback\Mute.png", UriKind.Absolute);
                isMute = false;
            }
            else
            {

                setAudioMute(1);

                img = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Playback\Mute_P.png", UriKind.Absolute);
                isMute = true;
            }
            ImageSource src = new BitmapImage(img);
            imMute.Source = src;    
        }

        /// <summary>
        /// Leaving shows the muted image while muted and the normal image otherwise. Unlike the
        /// volume buttons, this keeps the state visible.
        /// </summary>
        private void imMute_MouseLeave(object sender, MouseEventArgs e)
        {
            Uri img;
            if (isMute == true)
                img = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Playback\Mute_P.png", UriKind.Absolute);
            else
                img = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Playback\Mute.png", UriKind.Absolute);

            ImageSource src  = new BitmapImage(img);
            imMute.Source = src;

        }

        private void imMute_MouseEnter(object sender, MouseEventArgs e)
        {
            Uri img = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Playback\Mute_O.png", UriKind.Absolute);
            ImageSource src = new BitmapImage(img);
            imMute.Source = src;
        }

        /// <summary>
        /// Posts the encoder profile for the current mode (3 for video, 2 for presentation),
        /// colours the mode menu, then asks the peer for its output type and resolution. The menu
        /// is not opened here. The Res reply in OnReturnGetRes opens LeftClickMenu after setting
        /// its colours.
        /// </summary>
        private void imSetup_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Uri img = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Buttons\setup_P.png", UriKind.Absolute);
            ImageSource src = new BitmapImage(img);
            imSetup.Source = src;

            // Places the context menu relative to this window once the resolution reply opens it.
            this.LeftClickMenu.PlacementTarget = this;

            if (IsVideoMode == true)
            {
                Dictionary<string, object> Val1 = new Dictionary<string, object>();
                Val1.Add("VALUE", 3);
                PeerMedia.NotificationManagerManaged nManager = PeerMedia.NotificationManagerManaged.defaultNotificationManager();
                nManager.PostNotification("PM_VS_VideoEncoder_Profile", Val1);

                MenuVideoMode.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Red);
                MenuPresentationMode.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Black);
                                
            }
            else
            {
                Dictionary<string, object> Val1 = new Dictionary<string, object>();
                Val1.Add("VALUE", 2);
                PeerMedia.NotificationManagerManaged nManager = PeerMedia.NotificationManagerManaged.defaultNotificationManager();
                nManager.PostNotification("PM_VS_VideoEncoder_Profile", Val1);

                MenuPresentationMode.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Red);
                MenuVideoMode.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Black);
            }

            // The output type reply decides whether the HDMI resolution submenu or the VGA one is
            // offered. The arguments are not read.
            this.getOutputType(1);
            this.getResolution(1);

       }

        /// <summary>
        /// Shows the normal image while isSetup is false and the down image while it is true.
        /// </summary>
        private void imSetup_MouseLeave(object sender, MouseEventArgs e)
        {
            Uri img;
            ImageSource src;
            if (isSetup == false)
            {

                img = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Buttons\setup.png", UriKind.Absolute);
                src = new BitmapImage(img);
                imSetup.Source = src;
            }
            else
            {

                img = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Buttons\setup_D.png", UriKind.Absolute);
                src = new BitmapImage(img);
                imSetup.Source = src;
            }
        }

        /// <summary>
        /// Both states show the same hover image.
        /// </summary>
        private void imSetup_MouseEnter(object sender, MouseEventArgs e)
        {
            Uri img;
            ImageSource src;
            if (isSetup == false)
            {
                img = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Buttons\setup_O.png", UriKind.Absolute);
                src = new BitmapImage(img);
                imSetup.Source = src;
            }
            else
            {

                img = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Buttons\setup_O.png", UriKind.Absolute);
                src = new BitmapImage(img);
                imSetup.Source = src;
            }
        }

        /// <summary>
        /// Unlike the presentation button, this posts profile 2 at once and updates the flags and
        /// menu colours. It does not change the button images.
        /// </summary>
        private void MenuPresentationMode_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            Dictionary<string, object> Val1 = new Dictionary<string, object>();
            Val1.Add("VALUE", 2);
            PeerMedia.NotificationManagerManaged nManager = PeerMedia.NotificationManagerManaged.defaultNotificationManager();
            nManager.PostNotification("PM_VS_VideoEncoder_Profile", Val1);

            IsPresentationMode = true;
            IsVideoMode = false;
            MenuPresentationMode.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Red);
            MenuVideoMode.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Black);   
        }

        /// <summary>
        /// Posts profile 3 at once and marks video mode in the flags and the menu. The button
        /// images stay as they are.
        /// </summary>
        private void MenuVideoMode_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {

            Dictionary<string, object> Val1 = new Dictionary<string, object>();
            Val1.Add("VALUE", 3);
            PeerMedia.NotificationManagerManaged nManager = PeerMedia.NotificationManagerManaged.defaultNotificationManager();
            nManager.PostNotification("PM_VS_VideoEncoder_Profile", Val1);

            IsPresentationMode = false;
            IsVideoMode = true;
            MenuVideoMode.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Red);
            MenuPresentationMode.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Black);            
        }

        /// <summary>
        /// Uses the same play and pause toggle as the Play button. When auto ratio is on, it then
        /// sends the screen-derived ratio if that differs. This step runs whether or not
        /// StartStreaming left the session playing, and nothing is sent when auto ratio is off.
        /// </summary>
        private void MenuPlay_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            this.StartStreaming();
            if (m_bAutoRatio == true)
            {
                int nRatio = this.GetTxAspectRatio();
                if (nRatio != this.CurnRatio)
                {
                    this.setAspectRatio(nRatio);
                    this.CurnRatio = nRatio;
                }
            }
        }

        /// <summary>
        /// StopStreaming leaves the Stop image pressed, and this puts the normal image back. Unlike
        /// the Stop button, it does not reset the current mode items.
        /// </summary>
        private void MenuStop_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            this.StopStreaming();
            Uri img = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Playback\Stop.png", UriKind.Absolute);
            ImageSource src = new BitmapImage(img);
            imStop.Source = src;
        }

        /// <summary>
        /// Selects extend mode (true, false), posts both flags and makes only Extend red.
        /// </summary>
        private void MenuExtend_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            m_bExtendedMode = true;
            m_bMirrorMainDisplay = false;

            PeerMedia.NotificationManagerManaged nManager = PeerMedia.NotificationManagerManaged.defaultNotificationManager();

            Dictionary<string, object> Val1 = new Dictionary<string, object>();
            Val1.Add("VALUE", m_bExtendedMode);
            nManager.PostNotification("PM_Desktop_Extended", Val1);

            Dictionary<string, object> Val2 = new Dictionary<string, object>();
            Val2.Add("VALUE", m_bMirrorMainDisplay);
            nManager.PostNotification("PM_Desktop_MirrorMain", Val2);

            // change menu display
            MenuExtend.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Red);
            MenuMirror.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Black);
            MirrorExtendDisplay.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Black);
            MirrorMainDisplay.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Black);

        }

        /// <summary>
        /// Selects mirror main (false, true), posts both flags and makes Mirror and Mirror Main
        /// red.
        /// </summary>
        private void MirrorMainDisplay_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            m_bExtendedMode = false;
            m_bMirrorMainDisplay = true;

            PeerMedia.NotificationManagerManaged nManager = PeerMedia.NotificationManagerManaged.defaultNotificationManager();

            Dictionary<string, object> Val1 = new Dictionary<string, object>();
            Val1.Add("VALUE", m_bExtendedMode);
            nManager.PostNotification("PM_Desktop_Extended", Val1);

            Dictionary<string, object> Val2 = new Dictionary<string, object>();
            Val2.Add("VALUE", m_bMirrorMainDisplay);
            nManager.PostNotification("PM_Desktop_MirrorMain", Val2);

            // change menu display
            MenuExtend.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Black);
            MenuMirror.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Red);
            MirrorExtendDisplay.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Black);
            MirrorMainDisplay.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Red);
        }

        /// <summary>
        /// Selects mirror extend (false, false). CheckMonitors turns this back into mirror main
        /// when only one monitor remains.
        /// </summary>
        private void MirrorExtendDisplay_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            m_bExtendedMode = false;
            m_bMirrorMainDisplay = false;

            PeerMedia.NotificationManagerManaged nManager = PeerMedia.NotificationManagerManaged.defaultNotificationManager();

            Dictionary<string, object> Val1 = new Dictionary<string, object>();
            Val1.Add("VALUE", m_bExtendedMode);
            nManager.PostNotification("PM_Desktop_Extended", Val1);

            Dictionary<string, object> Val2 = new Dictionary<string, object>();
            Val2.Add("VALUE", m_bMirrorMainDisplay);
            nManager.PostNotification("PM_Desktop_MirrorMain", Val2);

            // change menu display
            MenuExtend.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Black);
            MenuMirror.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Red);
            MirrorExtendDisplay.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Red);
            MirrorMainDisplay.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Black);
        }

        /// <summary>
        /// Toggles area mirroring. Turning it on opens a maximized selection form on the captured
        /// screen, hides this window and posts true. Turning it off only recolours the two zoom
        /// items and posts false.
        /// </summary>
        private void MirrorSpecificArea_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            if (m_bMirrorSpecificArea == true)
            {
                m_bMirrorSpecificArea = false;
                MirrorSpecificArea.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Black);
                MenuZoomIn.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Black);
            }
            else
            {
                m_bMirrorSpecificArea = true;
                MirrorSpecificArea.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Red);
                MenuZoomIn.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Red);
                DesktopAreaSelectionForm = new Form1();
		        DesktopAreaSelectionForm.InstanceRef = this;
                DesktopAreaSelectionForm.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
                // In mirror main mode the form starts at the primary screen's origin. In any other
                // mode it starts at the second entry of Screen.AllScreens, which needs at least
                // two screens.
                if(m_bMirrorMainDisplay == true)
                {
                    DesktopAreaSelectionForm.Location = new System.Drawing.Point(0,0);
                }
                else
                {
                    System.Windows.Forms.Screen [] sc;
                    sc = System.Windows.Forms.Screen.AllScreens;
                    DesktopAreaSelectionForm.Location = sc[1].Bounds.Location;
                }
                // With a manual start position and maximized state set before Show, the form opens
                // filling the screen that contains its location.
                DesktopAreaSelectionForm.WindowState = System.Windows.Forms.FormWindowState.Maximized;
                // Hiding raises IsVisibleChanged, which removes the PageUp and PageDown handlers
                // while the selection is in progress.
                this.Hide();
                DesktopAreaSelectionForm.Show();
            }

            // Posted in both branches. When turning on, true is posted as soon as the selection
            // form has been shown.
            PeerMedia.NotificationManagerManaged nManager = PeerMedia.NotificationManagerManaged.defaultNotificationManager();

            Dictionary<string, object> Val = new Dictionary<string, object>();
            Val.Add("VALUE", m_bMirrorSpecificArea);
            nManager.PostNotification("PM_Desktop_MirrorArea", Val);
        }

        private void BackToMirror_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            // Zoom ends: the flag, this item and the Zoom In and Mirror Specific Area colours are
            // reset. Form1 raises this Click too, for Esc or a click without a drag.
            m_bMirrorSpecificArea = false;
            BackToMirror.Visibility = Visibility.Collapsed;
            MirrorSpecificArea.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Black);
            MenuZoomIn.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Black);

            Dictionary<string, object> Val = new Dictionary<string, object>();
            Val.Add("VALUE", m_bMirrorSpecificArea);
            PeerMedia.NotificationManagerManaged nManager = PeerMedia.NotificationManagerManaged.defaultNotificationManager();
            nManager.PostNotification("PM_Desktop_MirrorArea", Val);
        }

        /// <summary>
        /// Toggles automatic resolution adjustment, sets the item's colour and fixed header text,
        /// and posts each change as PM_Desktop_Auto_Adjust.
        /// </summary>
        private void MenuAutoAdj_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            if(m_bAutoAdj == true )
            {
                m_bAutoAdj = false;
                MenuAutoAdj.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Black);
                MenuAutoAdj.Header = "Auto Adj. Res. OFF";

            }
            else
            {
                m_bAutoAdj = true;

                MenuAutoAdj.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Red);
                MenuAutoAdj.Header = "Auto Adj. Res. ON";
            }

            Dictionary<string, object> Val = new Dictionary<string, object>();
            Val.Add("VALUE", m_bAutoAdj);
            PeerMedia.NotificationManagerManaged nManager = PeerMedia.NotificationManagerManaged.defaultNotificationManager();
            nManager.PostNotification("PM_Desktop_Auto_Adjust", Val);
        }

        /// <summary>
        /// Only flips the flag and relabels the item. Nothing is written now; the value takes
        /// effect when SaveSetting runs as the window closes.
        /// </summary>
        private void MenuAutoSave_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            if(m_bAutoSave == true )
            {
                m_bAutoSave = false;
                MenuAutoSave.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Black);
                MenuAutoSave.Header = "Auto Save OFF";
            }
            else
            {
                m_bAutoSave = true;

                MenuAutoSave.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Red);
                MenuAutoSave.Header = "Auto Save ON";
            }
        }

        /// <summary>
        /// Closes any About window opened earlier from here and opens a fresh one at its default
        /// position. The About button also applies the placement from Position.ini.
        /// </summary>
        private void MenuInformation_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            if (af == null)
            {
                af = new AboutForm();
            }
            else
            {
                af.Close();
                af = new AboutForm();
            }
            af.Show();
        }

        /// <summary>
        /// Asks for confirmation, with Yes as the default. On Yes it resets the mode items, stops
        /// any session, clears area mirroring, hides this panel and brings back the setup window,
        /// then restarts the belongings scan. The window is hidden, not closed, so PanelForm_Closed
        /// and its save and process exit do not run.
        /// </summary>
        private void MenuExit_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            Uri img;
            ImageSource src;
            MessageBoxResult result = System.Windows.MessageBox.Show("Do you really want to exit?", "Confirm exit", MessageBoxButton.YesNo, MessageBoxImage.Exclamation, MessageBoxResult.Yes);
            if (result == MessageBoxResult.Yes)
            {
                this.MenuCurrentMode.Visibility = Visibility.Collapsed;
                this.MenuPC2TVMode.Visibility = Visibility.Visible;
                
                img = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Buttons\Exit_P.png", UriKind.Absolute);
                src = new BitmapImage(img);
                imClose.Source = src;
                // The session steps run only when a session exists. StopMedia runs before the
                // video window closes, and the Play controls and Advanced Options are reset as in
                // StopStreaming.
                if(m_pShowVideo != null)
                {
                    this.isPlayStreaming = false;
                    img = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Playback\Play.png", UriKind.Absolute);
                    src = new BitmapImage(img);
                    imPlay.Source = src;
                    MenuPlay.Header = "Play";
                    imPlay.ToolTip = "Play";

                    GmailSetting.m_pPMPlayer.StopMedia();
                    m_pShowVideo.Close();
                    m_pShowVideo = null;
                    
                    if( isAllowAdvanceSetting == true )
                        MenuAdvOptions.Visibility = Visibility.Visible;

                    // A failure while loading the disconnect image is swallowed so the rest of the
                    // exit still runs.
                    try
                    {
                        img = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Disconnect_logo.png", UriKind.Absolute);
                        src = new BitmapImage(img);
                        imConnectStatus.Source = src;
                  }
                  catch
                   {
                      // ignored
                  }
                }
		// Area mirroring is cleared and false is posted even when there was no session, and the
		// three zoom items are hidden.
		m_bMirrorSpecificArea = false;
                 Dictionary<string, object> Val = new Dictionary<string, object>();
                 Val.Add("VALUE", m_bMirrorSpecificArea);
                 PeerMedia.NotificationManagerManaged nManager = PeerMedia.NotificationManagerManaged.defaultNotificationManager();
                 nManager.PostNotification("PM_Desktop_MirrorArea", Val);
                 MenuZoomIn.Visibility = Visibility.Collapsed;
                MirrorSpecificArea.Visibility = Visibility.Collapsed;
                BackToMirror.Visibility = Visibility.Collapsed;

                // Hides the panel that InitWindow.MainPanel refers to, then shows the setup window
                // in the normal state and in the taskbar.
                InitWindow.MainPanel.Hide();
                InitWindow.SetupWindowSF.WindowState = System.Windows.WindowState.Normal;
                InitWindow.SetupWindowSF.ShowInTaskbar = true;
                // Centres the setup window on the primary screen. For example, a screen 1920 wide
                // and a window 500 wide give Left = 960 - 250 = 710, and Top is found the same
                // way.
                InitWindow.SetupWindowSF.Left = SystemParameters.PrimaryScreenWidth / 2 - InitWindow.SetupWindowSF.Width / 2;
                InitWindow.SetupWindowSF.Top = SystemParameters.PrimaryScreenHeight / 2 - InitWindow.SetupWindowSF.Height / 2;

                // The belongings manager comes from the shared player, and scanning starts again
                // each time the panel is left this way.
                BelongingsManagerManaged pBelongingsMgr = GmailSetting.m_pPMPlayer.GetBelongingsManager();
                pBelongingsMgr.StartScanBelongings();
            }
        }

        /// <summary>
        /// Each resolution item sends its ResolutionEnum value through setResolution, which also
        /// posts it with SendRTD1185Res. The red mark moves only when the next Res reply arrives.
        /// </summary>
        private void r_NTSC_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            this.setResolution((int)ResolutionEnum.NTSC);
        }

        private void r_PAL_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            this.setResolution((int)ResolutionEnum.PAL);
        }

        private void r_480P_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            this.setResolution((int)ResolutionEnum._480P);
        }

        private void r_576P_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            this.setResolution((int)ResolutionEnum._576P);
        }

        private void r_720P_50_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            this.setResolution((int)ResolutionEnum._720P_50Hz);
        }

        private void r_720P_60_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            this.setResolution((int)ResolutionEnum._720P_60Hz);
        }

        private void r_1080i_50_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            this.setResolution((int)ResolutionEnum._1080i_50Hz);
        }

        private void r_1080i_60_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            this.setResolution((int)ResolutionEnum._1080i_60Hz);
        }

        private void r_1080P_50_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            this.setResolution((int)ResolutionEnum._1080P_50Hz);
        }

        private void r_1080P_60_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            this.setResolution((int)ResolutionEnum._1080P_60Hz);
        }

        private void r_800X600_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            this.setResolution((int)ResolutionEnum._800X600);
        }

        private void r_1024X768_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            this.setResolution((int)ResolutionEnum._1024X768);
        }

        private void r_1280X800_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            this.setResolution((int)ResolutionEnum._1280X800);
        }

        private void r_1280X1024_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            this.setResolution((int)ResolutionEnum._1280X1024);
        }

        private void r_1366X768_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            this.setResolution((int)ResolutionEnum._1366X768);
        }

        /// <summary>
        /// Opens one of two pages on the peer's address in the default browser, chosen by the
        /// DefaultWebPage switch from Functions.ini. The address comes from
        /// InitWindow.MainPanel.Record rather than from this.Record.
        /// </summary>
        private void webConfiguration_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
		if(isDefaultWebPage==true)
        		System.Diagnostics.Process.Start("http://" + InitWindow.MainPanel.Record.m_Address + "/remote/setup.html");
		else
			System.Diagnostics.Process.Start("http://" + InitWindow.MainPanel.Record.m_Address + "/remote/admin.html");
        }

        /// <summary>
        /// Opens the remote page on the same address through the shell's default handler for the
        /// scheme.
        /// </summary>
        private void webRemote_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            System.Diagnostics.Process.Start("http://" + InitWindow.MainPanel.Record.m_Address + "/remote");
        }

        /// <summary>
        /// The delegate type that Dispatcher.Invoke needs in order to run NewVideoAction.
        /// </summary>
        private delegate void NewVideoDelegate();

        private void NewVideoAction()
        {
            this.m_pShowVideo.Show();
        }

        /// <summary>
        /// Dispatcher.Invoke runs NewVideoAction on the UI thread and waits for it, so this can be
        /// called from a thread other than the UI thread. m_pShowVideo must already exist;
        /// StartStreaming creates it but does not show it.
        /// </summary>
        private void ConnectShowVideo()
        {
            this.Dispatcher.Invoke(new NewVideoDelegate(NewVideoAction), null);
        }

        /// <summary>
        /// Hides the PC2TV item and shows the current mode item, labelled from the mode flags, then
        /// toggles play or pause.
        /// </summary>
        private void imPlay_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
			MenuPC2TVMode.Visibility = Visibility.Collapsed;
						 
					// Extend is checked first, then mirror main. Both flags false gives Mirror
					// Extend, which matches the three pairs the mode menu items set.
					if (m_bExtendedMode == true)
		            	    this.MenuCurrentMode.Header = "Extend Mode";
		            	else if (m_bMirrorMainDisplay == true)
					this.MenuCurrentMode.Header = "Mirror Main";
					else
					    this.MenuCurrentMode.Header = "Mirror Extend";

			this.MenuCurrentMode.Visibility = Visibility.Visible;
            
            StartStreaming();
            // After a successful start or resume, auto ratio sends GetTxAspectRatio's result only
            // when it differs from CurnRatio, while with auto off the stored CurnRatio is always
            // sent again. For example, with auto on, mirror main and a 1280x800 primary screen, a
            // stored 16:9 becomes 16:10, which is sent and stored, and the next play on that
            // screen sends nothing. Pausing skips all of this.
            if (isPlayStreaming == true)
            {
                if (m_bAutoRatio == true)
                {
                    int nRatio = this.GetTxAspectRatio();
                    if (nRatio != this.CurnRatio)
                    {
                        this.setAspectRatio(nRatio);
                        this.CurnRatio = nRatio;
                    }
                }
                else
                {
                    this.setAspectRatio(CurnRatio);
                }
            }
         }

        /// <summary>
        /// Leaving shows Play when not playing and Pause while playing, so the image always shows
        /// the next action.
        /// </summary>
        private void imPlay_MouseLeave(object sender, MouseEventArgs e)
        {
            Uri img;
            ImageSource src;
            if (isPlayStreaming == false)
            {
                img = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Playback\Play.png", UriKind.Absolute);
                src = new BitmapImage(img);
                imPlay.Source = src;
            }
            else
            {
                img = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Playback\Pause.png", UriKind.Absolute);
                src = new BitmapImage(img);
                imPlay.Source = src;
            }
        }

        /// <summary>
        /// Shows the hover version of whichever image matches the playing state.
        /// </summary>
        private void imPlay_MouseEnter(object sender, MouseEventArgs e)
        {
            Uri img;
            ImageSource src;
            if (isPlayStreaming == false)
            {
                img = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Playback\Play_O.png", UriKind.Absolute);
                src = new BitmapImage(img);
                imPlay.Source = src;
            }
            else
            {
                img = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Playback\Pause_O.png", UriKind.Absolute);
                src = new BitmapImage(img);
                imPlay.Source = src;  
            }
        }

        /// <summary>
        /// A play and pause toggle. When not playing, it does nothing beyond the pressed image if
        /// Record is null, starts a new session with PlayMedia if no video window exists, and
        /// otherwise resumes. When playing, it suspends the session and keeps m_pShowVideo, so the
        /// next call resumes.
        /// </summary>
        public void StartStreaming()
        {
            Uri img;
            ImageSource src;
            if (isPlayStreaming == false)
            {
                img = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Playback\Play_P.png", UriKind.Absolute);
                src = new BitmapImage(img);
                imPlay.Source = src; 
                if (Record != null)
                {
                    if (m_pShowVideo == null)
                    {
                        // Port and wanted feature are written into Record before each new
                        // PlayMedia call.
                        Record.m_Port = 6618;
                        Record.m_WantedFeature = 4;

                        PMPlayerError result = GmailSetting.m_pPMPlayer.PlayMedia(Record);
                        // On failure a message box names the error; results not listed below keep
                        // the plain Error text. The method returns with isPlayStreaming false and
                        // m_pShowVideo null, so the next click tries a new session again.
                        if (result != PMPlayerError.PM_SUCCESS)
                        {

                            string strError = "Error";
                            switch(result)
                            {
                                case PMPlayerError.PM_AUTHENTICATIONFAILED:
                                    strError = "Error Code :" + result.ToString() + "-AuthenticationFailed";
                                    break;
                                case PMPlayerError.PM_COMMAND_HANDLERNOTFOUND :
                                    strError = "Error Code :" + result.ToString() + "-Command_HandlerNotFound"; 
                                    break;
                                case PMPlayerError.PM_COMMAND_PARSEERROR:
                                    strError = "Error Code :" + result.ToString() + "-Command_ParseError"; 
                                    break;
                                case PMPlayerError.PM_FEATURENOTSUPPORT:
                                    strError = "Error Code :" + result.ToString() + "-FeatureNotSupport";
                                    break;
                                case PMPlayerError.PM_OTHERERROR:
                                    strError = "Error Code :" + result.ToString() + "-OtherError";
                                    break;
                                case PMPlayerError.PM_RESOURCEALREADYOCCUPIED:
                                    strError = "Connection already occupied";
                                    break;
                                case PMPlayerError.PM_PEERUNREACHABLE:
                                    strError = "Error Code :" + result.ToString() + "-PeerUnreachable";
                                    break;

                             }
                            MessageBox.Show(strError, "Connect fail", MessageBoxButton.OK, MessageBoxImage.Error);

                            return;
                        }
                        // The video window object is created here but not shown; NewVideoAction
                        // shows it when ConnectShowVideo is called.
                        m_pShowVideo = new ShowVideo();
                        isPlayStreaming = true;

                        MenuPlay.Header = "Pause";
                        imPlay.ToolTip = "Pause";
                        // A failure while loading the connecting image is swallowed so the session
                        // state set above still stands.
                        try
                        {
                            img = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Connecting_logo.png", UriKind.Absolute);
                            src = new BitmapImage(img);
                            imConnectStatus.Source = src;
                       }
                        catch
                        {
                            // ignored
                       }
		                // Advanced Options stays hidden while a session exists. StopStreaming and
		                // both exit paths show it again.
		                if( isAllowAdvanceSetting == true )
		                    MenuAdvOptions.Visibility = Visibility.Collapsed;

                        // Zoom items are offered only outside extend mode and only when
                        // Functions.ini enables ZoomIn. Both start black, meaning area mirroring
                        // is off.
                        if (m_bExtendedMode == false)
                        {
                            if( isAllowZoomIn == true )
                            {
                                MenuZoomIn.Visibility = Visibility.Visible;
                                MirrorSpecificArea.Visibility = Visibility.Visible;
                                MenuZoomIn.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Black);
                                MirrorSpecificArea.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Black);
                            }
                        }
                    }
                    else
                    {
                        // A session already exists but is paused, so it is resumed rather than
                        // started again.
                        isPlayStreaming = true;
                        MenuPlay.Header = "Pause";
                        imPlay.ToolTip = "Pause";
                        GmailSetting.m_pPMPlayer.ResumeMedia();
                    }
                }
            }
            else
            {
                // Pausing keeps the session and its video window, so m_pShowVideo stays non-null.
                isPlayStreaming = false;
 
                img = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Playback\Pause_P.png", UriKind.Absolute);
                src = new BitmapImage(img);
                imPlay.Source = src;
                MenuPlay.Header = "Play";
                imPlay.ToolTip = "Play";

                GmailSetting.m_pPMPlayer.SuspendMedia();
            }
        }
        
        /// <summary>
        /// Swaps the current mode item back for the PC2TV item before stopping.
        /// </summary>
        private void imStop_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
	     this.MenuCurrentMode.Visibility = Visibility.Collapsed;
             this.MenuPC2TVMode.Visibility = Visibility.Visible;
             StopStreaming();
        }

        /// <summary>
        /// Tears the session down whatever the state is. StopMedia is called even when no session
        /// exists, the video window is closed when present, Advanced Options comes back, and area
        /// mirroring is cleared, posted and its menu items hidden.
        /// </summary>
        public void StopStreaming()
        {
            Uri img = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Playback\Stop_P.png", UriKind.Absolute);
            ImageSource src   = new BitmapImage(img);
            imStop.Source = src;   
            isPlayStreaming = false;
            img = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Playback\Play.png", UriKind.Absolute);
            src = new BitmapImage(img);
            imPlay.Source = src;
            MenuPlay.Header = "Play";
            imPlay.ToolTip = "Play";

            // Stops the player before closing the video window, the same order used by the exit
            // paths.
            GmailSetting.m_pPMPlayer.StopMedia();
            if (m_pShowVideo != null)
                m_pShowVideo.Close();
            m_pShowVideo = null;

            if(isAllowAdvanceSetting == true )
	            MenuAdvOptions.Visibility = Visibility.Visible;

            try
            {
                img = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Disconnect_logo.png", UriKind.Absolute);
                src = new BitmapImage(img);
                imConnectStatus.Source = src;
            }
            catch
            {
                // ignored
            }
	        // Area mirroring is cleared and false is posted on every stop, so a later session
	        // starts with the full screen.
	        m_bMirrorSpecificArea = false;
            Dictionary<string, object> Val = new Dictionary<string, object>();
            Val.Add("VALUE", m_bMirrorSpecificArea);
            PeerMedia.NotificationManagerManaged nManager = PeerMedia.NotificationManagerManaged.defaultNotificationManager();
            nManager.PostNotification("PM_Desktop_MirrorArea", Val);
            MenuZoomIn.Visibility = Visibility.Collapsed;
            MirrorSpecificArea.Visibility = Visibility.Collapsed;
            BackToMirror.Visibility = Visibility.Collapsed;
        }

        private void imStop_MouseLeave(object sender, MouseEventArgs e)
        {
            Uri img = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Playback\Stop.png", UriKind.Absolute);
            ImageSource src   = new BitmapImage(img);
            imStop.Source = src;  
        }

        private void imStop_MouseEnter(object sender, MouseEventArgs e)
        {
            Uri img = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Playback\Stop_O.png", UriKind.Absolute);
            ImageSource src   = new BitmapImage(img);
            imStop.Source = src;  
        }

        /// <summary>
        /// Shows the pressed image and minimizes. The leave handler restores the normal image.
        /// </summary>
        private void imMin_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Uri img = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Buttons\Min_P.png", UriKind.Absolute);
            ImageSource src = new BitmapImage(img);
            imMin.Source = src;

            this.WindowState = WindowState.Minimized;
        }

        private void imMin_MouseLeave(object sender, MouseEventArgs e)
        {
            Uri img = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Buttons\Min.png", UriKind.Absolute);
            ImageSource src = new BitmapImage(img);
            imMin.Source = src;
        }

        private void imMin_MouseEnter(object sender, MouseEventArgs e)
        {
            Uri img = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Buttons\Min_D.png", UriKind.Absolute);
            ImageSource src   = new BitmapImage(img);
            imMin.Source = src;  
        }

        /// <summary>
        /// Also reached by clicking the login code label. Without Position.ini, the About window is
        /// centred on the screen. With it, FormPosManual (default 1) places the window's top-left
        /// corner at the cursor, while 0 leaves the window's own startup location.
        /// </summary>
        private void imAbout_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Uri img = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Buttons\About_P.png", UriKind.Absolute);
            ImageSource src = new BitmapImage(img);
            imAbout.Source = src;
            if (af == null)
            {
                af = new AboutForm();
            }
            else
            {
                af.Close();
                af = new AboutForm();
            }

            if (!File.Exists(InitWindow.UIFolder + "\\Position.ini"))
            {
                af.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
            }
            else
            {
                GetIniFile setting = new GetIniFile(InitWindow.UIFolder + "\\Position.ini");
                // GetIntValue returns an int, so any nonzero value counts as true.
                bool bManualPosition = Convert.ToBoolean(setting.GetIntValue("About", "FormPosManual", 1));
                setting.Dispose();
                if (bManualPosition == true)
                {
                    af.WindowStartupLocation = System.Windows.WindowStartupLocation.Manual;
                    af.Top = System.Windows.Forms.Cursor.Position.Y;
                    af.Left = System.Windows.Forms.Cursor.Position.X;
                }
            }

            
            af.Show();
        }

        private void imAbout_MouseLeave(object sender, MouseEventArgs e)
        {
            Uri img = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Buttons\About.png", UriKind.Absolute);
            ImageSource src   = new BitmapImage(img);
            imAbout.Source = src; 
        }

        private void imAbout_MouseEnter(object sender, MouseEventArgs e)
        {
            Uri img = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Buttons\About_O.png", UriKind.Absolute);
            ImageSource src   = new BitmapImage(img);
            imAbout.Source = src;  
        }

        /// <summary>
        /// Follows the same steps as MenuExit_MouseLeftButtonDown, so a change to one should be
        /// made in the other as well. The window is hidden rather than closed, so the process keeps
        /// running.
        /// </summary>
        private void imClose_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Uri img;
            ImageSource src;
            MessageBoxResult result = System.Windows.MessageBox.Show("Do you really want to exit?", "Confirm exit", MessageBoxButton.YesNo, MessageBoxImage.Exclamation, MessageBoxResult.Yes);
            if (result == MessageBoxResult.Yes)
            {
                this.MenuCurrentMode.Visibility = Visibility.Collapsed;
                this.MenuPC2TVMode.Visibility = Visibility.Visible;
                img = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Buttons\Exit_P.png", UriKind.Absolute);
                src = new BitmapImage(img);
                imClose.Source = src;		
		        // Only with an existing session: stop the player, close the video window and reset
		        // the Play controls.
		        if(m_pShowVideo != null)
	            {
                    isPlayStreaming = false;
                    img = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Playback\Play.png", UriKind.Absolute);
                    src = new BitmapImage(img);
                    imPlay.Source = src;
                    MenuPlay.Header = "Play";
                    imPlay.ToolTip = "Play";

                    GmailSetting.m_pPMPlayer.StopMedia();
                    m_pShowVideo.Close();
                    m_pShowVideo = null;

                    if (isAllowAdvanceSetting == true)
                        MenuAdvOptions.Visibility = Visibility.Visible;

                    try
                    {
                        img = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Disconnect_logo.png", UriKind.Absolute);
                        src = new BitmapImage(img);
                        imConnectStatus.Source = src;
                    }
                    catch
                    {
                        // ignored
                    }
	            }
		// Clears area mirroring and posts false even when there was no session.
		m_bMirrorSpecificArea = false;
                Dictionary<string, object> Val = new Dictionary<string, object>();
                Val.Add("VALUE", m_bMirrorSpecificArea);
                PeerMedia.NotificationManagerManaged nManager = PeerMedia.NotificationManagerManaged.defaultNotificationManager();
                nManager.PostNotification("PM_Desktop_MirrorArea", Val);
                MenuZoomIn.Visibility = Visibility.Collapsed;
                MirrorSpecificArea.Visibility = Visibility.Collapsed;
                BackToMirror.Visibility = Visibility.Collapsed;
                // Returns to the setup window centred on the primary screen and restarts the
                // belongings scan, as the Exit menu item does.
                InitWindow.MainPanel.Hide();
                InitWindow.SetupWindowSF.WindowState = System.Windows.WindowState.Normal;
                InitWindow.SetupWindowSF.ShowInTaskbar = true;
                InitWindow.SetupWindowSF.Left = SystemParameters.PrimaryScreenWidth / 2 - InitWindow.SetupWindowSF.Width / 2;
                InitWindow.SetupWindowSF.Top = SystemParameters.PrimaryScreenHeight / 2 - InitWindow.SetupWindowSF.Height / 2;

                BelongingsManagerManaged pBelongingsMgr = GmailSetting.m_pPMPlayer.GetBelongingsManager();
                pBelongingsMgr.StartScanBelongings();
                
            }




        }

        /// <summary>
        /// Leaving restores the normal Exit image, including after a cancelled confirmation.
        /// </summary>
        private void imClose_MouseLeave(object sender, MouseEventArgs e)
        {
            Uri img = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Buttons\Exit.png", UriKind.Absolute);
            ImageSource src   = new BitmapImage(img);
            imClose.Source = src;  
        }

        private void imClose_MouseEnter(object sender, MouseEventArgs e)
        {
            Uri img = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Buttons\Exit_O.png", UriKind.Absolute);
            ImageSource src   = new BitmapImage(img);
            imClose.Source = src;  
        }

        /// <summary>
        /// Fires once a second.
        /// </summary>
        private void Timer_Tick(object sender, EventArgs e)
        {
	        SetClock();
        }

	    /// <summary>
	    /// Shows the current time in the culture's short time pattern, for example 14:05 or 2:05
	    /// PM. Updating every second makes a minute change appear within one second.
	    /// </summary>
	    public void SetClock()
	    {
	        lbTimeNow.Content = DateTime.Now.ToShortTimeString();
	    }

        /// <summary>
        /// Fixed sizes that override the XAML values for the five status labels.
        /// </summary>
        public void ChangeFontSize()
        {
            this.lbAddress.FontSize = 12;
            this.lbServerName.FontSize = 12;
            this.lbServerStatus.FontSize = 10;
            this.lbStatus.FontSize = 10;
            this.lbTimeNow.FontSize = 9;
        }


	    /// <summary>
	    /// Resets every button image to its resting state. The outer try means a failure on any of
	    /// the main images skips the rest. The two inner blocks let the logo and connection images,
	    /// and the mute and volume images, fail on their own without stopping the others.
	    /// </summary>
	    public void LoadImage()
	    {
		    try
		    {
			    Uri img;
			    ImageSource src;		
			    img = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Background.png", UriKind.Absolute);
			    src   = new BitmapImage(img);
			    imBackground.Source = src; 
			    // Play or Pause is chosen from the playing state so the image stays correct when
			    // the window is shown during a session.
			    if(isPlayStreaming == false)
			    {
				    img = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Playback\Play.png", UriKind.Absolute);
				    src   = new BitmapImage(img);
				    imPlay.Source = src;
			    }
			    else
			    {
				    img = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Playback\Pause.png", UriKind.Absolute);
				    src   = new BitmapImage(img);
				    imPlay.Source = src;
			    }


			    img = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Buttons\Setup.png", UriKind.Absolute);
			    src   = new BitmapImage(img);
			    imSetup.Source = src;

			    img = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Buttons\About.png", UriKind.Absolute);
			    src   = new BitmapImage(img);
			    imAbout.Source = src;

			    img = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Buttons\Min.png", UriKind.Absolute);
			    src   = new BitmapImage(img);
			    imMin.Source = src;

			    img = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Buttons\Exit.png", UriKind.Absolute);
			    src   = new BitmapImage(img);
			    imClose.Source = src;

			    img = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Playback\Stop.png", UriKind.Absolute);
			    src   = new BitmapImage(img);
			    imStop.Source = src;
			    try
			    {
				    img = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Company_logo.png", UriKind.Absolute);
				    src   = new BitmapImage(img);
			    imLogo.Source = src;

				    // The connection image is always reset to disconnected here, even during a
				    // session.
				    img = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Disconnect_logo.png", UriKind.Absolute);
				    src   = new BitmapImage(img);
				    imConnectStatus.Source = src;
			    }
			    catch
			    {
				    // ignored
			    }
			    try
			    {
				    img = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Playback\Mute.png", UriKind.Absolute);
				    src   = new BitmapImage(img);
				    imMute.Source  = src;
				    img = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Playback\VolumeUp.png", UriKind.Absolute);
				    src   = new BitmapImage(img);
				    imVolumeUp.Source  = src;
				    img = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Playback\VolumeDown.png", UriKind.Absolute);
				    src   = new BitmapImage(img);
				    imVolumeDown.Source  = src;	
			    }
			    catch
			    {
				    // ignored
			    }


		    }
		    catch
		    {
			    // ignored
		    }
	    }

        /// <summary>
        /// Fills the two status labels from the current language file, with English defaults.
        /// </summary>
        public void ResetLanguage()
        {

            lbStatus.Content = GetLanuageString("Status", "Server Status");
            lbServerStatus.Content = GetLanuageString("Disconnected", "Disconnected");
        }

		#region GetLanguageString()

        /// <summary>
        /// Looks up an entry under Language in StartupPath\Language\&lt;Language&gt;.lng. A missing
        /// file or an empty entry returns Defaultstring. For example, with Language English and no
        /// English.lng, Status gives Server Status.
        /// </summary>
        public string GetLanuageString(string index, string Defaultstring)
        {

            if (File.Exists(System.Windows.Forms.Application.StartupPath + @"\Language\" + Language + ".lng"))
            {
                GetIniFile getString = new GetIniFile(System.Windows.Forms.Application.StartupPath + @"\Language\" + Language + ".lng");

                string str = getString.GetStrValue("Language", index, string.Empty);
                // Disposed before returning, so the file is not held open between lookups.
                getString.Dispose();

                if (str == string.Empty) str = Defaultstring;

                return str;
            }
            else
                return Defaultstring;
        }


        #endregion

        #region SetMonitorEDID() 

        /// <summary>
        /// Posts a resolution index as PM_Desktop_RTD1185_Res. It is called after each
        /// setResolution and for each Res reply in OnInitRatio.
        /// </summary>
        public void SendRTD1185Res(int iRes)
        {
            Dictionary<string, object> Val = new Dictionary<string, object>();
            Val.Add("VALUE", iRes);
            PeerMedia.NotificationManagerManaged nManager = PeerMedia.NotificationManagerManaged.defaultNotificationManager();

            nManager.PostNotification("PM_Desktop_RTD1185_Res", Val);

        }
        #endregion

        #region Change Location & Size
        /// <summary>
        /// Applies sizes, positions and visibility from Position.ini, and without the file keeps
        /// the XAML layout. Each missing key falls back to its own default; for example, no
        /// Background Width gives a window 450 wide. An exception stops at the element reached,
        /// leaves the earlier ones set and still disposes the reader.
        /// </summary>
        public void ChangeLocation()
        {
            if (!File.Exists(InitWindow.UIFolder + "\\Position.ini"))
            {
                return;
            }
            else
            {
                GetIniFile ui_position = new GetIniFile(InitWindow.UIFolder + "\\Position.ini");
                try
                {
                    this.Width = ui_position.GetIntValue("Background", "Width", 450);
                    this.Height = ui_position.GetIntValue("Background", "Height", 200);

                    imConnectStatus.Height = ui_position.GetIntValue("ConnectStatus", "Height", 80);
                    imConnectStatus.Width = ui_position.GetIntValue("ConnectStatus", "Width", 80);
                    // Only the left and top margins are set, so positions are measured from the
                    // window's top-left corner.
                    imConnectStatus.Margin = new Thickness(ui_position.GetIntValue("ConnectStatus", "Left", 314),
                                                       ui_position.GetIntValue("ConnectStatus", "Top", 58), 0, 0);

                    // Visible keys are read as ints, and any nonzero value shows the element.
                    if (Convert.ToBoolean(ui_position.GetIntValue("Mute", "Visible", 1)) == true)
                        imMute.Visibility = Visibility.Visible;
                    else
                        imMute.Visibility = Visibility.Collapsed;

                    imMute.Height = ui_position.GetIntValue("Mute", "Height", 100);
                    imMute.Width = ui_position.GetIntValue("Mute", "Width", 50);
                    imMute.Margin = new Thickness(ui_position.GetIntValue("Mute", "Left", 274),
                                                       ui_position.GetIntValue("Mute", "Top", 48), 0, 0);

                    if (Convert.ToBoolean(ui_position.GetIntValue("VolumeUp", "Visible", 1)) == true)
                        imVolumeUp.Visibility = Visibility.Visible;
                    else
                        imVolumeUp.Visibility = Visibility.Collapsed;

                    imVolumeUp.Height = ui_position.GetIntValue("VolumeUp", "Height", 50);
                    imVolumeUp.Width = ui_position.GetIntValue("VolumeUp", "Width", 50);
                    imVolumeUp.Margin = new Thickness(ui_position.GetIntValue("VolumeUp", "Left", 385),
                                                       ui_position.GetIntValue("VolumeUp", "Top", 48), 0, 0);

                    if (Convert.ToBoolean(ui_position.GetIntValue("VolumeDown", "Visible", 1)) == true)
                        imVolumeDown.Visibility = Visibility.Visible;
                    else
                        imVolumeDown.Visibility = Visibility.Collapsed;

                    imVolumeDown.Height = ui_position.GetIntValue("VolumeDown", "Height", 50);
                    imVolumeDown.Width = ui_position.GetIntValue("VolumeDown", "Width", 50);
                    imVolumeDown.Margin = new Thickness(ui_position.GetIntValue("VolumeDown", "Left", 385),
                                                       ui_position.GetIntValue("VolumeDown", "Top", 98), 0, 0);

                    imStop.Height = ui_position.GetIntValue("Stop", "Height", 50);
                    imStop.Width = ui_position.GetIntValue("Stop", "Width", 100);
                    imStop.Margin = new Thickness(ui_position.GetIntValue("Stop", "Left", 305),
                                                       ui_position.GetIntValue("Stop", "Top", 129), 0, 0);

                    imPlay.Height = ui_position.GetIntValue("Play", "Height", 50);
                    imPlay.Width = ui_position.GetIntValue("Play", "Width", 100);
                    imPlay.Margin = new Thickness(ui_position.GetIntValue("Play", "Left", 305),
                                                       ui_position.GetIntValue("Play", "Top", 17), 0, 0);

                    imSetup.Height = ui_position.GetIntValue("Setup", "Height", 35);
                    imSetup.Width = ui_position.GetIntValue("Setup", "Width", 35);
                    imSetup.Margin = new Thickness(ui_position.GetIntValue("Setup", "Left", 222),
                                                       ui_position.GetIntValue("Setup", "Top", 104), 0, 0);

                    imAbout.Height = ui_position.GetIntValue("About", "Height", 35);
                    imAbout.Width = ui_position.GetIntValue("About", "Width", 35);
                    imAbout.Margin = new Thickness(ui_position.GetIntValue("About", "Left", 186),
                                                       ui_position.GetIntValue("About", "Top", 104), 0, 0);

                    imMin.Height = ui_position.GetIntValue("Min", "Height", 12);
                    imMin.Width = ui_position.GetIntValue("Min", "Width", 12);
                    imMin.Margin = new Thickness(ui_position.GetIntValue("Min", "Left", 243),
                                                       ui_position.GetIntValue("Min", "Top", 59), 0, 0);

                    imClose.Height = ui_position.GetIntValue("Close", "Height", 12);
                    imClose.Width = ui_position.GetIntValue("Close", "Width", 12);
                    imClose.Margin = new Thickness(ui_position.GetIntValue("Close", "Left", 255),
                                                       ui_position.GetIntValue("Close", "Top", 59), 0, 0);

                    if (Convert.ToBoolean(ui_position.GetIntValue("Logo", "Visible", 1)) == true)
                        imLogo.Visibility = Visibility.Visible;
                    else
                        imLogo.Visibility = Visibility.Collapsed;

		            // The login code stays hidden unless LoginCode Visible is nonzero. Only then
		            // is it placed and recoloured.
		            if (Convert.ToBoolean(ui_position.GetIntValue("LoginCode", "Visible", 0)) == true)
		            {
			            lbLoginCode.Visibility = Visibility.Visible;
                        lbLoginCode.Margin = new Thickness(ui_position.GetIntValue("LoginCode", "Left", 145),ui_position.GetIntValue("LoginCode", "Top", 200), 0, 0);
			            var bc = new System.Windows.Media.BrushConverter();
			            lbLoginCode.Foreground = (System.Windows.Media.Brush)bc.ConvertFrom("#FF0000FF");	
		            }
		            else
			            lbLoginCode.Visibility = Visibility.Collapsed;
                }
                catch
                {
                }
                // Runs after the catch as well, so the reader is disposed even when a key could
                // not be applied.
                ui_position.Dispose();
            }
        }
	#endregion

        #region FunctionSwitch()
        /// <summary>
        /// Reads the feature switches from Functions.ini, each one off when absent, and posts the
        /// AutoAdj value. Without the file, nothing is read or posted, and every switch keeps its
        /// field default.
        /// </summary>
        public void FunctionSwitch()
        {
            if (!File.Exists(InitWindow.UIFolder + "\\Functions.ini"))
            {
                return;
            }
            else
            {
                GetIniFile ui_functions = new GetIniFile(InitWindow.UIFolder + "\\Functions.ini");
                try
                {

                    this.isAllowSetResolution = Convert.ToBoolean(ui_functions.GetIntValue("Functions", "Resolution", 0));
                    this.isWebPageSetup = Convert.ToBoolean(ui_functions.GetIntValue("Functions", "WebPage", 0));
                    this.isDefaultWebPage =  Convert.ToBoolean(ui_functions.GetIntValue("Functions", "DefaultWebPage", 0));
		            this.isAllowExtendMode = Convert.ToBoolean(ui_functions.GetIntValue("Functions", "ExtendMode", 0));
		            this.isAllowZoomIn = Convert.ToBoolean(ui_functions.GetIntValue("Functions", "ZoomIn", 0));
		            this.m_bAutoAdj = Convert.ToBoolean(ui_functions.GetIntValue("Functions", "AutoAdj", 0));
                }
                catch
                {
                }

                // Posted even when reading failed partway, using whatever m_bAutoAdj holds at that
                // point.
                Dictionary<string, object> Val1 = new Dictionary<string, object>();
                Val1.Add("VALUE", m_bAutoAdj);
                PeerMedia.NotificationManagerManaged nManager = PeerMedia.NotificationManagerManaged.defaultNotificationManager();
                nManager.PostNotification("PM_Desktop_Auto_Adjust", Val1);

                ui_functions.Dispose();
            }
        }
        #endregion

        /// <summary>
        /// Maps the size of the captured screen to a PMSAspectRatio value. Mirror main uses the
        /// primary monitor; any other mode uses the second entry of Screen.AllScreens, which needs
        /// at least two screens.
        /// </summary>
        public int GetTxAspectRatio()
        {
            int Txnratio = (int)PMSAspectRatio.PMS_AR_16_9;		
            
            int nWidth, nHeight;
            if(m_bMirrorMainDisplay == true)
            {
                nWidth=System.Windows.Forms.SystemInformation.PrimaryMonitorSize.Width;
                nHeight=System.Windows.Forms.SystemInformation.PrimaryMonitorSize.Height;
            }   
            else
            {
                System.Windows.Forms.Screen [] sc = System.Windows.Forms.Screen.AllScreens;
                nWidth=sc[1].Bounds.Width;
                nHeight=sc[1].Bounds.Height;
            }
            // 800x600, 1024x768 and 1280x1024 give 4:3 letterbox, and 1280x800 gives 16:10. Every
            // other size, such as 1920x1080, 1366x768 or 1440x900, gives 16:9.
            if (((nWidth == 800) && (nHeight == 600)) ||((nWidth == 1024) && (nHeight == 768) ) ||((nWidth == 1280) && (nHeight == 1024) ))
                Txnratio = (int)PMSAspectRatio.PMS_AR_4_3_LETTERBOX;
            else if ((nWidth == 1280) && (nHeight == 800))
                Txnratio = (int)PMSAspectRatio.PMS_AR_16_10;	
            else
                Txnratio = (int)PMSAspectRatio.PMS_AR_16_9;
   
            return Txnratio;
        }

        /// <summary>
        /// Registers OnGetCommand for both page commands. IsVisibleChanged calls this on each show
        /// and RemoveCommandListener on each hide.
        /// </summary>
        private void SetupCommandListener()
        {
            //set command listener
            GmailSetting.m_pCommandManager.AddCommandHandler("PageUp", OnGetCommand);
            GmailSetting.m_pCommandManager.AddCommandHandler("PageDown", OnGetCommand);
        }

        private void RemoveCommandListener()
        {
            // New delegates are passed in, but they equal the ones added earlier, because
            // delegates compare equal when they share a target and a method.
            GmailSetting.m_pCommandManager.RemoveCommandHandler("PageUp", new CommandHandler(OnGetCommand));
            GmailSetting.m_pCommandManager.RemoveCommandHandler("PageDown", new CommandHandler(OnGetCommand));

        }

        /// <summary>
        /// Logs each entry, then sends one page key to the active window per entry: Page Up when
        /// the value is the string PageUp and Page Down for anything else. The string cast needs
        /// every value to be a string or null. SendWait returns only after the keys are processed.
        /// </summary>
        private void OnGetCommand(Dictionary<string, object> InData, Dictionary<string, object> OutData)
        {
            Console.WriteLine();
            foreach (KeyValuePair<string, object> itemData in InData)
            {
                Console.WriteLine("Key = {0}, Value = {1}", itemData.Key, itemData.Value);
                if ((string)itemData.Value == "PageUp")
                {
                    System.Windows.Forms.SendKeys.SendWait("{PGUP}");
                    
                }
                else
                {
                    System.Windows.Forms.SendKeys.SendWait("{PGDN}");
                }
            }


        }

        /// <summary>
        /// Sends CheckIPAddress with the given index, and OnCommandTestRes only logs the reply.
        /// </summary>
        private void checkIPAddress(int rRes)
        {
            Dictionary<string, object> inData = new Dictionary<string, object>();
            inData["Index"] = rRes;

            GmailSetting.m_pCommandManager.IssueAuthorizedCommand(this.Record, "CheckIPAddress", inData, OnCommandTestRes);
        
        }

        /// <summary>
        /// Sends the resolution index to the peer and also posts it locally. The peer's reply is
        /// ignored.
        /// </summary>
        private void setResolution(int rRes)
        {
            Dictionary<string, object> inData = new Dictionary<string, object>();
            inData["Index"] = rRes;

            GmailSetting.m_pCommandManager.IssueAuthorizedCommand(this.Record, "SetResolution", inData, OnReturnSetRes);
            SendRTD1185Res(rRes);
         
        }

        /// <summary>
        /// 1 mutes and 0 unmutes, as sent by the mute button.
        /// </summary>
        private void setAudioMute(int rMute)
        {
            Dictionary<string, object> inData = new Dictionary<string, object>();
            inData["Index"] = rMute;
            
            GmailSetting.m_pCommandManager.IssueAuthorizedCommand(this.Record, "SetAudioMute", inData, OnReturnSetRes);
           
         
        }

        /// <summary>
        /// Sends an empty request; the Mute key in the reply updates isMute and the image.
        /// </summary>
        private void getAudioMute(int rMute)
        {
            Dictionary<string, object> inData = new Dictionary<string, object>();


            GmailSetting.m_pCommandManager.IssueAuthorizedCommand(this.Record, "GetAudioMute", inData, OnReturnGetRes);
        }

        /// <summary>
        /// Sends an empty request; the Volume key in the reply sets Volume_num.
        /// </summary>
        private void getAudioVolume(int rVolume)
        {
            Dictionary<string, object> inData = new Dictionary<string, object>();


            GmailSetting.m_pCommandManager.IssueAuthorizedCommand(this.Record, "GetAudioVolume", inData, OnReturnGetRes);

        }

        /// <summary>
        /// Called by the volume buttons with values from 1 to 30.
        /// </summary>
        private void setAudioVolume(int rVolume)
        {
            Dictionary<string, object> inData = new Dictionary<string, object>();
            inData["Index"] = rVolume;

            GmailSetting.m_pCommandManager.IssueAuthorizedCommand(this.Record, "SetAudioVolume", inData, OnReturnSetRes);

        }

        /// <summary>
        /// The Type key in the reply chooses between the HDMI and VGA resolution submenus.
        /// </summary>
        private void getOutputType(int rRes)
        {
            Dictionary<string, object> inData = new Dictionary<string, object>();


            GmailSetting.m_pCommandManager.IssueAuthorizedCommand(this.Record, "GetOutputType", inData, OnReturnGetRes);
        }

        /// <summary>
        /// The Res key in the reply recolours and opens the setup menu.
        /// </summary>
        private void getResolution(int rRes)
        {
            Dictionary<string, object> inData = new Dictionary<string, object>();


            GmailSetting.m_pCommandManager.IssueAuthorizedCommand(this.Record, "GetResolution", inData, OnReturnGetRes);
        }

        /// <summary>
        /// Asks for the same GetResolution as getResolution, but routes the reply to OnInitRatio,
        /// which fills CurnRatio rather than the menu.
        /// </summary>
        private void initRatio()
        {
            Dictionary<string, object> inData = new Dictionary<string, object>();

            GmailSetting.m_pCommandManager.IssueAuthorizedCommand(this.Record, "GetResolution", inData, OnInitRatio);
        }

        /// <summary>
        /// Sends a PMSAspectRatio value, and the reply is ignored.
        /// </summary>
        private void setAspectRatio(int rRatio)
        {
            Dictionary<string, object> inData = new Dictionary<string, object>();
            inData["Index"] = rRatio;

            GmailSetting.m_pCommandManager.IssueAuthorizedCommand(this.Record, "SetAspectRatio", inData, OnReturnSetRes);
        }

        /// <summary>
        /// The RadioBand key in the reply sets the RadioBand text.
        /// </summary>
        private void getRadioBand(int rBand)
        {
            Dictionary<string, object> inData = new Dictionary<string, object>();


            GmailSetting.m_pCommandManager.IssueAuthorizedCommand(this.Record, "GetRadioBand", inData, OnReturnGetRes);
        }

	/// <summary>
	/// Returns IssueAuthorizedCommand's result at once. The login outcome arrives later through
	/// OnReturnCheckCode, which sets isAccept and then signals m_cmdFinished.
	/// </summary>
	public bool CheckLoginCode()
	{
         	 Dictionary<string, object> inData = new Dictionary<string, object>();

		 return GmailSetting.m_pCommandManager.IssueAuthorizedCommand(this.Record, "CheckLoginCode", inData, OnReturnCheckCode);
	}

        /// <summary>
        /// Used for commands whose replies need no handling.
        /// </summary>
        private void OnReturnSetRes(Dictionary<string, object> InData, Dictionary<string, object> OutData)
        {
        }

        private void OnCommandTestRes(Dictionary<string, object> InData, Dictionary<string, object> OutData)
        {
            Console.WriteLine();
            foreach (KeyValuePair<string, object> itemData in InData)
            {
                Console.WriteLine("Key = {0}, Value = {1}", itemData.Key, itemData.Value);
            }
        }

        /// <summary>
        /// Runs on the thread that delivers the reply. isMute, Volume_num and RadioBand are written
        /// directly on that thread, while UI changes go through Dispatcher.Invoke at
        /// ApplicationIdle, which blocks this callback until the UI thread is idle and has run
        /// them.
        /// </summary>
        private void OnReturnGetRes(Dictionary<string, object> InData, Dictionary<string, object> OutData)
        {

            Console.WriteLine();
            foreach (KeyValuePair<string, object> itemData in InData)
            {
                Console.WriteLine("Key = {0}, Value = {1}", itemData.Key, itemData.Value);
                if (itemData.Key == "Type")
                {
                    // Type 0 selects the VGA resolution submenu and any other value the HDMI one.
                    // Both stay hidden unless Functions.ini allows Resolution.
                    if ((int)itemData.Value == 0)
                    {
                        this.Dispatcher.Invoke(() =>
                        {
                            if (isAllowSetResolution == true)
                            {
                                this.MenuHDMIResolution.Visibility = Visibility.Collapsed;
                                this.MenuVGAResolution.Visibility = Visibility.Visible;
                            }
                            else
                            {
                                this.MenuHDMIResolution.Visibility = Visibility.Collapsed;
                                this.MenuVGAResolution.Visibility = Visibility.Collapsed;
                            }
                        }
                     , DispatcherPriority.ApplicationIdle);
                    }
                    else
                    {
                        this.Dispatcher.Invoke(() =>
                        {
                            if (isAllowSetResolution == true)
                            {
                                this.MenuHDMIResolution.Visibility = Visibility.Visible;
                                this.MenuVGAResolution.Visibility = Visibility.Collapsed;
                            }
			                else
			                {
  	    	                    this.MenuHDMIResolution.Visibility = Visibility.Collapsed;
                                this.MenuVGAResolution.Visibility = Visibility.Collapsed;
			                }
                        }
                     , DispatcherPriority.ApplicationIdle);
                    }
                }
                else if (itemData.Key == "Mute")
                {
                    // Mute 0 shows the unmuted image and any other value the muted one, matching
                    // the images used by the mute button.
                    if ((int)itemData.Value == 0)
                    {
                        isMute = false;
                        this.Dispatcher.Invoke(() =>
                        {
                            Uri img;
                            ImageSource src;

                            img = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Playback\Mute.png", UriKind.Absolute);
                            src = new BitmapImage(img);
                            imMute.Source = src;
                        }
                     , DispatcherPriority.ApplicationIdle);
                    }
                    else
                    {
                        isMute = true;
                        this.Dispatcher.Invoke(() =>
                        {
                            Uri img;
                            ImageSource src;

                            img = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Playback\Mute_P.png", UriKind.Absolute);
                            src = new BitmapImage(img);
                            imMute.Source = src;
                        }
                     , DispatcherPriority.ApplicationIdle);
                    }        
                }
                else if (itemData.Key == "Volume")
                {
                    // Only the number is stored. No image changes, and the volume buttons work
                    // from this value.
                    Volume_num = (int)itemData.Value;
                }
                else if (itemData.Key == "RadioBand")
                {
                    // Values outside the two RadioBandEnum cases clear the text.
                    if((int)itemData.Value == (int)RadioBandEnum.Band2_4_GHz)
                        RadioBand = "2.4 GHz";
                    else if ((int)itemData.Value == (int)RadioBandEnum.Band5_GHz)
                        RadioBand = "5 GHz";
                    else
                        RadioBand = "";
                }
                else if (itemData.Key == "Res")
                {
                    // A Res reply first turns every resolution and ratio item black and opens the
                    // menu, then marks the current resolution red. For example, a value equal to
                    // ResolutionEnum._720P_60Hz marks r_720P_60, while a value not in the list
                    // leaves every item black.
                    this.Dispatcher.Invoke(() =>
                    {
                        this.r_NTSC.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Black);
                        this.r_PAL.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Black);
                        this.r_480P.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Black);
                        this.r_576P.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Black);
                        this.r_720P_50.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Black);
                        this.r_720P_60.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Black);
                        this.r_1080i_50.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Black);
                        this.r_1080i_60.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Black);
                        this.r_1080P_50.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Black);
                        this.r_1080P_60.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Black);
                        this.r_800X600.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Black);
                        this.r_1024X768.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Black);
                        this.r_1280X800.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Black);
                        this.r_1280X1024.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Black);
                        this.r_1366X768.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Black);
			
			this.AutoRatio.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Black);
			this.Menu4_3_Pan.Foreground =new SolidColorBrush(System.Windows.Media.Colors.Black);
			this.Menu4_3_Letter.Foreground =new SolidColorBrush(System.Windows.Media.Colors.Black);
                        this.Menu16_10.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Black);
                        this.Menu16_9.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Black);

                        // Opening the menu here is what makes a setup button click show it,
                        // because the click itself only requests this reply.
                        this.LeftClickMenu.IsOpen = true;
                    }
                   , DispatcherPriority.ApplicationIdle);
                    
                    if ((int)itemData.Value == (int)ResolutionEnum.NTSC)
                    {
                        this.Dispatcher.Invoke(() =>
                        {
                            this.r_NTSC.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Red);
                        }
                       , DispatcherPriority.ApplicationIdle);
                    }
                    else if ((int)itemData.Value == (int)ResolutionEnum.PAL)
                    {
                        this.Dispatcher.Invoke(() =>
                        {
                            this.r_PAL.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Red);
                        }
                       , DispatcherPriority.ApplicationIdle);
                    }
                    else if ((int)itemData.Value == (int)ResolutionEnum._480P)
                    {
                        this.Dispatcher.Invoke(() =>
                        {
                            this.r_480P.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Red);
                        }
                       , DispatcherPriority.ApplicationIdle);
                    }
                    else if ((int)itemData.Value == (int)ResolutionEnum._576P)
                    {
                        this.Dispatcher.Invoke(() =>
                        {
                            this.r_576P.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Red);
                        }
                       , DispatcherPriority.ApplicationIdle);
                    }
                    else if ((int)itemData.Value == (int)ResolutionEnum._720P_50Hz)
                    {
                        this.Dispatcher.Invoke(() =>
                        {
                            this.r_720P_50.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Red);
                        }
                       , DispatcherPriority.ApplicationIdle);
                    }
                    else if ((int)itemData.Value == (int)ResolutionEnum._720P_60Hz)
                    {
                        this.Dispatcher.Invoke(() =>
                        {
                            this.r_720P_60.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Red);
                        }
                       , DispatcherPriority.ApplicationIdle);
                    }
                    else if ((int)itemData.Value == (int)ResolutionEnum._1080i_50Hz)
                    {
                        this.Dispatcher.Invoke(() =>
                        {
                            this.r_1080i_50.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Red);
                        }
                       , DispatcherPriority.ApplicationIdle);
                    }
                    else if ((int)itemData.Value == (int)ResolutionEnum._1080i_60Hz)
                    {
                        this.Dispatcher.Invoke(() =>
                        {
                            this.r_1080i_60.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Red);
                        }
                       , DispatcherPriority.ApplicationIdle);
                    }
                    else if ((int)itemData.Value == (int)ResolutionEnum._1080P_50Hz)
                    {
                        this.Dispatcher.Invoke(() =>
                        {
                            this.r_1080P_50.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Red);
                        }
                       , DispatcherPriority.ApplicationIdle);
                    }
                    else if ((int)itemData.Value == (int)ResolutionEnum._1080P_60Hz)
                    {
                        this.Dispatcher.Invoke(() =>
                        {
                            this.r_1080P_60.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Red);
                        }
                       , DispatcherPriority.ApplicationIdle);
                    }
                    else if ((int)itemData.Value == (int)ResolutionEnum._800X600)
                    {
                        this.Dispatcher.Invoke(() =>
                        {
                            this.r_800X600.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Red);
                        }
                       , DispatcherPriority.ApplicationIdle);
                    }
                    else if ((int)itemData.Value == (int)ResolutionEnum._1024X768)
                    {
                        this.Dispatcher.Invoke(() =>
                        {
                            this.r_1024X768.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Red);
                        }
                       , DispatcherPriority.ApplicationIdle);
                    }
                    else if ((int)itemData.Value == (int)ResolutionEnum._1280X800)
                    {
                        this.Dispatcher.Invoke(() =>
                        {
                            this.r_1280X800.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Red);
                        }
                       , DispatcherPriority.ApplicationIdle);
                    }
                    else if ((int)itemData.Value == (int)ResolutionEnum._1280X1024)
                    {
                        this.Dispatcher.Invoke(() =>
                        {
                            this.r_1280X1024.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Red);
                        }
                       , DispatcherPriority.ApplicationIdle);
                    }
                    else if ((int)itemData.Value == (int)ResolutionEnum._1366X768)
                    {
                        this.Dispatcher.Invoke(() =>
                        {
                            this.r_1366X768.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Red);
                        }
                       , DispatcherPriority.ApplicationIdle);
                    }
		    // AutoRatio is marked in addition to one ratio item whenever auto ratio is on.
		    if(m_bAutoRatio == true )
                    {
			this.Dispatcher.Invoke(() =>
                        {
                            this.AutoRatio.Foreground =  new SolidColorBrush(System.Windows.Media.Colors.Red);
                        }
                        , DispatcherPriority.ApplicationIdle);
		     }
		     
		    // The ratio mark comes from CurnRatio, not from the reply. Any value other than the
		    // three named ones, including the initial 0, marks 16:9.
		    if(CurnRatio == (int)PMSAspectRatio.PMS_AR_4_3_PANSCAN)
		    {
                        this.Dispatcher.Invoke(() =>
                         {
                            this.Menu4_3_Pan.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Red);
                          }
                        , DispatcherPriority.ApplicationIdle);
		    }
		    else if(CurnRatio == (int)PMSAspectRatio.PMS_AR_4_3_LETTERBOX)
		    {
                        this.Dispatcher.Invoke(() =>
                         {
                            this.Menu4_3_Letter.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Red);
                          }
                        , DispatcherPriority.ApplicationIdle);
		    }
		    else if(CurnRatio == (int)PMSAspectRatio.PMS_AR_16_10)
		    {
                        this.Dispatcher.Invoke(() =>
                         {
                            this.Menu16_10.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Red);
                          }
                        , DispatcherPriority.ApplicationIdle);
		    }
		    else 
		    {
                        this.Dispatcher.Invoke(() =>
                         {
                            this.Menu16_9.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Red);
                          }
                        , DispatcherPriority.ApplicationIdle);
		    }
                }
            }
           
        }

        /// <summary>
        /// Fills CurnRatio from the peer's resolution only while it is still 0, which means it was
        /// neither restored nor chosen. TV modes and 1366x768 give 16:9; 800x600, 1024x768 and
        /// 1280x1024 give 4:3 letterbox; 1280x800 gives 16:10; unknown values leave 0.
        /// </summary>
        private void OnInitRatio(Dictionary<string, object> InData, Dictionary<string, object> OutData)
        {
            Console.WriteLine();
            foreach (KeyValuePair<string, object> itemData in InData)
            {
                Console.WriteLine("Key = {0}, Value = {1}", itemData.Key, itemData.Value);
                if (itemData.Key == "Res")
                {
                    if (this.CurnRatio == 0)
                    {
                        switch ((int)itemData.Value)
                        {
                            case (int)ResolutionEnum.NTSC:
                                    this.Dispatcher.Invoke(() =>
                                    {
                                        this.CurnRatio = (int)PMSAspectRatio.PMS_AR_16_9;	//NTSC
                                    }
                                   , DispatcherPriority.ApplicationIdle);
                                    break;
                            case (int)ResolutionEnum.PAL:
                                    this.Dispatcher.Invoke(() =>
                                    {
                                        this.CurnRatio = (int)PMSAspectRatio.PMS_AR_16_9;	//PAL
                                    }
                                   , DispatcherPriority.ApplicationIdle);
                                    break;
                            case (int)ResolutionEnum._480P:
                                    this.Dispatcher.Invoke(() =>
                                    {
                                        this.CurnRatio = (int)PMSAspectRatio.PMS_AR_16_9;	//480P
                                    }
                                   , DispatcherPriority.ApplicationIdle);
                                    break;
                            case (int)ResolutionEnum._576P:
                                    this.Dispatcher.Invoke(() =>
                                    {
                                        this.CurnRatio = (int)PMSAspectRatio.PMS_AR_16_9;	//576P
                                    }
                                   , DispatcherPriority.ApplicationIdle);
                                    break;
                            case (int)ResolutionEnum._720P_50Hz:
                                    this.Dispatcher.Invoke(() =>
                                    {
                                        this.CurnRatio = (int)PMSAspectRatio.PMS_AR_16_9;	//720P_50Hz
                                    }
                                   , DispatcherPriority.ApplicationIdle);
                                    break;
                            case (int)ResolutionEnum._720P_60Hz:
                                    this.Dispatcher.Invoke(() =>
                                    {
                                        this.CurnRatio = (int)PMSAspectRatio.PMS_AR_16_9;	//720P 60Hz
                                    }
                                   , DispatcherPriority.ApplicationIdle);
                                    break;
                            case (int)ResolutionEnum._1080i_50Hz:
                                    this.Dispatcher.Invoke(() =>
                                    {
                                        this.CurnRatio = (int)PMSAspectRatio.PMS_AR_16_9;	//1080i 50Hz
                                    }
                                   , DispatcherPriority.ApplicationIdle);
                                    break;
                            case (int)ResolutionEnum._1080i_60Hz:
                                    this.Dispatcher.Invoke(() =>
                                    {
                                        this.CurnRatio = (int)PMSAspectRatio.PMS_AR_16_9;	//1080i 60Hz
                                    }
                                   , DispatcherPriority.ApplicationIdle);
                                    break;
                            case (int)ResolutionEnum._1080P_50Hz:
                                    this.Dispatcher.Invoke(() =>
                                    {
                                        this.CurnRatio = (int)PMSAspectRatio.PMS_AR_16_9;	//1080P_50Hz
                                    }
                                   , DispatcherPriority.ApplicationIdle);
                                    break;
                            case (int)ResolutionEnum._1080P_60Hz:
                                    this.Dispatcher.Invoke(() =>
                                    {
                                        this.CurnRatio = (int)PMSAspectRatio.PMS_AR_16_9;	//1080P_60Hz
                                    }
                                   , DispatcherPriority.ApplicationIdle);
                                    break;
                            case (int)ResolutionEnum._800X600:
                                    this.Dispatcher.Invoke(() =>
                                    {
                                        this.CurnRatio = (int)PMSAspectRatio.PMS_AR_4_3_LETTERBOX;	//800x600
                                    }
                                   , DispatcherPriority.ApplicationIdle);
                                    break;
                            case (int)ResolutionEnum._1024X768:
                                    this.Dispatcher.Invoke(() =>
                                    {
                                        this.CurnRatio = (int)PMSAspectRatio.PMS_AR_4_3_LETTERBOX;	//1024x768
                                    }
                                   , DispatcherPriority.ApplicationIdle);
                                    break;
                            case (int)ResolutionEnum._1280X800:
                                    this.Dispatcher.Invoke(() =>
                                    {
                                        this.CurnRatio = (int)PMSAspectRatio.PMS_AR_16_10;	//1280x800
                                    }
                                   , DispatcherPriority.ApplicationIdle);
                                    break;
                            case (int)ResolutionEnum._1280X1024:
                                    this.Dispatcher.Invoke(() =>
                                    {
                                        this.CurnRatio = (int)PMSAspectRatio.PMS_AR_4_3_LETTERBOX;	//1280x1024
                                    }
                                   , DispatcherPriority.ApplicationIdle);
                                    break;
                            case (int)ResolutionEnum._1366X768:
                                    this.Dispatcher.Invoke(() =>
                                    {
                                        this.CurnRatio = (int)PMSAspectRatio.PMS_AR_16_9;	//1366x768
                                    }
                                   , DispatcherPriority.ApplicationIdle);
                                    break;
                            default:
                                    break;
                        }
                    }

                    // Posted for every Res reply, even when CurnRatio was already set.
                    SendRTD1185Res((int)itemData.Value);
                }
            }
        }

        /// <summary>
        /// Starts false, and each entry then overwrites it, so only the last entry enumerated
        /// decides the result. The result is true only when that entry's key is Login, and an empty
        /// reply leaves it false.
        /// </summary>
        private void OnReturnCheckCode(Dictionary<string, object> InData, Dictionary<string, object> OutData)
        {
	        isAccept = false;
            foreach (KeyValuePair<string, object> itemData in InData)
            {
                
                if (itemData.Key == "ErrorCode")
                {
                   
                    isAccept = false;
                }
                else if (itemData.Key == "Login")
                {
                  
                    isAccept = true;		
                }
		        else
		            isAccept = false;
            }
            // Set only after isAccept holds its final value, so a thread waiting on the event
            // reads the finished result.
            m_cmdFinished.Set();
        }

        /// <summary>
        /// Closes any Advanced Options window opened earlier from here and opens a new one.
        /// </summary>
        private void MenuAdvOptions_Click(object sender, RoutedEventArgs e)
        {
            if (formAdvOpt == null)
            {
                formAdvOpt = new AdvancedOptions();
            }
            else
            {
                formAdvOpt.Close();
                formAdvOpt = new AdvancedOptions();
            }
            formAdvOpt.Show();
        }

        /// <summary>
        /// Choosing a fixed ratio turns auto ratio off. A new value is stored, and it is sent only
        /// while playing. When stopped, the next play sends it, because imPlay resends CurnRatio
        /// when auto is off. Choosing the current ratio again changes nothing.
        /// </summary>
        private void Menu4_3_Letter_Click(object sender, RoutedEventArgs e)
        {
	        m_bAutoRatio = false;
            if (CurnRatio != (int)PMSAspectRatio.PMS_AR_4_3_LETTERBOX)
            {
                CurnRatio = (int)PMSAspectRatio.PMS_AR_4_3_LETTERBOX;
                if (isPlayStreaming == true)
                {
                    // Waits two seconds on the UI thread before sending, so the window does not
                    // respond in that time.
                    Thread.Sleep(2000);
                    this.setAspectRatio((int)PMSAspectRatio.PMS_AR_4_3_LETTERBOX);
                }
            }
        }

        /// <summary>
        /// Same rule as the letterbox item, for 16:10.
        /// </summary>
        private void Menu16_10_Click(object sender, RoutedEventArgs e)
        {
	        m_bAutoRatio = false;
            if (CurnRatio != (int)PMSAspectRatio.PMS_AR_16_10)
            {
                CurnRatio = (int)PMSAspectRatio.PMS_AR_16_10;
                if (isPlayStreaming == true)
                {
                    Thread.Sleep(2000);
                    this.setAspectRatio((int)PMSAspectRatio.PMS_AR_16_10);
                }
            }
        }

        /// <summary>
        /// Same rule as the letterbox item, for 16:9.
        /// </summary>
        private void Menu16_9_Click(object sender, RoutedEventArgs e)
        {
	        m_bAutoRatio = false;
            if (CurnRatio != (int)PMSAspectRatio.PMS_AR_16_9)
            {
                CurnRatio = (int)PMSAspectRatio.PMS_AR_16_9;
                if (isPlayStreaming == true)
                {
                    Thread.Sleep(2000);
                    this.setAspectRatio((int)PMSAspectRatio.PMS_AR_16_9);
                }
            }
        }

        /// <summary>
        /// Same rule as the letterbox item, for 4:3 pan and scan.
        /// </summary>
        private void Menu4_3_Pan_Click(object sender, RoutedEventArgs e)
        {
	        m_bAutoRatio = false;
            if (CurnRatio != (int)PMSAspectRatio.PMS_AR_4_3_PANSCAN)
            {
                CurnRatio = (int)PMSAspectRatio.PMS_AR_4_3_PANSCAN;
                if (isPlayStreaming == true)
                {
                    Thread.Sleep(2000);
                    this.setAspectRatio((int)PMSAspectRatio.PMS_AR_4_3_PANSCAN);
                }
            }	
        }

        /// <summary>
        /// Only sets the flag and the item colours. The options are written when the window closes.
        /// </summary>
        private void AutoSaveOn_Click(object sender, RoutedEventArgs e)
        {
            m_bAutoSave = true;

            AutoSaveOn.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Red);
            AutoSaveOff.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Black);
        }

        private void AutoSaveOff_Click(object sender, RoutedEventArgs e)
        {
            m_bAutoSave = false;

            AutoSaveOn.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Black);
            AutoSaveOff.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Red);
        }

        /// <summary>
        /// Turns auto adjust on, recolours the on and off items and posts the new value at once.
        /// </summary>
        private void AutoAdjResOn_Click(object sender, RoutedEventArgs e)
        {

            m_bAutoAdj = true;
            AutoAdjResOn.Foreground =  new SolidColorBrush(System.Windows.Media.Colors.Red);
            AutoAdjResOff.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Black);

            Dictionary<string, object> Val = new Dictionary<string, object>();
            Val.Add("VALUE", m_bAutoAdj);
            PeerMedia.NotificationManagerManaged nManager = PeerMedia.NotificationManagerManaged.defaultNotificationManager();
            nManager.PostNotification("PM_Desktop_Auto_Adjust", Val);
        }

        /// <summary>
        /// Turns auto adjust off and posts false at once.
        /// </summary>
        private void AutoAdjResOff_Click(object sender, RoutedEventArgs e)
        {

            m_bAutoAdj = false;
            AutoAdjResOn.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Black);
            AutoAdjResOff.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Red);

            Dictionary<string, object> Val = new Dictionary<string, object>();
            Val.Add("VALUE", m_bAutoAdj);
            PeerMedia.NotificationManagerManaged nManager = PeerMedia.NotificationManagerManaged.defaultNotificationManager();
            nManager.PostNotification("PM_Desktop_Auto_Adjust", Val);
	    

        }

	    /// <summary>
	    /// Only sets the flag, and nothing is sent now. The next play sends the screen-derived
	    /// ratio if it differs from CurnRatio.
	    /// </summary>
	    void AutoRatio_Click(object sender, RoutedEventArgs e)
        {
            m_bAutoRatio = true;
        }
    }
}
