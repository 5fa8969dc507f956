/*
 * Displays the resources screen bound to its view model; hyperlinks open externally and the
 * database link hands off to FileActions to export a copy.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using System.Diagnostics;
using Interface.ViewModels;
using Interface.Helpers;

namespace Interface.Views;

/// <summary>
/// Interaction logic for Resources.xaml
/// </summary>
public partial class Resources : UserControl
{
    public Resources(ResourcesViewModel model)
    {
        InitializeComponent();
        DataContext = model;
        // BeginInvoke queues the action and returns at once, so callers never wait for it to run.
        model.UIAction = x => Dispatcher.BeginInvoke(new Action(() => x()));
    }

    private void HyperlinkDatabase_Click(object sender, RoutedEventArgs e)
    {
        FileActions.OpenExportDatabaseCopy();
    }

    private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
    {
        // Marking the event handled keeps WPF from navigating after the browser is launched.
        Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri));
        e.Handled = true;
    }
}
