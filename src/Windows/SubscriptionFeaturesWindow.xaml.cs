using System;
using System.Windows;
using System.Windows.Controls;
using SetUp.Utils;
using System.Windows.Interop;
using SetUp.Model;
using System.Windows.Threading;
using SetUp.ViewModel;
using ManagedConfigEngine;
using ManagedCommon.Utils.Tracing;

namespace SetUp.Windows
{
    /// <summary>
    /// Interaction logic for SubscriptionFeaturesSetup.xaml
    /// </summary>
    public partial class SubscriptionFeaturesSetup : UserControl
    {
        /// <summary>
        /// Built-in fallback command, used only when the NudgeConfig section gives no
        /// FtuDashboardurl value.
        /// </summary>
        const string ftuDashboardCommand = "qbw:ftudashboard?accessPoint=ESDashboardBanner";
        /// <summary>
        /// Window Handle of Parent Window
        /// Needed for calculation of parent window height width 
        /// </summary>
        public IntPtr HostWindowPtr { get; set; }

        public SubscriptionFeaturesViewModel ViewModel { get; private set; }

        ProxyToQB m_ProxyToQB;
        /// <summary>
        /// Default construction creates its own view model and wires its close request to this
        /// control; the other constructor does neither, so a passed-in view model keeps whatever
        /// CloseParentWindow it already has.
        /// </summary>
        public SubscriptionFeaturesSetup()
        {
            InitializeComponent();
            m_ProxyToQB = new ProxyToQB();
            // Routes resource lookups made through SubscriptionFeatureResourceHelper to this
            // control's resources.
            SubscriptionFeatureResourceHelper.FindResource = this.FindResource;
            ViewModel = new SubscriptionFeaturesViewModel();
            ViewModel.CloseParentWindow = CloseWindow;
            this.DataContext = ViewModel;
            HostWindowPtr = IntPtr.Zero;
        }

        public SubscriptionFeaturesSetup(SubscriptionFeaturesViewModel viewModel)
        {
            InitializeComponent();
            m_ProxyToQB = new ProxyToQB();
            this.ViewModel = viewModel;
            this.DataContext = viewModel;
            HostWindowPtr = IntPtr.Zero;
        }

        /// <summary>
        /// Destroys the parent of the host handle, not the host itself, so the whole containing
        /// window goes away.
        /// </summary>
        void CloseWindow()
        {
            if (HostWindowPtr != IntPtr.Zero)
            {
                Win32Apis.DestroyWindow(Win32Apis.GetParent(HostWindowPtr));
            }
        }

        private void CloseButton_OnClick(object sender, RoutedEventArgs e)
        {
            CloseWindow();
        }

        private void DashboardRidirectionButton_OnClick(object sender, RoutedEventArgs e)
        {
            if (HostWindowPtr != IntPtr.Zero)
            {
                // The parent window is destroyed first and the dashboard command is then sent
                // through the delayed call.
                CloseWindow();
                string commandUrl = ConfigEngine.Instance.GetValue("NudgeConfig", "FtuDashboardurl");
                if (ManagedConfigEngine.Helper.IsNullOrEmpty(commandUrl))
                {
                    commandUrl = ftuDashboardCommand;
                }
                m_ProxyToQB.ExecQBCommandDelayed(commandUrl);
            }
        }
        
        /// <summary>
        /// Returns the client area height of the parent window in device pixels.
        /// </summary>
        public int ParentHeight
        {
            get
            {
                if (HostWindowPtr != IntPtr.Zero)
                {
                    RECT rct;
                    // the coordinates are relative to the upper - left corner of the client area
                    Win32Apis.GetClientRect(
                   Win32Apis.GetParent(
                   HostWindowPtr), out rct);
                    // GetClientRect gives client coordinates, so Top is 0 and Bottom is the height
                    // in device pixels.
                    return rct.Bottom - rct.Top;
                }
                else
                    return 0;
            }
        }

        /// <summary>
        /// Returns the client area width of the parent window in device pixels.
        /// </summary>
        public int ParentWidth
        {
            get
            {
                if (HostWindowPtr != IntPtr.Zero)
                {
                    RECT rct;
                    // the coordinates are relative to the upper - left corner of client area
                    Win32Apis.GetClientRect(Win32Apis.GetParent(HostWindowPtr), out rct);
                    return rct.Right - rct.Left;
                }
                else
                    return 0;
            }
        }

        /// <summary>
        /// Shows the boundary border only when the grid is smaller than the parent's client area
        /// once that area is converted to device-independent pixels.
        /// </summary>
        private void UserControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            BoundaryBorder.Visibility = Visibility.Hidden;
            IntPtr windowHandle = IntPtr.Zero;
            // windowHandle is zero as we are not passing window handle of Dektop
            IntPtr desktopWindowDC = Win32Apis.GetDC(windowHandle);
            // 96 is the DPI at which one device pixel equals one WPF unit; at 144 DPI the scale is
            // 1.5, so a 1500-pixel-wide parent becomes 1000 DIP.
            double dpiScaleX = Win32Apis.GetDeviceCaps(desktopWindowDC, (int)DeviceCap.LOGPIXELSX) / 96.0f;
            double dpiScaleY = Win32Apis.GetDeviceCaps(desktopWindowDC, (int)DeviceCap.LOGPIXELSY) / 96.0f;
            Win32Apis.ReleaseDC(windowHandle, desktopWindowDC);
            int widthInDip = Convert.ToInt32(ParentWidth / dpiScaleX);
            int heightInDip = Convert.ToInt32(ParentHeight / dpiScaleY);
            if ((MainGrid.Height < heightInDip) || (MainGrid.Width < widthInDip))
            {
                BoundaryBorder.Visibility = Visibility.Visible;
            }
        }
    }
}
