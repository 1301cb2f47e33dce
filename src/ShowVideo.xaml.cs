/*
 * Subscribes this window to the player's checkpoint notifications. The handler reads the
 * CHECKPOINT value but takes no action on it.
 */
using System;
using System.Windows;
using System.Windows.Media.Animation;

using PeerMedia;

namespace DraveRia
{
    /// <summary>
    /// ShowVideo.xaml 的互動邏輯
    /// </summary>
    public partial class ShowVideo : Window
    {
        public ShowVideo()
        {
            InitializeComponent();

            NotificationManagerManaged nnm = NotificationManagerManaged.defaultNotificationManager();
            nnm.AddNotification("Notification_CheckPoints", new NotificationHandler(ConnectShowVideo));
        }

        private static void ConnectShowVideo(System.Collections.Generic.Dictionary<string, Object> theData)
        {
            PMCheckPointType CheckPoint = (PMCheckPointType)theData["CHECKPOINT"];
        }
    }
}
