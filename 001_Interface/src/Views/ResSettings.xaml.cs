/*
 * Displays the ResSettings screen, binding the supplied view model and letting it queue actions
 * onto this control's UI thread.
 */
using System;
using System.Windows.Controls;
using Interface.ViewModels;

namespace Interface.Views;

/// <summary>
/// Interaction logic for ResSettings.xaml
/// </summary>
public partial class ResSettings : UserControl
{
    public ResSettings(ResSettingsViewModel model)
    {
        InitializeComponent();
        DataContext = model;
        model.UIAction = x => Dispatcher.BeginInvoke(new Action(() => x()));
    }
}
