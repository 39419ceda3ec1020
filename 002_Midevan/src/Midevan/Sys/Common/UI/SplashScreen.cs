/*
 * Keeps one topmost progress window with a bold title line and a commentary line. Either static
 * setter gets the window through GetInstance, which creates and shows it on first use or after it
 * has been disposed, and then sets one label. The window has no control box and no taskbar button,
 * and nothing in this class closes it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Midevan.Sys.Common.UI
{
    /// <summary>
    /// 进度提示窗口（标题 + 说明），长时间处理时显示当前步骤
    /// </summary>
    public class SplashScreen : Form
    {
        private static SplashScreen instance;

        private Label lblTitle;
        private Label lblCommentary;

        private SplashScreen()
        {
            this.lblTitle = new Label();
            this.lblCommentary = new Label();
            this.lblTitle.Font = new Font(this.Font.FontFamily, 10.5F, FontStyle.Bold);
            this.lblTitle.SetBounds(12, 15, 376, 24);
            this.lblCommentary.SetBounds(12, 50, 376, 24);
            this.ClientSize = new Size(400, 90);
            this.Controls.Add(this.lblTitle);
            this.Controls.Add(this.lblCommentary);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.ControlBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.TopMost = true;
        }

        /// <summary>
        /// 取得窗口，第一次使用时创建并显示
        /// </summary>
        private static SplashScreen GetInstance()
        {
            if (instance == null || instance.IsDisposed)
            {
                instance = new SplashScreen();
                instance.Show();
            }
            return instance;
        }

        /// <summary>
        /// 设置标题
        /// </summary>
        public static void SetTitleString(string title)
        {
            SplashScreen splash = GetInstance();
            splash.lblTitle.Text = title;
            // Refresh repaints the window at once, because a caller that is busy on the UI thread
            // is not pumping messages. Without it the new text would not appear until that caller
            // returns.
            splash.Refresh();
        }

        /// <summary>
        /// 设置说明
        /// </summary>
        public static void SetCommentaryString(string commentary)
        {
            SplashScreen splash = GetInstance();
            splash.lblCommentary.Text = commentary;
            splash.Refresh();
        }
    }
}
