/*
 * Displays the home screen bound to its view model and opens clicked hyperlinks outside the
 * application.
 */
using System;
using System.Diagnostics;
using System.Windows.Controls;
using System.Windows.Navigation;
using Interface.ViewModels;

namespace Interface.Views;

/// <summary>
/// Interaction logic for Home.xaml
/// </summary>
public partial class Home : UserControl
{
    public Home(HomeViewModel model)
    {
        InitializeComponent();
        DataContext = model;
        model.UIAction = x => Dispatcher.BeginInvoke(new Action(() => x()));
    }

    private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
    {
        // Shell execute, the .NET Framework default, opens the URI in the default browser; Handled
        // stops further navigation handling.
        Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri));
        e.Handled = true;
    }
}
