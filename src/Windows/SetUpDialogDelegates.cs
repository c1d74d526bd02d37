/*
 * Seven delegate types share the routed-event handler signature (object sender, RoutedEventArgs
 * e). Any method with that signature, such as a WPF Click handler, can be assigned to any of them.
 * They are still distinct types, so an instance of one cannot be assigned to another without
 * wrapping it.
 */
namespace SetUp.Windows
{
    using System.Windows;

    public delegate void btn_QuickSetup_ScreenChanged(object sender, RoutedEventArgs e);
    public delegate void btn_Back_ScreenChanged(object sender, RoutedEventArgs e);
    public delegate void btnBack_ReviewScreenNavigate(object sender, RoutedEventArgs e);
    public delegate void btn_Next_ScreenChanged(object sender, RoutedEventArgs e);
    public delegate void btnCreateCompany_ReviewScreenNavigate(object sender, RoutedEventArgs e);
    public delegate void btnBack_BusinessInfoScreenNavigate(object sender, RoutedEventArgs e);
    public delegate void btnCreateCompany_BusinessInfoScreenNavigate(object sender, RoutedEventArgs e);
}
