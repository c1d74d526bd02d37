/*
 * A window whose code only loads its XAML layout in the constructor and adds no behaviour of its
 * own.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace SetUp.Windows
{
    /// <summary>
    /// Interaction logic for TransparentHostWindowForVideo.xaml
    /// </summary>
    public partial class TransparentHostWindowForVideo : Window
    {
        public TransparentHostWindowForVideo()
        {
            InitializeComponent();
        }
     }
}
