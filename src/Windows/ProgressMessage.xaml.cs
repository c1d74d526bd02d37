/*
 * A modal progress dialog that shows a text message and a circular progress control, centred over
 * an owner window that is dimmed while it is open. The static Show builds a dialog, sets its text
 * and calls showWindow, which blocks in ShowDialog until the dialog closes; closeWindow closes it
 * and clears the owner's Effect. TimePerPercent and ProgressText keep a backing field and push
 * each value into the named XAML controls, so they work only after the constructor's
 * InitializeComponent has run.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Effects;
using ManagedCommon.Utils.Tracing;

namespace SetUp.Windows
{
    /// <summary>
    /// Interaction logic for ProgressMessage.xaml
    /// </summary>
    public partial class ProgressMessage : Window
    {
        private string progressText = "";
        private int timePerPercent;

        public ProgressMessage()
        {
            InitializeComponent();
        }

        public int TimePerPercent
        {
            get
            {
                return this.timePerPercent;
            }
            set
            {
                timePerPercent=value;
                // Each set is forwarded to the circular progress control; the getter returns only
                // the cached copy.
                this.circularProgress.TimePerPercent = this.timePerPercent;
            }
        }
        public static void Show(Window window, string text)
        {
            ProgressMessage msgBox = new ProgressMessage();
            msgBox.ProgressText = text;
            msgBox.showWindow(window);
        }

        public void closeWindow(Window window)
        {
            TraceMessage.Info("IN CloseWindow");
            try
            {
                this.Close();
                TraceMessage.Info("After this.Close: CloseWindow");
                if (window != null)
                {
                    TraceMessage.Error("window is not null");                
                }
                if (window != null)
                    window.Effect = null;

                TraceMessage.Info("Out CloseWindow");
            }
            catch (Exception e)
            {
                TraceMessage.Error("Exception in ProgressMessage.CloseWindow" + e);
                throw e;
            }
           
        }

        public  void showWindow(Window window)
        {
            BlurEffect bEffect = new BlurEffect();
            bEffect.Radius = 20;
            if (window != null)
            {

                // Dims the owner and centres the dialog on it: owner Top 100 and Height 600 with a
                // dialog Height of 200 give Top = 100 + (600 - 200) / 2 = 300. Without an owner,
                // the dialog keeps its XAML position and nothing is dimmed.
                window.Opacity = .15;
                this.Top = window.Top + (window.Height - this.Height) / 2;
                this.Left = window.Left + (window.Width - this.Width) / 2;

            }
            TraceMessage.Info("Before ShowDialog");
            // ShowDialog blocks until the dialog closes, so the owner's opacity returns to 1 only
            // afterwards.
            this.ShowDialog();
            TraceMessage.Info("After ShowDialog");
            if (window != null)
                window.Opacity = 1;
        }

        public string ProgressText
        {
            get
            {
                return progressText;
            }
            set
            {
                progressText = value;
                progressMessage.Text = progressText;
            }
        }
    }
}
