/*
 * The program's one window: it shows the current screen of its view model and hosts the modal
 * dialog layer over it.
 */
using System;
using System.Windows;
using Interface.ViewModels;
using ModalDialog;

namespace Interface
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
            var model = new MainWindowViewModel(new ModalDialogManager(ModalLayer));
            model.UIAction = x => Dispatcher.BeginInvoke(new Action(() => x()));
            DataContext = model;
        }
    }
}
