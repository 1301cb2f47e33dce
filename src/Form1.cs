using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows;
using System.Windows.Forms;

using PeerMedia;

namespace DraveRia
{
    /// <summary>
    /// A half-transparent form over the mirrored screen: the user drags the area to zoom into.
    /// On release the area is posted in screen coordinates and the panel comes back; Esc, or a
    /// click without a drag, brings the panel back with zoom turned off.
    /// </summary>
    public class Form1 : Form
    {
        public PanelForm InstanceRef;
        private System.Drawing.Point m_StartPoint;
        private Rectangle m_Area;
        private bool m_bDragging = false;

        public Form1()
        {
            this.FormBorderStyle = FormBorderStyle.None;
            this.TopMost = true;
            this.ShowInTaskbar = false;
            this.Opacity = 0.5;
            this.BackColor = System.Drawing.Color.Gray;
            this.Cursor = Cursors.Cross;
            this.DoubleBuffered = true;
            this.KeyPreview = true;
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (e.Button == MouseButtons.Left)
            {
                m_bDragging = true;
                m_StartPoint = e.Location;
                m_Area = new Rectangle(e.Location, System.Drawing.Size.Empty);
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (m_bDragging)
            {
                m_Area = Rectangle.FromLTRB(Math.Min(m_StartPoint.X, e.X), Math.Min(m_StartPoint.Y, e.Y),
                                            Math.Max(m_StartPoint.X, e.X), Math.Max(m_StartPoint.Y, e.Y));
                Invalidate();
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (m_bDragging)
            {
                using (Pen pen = new Pen(System.Drawing.Color.Red, 2))
                {
                    e.Graphics.DrawRectangle(pen, m_Area);
                }
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (!m_bDragging || e.Button != MouseButtons.Left)
            {
                return;
            }
            m_bDragging = false;
            if (m_Area.Width == 0 || m_Area.Height == 0)
            {
                CancelZoom();
                return;
            }

            Dictionary<string, object> Val = new Dictionary<string, object>();
            Val.Add("VALUE", RectangleToScreen(m_Area));
            string Key = "PM_Desktop_MirrorArea_Rect";
            NotificationManagerManaged nManager = NotificationManagerManaged.defaultNotificationManager();
            nManager.PostNotification(Key, Val);

            InstanceRef.BackToMirror.Visibility = Visibility.Visible;
            BackToPanel();
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.KeyCode == Keys.Escape)
            {
                CancelZoom();
            }
        }

        // The panel's Back To Mirror item turns zoom off, hides itself and posts that.
        private void CancelZoom()
        {
            InstanceRef.BackToMirror.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.MenuItem.ClickEvent));
            BackToPanel();
        }

        // The form closes before the panel shows: showing the panel holds the UI thread for 2 s.
        private void BackToPanel()
        {
            this.Close();
            InstanceRef.Show();
        }
    }
}
